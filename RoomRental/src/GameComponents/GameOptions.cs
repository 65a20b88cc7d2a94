using Microsoft.Xna.Framework;
using ObnoRen.Storage;
using Microsoft.Xna.Framework.Storage;
using System.Collections.ObjectModel;
using RoomRental.Classes;

namespace RoomRental.GameComponents
{
    /// <summary>
    /// GameOptions is a game component which server as an in-memory stoarge to retain any info about
    /// game options to aid in saving to options.sav
    /// </summary>
    internal class GameOptions : GameComponent, IGameOptions
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the GameOptions class and sets the StorageDevice
        /// to null. The SaveInfo and PlayerIndex collection
        /// is populated with default values.
        /// </summary>
        /// <param name="game">Game that is creating this component.</param>
        public GameOptions(Game game)
            : base(game)
        {
            // Default to enabled.
            StorageEnabled = true;

            // Add this component as a game service so GuideScreen classes can resolve
            // the singelton object of this class.
            Game.Services.AddService(typeof(IGameOptions), this);

            // Populate SaveInfo with some defaults.
            SaveInfo = new RoomRentalSaveInfo();
            SaveInfo.Music = true;
            SaveInfo.SoundEffects = true;


            // Allocate space for the player index choices.
            playerIndex = new Collection<int>();

            for (int i = 0; i < 4; i++)
            {
                playerIndex.Add((int)PlayerAI.NotIngame);
            }
        }

        #endregion

        #region Persist Game Information

        /// <summary>
        /// The SaveInfo object contains all necessary info to persist gameOption information
        /// </summary>
        public ISaveInfo SaveInfo
        {
            get;
            set;
        }
        public StorageDevice StorageDevice
        {
            get;
            set;
        }

        public bool StorageEnabled
        {
            get;
            set;
        }
        #endregion


        #region Player indexes for player indicator sprite resz
        /// <summary>
        /// this stores the player card number chosen by player at player
        /// selector
        /// </summary>
        private Collection<int> playerIndex;

        /// <summary>
        /// The player index collection which stores the player card choice per gamer
        /// </summary>
        public Collection<int> PlayerIndex
        {
            get { return playerIndex; }
        }
        #endregion
    }
}
