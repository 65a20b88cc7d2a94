/*
 * Keeps a current and a last snapshot of the keyboard and gamepad for each player and turns
 * changes between them into menu and pause actions. Update must run once per frame before any
 * query, because every query is an edge test: true only on the frame a key, button or stick first
 * gets past its threshold. Each query takes a nullable player. With a value it checks just that
 * player. With null it asks again for One, Two, Three and Four in that order and stops at the
 * first true.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace ObnoRen.Input
{
    public class InputState
    {
        const int MaxInputs = 4;
        /// <summary>
        /// Every query writes the player it is checking into this property. After a null query it
        /// holds the player that returned true. If none did, it holds Four, the last one checked.
        /// </summary>
        public PlayerIndex ControllingPlayer { get; set; }

        /// <summary>
        /// The current and last dictionaries form pairs. The edge tests compare each current entry
        /// with the last entry for the same player.
        /// </summary>
        KeyboardStateDictionary currentKeyboardStates;
        GamepadStateDictionary currentGamepadStates;

        KeyboardStateDictionary lastKeyboardStates;
        GamepadStateDictionary lastGamepadStates;

        /// <summary>
        /// Update only ever sets entries to true, so an entry stays true once that player's pad has
        /// been seen connected.
        /// </summary>
        PlayerValueDictionary<bool> gamepadWasConnected;

        public KeyboardStateDictionary CurrentKeyboardStates
        {
            get { return currentKeyboardStates; }
        }

        public GamepadStateDictionary CurrentGamepadStates
        {
            get { return currentGamepadStates; }
        }

        public KeyboardStateDictionary LastKeyboardStates
        {
            get { return lastKeyboardStates; }
        }

        public GamepadStateDictionary LastGamepadStates
        {
            get { return lastGamepadStates; }
        }

        public PlayerValueDictionary<bool> GamepadWasConnected
        {
            get { return gamepadWasConnected; }
        }

        public InputState()
        {
            currentKeyboardStates = new KeyboardStateDictionary();
            currentGamepadStates = new GamepadStateDictionary();

            lastKeyboardStates = new KeyboardStateDictionary();
            lastGamepadStates = new GamepadStateDictionary();

            gamepadWasConnected = new PlayerValueDictionary<bool>();
        }

        /// <summary>
        /// Reads the latest state of the keyboard and gamepad
        /// </summary>
        public void Update()
        {
            for (PlayerIndex i = 0; i <= PlayerIndex.Four; i++)
            {
                // The old current state must be copied into last before it is overwritten. In the
                // other order, last would equal current, and no press would ever count as new.
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamepadStates[i] = CurrentGamepadStates[i];
                currentKeyboardStates[i] = Keyboard.GetState(i);
                CurrentGamepadStates[i] = GamePad.GetState(i);
                if (CurrentGamepadStates[i].IsConnected)
                {
                    GamepadWasConnected[i] = true;
                }
            }
        }

        /// <summary>
        /// A press counts as new only when the key is down now and was up in the last snapshot. So
        /// a key held for ten frames returns true on the first frame only.
        /// </summary>
        private bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer)
        {
            if (controllingPlayer.HasValue)
            {
                ControllingPlayer = controllingPlayer.Value;

                KeyboardState keyboardState = CurrentKeyboardStates[ControllingPlayer];
                return (keyboardState.IsKeyDown(key) &&
                        LastKeyboardStates[ControllingPlayer].IsKeyUp(key));
            }
            else
            {
                return (IsNewKeyPress(key, PlayerIndex.One) ||
                        IsNewKeyPress(key, PlayerIndex.Two) ||
                        IsNewKeyPress(key, PlayerIndex.Three) ||
                        IsNewKeyPress(key, PlayerIndex.Four));
            }
        }

        /// <summary>
        /// A stick direction counts as new when its axis crosses 0.5 away from center in this
        /// frame. For example, Left.Y going from 0.3 to 0.8 returns true for LeftThumbstickUp, but
        /// the next frame at 0.9 (last 0.8) returns false.
        /// </summary>
        public bool IsNewThumbStickPress(Buttons thumbStick, PlayerIndex? controllingPlayer)
        {
            if (controllingPlayer.HasValue)
            {
                ControllingPlayer = controllingPlayer.Value;

                switch (thumbStick)
                {
                    case Buttons.LeftThumbstickUp:
                        return (CurrentGamepadStates[ControllingPlayer].ThumbSticks.Left.Y > 0.5 &&
                            LastGamepadStates[ControllingPlayer].ThumbSticks.Left.Y <= 0.5);

                    case Buttons.LeftThumbstickDown:
                        // The down and left cases mirror the up and right ones at -0.5. The stick
                        // must go below -0.5 now and have been at or above it last frame.
                        return (CurrentGamepadStates[ControllingPlayer].ThumbSticks.Left.Y < -0.5 &&
                            LastGamepadStates[ControllingPlayer].ThumbSticks.Left.Y >= -0.5);

                    case Buttons.LeftThumbstickRight:
                        return (CurrentGamepadStates[ControllingPlayer].ThumbSticks.Left.X > 0.5 &&
                            LastGamepadStates[ControllingPlayer].ThumbSticks.Left.X <= 0.5);

                    case Buttons.LeftThumbstickLeft:
                        return (CurrentGamepadStates[ControllingPlayer].ThumbSticks.Left.X < -0.5 &&
                            LastGamepadStates[ControllingPlayer].ThumbSticks.Left.X >= -0.5);

                    case Buttons.RightThumbstickUp:
                        return (CurrentGamepadStates[ControllingPlayer].ThumbSticks.Right.Y > 0.5 &&
                            LastGamepadStates[ControllingPlayer].ThumbSticks.Right.Y <= 0.5);

                    case Buttons.RightThumbstickDown:
                        return (CurrentGamepadStates[ControllingPlayer].ThumbSticks.Right.Y < -0.5 &&
                            LastGamepadStates[ControllingPlayer].ThumbSticks.Right.Y >= -0.5);

                    case Buttons.RightThumbstickLeft:
                        return (CurrentGamepadStates[ControllingPlayer].ThumbSticks.Right.X < -0.5 &&
                            LastGamepadStates[ControllingPlayer].ThumbSticks.Right.X >= -0.5);

                    case Buttons.RightThumbstickRight:
                        return (CurrentGamepadStates[ControllingPlayer].ThumbSticks.Right.X > 0.5 &&
                            LastGamepadStates[ControllingPlayer].ThumbSticks.Right.X <= 0.5);

                    default:
                        // Any button that is not one of the eight stick directions, such as
                        // Buttons.A, throws instead of returning false.
                        throw new ArgumentException(thumbStick.ToString() + " is not a valid thumbstick value");
                }
            }
            else
            {
                return (IsNewThumbStickPress(thumbStick, PlayerIndex.One) ||
                        IsNewThumbStickPress(thumbStick, PlayerIndex.Two) ||
                        IsNewThumbStickPress(thumbStick, PlayerIndex.Three) ||
                        IsNewThumbStickPress(thumbStick, PlayerIndex.Four));
            }
        }

        /// <summary>
        /// Same edge rule as key presses: the button is down in the current snapshot and up in the
        /// last one.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer)
        {
            if (controllingPlayer.HasValue)
            {
                ControllingPlayer = controllingPlayer.Value;

                GamePadState gamePadState =
                    CurrentGamepadStates[ControllingPlayer];
                return (gamePadState.IsButtonDown(button) &&
                        LastGamepadStates[ControllingPlayer].IsButtonUp(button));
            }
            else
            {
                return (IsNewButtonPress(button, PlayerIndex.One) ||
                        IsNewButtonPress(button, PlayerIndex.Two) ||
                        IsNewButtonPress(button, PlayerIndex.Three) ||
                        IsNewButtonPress(button, PlayerIndex.Four));
            }
        }

        public bool IsMenuSelect(PlayerIndex? controllingPlayer)
        {
            return (IsNewKeyPress(Keys.Space, controllingPlayer) ||
                    IsNewKeyPress(Keys.Enter, controllingPlayer) ||
                    IsNewButtonPress(Buttons.A, controllingPlayer));
        }

        /// <summary>
        /// Escape also counts for IsPauseGame, so a screen that checks both will see both on the
        /// same frame.
        /// </summary>
        public bool IsMenuCancel(PlayerIndex? controllingPlayer)
        {
            return (IsNewKeyPress(Keys.Escape, controllingPlayer) ||
                    IsNewButtonPress(Buttons.B, controllingPlayer));
        }

        /// <summary>
        /// Up comes from any of three sources: the Up key, D-pad up, or the left stick crossing
        /// upward. Each is tested as a separate edge.
        /// </summary>
        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            return (IsNewKeyPress(Keys.Up, controllingPlayer) ||
                    IsNewButtonPress(Buttons.DPadUp, controllingPlayer) ||
                    IsNewThumbStickPress(Buttons.LeftThumbstickUp, controllingPlayer));
        }

        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            return (IsNewKeyPress(Keys.Down, controllingPlayer) ||
                    IsNewButtonPress(Buttons.DPadDown, controllingPlayer) ||
                    IsNewThumbStickPress(Buttons.LeftThumbstickDown, controllingPlayer));
        }

        /// <summary>
        /// Start and Back both count as pause on a gamepad, and Escape on a keyboard.
        /// </summary>
        public bool IsPauseGame(PlayerIndex? controllingPlayer)
        {
            return (IsNewKeyPress(Keys.Escape, controllingPlayer) ||
                    IsNewButtonPress(Buttons.Back, controllingPlayer) ||
                    IsNewButtonPress(Buttons.Start, controllingPlayer));
        }
    }
}
