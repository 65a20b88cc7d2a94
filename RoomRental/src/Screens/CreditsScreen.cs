/*
 * Menu screen whose only entry, Back, closes it, with fixed heading and name lines drawn centred
 * in the title-safe area. LoadContent must run before Draw, which uses the help font it loads and
 * also sets it as ScreenManager's font. The Back entry sits in the bottom-right corner and slides
 * with the screen transition. The credit lines shift and fade with that transition.
 */
using System;

using ObnoRen;
using ObnoRen.Menu;
using ObnoRen.Input;
using ObnoRen.Audio;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;

namespace RoomRental.Screens
{
    class CreditsScreen : MenuScreen
    {
        string message;

        SpriteFont helpFont;

        #region Initialization

        public CreditsScreen() : base("Credits")
        {
            MenuEntry back = new MenuEntry("Back");
            back.RightAlign = true;
            back.Selected += BackMenuEntry_Selected;
            this.MenuEntries.Add( back);
        }

        private void BonusMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        { }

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
            ScreenManager.Font = helpFont;

            message = Resources.HowToPlayMessage;

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Draw from the bottom of the screen, since that's
            // where our exit menu entry is located.
            int y = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Bottom - (int)helpFont.MeasureString("Back").Y;
            // The trailing space in the measured text leaves a gap between the entry and the right
            // edge of the safe area.
            int x = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Right - (int)helpFont.MeasureString("Back ").X;
            Vector2 position = new Vector2(x, y);
            // Squaring TransitionPosition eases the slide. Halfway through, the offset is 0.25,
            // which moves the entry 64 px left while appearing or 128 px right while leaving.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            if (ScreenState == ScreenState.TransitionOn)
                position.X -= transitionOffset * 256;
            else
                position.X += transitionOffset * 512;

            spriteBatch.Begin();


            // Draw the menu entries.
            for (int i = 0; i < MenuEntries.Count; i++)
            {
                MenuEntry menuEntry = MenuEntries[i];
                // Always true, so the single entry is drawn in its selected style.
                bool isSelected = true;
                menuEntry.Draw(this, position, isSelected, gameTime);
                position.Y += menuEntry.GetHeight(this);
            }

            Vector2 titlePosition = new Vector2(ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Left + 10, 
                    ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Top);

            // Pale yellow for names, with alpha that follows the transition; headings are drawn
            // opaque white.
            Color textColor = new Color(255, 255, 192, (int)TransitionAlpha);

            // Display the text.
            titlePosition.Y -= transitionOffset * 100;
            this.DrawString(spriteBatch, "Development", ref titlePosition, Color.White);
            titlePosition.Y += helpFont.LineSpacing;
            this.DrawString(spriteBatch, "Sam Brook", ref titlePosition, textColor);

            titlePosition.Y += (helpFont.LineSpacing * 2);
            this.DrawString(spriteBatch, "Support, Love & Understanding", ref titlePosition, Color.White);
            titlePosition.Y += helpFont.LineSpacing;
            this.DrawString(spriteBatch, "Lee Brook, Pip, Max", ref titlePosition, textColor);

            titlePosition.Y += (helpFont.LineSpacing * 2);
            this.DrawString(spriteBatch, "Music", ref titlePosition, Color.White);
            titlePosition.Y += helpFont.LineSpacing;
            this.DrawString(spriteBatch, "www.PartnersInRhyme.com", ref titlePosition, textColor);

            titlePosition.Y += helpFont.LineSpacing * 2;
            this.DrawString(spriteBatch, "Test", ref titlePosition, Color.White);
            titlePosition.Y += helpFont.LineSpacing;
            this.DrawString(spriteBatch, "Silver Dollar Games, TesterOne, TesterTwo,", ref titlePosition, textColor);
            titlePosition.Y += helpFont.LineSpacing;
            this.DrawString(spriteBatch, "Dana Field, TesterThree, TesterFour,", ref titlePosition, textColor);
            titlePosition.Y += helpFont.LineSpacing;
            this.DrawString(spriteBatch, "TesterFive, TesterSix", ref titlePosition, textColor);

            titlePosition.Y += helpFont.LineSpacing;

            titlePosition += new Vector2(0, helpFont.MeasureString(message).Y);
            
            spriteBatch.End();

        }

        /// <summary>
        /// Only X is recomputed, centring the text in the title-safe area; Y is left to the caller,
        /// and the ref keeps the new X. With left 64, width 1152 and text 200 wide, X = 64 + 476 =
        /// 540.
        /// </summary>
        private void DrawString(SpriteBatch spriteBatch, string text, ref Vector2 titlePosition, Color titleColor)
        {
            titlePosition.X = ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Left + (ScreenManager.GraphicsDevice.Viewport.TitleSafeArea.Width - helpFont.MeasureString(text).X) / 2;
            spriteBatch.DrawString(this.helpFont,  text, titlePosition, titleColor, Color.Black);
        }
        #endregion
    }
}
