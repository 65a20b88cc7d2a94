/*
 * Local player who moves a wall cursor over the board with keyboard or gamepad and confirms a
 * placement. The constructor registers the component with the game, so Update runs every frame and
 * resets the selectionPressed latch from the live keyboard. DetermineTurn is polled: it applies
 * view rotation, wall cycling and cursor movement, then checks the confirm input. It returns a new
 * Turn with the cursor and view rotation, marked finished only on the call where confirm fired.
 * AddPosition combines the pressed direction with yRotation to choose which board axis the cursor
 * steps along.
 */
using Microsoft.Xna.Framework;
using RoomRental.Interfaces;
using Microsoft.Xna.Framework.Input;
using ObnoRen.Input;

namespace RoomRental.GameComponents
{
    class HumanPlayer : GameComponent, IPlayer
    {
        /// <summary>
        /// View angles in radians. xRotation is clamped to [-0.4, 0.64]; yRotation is unbounded but
        /// wrapped when used for movement.
        /// </summary>
        public float xRotation, yRotation;

        public bool Rotated
        { get; set; }
        public int Score
        { get; set; }

        /// <summary>
        /// Latch that lets each guarded action fire once per key press; it stays set while any
        /// navigation key or Enter is held.
        /// </summary>
        bool selectionPressed;

        int selectedWall;
        int selectedX, selectedY;
        /// <summary>
        /// Highest valid cell indices, one less than the board size.
        /// </summary>
        int maxX, maxY;
        /// <summary>
        /// Set by a confirm press and cleared again once one Turn has reported it.
        /// </summary>
        bool finished;
        Turn lastTurn;
        public Turn LastTurn { get { return lastTurn; } }

        public Color Color
        {
            get;
            set;
        }

        public bool SignedIn
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public PlayerIndex PlayerIndex
        { get; set; }

        public HumanPlayer(Game game, PlayerIndex index, int sizeX, int sizeY) : base(game)
        {
            // Starts the cursor at the middle cell: size 5 gives index 2, and size 4 gives index
            // 1, the first of the two middle cells.
            selectedX = (sizeX + 1) / 2 - 1;
            selectedY = (sizeY + 1) / 2 - 1;
            maxX = sizeX - 1;
            maxY = sizeY - 1;
            // Self-registration makes the framework call Update every frame.
            game.Components.Add(this);
            this.PlayerIndex = index;
            this.Name = Resources.Player + " " + PlayerIndex.ToString();
        }

        public Turn DetermineTurn(IGameState gameState, InputState inputState)
        {
            
            // With null input the handlers are skipped, and the Turn only reflects the unchanged
            // cursor.
            if (inputState != null)
            {
                // Order matters. Each wall, move or confirm handler sets selectionPressed, so only
                // the first matching one fires in a call; with Up and Enter held together the
                // cursor moves and the confirm is ignored. View rotation is not latched.
                CheckRotationInput(inputState);
                CheckWallRotationInput(inputState);
                CheckMoveSelection(inputState);
                KeyboardState keyboardstate = inputState.CurrentKeyboardStates[PlayerIndex];
                if (keyboardstate.IsKeyDown(Keys.Enter) || inputState.IsNewButtonPress(Buttons.A, PlayerIndex))
                {
                    if (!selectionPressed)
                    {
                        selectionPressed = true;
                        finished = true;
                    }
                }
            }

            Turn turn = new Turn();
            turn.XRotation = xRotation;
            turn.YRotation = yRotation;
            turn.Wall = selectedWall;
            turn.X = selectedX;
            turn.Y = selectedY;
            turn.Finished = finished;
            // Cleared after copying, so a confirmed move is reported exactly once.
            if (finished)
                finished = false;
            lastTurn = turn;
            return turn;
        }

        public bool Bot
        {
            get 
            {
                return false;
            }
        }

        #region Update

