/*
 * A dictionary keyed by PlayerIndex. The constructor fills an entry with new T() for every index
 * its loop visits, so indexer reads for those players find a key.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ObnoRen.Input
{
    public class PlayerValueDictionary<T> : Dictionary<PlayerIndex, T>
   where T : new()
    {
        public PlayerValueDictionary()
            : base((int)PlayerIndex.Four)
        {
            for (PlayerIndex playerIndex = 0; playerIndex <= PlayerIndex.Four; ++playerIndex)
            {
                // For a struct such as GamePadState, new T() is the all-default value.
                base.Add(playerIndex, (typeof(T) != typeof(string))
                                          ? new T() : default(T));
            }
        }
    }
}
