#region Using Statements
using Microsoft.Xna.Framework;
using ObnoRen.Menu;
using RoomRental.GameComponents;
using RoomRental.Screens;
#endregion

namespace RoomRental
{
    /// <summary>
    /// The game: a screen manager with the background and the main menu, and the game options
    /// that register themselves as the IGameOptions service.
    /// </summary>
    class RoomRentalGame : Game
    {
        GraphicsDeviceManager graphics;

        public RoomRentalGame()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";

            ScreenManager screenManager = new ScreenManager(this);
            Components.Add(screenManager);
            Components.Add(new GameOptions(this));

            screenManager.AddScreen(new BackgroundScreen());
            screenManager.AddScreen(new MainMenuScreen());
        }

        /// <summary>
        /// Clears the back buffer and its depth before the screens draw: the board clears only its colour.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            base.Draw(gameTime);
        }
    }
}
