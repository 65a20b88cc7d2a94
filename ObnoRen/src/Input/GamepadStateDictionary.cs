/*
 * The per-player GamePadState dictionary that InputState uses for its current and last gamepad
 * snapshots.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ObnoRen.Input
{
   public class GamepadStateDictionary : PlayerValueDictionary<GamePadState>
   {
   }
}
