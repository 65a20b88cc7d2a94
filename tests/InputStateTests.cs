/*
 * Checks how InputState answers menu queries. When the player argument is null, the query looks at
 * every player and stores the one that matched in ControllingPlayer; the tests expect Four there
 * both after a match from Four and when nothing is pressed. An input counts only when it is new: a
 * key must be up in the last keyboard state, and a stick must not already be past half in the last
 * pad state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ObnoRen.Input;
using Xunit;

namespace RoomRental.Tests
{
    public class InputStateTests
    {
        /// <summary>
        /// Tilts only the left stick's vertical axis by y; the right stick, triggers, buttons and
        /// pad stay neutral.
        /// </summary>
        static GamePadState LeftStick(float y)
        {
            return new GamePadState(new GamePadThumbSticks(new Vector2(0, y), Vector2.Zero),
                                    new GamePadTriggers(), new GamePadButtons(), new GamePadDPad());
        }

        [Fact]
        public void QueryForAnyPlayerWithoutInputIsFalseAndEndsAtPlayerFour()
        {
            InputState input = new InputState();

            Assert.False(input.IsMenuSelect(null));
            Assert.False(input.IsMenuUp(null));
            Assert.False(input.IsPauseGame(null));
            Assert.Equal(PlayerIndex.Four, input.ControllingPlayer);
        }

        [Fact]
        public void KeyHeldTwoFramesIsNewOnlyOnTheFirst()
        {
            InputState input = new InputState();
            // Only player Four holds Enter, so a null-player query can match through Four alone.
            input.CurrentKeyboardStates[PlayerIndex.Four] = new KeyboardState(Keys.Enter);

            Assert.True(input.IsMenuSelect(null));
            Assert.Equal(PlayerIndex.Four, input.ControllingPlayer);

            // The next frame's Update keeps this one as the last state, for player Four too.
            input.Update();
            Assert.True(input.LastKeyboardStates[PlayerIndex.Four].IsKeyDown(Keys.Enter));
            input.CurrentKeyboardStates[PlayerIndex.Four] = new KeyboardState(Keys.Enter);
            // Enter is down in both the last and the current state, so it no longer counts.
            Assert.False(input.IsMenuSelect(null));
        }

        [Fact]
        public void StickFirstPastHalfIsNewEvenFromExactlyHalf()
        {
            InputState input = new InputState();
            // A last value of exactly 0.5 does not count as already up, so moving to 0.6
            // registers; the same holds downwards from -0.5.
            input.LastGamepadStates[PlayerIndex.Two] = LeftStick(0.5f);
            input.CurrentGamepadStates[PlayerIndex.Two] = LeftStick(0.6f);
            Assert.True(input.IsMenuUp(PlayerIndex.Two));

            input.LastGamepadStates[PlayerIndex.Two] = LeftStick(-0.5f);
            input.CurrentGamepadStates[PlayerIndex.Two] = LeftStick(-0.6f);
            Assert.True(input.IsMenuDown(PlayerIndex.Two));

            // At 0.6 the stick is already past half, so 0.9 is not new.
            input.LastGamepadStates[PlayerIndex.Two] = LeftStick(0.6f);
            input.CurrentGamepadStates[PlayerIndex.Two] = LeftStick(0.9f);
            Assert.False(input.IsMenuUp(PlayerIndex.Two));
        }
    }
}
