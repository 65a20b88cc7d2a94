/*
 * Tracks whether a wall has been placed: the flag starts false and only PlaceWall sets it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RoomRental.Classes
{
    class Wall
    {
        private bool _placed = false;

        internal bool Placed
        {
            get { return _placed; }
        }

        /// <summary>
        /// Repeated calls leave the flag true, since the class has no way to clear it.
        /// </summary>
        internal void PlaceWall()
        {
            this._placed = true;
        }
    }
}