        public override void Update(GameTime gameTime)
        {
            GamePadState gamepad = GamePad.GetState(this.PlayerIndex);
            KeyboardState keys = Keyboard.GetState();
            // Recomputed from the live keyboard each frame; it drops to false only when all seven
            // keys are released, which re-arms the handlers.
            selectionPressed = !keys.IsKeyUp(Keys.Home) ||
                               !keys.IsKeyUp(Keys.End) ||
                               !keys.IsKeyUp(Keys.Up) ||
                               !keys.IsKeyUp(Keys.Down) ||
                               !keys.IsKeyUp(Keys.Left) ||
                               !keys.IsKeyUp(Keys.Right) ||
                               !keys.IsKeyUp(Keys.Enter);
            base.Update(gameTime);
        }

        private void CheckMoveSelection(InputState inputState)
        {
            KeyboardState keyboardState = inputState.CurrentKeyboardStates[PlayerIndex];
            // Screen directions map to angles: up 0, right π/2, down π, left -π/2. AddPosition
            // adds the yaw to turn each into a board step.
            if (keyboardState.IsKeyDown(Keys.Up) ||
                inputState.IsNewThumbStickPress(Buttons.LeftThumbstickUp, PlayerIndex) ||
                inputState.IsNewButtonPress(Buttons.DPadUp, PlayerIndex))
            {
                if (!selectionPressed)
                {
                    selectionPressed = true;
                    AddPosition(0);
                    this.Rotated = true;
                }
            }
            if (keyboardState.IsKeyDown(Keys.Down) ||
                inputState.IsNewThumbStickPress(Buttons.LeftThumbstickDown, PlayerIndex) ||
                inputState.IsNewButtonPress( Buttons.DPadDown, PlayerIndex))
            {
                if (!selectionPressed)
                {
                    selectionPressed = true;
                    AddPosition(MathHelper.Pi);
                    this.Rotated = true;
                }
            }
            if (keyboardState.IsKeyDown(Keys.Right) ||
                inputState.IsNewThumbStickPress(Buttons.LeftThumbstickRight, PlayerIndex) ||
                inputState.IsNewButtonPress(Buttons.DPadRight, PlayerIndex))
            {
                if (!selectionPressed)
                {
                    selectionPressed = true;
                    AddPosition(MathHelper.PiOver2);
                    this.Rotated = true;
                }
            }
            if (keyboardState.IsKeyDown(Keys.Left) ||
                inputState.IsNewThumbStickPress(Buttons.LeftThumbstickLeft, PlayerIndex) ||
                inputState.IsNewButtonPress(Buttons.DPadLeft, PlayerIndex))
            {
                if (!selectionPressed)
                {
                    selectionPressed = true;
                    AddPosition(-MathHelper.PiOver2);
                    this.Rotated = true;
                }
            }
        }


        private void CheckWallRotationInput(InputState inputState)
        {
            KeyboardState keyboardState = inputState.CurrentKeyboardStates[PlayerIndex];
            if (keyboardState.IsKeyDown(Keys.End) || inputState.IsNewButtonPress(Buttons.RightTrigger, PlayerIndex))
            {
                if (!selectionPressed)
                {
                    selectionPressed = true;
                    // End or the right trigger steps the wall index down, wrapping 0 to 3; Home or
                    // the left trigger steps it up, wrapping 3 to 0.
                    selectedWall--;
                    if (selectedWall < 0)
                    {
                        selectedWall = 3;
                    }
                    this.Rotated = true;
                }
            }
            if (keyboardState.IsKeyDown(Keys.Home) || inputState.IsNewButtonPress(Buttons.LeftTrigger, PlayerIndex))
            {
                if (!selectionPressed)
                {
                    selectionPressed = true;
                    selectedWall++;
                    if (selectedWall > 3)
                    {
                        selectedWall = 0;
                    }
                    this.Rotated = true;
                }
            }
        }

