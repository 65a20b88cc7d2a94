/*
 * Builds the menu screen for editing board size, player count, difficulty, mode, vibration, music
 * and sound effects, either as the standalone default-options menu or, when given a follow-on
 * screen, as a match lobby. The constructor creates the entries and wires each one to a handler
 * that changes a private field and calls SetMenuEntryText to refresh the labels. LoadContent must
 * run before any handler, since it fetches the shared IGameOptions service and seeds the fields
 * from its SaveInfo. Leaving copies the fields back into SaveInfo; in the standalone case Back
 * also writes them to a storage device as XML, and FoundStorageDevice sends selector results to
 * saving or loading.
 */
using System;
using System.Globalization;
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using ObnoRen;
using ObnoRen.Input;
using ObnoRen.Menu;
using ObnoRen.Storage;

using RoomRental.Classes;

namespace RoomRental
{
    /// <summary>
    /// The options menu is brought up by choosing the options entry on the main menu.
    /// This screen lets the user tweak the board, players, difficulty, mode, vibration, music and sound effects.
    /// </summary>
    class OptionsMenuScreen : MenuScreen
    {
        #region Fields

        /// <summary>
        /// True only when the screen was built with a follow-on screen; the lobby then shows the
        /// Continue entry, the join/leave hints and the per-player list.
        /// </summary>
        bool Lobby { get { return nextScreen != null; } }

        /// <summary>
        /// Board width and height start at 3, the lower bound the Selected handlers wrap back to;
        /// LoadContent replaces them with saved values when SaveInfo exists.
        /// </summary>
        int _width = 3;
        int _height = 3;
        /// <summary>
        /// Players starts at 2, the lower bound of the 2..4 cycle in playersMenuEntry_Selected.
        /// </summary>
        int _players = 2;
        /// <summary>
        /// Difficulty index: 0 Easy, 1 Mean, 2 Hard; any other value, which only a loaded save
        /// could supply, shows as Expert.
        /// </summary>
        int _ai = 0;
        /// <summary>
        /// 0 means Classic and any other value Bonus Tiles; the toggle 1 - mode flips between 0 and
        /// 1.
        /// </summary>
        int mode = 1;
        /// <summary>
        /// Stored as a float but shown as on or off using a 0.5 threshold in SetMenuEntryText.
        /// </summary>
        float _vibration;
        Texture2D playerIndexTexture;

        bool _music;
        bool _soundEffects;

        Texture2D backTexture;
        Texture2D startTexture;

        SpriteFont font;
        SpriteFont playersFont;

        MenuEntry widthMenuEntry;
        MenuEntry heightMenuEntry;
        MenuEntry playersMenuEntry;
        MenuEntry aiMenuEntry;
        MenuEntry modeMenuEntry;
        MenuEntry vibrationMenuEntry;
        MenuEntry musicMenuEntry;
        MenuEntry soundEffectsMenuEntry;

        GameScreen nextScreen;

        IGameOptions gameOptions;

        public int Width { get { return _width; } }
        public int Height { get { return _height; } }

