namespace RoomRental.Classes
{
    class Cell
    {
        /// <summary>
        /// Number of walls in a cell.
        /// </summary>
        private const int numberOfWalls = 4;

        /// <summary>
        /// Most cells are worth one point.
        /// </summary>
        internal int Value;

        /// <summary>
        /// The cell can have a double value.
        /// </summary>
        internal int Doubler
        { get; set; }

        internal Wall[] Walls
        { get; set; }

        internal int Owner
        { get; set; }

        internal Cell()
        {
            this.Owner = -1;
            this.Walls = new Wall[numberOfWalls];
            this.Value = 1;
            this.Walls[0] = new Wall();
            this.Walls[1] = new Wall();
            this.Walls[2] = new Wall();
            this.Walls[3] = new Wall();
        }

        internal int PlacedWalls
        {
            get
            {
                int count = 0;
                foreach (Wall wall in this.Walls)
                {
                    if (wall.Placed)
                    {
                        count++;
                    }
                }

                return count;
            }
        }
    }
}
