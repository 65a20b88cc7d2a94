/*
 * Draws one full-screen background behind the menu screens, tinted dark gray. LoadContent takes
 * the texture from ScreenManager, so ScreenManager must have its BackgroundTexture set before this
 * screen loads. Update overrides the covered flag so this screen stays shown while others sit on
 * top of it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace ObnoRen.Menu
{
    public class BackgroundScreen : GameScreen
    {
        ContentManager content;
        Texture2D backgroundTexture;

        public BackgroundScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            // The texture belongs to ScreenManager and is shared, so this screen only keeps a
            // reference to it.
            backgroundTexture = ScreenManager.BackgroundTexture;
        }

        public override void UnloadContent()
        {
            if (content != null)
            {
            }
        }

        /// <summary>
        /// Updates the background screen. Unlike most screens, this should not
        /// transition off even if it has been covered by another screen: it is
        /// supposed to be covered, after all! This overload forces the
        /// coveredByOtherScreen parameter to false in order to stop the base
        /// Update method wanting to transition off.
        /// </summary>
        public override void Update(GameTime gameTime,
                                    bool anotherScreenHasFocus,
                                    bool coveredByOtherScreen)
        {
            base.Update(gameTime, anotherScreenHasFocus, false);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            // A rectangle the size of the viewport stretches the texture to fill the screen,
            // whatever its own size.
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);

            spriteBatch.Begin();

            // The DarkGray tint multiplies each texel's color, so the background is drawn darker
            // than the stored image.
            spriteBatch.Draw(backgroundTexture, fullscreen,
                             Color.DarkGray);
            spriteBatch.End();
        }

    }
}
