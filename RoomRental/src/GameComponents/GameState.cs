using System;
using RoomRental.Classes;
using RoomRental.Interfaces;

namespace RoomRental.GameComponents
{
    /// <summary>
    /// The state of a match: the board, the players and whose turn it is. Each turn places one
    /// wall; closing a room rents it to the player, who then moves again.
    /// </summary>
    class GameState : IGameState, ICloneable
    {
        #region Properties

        public int NumberOfPlayers
        { get; private set; }

        public IPlayer[] Players
        { get; private set; }

        /// <summary>
        /// The index of the current player in Players.
        /// </summary>
        public int PlayersTurn
        { get; set; }

        public IPlayer CurrentPlayer
        {
            get { return this.Players[this.PlayersTurn]; }
        }

        /// <summary>
        /// The player who made the last executed turn.
        /// </summary>
        public IPlayer LastPlayer
        { get; private set; }

        public BoardState BoardState
        { get; private set; }

        /// <summary>
        /// True once every room is rented.
        /// </summary>
        public bool EndGame
        {
            get
            {
                for (int x = 0; x < this.BoardState.Width; x++)
                {
                    for (int y = 0; y < this.BoardState.Height; y++)
                    {
                        if (this.Owner(x, y) == -1)
                            return false;
                    }
                }
                return true;
            }
        }

        #endregion

        #region Initialize

        public GameState(int numberOfPlayers, int width, int height)
        {
            this.NumberOfPlayers = numberOfPlayers;
            this.Players = new IPlayer[numberOfPlayers];
            this.BoardState = new BoardState(width, height);
        }

        #endregion

        public int Owner(int x, int y)
        {
            return this.BoardState.Cells[x][y].Owner;
        }

        public bool IsPlaced(int selectedX, int selectedY, int selectedWall)
        {
            return this.BoardState.Cells[selectedX][selectedY].Walls[selectedWall].Placed;
        }

        /// <summary>
        /// Places the turn's wall on both cells that share it and rents every room it closes to
        /// the current player. Returns -1 for a wall already placed, else the points to add to the
        /// current player's score: the closed rooms' values, and for each closed doubler what
        /// doubles the score with them. The turn passes on only when no room was closed.
        /// </summary>
        public int ExecuteTurn(Turn turn)
        {
            if (this.IsPlaced(turn.X, turn.Y, turn.Wall))
                return -1;

            Cell cell = this.BoardState.Cells[turn.X][turn.Y];
            Cell neighbour = this.BoardState.Neighbour(turn.X, turn.Y, turn.Wall);
            cell.Walls[turn.Wall].PlaceWall();
            if (neighbour != null)
                neighbour.Walls[(turn.Wall + 2) % 4].PlaceWall();

            this.BoardState.XRotation = turn.XRotation;
            this.BoardState.YRotation = turn.YRotation;
            this.LastPlayer = this.CurrentPlayer;

            int points = 0;
            int doublers = 0;
            bool closed = false;
            foreach (Cell closing in new Cell[] { cell, neighbour })
            {
                if (closing != null && closing.PlacedWalls == 4 && closing.Owner == -1)
                {
                    closing.Owner = this.PlayersTurn;
                    points += closing.Value;
                    if (closing.Doubler == 2)
                        doublers++;
                    closed = true;
                }
            }

            if (doublers > 0)
            {
                int score = this.CurrentPlayer.Score;
                int total = score + points;
                for (int i = 0; i < doublers; i++)
                    total *= 2;
                points = total - score;
            }

            if (!closed)
                this.PlayersTurn = (this.PlayersTurn + 1) % this.NumberOfPlayers;

            return points;
        }

        /// <summary>
        /// A copy whose board changes alone; the players are shared.
        /// </summary>
        public object Clone()
        {
            GameState clone = (GameState)this.MemberwiseClone();
            clone.BoardState = this.BoardState.Copy();
            return clone;
        }
    }
}
