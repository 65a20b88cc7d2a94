/*
 * Computer opponent that picks a wall to place, then holds that same move for about a second
 * before reporting it finished. DetermineTurn is polled repeatedly. The first call after a
 * finished move chooses a new one with the strategy for the difficulty level and returns it
 * unfinished. Later calls return the same Turn until the wait has passed. Each strategy asks
 * BoardState.GetPossibleTurns for candidate lists, takes the first non-empty list in a fixed order
 * and picks from it at random, in some cases after pruning with FilterForErrors or searching
 * cloned game states in GetBestMove.
 */
using System;
using System.Collections.Generic;
using RoomRental.Interfaces;
using ObnoRen.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace RoomRental.GameComponents
{
    class BotPlayer : IPlayer
    {
        #region Fields

        /// <summary>
        /// True from the moment a move is chosen until waitTime has passed; while it is set,
        /// DetermineTurn only checks the clock.
        /// </summary>
        protected bool waiting;
        protected DateTime startTime;
        /// <summary>
        /// Delay in milliseconds before a chosen move is reported as finished.
        /// </summary>
        private double waitTime = 1000;
        protected Random random;
        Turn lastTurn;
        /// <summary>
        /// Move being shown or reported; the same object is returned on every call during the wait.
        /// </summary>
        protected Turn turn;

        /// <summary>
        /// 0 selects the easy strategy, 1 the moderate one, and any other value the hard one; 3
        /// also turns on the look-ahead search inside the hard strategy.
        /// </summary>
        private int difficulty;

        #endregion

        public bool Rotated
        { get; set; }

        internal BotPlayer(int difficulty)
        {
            this.difficulty = difficulty;
            this.random = new Random();
            this.Name = Resources.Computer;
        }

        #region IPlayer Members

        public bool SignedIn
        {
            get;
            set;
        }

        public bool Bot
        {
            get { return true; }
        }

        public Color Color
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public int Score
        {
            get;
            set;
        }

        public Turn LastTurn { get { return this.lastTurn; } }

        public Turn DetermineTurn(IGameState gameState, InputState inputState)
        {
            if (!this.waiting)
            {
                if (this.difficulty == 0)
                    this.CalculateMoveEasy(gameState);
                else if (this.difficulty == 1)
                    this.CalculateMoveModerate(gameState);
                else if (this.difficulty == 2)
                    this.CalculateMoveHard(gameState);
                else
                    this.CalculateMoveHard(gameState);
                // lastTurn refers to the same object as turn, so the Finished changes below are
                // also seen through LastTurn.
                this.lastTurn = turn;
                this.waiting = true;
                this.startTime = DateTime.Now;
                // FillInTurn set Finished to true; clearing it here makes the first poll only show
                // the move, so it is not applied before the delay.
                turn.Finished = false;
            } else
            {
                // Wall-clock time since the move was chosen; once it exceeds 1000 ms the move is
                // released as finished, and the next call picks a new move.
                double timepassed = DateTime.Now.Subtract(this.startTime).TotalMilliseconds;
                if (timepassed > this.waitTime)
                {
                    this.waiting = false;
                    turn.Finished = true;
                }
            }
            return turn;
        }

        private void CalculateMoveEasy(IGameState gameState)
        {
            // With no candidates, a default Turn at cell (0, 0), wall 0, is returned without
            // rotation filled in.
            turn = new Turn();
            List<Turn> posibleTurns = gameState.BoardState.GetPossibleTurns();
            if (posibleTurns.Count > 0)
            {
                turn = posibleTurns[random.Next(posibleTurns.Count)];
                FillInTurn(gameState, turn);
            }
        }

        private void CalculateMoveModerate(IGameState gameState)
        {
            // Lists are tried in the order 3, 0, 1, 2, and the first non-empty one supplies a
            // random pick; if all four are empty, the default Turn remains.
            turn = new Turn();
            // Zoek naar scoren
            List<Turn> posibleTurns = gameState.BoardState.GetPossibleTurns(3);
            if (posibleTurns.Count > 0)
            {
                turn = posibleTurns[random.Next(posibleTurns.Count)];
                FillInTurn(gameState, turn);
                return;
            }
            // Zoek naar lege walls
            posibleTurns = gameState.BoardState.GetPossibleTurns(0);
            if (posibleTurns.Count > 0)
            {
                turn = posibleTurns[random.Next(posibleTurns.Count)];
                FillInTurn(gameState, turn);
                return;
            }
            // Zoek naar een muur geplaatst door andere tegenstander
            posibleTurns = gameState.BoardState.GetPossibleTurns(1);
            if (posibleTurns.Count > 0)
            {
                turn = posibleTurns[random.Next(posibleTurns.Count)];
                FillInTurn(gameState, turn);
                return;
            }
            // Zoek naar een cell met 2 muren
            posibleTurns = gameState.BoardState.GetPossibleTurns(2);
            if (posibleTurns.Count > 0)
            {
                turn = posibleTurns[random.Next(posibleTurns.Count)];
                FillInTurn(gameState, turn);
                return;
            }
        }

        private void CalculateMoveHard(IGameState gameState)
        {
            // Same order as the moderate strategy, except that lists 0 and 1 go through
            // FilterForErrors first, and a list that pruning empties falls through to the next.
            turn = new Turn();
            // Zoek naar scoren
            List<Turn> posibleTurns = gameState.BoardState.GetPossibleTurns(3);
            if (posibleTurns.Count > 0)
            {
                turn = posibleTurns[random.Next(posibleTurns.Count)];
                FillInTurn(gameState, turn);
                return;
            }
            // Zoek naar lege walls
            posibleTurns = gameState.BoardState.GetPossibleTurns(0);
            if (posibleTurns.Count > 0)
            {
                FilterForErrors(gameState, posibleTurns);
                if (posibleTurns.Count > 0)
                {
                    turn = posibleTurns[random.Next(posibleTurns.Count)];
                    FillInTurn(gameState, turn);
                    return;
                }
            }
            // Zoek naar een muur geplaats door de ander
            posibleTurns = gameState.BoardState.GetPossibleTurns(1);
            if (posibleTurns.Count > 0)
            {
                FilterForErrors(gameState, posibleTurns);
                if (posibleTurns.Count > 0)
                {
                    turn = posibleTurns[random.Next(posibleTurns.Count)];
                    FillInTurn(gameState, turn);
                    return;
                }
            }
            // At difficulty 3 the look-ahead search takes the place of the final list-2 step, so
            // list 2 is not consulted there.
            if (this.difficulty == 3)
            {
                this.turn = GetBestMove((GameState)gameState);
                FillInTurn(gameState, turn);
                return;
            }
            // Zoek naar een cell met 2 muuren
            posibleTurns = gameState.BoardState.GetPossibleTurns(2);
            if (posibleTurns.Count > 0)
            {
                turn = posibleTurns[random.Next(posibleTurns.Count)];
                FillInTurn(gameState, turn);
                return;
            }
        }

        private void CalculateMoveRecursive(IGameState gameState)
        {
            turn = GetBestMove((GameState)gameState);
            FillInTurn(gameState, turn);
        }

        private static Turn GetBestMove(GameState gameState)
        {
            return GetBestMove(gameState, 1);
        }

        /// <summary>
        /// Tries every possible turn on its own clone of the state. A turn counts only if it does
        /// not end the game and depth is below 3. It scores the current player's score plus the
        /// points the turn earned, and the first turn with the highest score wins. Any non-negative
        /// total beats the starting -1; a score of 4 plus 1 point gives 5. Returns null when no
        /// turn counts, as at depth 3 or when every turn ends the game.
        /// </summary>
        private static Turn GetBestMove(GameState gameState, int depth)
        {
            List<Turn> posibleTurns = gameState.BoardState.GetPossibleTurns();
            IPlayer currentplayer = gameState.CurrentPlayer;
            int bestscore = -1;
            Turn bestturn = null;
            foreach (Turn turn in posibleTurns)
            {
                // The clone keeps ExecuteTurn's changes off the real state, so each candidate
                // starts from the same position.
                GameState clonestate = (GameState)gameState.Clone();
                int points = clonestate.ExecuteTurn(turn);
                if (clonestate.EndGame == false)
                {
                    if (depth < 3)
                    {
                        GetBestMove(clonestate, depth + 1);
                        // The current player's index is found by comparing references against
                        // Players.
                        int player = 5;
                        for (int index = 0; index < gameState.NumberOfPlayers; index++)
                        {
                            if (currentplayer == gameState.Players[index])
                                player = index;
                        }
                        if (gameState.Players[player].Score + points > bestscore)
                        {
                            bestscore = gameState.Players[player].Score + points;
                            bestturn = turn;
                        }
                    }
                }
            }
            return bestturn;
        }
        #region Helpers
        /// <summary>
        /// Drops walls whose neighbouring cell across the wall already has exactly two placed
        /// walls. Edge walls have no neighbour and are kept. Cells are indexed [x][y], with y
        /// growing southward, so a turn at (2, 3) with wall 2 checks Cells[2][2].
        /// </summary>
        private static void FilterForErrors(IGameState gameState, List<Turn> posibleTurns)
        {
            // Removals are gathered first because changing a list inside its own foreach would
            // throw.
            List<Turn> remove = new List<Turn>();

            int maxY = gameState.BoardState.Height;
            int maxX = gameState.BoardState.Width;

            foreach (Turn turn in posibleTurns)
            {
                int x = turn.X;
                int y = turn.Y;

                switch (turn.Wall)
                {
                    case 2: // North
                        if ((y > 0) && (gameState.BoardState.Cells[x][y - 1].PlacedWalls == 2))
                            remove.Add(turn);
                        break;
                    case 1: // East
                        if ((x < maxX - 1) && (gameState.BoardState.Cells[x + 1][y].PlacedWalls == 2))
                            remove.Add(turn);
                        break;
                    case 0:// South
                        if ((y < maxY - 1) && (gameState.BoardState.Cells[x][y + 1].PlacedWalls == 2))
                            remove.Add(turn);
                        break;
                    case 3: // West
                        if ((x > 0) && (gameState.BoardState.Cells[x - 1][y].PlacedWalls == 2))
                            remove.Add(turn);
                        break;
                }
            }

            foreach (Turn turn in remove)
            {
                posibleTurns.Remove(turn);
            }
        }

        #endregion
        #endregion

        #region AddTurn
        /// <summary>
        /// Copies the board's current view rotation onto the turn and marks it finished. The
        /// candidate object from the list is itself changed.
        /// </summary>
        protected static void FillInTurn(IGameState gameState, Turn turn)
        {
            turn.XRotation = gameState.BoardState.XRotation;
            turn.YRotation = gameState.BoardState.YRotation;
            turn.Finished = true;
        }
        #endregion
    }

}
