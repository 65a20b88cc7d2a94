using System.Collections.Generic;
using RoomRental.GameComponents;

namespace RoomRental.Classes
{
    /// <summary>
    /// The board: a grid of cells read as Cells[x][y]. Side 0 of cell (x, y) is side 2 of
    /// (x, y + 1), and side 1 is side 3 of (x + 1, y).
    /// </summary>
    class BoardState
    {
        #region Properties

        internal int Width
        { get; private set; }

        internal int Height
        { get; private set; }

        internal Cell[][] Cells
        { get; private set; }

        /// <summary>
        /// The camera rotation of the last executed turn.
        /// </summary>
        internal float XRotation
        { get; set; }

        internal float YRotation
        { get; set; }

        #endregion

        #region Initialize

        internal BoardState(int width, int height)
        {
            this.Width = width;
            this.Height = height;
            this.Cells = new Cell[width][];
            for (int x = 0; x < width; x++)
            {
                this.Cells[x] = new Cell[height];
                for (int y = 0; y < height; y++)
                {
                    this.Cells[x][y] = new Cell();
                }
            }
        }

        #endregion

        /// <summary>
        /// A turn for every wall not yet placed. A wall two cells share is listed once, as side 0
        /// or 1 of the cell before it.
        /// </summary>
        internal List<Turn> GetPossibleTurns()
        {
            List<Turn> turns = new List<Turn>();
            for (int x = 0; x < this.Width; x++)
            {
                for (int y = 0; y < this.Height; y++)
                {
                    for (int wall = 0; wall < 4; wall++)
                    {
                        if ((wall == 2 && y > 0) || (wall == 3 && x > 0))
                            continue;
                        if (!this.Cells[x][y].Walls[wall].Placed)
                            turns.Add(new Turn(x, y, wall, false));
                    }
                }
            }
            return turns;
        }

        /// <summary>
        /// A turn for every unplaced side of every cell that has exactly placedWalls walls.
        /// </summary>
        internal List<Turn> GetPossibleTurns(int placedWalls)
        {
            List<Turn> turns = new List<Turn>();
            for (int x = 0; x < this.Width; x++)
            {
                for (int y = 0; y < this.Height; y++)
                {
                    if (this.Cells[x][y].PlacedWalls != placedWalls)
                        continue;
                    for (int wall = 0; wall < 4; wall++)
                    {
                        if (!this.Cells[x][y].Walls[wall].Placed)
                            turns.Add(new Turn(x, y, wall, false));
                    }
                }
            }
            return turns;
        }

        /// <summary>
        /// True when the cell across the wall is on the board and both cells are rented to the
        /// same player, so their rooms join.
        /// </summary>
        internal bool IsInnerWall(int x, int y, int wall)
        {
            Cell neighbour = this.Neighbour(x, y, wall);
            int owner = this.Cells[x][y].Owner;
            return neighbour != null && owner != -1 && neighbour.Owner == owner;
        }

        /// <summary>
        /// The cell across a side of cell (x, y), or null at the edge of the board.
        /// </summary>
        internal Cell Neighbour(int x, int y, int wall)
        {
            switch (wall)
            {
                case 0:
                    y++;
                    break;
                case 1:
                    x++;
                    break;
                case 2:
                    y--;
                    break;
                case 3:
                    x--;
                    break;
            }
            if (x < 0 || y < 0 || x >= this.Width || y >= this.Height)
                return null;
            return this.Cells[x][y];
        }

        /// <summary>
        /// A copy of the board whose cells and walls can change without changing this one.
        /// </summary>
        internal BoardState Copy()
        {
            BoardState copy = new BoardState(this.Width, this.Height);
            copy.XRotation = this.XRotation;
            copy.YRotation = this.YRotation;
            for (int x = 0; x < this.Width; x++)
            {
                for (int y = 0; y < this.Height; y++)
                {
                    Cell cell = this.Cells[x][y];
                    Cell cellCopy = copy.Cells[x][y];
                    cellCopy.Owner = cell.Owner;
                    cellCopy.Value = cell.Value;
                    cellCopy.Doubler = cell.Doubler;
                    for (int wall = 0; wall < 4; wall++)
                    {
                        if (cell.Walls[wall].Placed)
                            cellCopy.Walls[wall].PlaceWall();
                    }
                }
            }
            return copy;
        }
    }
}
