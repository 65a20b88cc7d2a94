/*
 * The per-player KeyboardState dictionary that InputState uses for its current and last keyboard
 * snapshots.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ObnoRen.Input
{
   public class KeyboardStateDictionary : PlayerValueDictionary<KeyboardState>
   {
   }
}
