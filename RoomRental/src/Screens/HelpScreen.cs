/*
 * Shows the how-to-play text under a menu whose one right-aligned entry closes the screen.
 * LoadContent must run before the first Draw, because the text is wrapped there with helpFont to
 * the width of the title-safe area, after each "<br>" marker becomes a newline. The wrapped text
 * is kept and drawn each frame after the base menu, sliding and fading with the screen's
 * transition.
 */
using System;
using System.Text;

using ObnoRen;
using ObnoRen.Menu;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace RoomRental.Screens
{
    class HelpScreen : MenuScreen
    {
        string message;

        SpriteFont helpFont;

        #region Initialization

        public HelpScreen() : base(Resources.HowToPlay)
        {
            MenuEntry back = new MenuEntry(Resources.Back);
            back.RightAlign = true;
            back.Selected += BackMenuEntry_Selected;
            this.MenuEntries.Add(back);
        }

        private void BackMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
        }

        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            helpFont = content.Load<SpriteFont>(@"Fonts\Help");
        }

        #endregion

        #region Draw

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            Rectangle titleSafeArea = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea;
            // Wrapping needs helpFont, set in LoadContent, and the viewport, and the result is
            // kept in message, so this runs on the first draw only.
            if (message == null)
                message = WrapText(Resources.HowToPlayMessage.Replace("<br>", "\n"), titleSafeArea.Width);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // The text goes below the menu and slides up as the screen goes.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            // Squaring TransitionPosition eases the slide: at 0 the text sits at y 250, at 0.5 it
            // is 25 pixels higher at 225, and at 1 it reaches 150.
            Vector2 position = new Vector2(titleSafeArea.Left, 250 - transitionOffset * 100);
            // The alpha comes from TransitionAlpha, so the text fades in and out with the screen.
            Color textColor = new Color(255, 255, 192, (int)TransitionAlpha);

            spriteBatch.Begin();
            spriteBatch.DrawString(helpFont, message, position, textColor, Color.Black);
            spriteBatch.End();
        }

        /// <summary>
        /// Breaks each line of the text between words so that no line is wider than width.
        /// </summary>
        private string WrapText(string text, float width)
        {
            StringBuilder wrapped = new StringBuilder();
            foreach (string line in text.Split('\n'))
            {
                float lineWidth = 0;
                foreach (string word in line.Split(' '))
                {
                    // Each word is measured with its trailing space, so lineWidth also counts the
                    // spaces between words.
                    float wordWidth = helpFont.MeasureString(word + " ").X;
                    // The lineWidth > 0 test puts a word wider than width on a line of its own,
                    // with no empty line before it. With width 100 and words measuring 60 and 50,
                    // the second word starts a new line because 60 + 50 > 100.
                    if (lineWidth > 0 && lineWidth + wordWidth > width)
                    {
                        wrapped.Append('\n');
                        lineWidth = 0;
                    }
                    wrapped.Append(word).Append(' ');
                    lineWidth += wordWidth;
                }
                // Every source line ends with a newline, the last one too, and each line keeps its
                // trailing space.
                wrapped.Append('\n');
            }
            return wrapped.ToString();
        }
        #endregion
    }
}