        public int Players { get { return _players; } }
        #endregion
        #region Initialization
        public OptionsMenuScreen() : this(null) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        public OptionsMenuScreen(GameScreen nextScreen)
            : base("Default Options")
        {
            // Set before anything else because MenuTitle, the Continue entry and SelectedEntry all
            // depend on whether a follow-on screen exists.
            this.nextScreen = nextScreen;

            if(this.nextScreen != null) MenuTitle = Resources.MatchOptions;

            // Create our menu entries.
            widthMenuEntry = new MenuEntry(string.Empty);
            // The board, player and AI entries are marked LockedInTrialMode, and their handlers
            // show a purchase prompt instead of changing values in trial mode.
            widthMenuEntry.LockedInTrialMode = true;
            heightMenuEntry = new MenuEntry(string.Empty);
            heightMenuEntry.LockedInTrialMode = true;
            playersMenuEntry = new MenuEntry(string.Empty);
            playersMenuEntry.LockedInTrialMode = true;
            aiMenuEntry = new MenuEntry(string.Empty);
            aiMenuEntry.LockedInTrialMode = true;
            vibrationMenuEntry = new MenuEntry(string.Empty);
            modeMenuEntry = new MenuEntry(string.Empty);
            musicMenuEntry = new MenuEntry(string.Empty);
            soundEffectsMenuEntry = new MenuEntry(string.Empty);

            // Called before LoadContent so every entry has a label built from the default field
            // values; LoadContent calls it again after reading saved values.
            SetMenuEntryText();

            MenuEntry startGameMenuEntry = new MenuEntry(Resources.Continue);
            MenuEntry backMenuEntry = new MenuEntry(Resources.Back);

            // Hook up menu event handlers.
            widthMenuEntry.Selected += widthMenuEntry_Selected;
            heightMenuEntry.Selected += heightMenuEntry_Selected;
            playersMenuEntry.Selected += playersMenuEntry_Selected;
            aiMenuEntry.Selected += aiMenuEntry_Selected;
            startGameMenuEntry.Selected += continueMenuEntry_Selected;
            backMenuEntry.Selected += backMenuEntry_Selected;
            vibrationMenuEntry.Selected += vibrationMenuEntry_Selected;
            modeMenuEntry.Selected += modeMenuEntry_Selected;
            musicMenuEntry.Selected += musicMenuEntry_Selected;
            soundEffectsMenuEntry.Selected += soundEffectsMenuEntry_Selected;

            // Add entries to the menu.
            MenuEntries.Add(widthMenuEntry);
            // Insertion order defines entry indices: width 0, height 1, players 2, AI 3, mode 4,
            // vibration 5, music 6, sound effects 7.
            MenuEntries.Add(heightMenuEntry);
            MenuEntries.Add(playersMenuEntry);
            MenuEntries.Add(aiMenuEntry);
            MenuEntries.Add(modeMenuEntry);
            MenuEntries.Add(vibrationMenuEntry);
            MenuEntries.Add(musicMenuEntry);
            MenuEntries.Add(soundEffectsMenuEntry);
            
            //adjust slecteditem in trial edition
            if (Guide.IsTrialMode) SelectedEntry = 4;

            // In the lobby, Continue is added at index 8 and preselected, overriding the
            // trial-mode choice of index 4 (mode, the first unlocked entry).
            if (this.nextScreen != null)
            {
                MenuEntries.Add(startGameMenuEntry);
                SelectedEntry = 8;
            }
            
            // Back is always added last, so it sits at index 8 in the standalone menu and at index
            // 9 in the lobby.
            MenuEntries.Add(backMenuEntry);

        }

        void modeMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            // Flips between 0 and 1; a loaded mode of 1 becomes 0 (Classic) and back again.
            mode = 1 - mode;
            SetMenuEntryText();
        }

