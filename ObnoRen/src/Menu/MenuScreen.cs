/*
 * A screen with a title and a list of entries. Up and down move the cursor, wrapping at the ends;
 * select raises the entry's Selected; cancel calls OnCancel, which exits the screen unless a
 * subclass does otherwise.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObnoRen.Input;

namespace ObnoRen.Menu
{
    public abstract class MenuScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// The list order is both the drawing order, top to bottom, and the index that
        /// SelectedEntry points into.
        /// </summary>
        List<MenuEntry> menuEntries = new List<MenuEntry>();

        #endregion

        #region Properties

        public IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        public string MenuTitle { get; set; }

        /// <summary>
        /// HandleInput keeps this within 0 to MenuEntries.Count - 1 when it moves the cursor, but
        /// setting it directly is not checked.
        /// </summary>
        public int SelectedEntry { get; set; }

        #endregion

        #region Initialization

        protected MenuScreen(string menuTitle)
        {
            MenuTitle = menuTitle;

            // With half a second each way, TransitionPosition runs from 1 to 0 as the menu comes
            // on and from 0 back to 1 as it goes off.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        #endregion

        #region Handle Input

        public override void HandleInput(InputState input)
        {
            if (input.IsMenuUp(ControllingPlayer))
            {
                // Moving up from the first entry wraps to the last: with 3 entries, 0 becomes -1
                // and then 2.
                SelectedEntry--;
                if (SelectedEntry < 0)
                {
                    SelectedEntry = menuEntries.Count - 1;
                }
            }

            if (input.IsMenuDown(ControllingPlayer))
            {
                // Moving down from the last entry wraps to the first: with 3 entries, 2 becomes 3
                // and then 0.
                SelectedEntry++;
                if (SelectedEntry >= menuEntries.Count)
                {
                    SelectedEntry = 0;
                }
            }

            // After a query InputState.ControllingPlayer holds the player that pressed.
            if (input.IsMenuSelect(ControllingPlayer))
            {
                // Select and cancel in the same frame never both act, because select is checked
                // first and wins.
                menuEntries[SelectedEntry].OnSelectEntry(input.ControllingPlayer);
            }
            else if (input.IsMenuCancel(ControllingPlayer))
            {
                OnCancel(input.ControllingPlayer);
            }
        }

        /// <summary>
        /// Subclasses override this when cancelling should do something other than close the menu.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }

        #endregion

        #region Draw

        public override void Draw(GameTime gameTime)
        {
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle safeArea = viewport.TitleSafeArea;
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // The entries slide in from the left and out to the right.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            // Squaring TransitionPosition makes the slide ease out near rest. At a position of 0.5
            // the offset is 0.25, so an entry coming on sits 64 pixels left of its place and one
            // going off sits 128 pixels right. Fully on, the position is 0, so there is no slide.
            float slide = ScreenState == ScreenState.TransitionOn ? -transitionOffset * 256 : transitionOffset * 512;
            Vector2 position = new Vector2(safeArea.Left + 100 + slide, 175);

            spriteBatch.Begin();

            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];
                Vector2 entryPosition = position;
                if (menuEntry.RightAlign)
                {
                    // The text is measured with a trailing space, so its right edge stops one
                    // space short of the safe area's right side. It slides with the other entries.
                    entryPosition.X = safeArea.Right - font.MeasureString(menuEntry.Text + " ").X + slide;
                }

                menuEntry.Draw(this, entryPosition, i == SelectedEntry, gameTime);
                // The entry's origin is half a line high, so position.Y is the middle of each
                // line. The default height, one line spacing, stacks the entries without gaps.
                position.Y += menuEntry.GetHeight(this);
            }

            // The title is centred at the top and slides up as the screen goes.
            Vector2 titlePosition = new Vector2(viewport.Width / 2, 80 - transitionOffset * 100);
            // Half the measured size, used as the origin, centres the title on titlePosition. Its
            // y runs from 80 when fully on to -20 when fully off, for example 55 at an offset of
            // 0.25.
            Vector2 titleOrigin = font.MeasureString(MenuTitle) / 2;
            float alpha = TransitionAlpha / 255f;
            // The title is drawn at 1.25 times the font size. It and its shadow fade with the
            // screen's transition.
            spriteBatch.DrawString(font, MenuTitle, titlePosition, new Color(192, 192, 192) * alpha, Color.Black * alpha,
                                   0, titleOrigin, 1.25f, SpriteEffects.None, 0);

            spriteBatch.End();
        }

        #endregion
    }
}
