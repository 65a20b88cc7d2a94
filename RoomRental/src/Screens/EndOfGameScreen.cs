/*
 * Popup menu shown at game end that lists each player's name and score, highest first, above two
 * menu entries. LoadContent fetches the font and the IGameState service, so Draw depends on it
 * having run. Both entries remove every GameplayScreen and close this popup. One then loads a new
 * game through the loading screen, and the other restores the background and main menu.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ObnoRen;
using ObnoRen.Input;
using ObnoRen.Menu;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using RoomRental.Interfaces;

namespace RoomRental.Screens
{
    class EndOfGameScreen : MenuScreen
    {
        private MenuEntry replayMenuEntry;
        private MenuEntry backMenuEntry;
        SpriteFont font;
        IGameState gameState;

        public EndOfGameScreen() : this("End of Game") { }

        public EndOfGameScreen(string menuTitle) : base (menuTitle)
        {
            IsPopup = true;
            replayMenuEntry = new MenuEntry("New game");
            backMenuEntry = new MenuEntry("Back to menu");
            replayMenuEntry.Selected += replayMenuEntry_Selected;
            backMenuEntry.Selected += backMenuEntry_Selected;
            MenuEntries.Add(replayMenuEntry);
            MenuEntries.Add(backMenuEntry);            
        }

        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            font = content.Load<SpriteFont>("Fonts\\Options");
            // The service lookup is cast directly and Draw dereferences it, so an IGameState must
            // be registered before this screen loads.
            gameState = (IGameState)ScreenManager.Game.Services.GetService(typeof(IGameState));
            base.LoadContent();
        }

        void replayMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            RemoveGamePlayScreen();
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new GameplayScreen());            
            ExitScreen();
        }

        private void RemoveGamePlayScreen()
        {
            GameScreen[] screens = ScreenManager.GetScreens();
            // The type must match exactly, so subclasses of GameplayScreen are left in place.
            foreach (GameScreen screen in screens)
                if (screen.GetType() == typeof(GameplayScreen))
                    this.ScreenManager.RemoveScreen(screen);
        }

        void backMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            RemoveGamePlayScreen();
            ScreenManager.AddScreen(new BackgroundScreen());
            ScreenManager.AddScreen(new MainMenuScreen());
            ExitScreen();
        }

        public override void Draw(GameTime gameTime)
        {
            this.ScreenManager.Font = font;
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Vector2 titlePosition = new Vector2(220, 300);
            // Squaring the transition position eases the slide. For example, a position of 0.5
            // gives an offset of 0.25: 64 pixels left while transitioning on, or 128 pixels right
            // while going off.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            if (ScreenState == ScreenState.TransitionOn)
                titlePosition.X -= transitionOffset * 256;
            else
                titlePosition.X += transitionOffset * 512;
            
            List<IPlayer> sortedPlayers = new List<IPlayer>();
            foreach (IPlayer p in gameState.Players)
            {
                int i = 0;
                // This is a descending insertion sort that puts each player before the first lower
                // score, so ties keep their Players order. Scores 5a, 9, 5b become 9, 5a, 5b.
                for (; i < sortedPlayers.Count; i++)
                    if (sortedPlayers[i].Score < p.Score)
                        break;
                sortedPlayers.Insert(i, p);
            }
            // The width of a five-character sample reserves a score column, and names are drawn
            // that far right of the score.
            int spaceNeeded = (int)font.MeasureString("12530").X;
            
            // Draw the scores.
            spriteBatch.Begin();
            foreach (IPlayer p in sortedPlayers)
            {
                spriteBatch.DrawString(font, p.Name, titlePosition + new Vector2(spaceNeeded, 0), p.Color, Color.Black);                
                spriteBatch.DrawString(font, p.Score.ToString(CultureInfo.CurrentCulture), titlePosition, Color.White, Color.Black);
                // Each player's row sits 50 pixels below the previous one.
                titlePosition.Y += 50;
            }
            spriteBatch.End();

            // Draw the menu.
            base.Draw(gameTime);
        }
    }
}