        void soundEffectsMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            _soundEffects = !_soundEffects;
            // Unlike the board settings, sound effects and music are written into SaveInfo
            // immediately, so they take effect even if the screen is left through Continue.
            gameOptions.SaveInfo.SoundEffects = _soundEffects;
            SetMenuEntryText();
        }

        void musicMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            _music = !_music;
            gameOptions.SaveInfo.Music = _music;
            if (_music)
            {
                // Turning music on restarts cue 0 right away, and turning it off stops playback,
                // so the change is heard before anything is saved.
                ScreenManager.PlayCue(0);
            }
            else
            {
                ScreenManager.StopMusic();
            }
            SetMenuEntryText();
        }

        void vibrationMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            // Maps 0 to 1 and 1 to 0; a non-binary loaded value such as 0.3 becomes 0.7, so the
            // label changes from Off to On.
            _vibration = 1 - _vibration;

            SetMenuEntryText();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Runs every frame for controllers One through Three: holding Start claims the first
            // free slot in the four-entry PlayerIndex table unless that controller already holds
            // one, so holding the button never fills several slots.
            for (PlayerIndex p = PlayerIndex.One; p <= PlayerIndex.Three; p++)
            {
                GamePadState gpState = GamePad.GetState(p);

                if (gpState.IsButtonDown(Buttons.Start))
                {
                    bool playerInIndex = false;
                    for (int i = 0; i < 4; i++)
                    {
                        if (gameOptions.PlayerIndex[i] == (int)p)
                        {
                            playerInIndex = true;
                            break;
                        }
                    }
                    if (!playerInIndex)
                        for (int i = 0; i < 4; i++)
                        {
                            if (gameOptions.PlayerIndex[i] == (int)PlayerAI.NotIngame)
                            {
                                gameOptions.PlayerIndex[i] = (int)p;
                                break;
                            }
                        }
                }
            }
            // Holding Back clears the first slot held by that controller, returning it to
            // NotIngame so DrawPlayers lists it as a computer player.
            for (PlayerIndex p = PlayerIndex.One; p <= PlayerIndex.Three; p++)
            {
                if(GamePad.GetState(p).IsButtonDown(Buttons.Back))
                    for (int i = 0; i < 4; i++)
                    {
                        if (gameOptions.PlayerIndex[i] == (int)p)
                        {
                            gameOptions.PlayerIndex[i] = (int)PlayerAI.NotIngame;
                            break;
                        }
                    }
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(GameTime gameTime)
        {
            // The screen font is set before base.Draw so the base menu renders its entries with
            // this screen's options font.
            ScreenManager.Font = font;
            base.Draw(gameTime);
            // Half of a 1280-pixel width, i.e. 640, is the left edge for the player list and the
            // bottom hints.
            int w = 1280 * 4 / 8;

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();
            if (Lobby)
                DrawPlayers(w, spriteBatch);

            Viewport v = ScreenManager.GraphicsDevice.Viewport;

            // Anchors the hint line one text height above the bottom of the title-safe area;
            // measuring "Bg" covers both ascender and descender.
            Vector2 position = new Vector2(w, v.TitleSafeArea.Bottom - (int)font.MeasureString("Bg").Y);

            if (Guide.IsTrialMode)
            {
                // Drawn twice, first offset 4 pixels right and 4 down, then in white, giving the
                // trial notice a black drop shadow placed 250 pixels above the hint line.
                spriteBatch.DrawString(font, "More options in Full Game:\nAdjustable boards\nMore Players, more AI", position - new Vector2(-4, 246), Color.Black);
                spriteBatch.DrawString(font, "More options in Full Game:\nAdjustable boards\nMore Players, more AI", position - new Vector2(0, 250), Color.White);
            }
            if (Lobby)
            {
                spriteBatch.Draw(startTexture, new Rectangle((int)position.X, (int)position.Y, font.LineSpacing, font.LineSpacing), Color.White, Color.Black);
                spriteBatch.DrawString(font, Resources.Join, position + new Vector2(startTexture.Width, 0), Color.White, Color.Black);
                // Moves the Back hint past the Start icon, the Join text and a 20-pixel gap so
                // both hints share one line.
                position.X += startTexture.Width + font.MeasureString(Resources.Join).X + 20;
                spriteBatch.Draw(backTexture, new Rectangle((int)position.X, (int)position.Y, font.LineSpacing, font.LineSpacing), Color.White, Color.Black);
                spriteBatch.DrawString(font, Resources.Leave, position + new Vector2(backTexture.Width, 0), Color.White, Color.Black);
            }
            spriteBatch.End();
        }

        void DrawPlayers(int menu2Left, SpriteBatch spriteBatch)
        {
            // Only the first _players slots of PlayerIndex are listed; each row is one menu-entry
            // height lower than the previous, starting at y 160.
            for (int i = 0; i < _players; i++)
            {
                string text = Resources.PlayerFormat;
                if (gameOptions.PlayerIndex[i] == (int)PlayerAI.NotIngame)
                    text += Resources.Computer;
                else
                {
                    // Measures the label formatted with a two-digit number so the controller icon
                    // sits just to the right of the "player" text.
                    int left = menu2Left + (int)playersFont.MeasureString(string.Format(CultureInfo.CurrentCulture, text, 22)).X;
                    // Turns the icon a quarter turn for each controller index, so its rotation
                    // shows which pad holds the slot.
                    float rotation = gameOptions.PlayerIndex[i] * MathHelper.PiOver2;
                    // Centered half a row below 155 + i * rowHeight; the origin (50, 50) is the
                    // rotation pivot in the source texture.
                    spriteBatch.Draw(playerIndexTexture, new Rectangle(left, 155 + i * widthMenuEntry.GetHeight(this) + widthMenuEntry.GetHeight(this) / 2, 30, 30), null, Color.White, Color.Black, rotation, new Vector2(50, 50), SpriteEffects.None, 0);
                    // Appends the gamertag of any signed-in gamer whose controller matches this
                    // slot's controller.
                    for (int j = 0; j < SignedInGamer.SignedInGamers.Count; j++)
                    {
                        if ((int)SignedInGamer.SignedInGamers[j].PlayerIndex == gameOptions.PlayerIndex[i])
                            text += "   " + SignedInGamer.SignedInGamers[j].Gamertag;
                    }
                }
                // The label is formatted with i + 1, so slots appear numbered from 1.
                spriteBatch.DrawString(playersFont, string.Format(CultureInfo.CurrentCulture, text, i + 1), new Vector2(menu2Left, 160 + i * widthMenuEntry.GetHeight(this)), Color.White, Color.Black);
            }
        }

        void continueMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            // Copies the fields into SaveInfo but does not write them to a storage device; only
            // Back in the standalone menu does that.
            SaveScreenToOptions();
            if (nextScreen != null)
            {
                // When the follow-on screen is the pause menu, this screen just closes and play
                // resumes beneath; any other screen is opened through the loading screen for the
                // pressing controller.
                if (nextScreen.GetType() == typeof(Screens.PauseMenuScreen))
                    ExitScreen();
                else
                    LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, nextScreen);
            }
        }

        void aiMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            if (!Guide.IsTrialMode)
            {
                _ai++;
                // Cycles 0, 1, 2, 0, so Expert is never reached by pressing this entry.
                if (_ai > 2)
                    _ai = 0;

                SetMenuEntryText();
            }
            else
            {
                string message = "Changing the AI\nis only available in the Full Game.";
                
                PurchaseMessage(e, message);
            }
        }

        void playersMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            if (!Guide.IsTrialMode)
            {
                _players++;
                // Cycles 2, 3, 4, 2.
                if (_players > 4)
                    _players = 2;

                SetMenuEntryText();
            }
            else
            {
                string message = "Changing the number of players\nis only available in the Full Game.";

                PurchaseMessage(e, message);
            }
        }

        void PurchaseMessage(PlayerIndexEventArgs e, string message)
        {
            // The prompt offers a purchase option whose Purchased event opens the marketplace for
            // the controller that pressed it.
            MessageBoxScreen purchaseMessageBox = new MessageBoxScreen(message);
            purchaseMessageBox.ShowPurchase = true;
            purchaseMessageBox.Purchased += purchaseMessageBox_Purchased;
            ScreenManager.AddScreen(purchaseMessageBox, e.PlayerIndex);
        }

        void purchaseMessageBox_Purchased(object sender, PlayerIndexEventArgs e)
        {
            PlayerIndex CurrPlayer = e.PlayerIndex;

            // Purchasing needs a signed-in gamer on that controller with the content-purchase
            // privilege; otherwise a not-signed-in message is shown instead.
            if (CanPurchase(CurrPlayer))
                Guide.ShowMarketplace(CurrPlayer);
            else
            {
                MessageBoxScreen NotSignedInScreen = new MessageBoxScreen(Resources.ErrorNotSignedIn);
                ScreenManager.AddScreen(NotSignedInScreen, e.PlayerIndex);
            }
        }

        public bool CanPurchase(PlayerIndex CurrPlayer)
        {
            // Returns false when no signed-in gamer uses the controller, and also when one does
            // but lacks AllowPurchaseContent.
            foreach (SignedInGamer gamer in SignedInGamer.SignedInGamers)
            {
                if (gamer.PlayerIndex == CurrPlayer)
                    if (gamer.Privileges.AllowPurchaseContent) return true;
            }
            return false;
        }

        public override void LoadContent()
        {
            base.LoadContent();
            
            ContentManager content = ScreenManager.Game.Content;

            // The shared options service holds SaveInfo and the PlayerIndex table used by Update,
            // Draw and every save path.
            gameOptions = (IGameOptions)ScreenManager.Game.Services.GetService(typeof(IGameOptions));

            if (gameOptions != null && gameOptions.SaveInfo != null)
            {
                // Board size, players, difficulty and mode live only on RoomRentalSaveInfo, so
                // SaveInfo must be that type at runtime for these casts to succeed.
                _width = ((RoomRentalSaveInfo)gameOptions.SaveInfo).Width;
                _height = ((RoomRentalSaveInfo)gameOptions.SaveInfo).Height;
                _players = ((RoomRentalSaveInfo)gameOptions.SaveInfo).Players;
                _vibration = gameOptions.SaveInfo.Vibration;
                _music = gameOptions.SaveInfo.Music;
                _soundEffects = gameOptions.SaveInfo.SoundEffects;
                _ai = ((RoomRentalSaveInfo)gameOptions.SaveInfo).Difficulty;
                mode = ((RoomRentalSaveInfo)gameOptions.SaveInfo).Mode;
            }
            // Puts the controlling player's pad in the IngamePlayer slot; ControllingPlayer must
            // be set, since .Value on an empty nullable throws.
            gameOptions.PlayerIndex[(int)PlayerAI.IngamePlayer] = (int)ControllingPlayer.Value;
            // Relabels the entries with the values just loaded.
            SetMenuEntryText();

            font = content.Load<SpriteFont>("Fonts\\Options");
            playersFont = content.Load<SpriteFont>("Fonts\\Players");
            playerIndexTexture = content.Load<Texture2D>("Textures\\PlayerIndex");
            backTexture = content.Load<Texture2D>("Textures\\xboxControllerBack");
            startTexture = content.Load<Texture2D>("Textures\\xboxControllerStart");
        }

        void SetMenuEntryText()
        {
            widthMenuEntry.Text = Resources.WidthMenu + Width.ToString(CultureInfo.CurrentUICulture);
            heightMenuEntry.Text = Resources.HeightMenu + Height.ToString(CultureInfo.CurrentUICulture);
            playersMenuEntry.Text = Resources.PlayersMenu + Players.ToString(CultureInfo.CurrentUICulture);
            string difficulty;
            if (_ai == 0)
                difficulty = "Easy";
            else if (_ai == 1)
                difficulty = "Mean";
            else if (_ai == 2)
                difficulty = "Hard";
            else
                difficulty = "Expert";
            aiMenuEntry.Text = "Difficulty: " + difficulty;
            if (mode == 0)
                modeMenuEntry.Text = "Mode: Classic";
            else
                modeMenuEntry.Text = "Mode: Bonus Tiles";

            string vibration = "On";
            if (_vibration < 0.5f)
                vibration = "Off";
            vibrationMenuEntry.Text = "Vibration: " + vibration;

            string music = "Off";
            if (_music)
                music = "On";
            musicMenuEntry.Text = "Music: " + music;

            string soundEffects = "Off";
            if (_soundEffects)
                soundEffects = "On";
            soundEffectsMenuEntry.Text = "Sound Effects: " + soundEffects;
        }

        void widthMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            if (!Guide.IsTrialMode)
            {
                _width++;
                // Cycles 3 through 10, then wraps back to 3; height below follows the same range.
                if (_width > 10)
                    _width = 3;
                SetMenuEntryText();
            }
            else
            {
                string message = "Changing the shape of the board\nis only available in the Full Game.";
                          
                PurchaseMessage(e, message);
            }
        }

        void heightMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            if (!Guide.IsTrialMode)
            {
                _height++;
                if (_height > 10)
                    _height = 3;
                SetMenuEntryText();
            }
            else
            {
                string message = "Changing the shape of the board\nis only available in the Full Game.";
                PurchaseMessage(e, message);
            }
        }

        void backMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            // Only the standalone menu saves on Back; in the lobby Back leaves without copying the
            // fields, so edits there are dropped.
            if (nextScreen == null)
            {
                SaveScreenToOptions();
                StoreOptions();
            }
            ExitScreen();
        }

        void StoreOptions()
        {
            // Nothing is written when storage is disabled; without a chosen device the storage
            // selector is shown, and FoundStorageDevice saves once the player picks a device.
            if (gameOptions.StorageEnabled)
            {
                if (gameOptions.StorageDevice == null)
                {
                    bool success = true;
                    while (success)
                    {
                        try
                        {
                            // The "save" state object tells FoundStorageDevice to save, not load,
                            // when the selector returns.
                            StorageDevice.BeginShowSelector(FoundStorageDevice, "save");
                            success = false;
                        }
                        catch (Exception)
                        {
                            MessageBoxScreen errorMemory = new MessageBoxScreen(Resources.ErrorMemoryUnit);
                            ScreenManager.AddScreen(errorMemory, ControllingPlayer);
                            success = false;
                        }
                    }
                    SaveGame(gameOptions.StorageDevice);
                }
                else
                    SaveGame(gameOptions.StorageDevice);
            }
        }

        void SaveScreenToOptions()
        {
            ((RoomRentalSaveInfo)gameOptions.SaveInfo).Width = _width;
            ((RoomRentalSaveInfo)gameOptions.SaveInfo).Height = _height;
            ((RoomRentalSaveInfo)gameOptions.SaveInfo).Players = _players;
            gameOptions.SaveInfo.Vibration = _vibration;
            gameOptions.SaveInfo.Music = _music;
            gameOptions.SaveInfo.SoundEffects = _soundEffects;
            ((RoomRentalSaveInfo)gameOptions.SaveInfo).Difficulty = _ai;
            ((RoomRentalSaveInfo)gameOptions.SaveInfo).Mode = mode;
        }

        /// <summary>
        /// This is the callback for when guide returns
        /// </summary>
        void FoundStorageDevice(IAsyncResult result)
        {
            // The selector returns null when the player backs out, in which case nothing is saved
            // or loaded.
            StorageDevice device = StorageDevice.EndShowSelector(result);
            if (device != null)
            {
                if ((string)result.AsyncState == "save")
                    SaveGame(device);
                if ((string)result.AsyncState == "load")
                    LoadGameOptions(device);
            }
        }

        void SaveGame(StorageDevice storageDevice)
        {
            if (storageDevice != null)
            {
                StorageContainer container = null;
                Stream stream = null;
                try
                {
                    // Opening the container is made synchronous by waiting on the async handle
                    // before EndOpenContainer.
                    IAsyncResult aResult = storageDevice.BeginOpenContainer("RoomRental", null, null);
                    aResult.AsyncWaitHandle.WaitOne();
                    container = storageDevice.EndOpenContainer(aResult);
                    aResult.AsyncWaitHandle.Close();

                    // Check to see whether the save exists.
                    if (container.FileExists("options.sav"))
                        //Delete it so that we can create one fresh after puting back.
                        container.DeleteFile("options.sav");

                    //Create a new file
                    stream = container.CreateFile("options.sav");

                    //Create a new file and convert object into xml and write to file
                    System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(RoomRentalSaveInfo));


                    serializer.Serialize(stream, gameOptions.SaveInfo);

                    //Close the file
                    stream.Close();
                    container.Dispose();
                    // A successful save also closes this screen.
                    ExitScreen();
                }
                catch (Exception)
                {
                    // Any failure during open, delete, create or serialize closes whatever was
                    // opened and shows an OK-only message; SaveInfo keeps its in-memory values.
                    if (stream != null)
                        stream.Close();
                    if (container != null)
                        container.Dispose();
                    MessageBoxScreen errorMemory = new MessageBoxScreen("Error with memory unit. Saving options aborted.");
                    errorMemory.ShowOnlyOk = true;
                    ScreenManager.AddScreen(errorMemory, ControllingPlayer);
                }
            }
        }

        void errorMemory_Canceled(object sender, PlayerIndexEventArgs e)
        {
        }

        void errorMemory_Accepted(object sender, PlayerIndexEventArgs e)
        {
            // Closes this screen when the error message is accepted.
            ExitScreen();
        }

        void ShowError()
        {
            MessageBoxScreen messageBox =
                new MessageBoxScreen("Error with memory unit. Saving options aborted.", "Retry", "OK");

            // The Accepted button is labelled Retry and runs the whole store sequence again,
            // including the device check; Cancel closes this screen.
            messageBox.Accepted += new EventHandler<PlayerIndexEventArgs>(messageBox_Retry);
            messageBox.Canceled += new EventHandler<PlayerIndexEventArgs>(messageBox_Canceled);

            ScreenManager.AddScreen(messageBox, ControllingPlayer);
        }

        void messageBox_Canceled(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
        }

        void messageBox_Retry(object sender, PlayerIndexEventArgs e)
        {
            StoreOptions();
        }

        void LoadGameOptions(StorageDevice storageDevice)
        {
            IAsyncResult result = storageDevice.BeginOpenContainer("RoomRental", null, null);

            result.AsyncWaitHandle.WaitOne();

            StorageContainer container = storageDevice.EndOpenContainer(result);

            result.AsyncWaitHandle.Close();

            //Check to see whether the save exists
            if (!container.FileExists("options.sav"))
            {
                container.Dispose();

                return;
            }
                      
            Stream stream = container.OpenFile("options.sav", FileMode.Open);
            try
            {
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(RoomRentalSaveInfo));

                // On success SaveInfo is replaced with a new object, so any reference held to the
                // old one no longer sees later changes.
                gameOptions.SaveInfo = (RoomRentalSaveInfo)serializer.Deserialize(stream);
            }
            // A corrupt or older file keeps the current options.
            catch (InvalidOperationException)
            {
            }
            finally
            {
                // The stream and container are released whether or not deserialization succeeded.
                stream.Close();
                container.Dispose();
            }
        }
        #endregion

    }    
}