        private void CheckRotationInput(InputState inputState)
        {
            KeyboardState keyboardState = inputState.CurrentKeyboardStates[PlayerIndex];
            GamePadState gamePadState = inputState.CurrentGamepadStates[PlayerIndex];

            // The keyboard turns the view 0.05 rad per call, and the right stick adds up to 0.02
            // rad scaled by deflection. Only pitch is clamped.
            if (keyboardState.IsKeyDown(Keys.D))
                yRotation += 0.05f;
            if (keyboardState.IsKeyDown(Keys.A))
                yRotation -= 0.05f;
            if (keyboardState.IsKeyDown(Keys.W))
                xRotation -= 0.05f;
            if (keyboardState.IsKeyDown(Keys.Z))
                xRotation += 0.05f;
            yRotation += gamePadState.ThumbSticks.Right.X * 0.02f;
            xRotation -= gamePadState.ThumbSticks.Right.Y * 0.02f;
            if (xRotation > 0.64f)
                xRotation = 0.64f;
            if (xRotation < -0.4)
                xRotation = -0.4f;
        }

        #endregion

        /// <summary>
        /// Wraps angle plus yaw into (-π, π] and picks one of four 90° sectors: (-45°, 45°] moves
        /// north (y-1), (45°, 135°] east (x+1), beyond ±135° south (y+1), and (-135°, -45°] west
        /// (x-1). For example, up with a yaw of π/2 gives 90°, so the cursor moves east.
        /// </summary>
        private void AddPosition(float angle)
        {
            float fullangle = MathHelper.WrapAngle(angle + yRotation);
            if (fullangle > MathHelper.ToRadians(-45f) && fullangle <= MathHelper.ToRadians(45f))
            {
                this.selectedY--;

                // Stepping off the top edge: a south wall (0) on row 0 becomes the same cell's
                // north wall (2) without moving. Any other wall wraps to the bottom row, and a
                // north wall there becomes a south wall.
                if (this.selectedY < 0)
                {
                    if (this.selectedWall == 0)
                    {
                        this.selectedWall = 2;
                        this.selectedY = 0;
                    }
                    else
                    {
                        this.selectedY = maxY;
                        if (this.selectedWall == 2)
                        {
                            this.selectedWall = 0;
                        }
                    }
                }
            }
            if (fullangle > MathHelper.ToRadians(45f) && fullangle <= MathHelper.ToRadians(135f))
            {
                this.selectedX++;

                // The other three edges follow the same pattern: the cell's own outer wall on that
                // side is reached first, then the cursor wraps to the opposite edge.
                if (this.selectedX > maxX)
                {
                    if (this.selectedWall == 3)
                    {
                        this.selectedWall = 1;
                        this.selectedX = maxX;
                    }
                    else
                    {
                        this.selectedX = 0;
                        if (this.selectedWall == 1)
                        {
                            this.selectedWall = 3;
                        }
                    }
                }
            }
            if (fullangle <= MathHelper.ToRadians(-135f) || fullangle > MathHelper.ToRadians(135f))
            {
                this.selectedY++;

                if (this.selectedY > maxY)
                {
                    if (this.selectedWall == 2)
                    {
                        this.selectedWall = 0;
                        this.selectedY = maxY;
                    }
                    else
                    {
                        this.selectedY = 0;
                        if (this.selectedWall == 0)
                        {
                            this.selectedWall = 2;
                        }
                    }
                }
            }
            if (fullangle <= MathHelper.ToRadians(-45f) && fullangle > MathHelper.ToRadians(-135f))
            {
                this.selectedX--;

                if (this.selectedX < 0)
                {
                    if (this.selectedWall == 1)
                    {
                        this.selectedWall = 3;
                        this.selectedX = 0;
                    }
                    else
                    {
                        this.selectedX = maxX;
                        if (this.selectedWall == 3)
                        {
                            this.selectedWall = 1;
                        }
                    }
                }
            }

        }


    }
}
