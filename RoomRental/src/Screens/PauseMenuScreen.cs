/*
 * Pause popup drawn over the game with Resume, Options, How to Play and Quit entries. Resume
 * closes the popup, Options and How to Play push their screens on top, and Quit opens a
 * confirmation box. Accepting that box calls LoadingScreen with a new background screen and main
 * menu. Draw darkens whatever lies beneath before the menu itself is drawn.
 */
using System;
using ObnoRen;
using ObnoRen.Input;
using ObnoRen.Menu;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace RoomRental.Screens
{
    class PauseMenuScreen : MenuScreen
    {
        #region Initialization

        public PauseMenuScreen() : base("Paused")
        {
            this.IsPopup = true;
            MenuEntry resume = new MenuEntry("Resume Game");
            MenuEntry optionsEntry = new MenuEntry(Resources.Options);
            MenuEntry helpEntry = new MenuEntry(Resources.HowToPlay);
            MenuEntry quit = new MenuEntry("Quit Game");

            resume.Selected += ResumeGameMenuEntrySelected;
            optionsEntry.Selected += optionsMenuEntry_Selected;
            quit.Selected += QuitGameMenuEntrySelected;

            this.MenuEntries.Add(resume);
            this.MenuEntries.Add(optionsEntry);
            this.MenuEntries.Add(helpEntry);
            this.MenuEntries.Add(quit);
            // The help handler is attached after the entry is already in the list, which works
            // because selection happens only later.
            helpEntry.Selected += new EventHandler<PlayerIndexEventArgs>(HelpMenuEntry_Selected);
        }

        void optionsMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new OptionsMenuScreen(this), e.PlayerIndex);
        }

        void HelpMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new HelpScreen(), e.PlayerIndex);

        }

        #endregion
        
        #region Update

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        #endregion

        #region Handle Input

        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen("Are you sure you want to quit this game?");
            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;
            // The box is opened for ControllingPlayer, not for the player index carried by the
            // event.
            ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
        }
        #endregion


        void ResumeGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
        }


        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Accepting the confirmation leaves the game for the main menu, shown over a new
            // background screen.
            LoadingScreen.Load(ScreenManager, false, null,
                               new BackgroundScreen(),
                               new MainMenuScreen());
        }

        #region Draw

        ///// <summary>
        ///// Draws the pause menu screen. This darkens down the gameplay screen that is underneath us,
        ///// and then chains to the base MenuScreen.Draw.
        ///// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Darkens to two-thirds of the transition alpha (255 gives 170), so the game behind
            // fades along with the popup, before the base class draws the menu.
            ScreenManager.FadeBackBufferToBlack(this.TransitionAlpha * 2 / 3);
            base.Draw(gameTime);
        }
        #endregion
    }
}
