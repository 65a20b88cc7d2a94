/*
 * Value object for one wall placement: cell coordinates, a wall index, the view rotation when it
 * was made, and a Finished flag that tells the game the move is committed. EqualPosition lets a
 * shared wall be matched from either neighbouring cell.
 */
using System;

namespace RoomRental.GameComponents
{
    public class Turn
    {
        #region Properties
        public bool Finished
        {
            get;
            set;
        }

        public int X
        {
            get;
            set;
        }

        public int Y
        {
            get;
            set;
        }

        public int Wall 
        { 
            get; 
            set; 
        }

        public float XRotation
        { get; set; }

        public float YRotation
        { get; set; }

        public int Score
        { get; set; }
        #endregion

        #region Initialize

        public Turn() : this(0, 0, 0, false)
        { }

        public Turn(int x, int y, int wall, bool finished)
        {
            this.X = x;
            this.Y = y;
            this.Wall = wall;
            this.Finished = finished;
        }

        #endregion

        /// <summary>
        /// Throws for negative or int.MaxValue coordinates, so x + 1 and y + 1 below cannot
        /// overflow. Besides an exact match, wall 0 here equals wall 2 one row down, wall 1 equals
        /// wall 3 one column right, and the reverse; (2, 3, 0) matches a turn at (2, 4) with wall
        /// 2.
        /// </summary>
        public bool EqualPosition(int x, int y, int wall)
        {
            if (x < 0)
                throw new ArgumentOutOfRangeException("x", "x must be equal or greather than zero");
            if (x == int.MaxValue)
                throw new ArgumentOutOfRangeException("x", "x must be less than int.MaxValue");
            if (y < 0)
                throw new ArgumentOutOfRangeException("y", "y must be equal or greather than zero");
            if (y == int.MaxValue)
                throw new ArgumentOutOfRangeException("y", "y must be less than int.MaxValue");
            if (x == this.X && y == this.Y && wall == this.Wall)
                return true;
            if (wall == 0 && this.Wall == 2 && x == X && (y + 1) == Y)
                return true;
            if (wall == 1 && this.Wall == 3 && (x + 1) == X && y == Y)
                return true;
            if (wall == 2 && this.Wall == 0 && x == X && (y - 1) == Y)
                return true;
            if (wall == 3 && this.Wall == 1 && (x - 1) == X && y == Y)
                return true;
            return false;
        }
    }
}
