/*
 * Carries the player that raised a menu or message box event.
 */
using System;
using Microsoft.Xna.Framework;

namespace ObnoRen.Menu
{
    public class PlayerIndexEventArgs : EventArgs
    {
        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            PlayerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex { get; private set; }
    }
}
