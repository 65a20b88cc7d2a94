namespace RoomRental.Classes
{
    /// <summary>
    /// Values in the seats of GameOptions.PlayerIndex besides a pad's PlayerIndex.
    /// </summary>
    enum PlayerAI
    {
        /// <summary>
        /// The seat the controlling player takes.
        /// </summary>
        IngamePlayer = 0,

        /// <summary>
        /// An empty seat: the computer plays it.
        /// </summary>
        NotIngame = 5
    }
}
