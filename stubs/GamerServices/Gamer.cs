/*
 * Stand-in for the signed-in gamers of XNA 4.0's GamerServices, which MonoGame lacks. There is no
 * sign-in service here, so the collection of signed-in gamers is always empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace Microsoft.Xna.Framework.GamerServices
{
    public abstract class Gamer
    {
        static readonly ReadOnlyCollection<SignedInGamer> signedInGamers =
            new ReadOnlyCollection<SignedInGamer>(new List<SignedInGamer>());

        public static ReadOnlyCollection<SignedInGamer> SignedInGamers
        {
            get { return signedInGamers; }
        }

        public string Gamertag { get; protected set; }
    }

    public sealed class SignedInGamer : Gamer
    {
        SignedInGamer()
        {
        }

        public PlayerIndex PlayerIndex { get; private set; }

        public GamerPrivileges Privileges { get; private set; }

        public GamerProfile GetProfile()
        {
            return new GamerProfile();
        }
    }

    public sealed class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; private set; }
    }

    public sealed class GamerProfile
    {
        /// <summary>
        /// There is no gamer picture here: an empty stream.
        /// </summary>
        public Stream GetGamerPicture()
        {
            return new MemoryStream();
        }
    }

    public class GuideAlreadyVisibleException : Exception
    {
    }
}
