using System;
using System.IO;
using System.Linq;
using ObnoRen.Menu;
using ObnoRen.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using RoomRental.GameComponents;
using ObnoRen.Storage;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace RoomRental.Screens
{
    /// <summary>
    /// The main menu screen. Players can start a game, change options, read how
    /// to play, view the credits or exit. In trial mode the full game can be
    /// purchased from here as well.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        #region Fields
        private bool loadOptions;
        GameOptions gameOptions;
        SpriteFont font;
        #endregion

        #region Initialization
        /// <summary>
        /// Constructor.
        /// </summary>
        public MainMenuScreen()
            : base(Resources.Title)
        {
            // Create our menu entries.
            MenuEntry playGameMenuEntry = new MenuEntry(Resources.Play);
            MenuEntry optionsMenuEntry = new MenuEntry(Resources.Options);
            MenuEntry howToPlayEntry = new MenuEntry(Resources.HowToPlay);
            MenuEntry purchaseMenuEntry = new MenuEntry(Resources.Purchase);
            MenuEntry creditsMenuEntry = new MenuEntry(Resources.Credits);
            MenuEntry exitMenuEntry = new MenuEntry(Resources.Exit);

            // Hook up menu event handlers.
            playGameMenuEntry.Selected += LocalGameMenuEntrySelected;
            optionsMenuEntry.Selected += OptionsMenuEntrySelected;
            howToPlayEntry.Selected += HowToPlayMenuEntry_Selected;
            purchaseMenuEntry.Selected += PurchaseMenuEntry_Selected;
            creditsMenuEntry.Selected += CreditMenuEntry_Selected;
            exitMenuEntry.Selected += ExitMenuEntry_Selected;

            // Add entries to the menu.
            MenuEntries.Add(playGameMenuEntry);
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(howToPlayEntry);
            if(Guide.IsTrialMode)
                MenuEntries.Add(purchaseMenuEntry);
            MenuEntries.Add(creditsMenuEntry);
            MenuEntries.Add(exitMenuEntry);

            loadOptions = true;
        }



        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent MainMenuScreen tries to load this same content,
        /// it will just get back another reference to the already loaded data.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            // Get gameOptions instance from game service provider
            gameOptions = (GameOptions)ScreenManager.Game.Services.GetService(typeof(IGameOptions));

            ContentManager content 
                = ScreenManager.Game.Content;
            font = content.Load<SpriteFont>(@"Fonts\MainMenu");
        }
        #endregion


        #region Handle Input

        void CreditMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new CreditsScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Exit menu entry was chosen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ExitMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }

        /// <summary>
        /// purchase the standard mode
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void PurchaseMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            PlayerIndex PlayerControlling = e.PlayerIndex;

            if (CanPurchase(PlayerControlling))
            {
                Guide.ShowMarketplace(PlayerControlling);
            }
            //cannot purchase, notification will be displayed
            else
            {
                MessageBoxScreen newScreen = new MessageBoxScreen(Resources.ErrorNotSignedIn);
                ScreenManager.AddScreen(newScreen, e.PlayerIndex);
            }
        }

        /// <summary>
        /// check local gamer privilege to purchase content
        /// </summary>
        /// <param name="CurrPlayer"></param>
        /// <returns></returns>
        public bool CanPurchase(PlayerIndex CurrPlayer)
        {
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                if (gamer.PlayerIndex == CurrPlayer)
                {
                    if (gamer.Privileges.AllowPurchaseContent)
                        return (true);
                }
            }

            //no gamer
            return (false);
        }

        void confirmmessageBox_Canceled(object sender, PlayerIndexEventArgs e)
        {
            gameOptions.StorageEnabled = false;
        }

        void confirmmessageBox_Accepted(object sender, PlayerIndexEventArgs e)
        {
            loadOptions = true;
        }

        /// <summary>
        /// How to Play screen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void HowToPlayMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new HelpScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the Play Game menu entry is selected.
        /// </summary>
        void LocalGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new OptionsMenuScreen(new GameplayScreen()), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the Options menu entry is selected.
        /// </summary>
        void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new OptionsMenuScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// When the user cancels the main menu, ask if they want to exit the application.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(Resources.SureExit);

            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmExitMessageBox, playerIndex);
        }

        private void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.Game.Exit();
        }

        #endregion

        #region Save Game Options

        /// <summary>
        /// Update method - if the game options still need loading and no storage device
        /// is selected, ask the player to select one so the options can be read
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="anotherScreenHasFocus"></param>
        /// <param name="coveredByOtherScreen"></param>
        public override void Update(GameTime gameTime, bool anotherScreenHasFocus, bool coveredByOtherScreen)
        {
            // check whether the options still need to be loaded
            if (loadOptions)
            {
                if (gameOptions.StorageDevice == null && gameOptions.StorageEnabled)
                {
                    if (!Guide.IsVisible)
                    {
                        loadOptions = false;

                        try
                        {
                            StorageDevice.BeginShowSelector(FoundStorageDevice, "load");

                        }

                        //tried to load options while the guide was up
                        catch (GuideAlreadyVisibleException)
                        {
                            loadOptions = true;
                        }

                        catch (Exception)
                        {
                            MessageBoxScreen newScreen = new MessageBoxScreen(Resources.ErrorMemoryUnit);
                            ScreenManager.AddScreen(newScreen, ControllingPlayer);
                        }

                    }

                }
            }

            base.Update(gameTime, anotherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(GameTime gameTime)
        {
            // change default font to a new  and draw method using new font
            ScreenManager.Font = font;
            base.Draw(gameTime);
        }

        /// <summary>
        /// load games saved options
        /// </summary>
        /// <param name="result"></param>
        void FoundStorageDevice(IAsyncResult result)
        {
            // store the selected player device
            StorageDevice storageDevice = StorageDevice.EndShowSelector(result);

            if (storageDevice != null)
            {
                gameOptions.StorageDevice = storageDevice;

                if ((string)result.AsyncState == "load")
                {
                    LoadGameOptions(storageDevice);
                }
            }

            // if no storage device selected, ask if they want to continue
            // if so the game cannot not be saved during game play
            // if no, user shall re-select a storage device again
            else
            {
                MessageBoxScreen confirmmessageBox = new MessageBoxScreen(Resources.ConfirmCancelStorage);
                confirmmessageBox.Accepted += confirmmessageBox_Accepted;
                confirmmessageBox.Canceled += confirmmessageBox_Canceled;
                ScreenManager.AddScreen(confirmmessageBox, ControllingPlayer);
            }
        }

        /// <summary>
        /// load saved options if they exist from the last game save
        /// </summary>
        /// <param name="storageDevice"></param>
        void LoadGameOptions(StorageDevice storageDevice)
        {

            IAsyncResult result = storageDevice.BeginOpenContainer("RoomRental", null, null);

            result.AsyncWaitHandle.WaitOne();

            StorageContainer container = storageDevice.EndOpenContainer(result);

            // close the wait handle.
            result.AsyncWaitHandle.Close();

            string filename = "options.sav";

            // Check to see whether the options file exists;

            if (!container.FileExists(filename))
            {
                // If not, dispose of the container and return
                // default sound on, volume on, max and min volume
                container.Dispose();
                return;
            }

            // Open the file.
            Stream stream = container.OpenFile(filename, FileMode.Open);
            try
            {
                // Read the sound and volume.
                XmlSerializer serializer = new XmlSerializer(typeof(RoomRental.Classes.RoomRentalSaveInfo));

                // save the gameOption to service provider from this game component
                gameOptions.SaveInfo = (RoomRental.Classes.RoomRentalSaveInfo)serializer.Deserialize(stream);
            }
            // A corrupt or older file keeps the default options.
            catch (InvalidOperationException)
            {
            }
            finally
            {
                // Close the file.
                stream.Close();

                // Dispose the container, to commit changes
                // and release the container.
                container.Dispose();
            }
        }
        #endregion
    }
}
