using ObnoRen.Storage;

namespace RoomRental.Classes
{
    /// <summary>
    /// The saved options of Room Rental: the shared settings plus the board, the players,
    /// the difficulty and the mode. XmlSerializer writes it to options.sav, so it is public.
    /// </summary>
    public class RoomRentalSaveInfo : SaveInfo
    {
        public int Width { get; set; }

        public int Height { get; set; }

        public int Players { get; set; }

        /// <summary>
        /// 0 Easy, 1 Mean, 2 Hard, 3 Expert.
        /// </summary>
        public int Difficulty { get; set; }

        /// <summary>
        /// 0 Classic, 1 Bonus Tiles.
        /// </summary>
        public int Mode { get; set; }

        public RoomRentalSaveInfo()
        {
            this.Width = 3;
            this.Height = 3;
            this.Players = 2;
            this.Difficulty = 0;
            this.Mode = 1;
        }
    }
}
