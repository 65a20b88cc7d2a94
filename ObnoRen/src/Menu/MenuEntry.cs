/*
 * One line of a MenuScreen. Selecting it raises Selected with the player that chose it. The entry
 * under the cursor pulses in yellow; an entry locked in trial mode is drawn dimmed while the game
 * runs as the trial.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace ObnoRen.Menu
{
    public class MenuEntry
    {
        #region Properties

        public string Text { get; set; }

        /// <summary>
        /// Drawn dimmed while Guide.IsTrialMode; the screen decides what choosing it does.
        /// </summary>
        public bool LockedInTrialMode { get; set; }

        /// <summary>
        /// MenuScreen puts this entry against the right of the title-safe area.
        /// </summary>
        public bool RightAlign { get; set; }

        #endregion

        #region Events

        public event EventHandler<PlayerIndexEventArgs> Selected;

        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            if (Selected != null)
            {
                Selected(this, new PlayerIndexEventArgs(playerIndex));
            }
        }

        #endregion

        public MenuEntry(string text)
        {
            Text = text;
        }

        #region Draw

        public virtual void Draw(MenuScreen screen, Vector2 position, bool isSelected, GameTime gameTime)
        {
            Color color = isSelected ? Color.Yellow : Color.White;
            if (LockedInTrialMode && Guide.IsTrialMode)
            {
                color = Color.Gray;
            }

            float scale = 1;
            if (isSelected)
            {
                double time = gameTime.TotalGameTime.TotalSeconds;
                float pulsate = (float)Math.Sin(time * 6) + 1;
                scale += pulsate * 0.05f;
            }

            float alpha = screen.TransitionAlpha / 255f;
            SpriteFont font = screen.ScreenManager.Font;
            Vector2 origin = new Vector2(0, font.LineSpacing / 2);

            screen.ScreenManager.SpriteBatch.DrawString(font, Text, position, color * alpha, Color.Black * alpha,
                                                        0, origin, scale, SpriteEffects.None, 0);
        }

        public virtual int GetHeight(MenuScreen screen)
        {
            return screen.ScreenManager.Font.LineSpacing;
        }

        #endregion
    }
}
