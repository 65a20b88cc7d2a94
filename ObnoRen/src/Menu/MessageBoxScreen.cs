/*
 * A popup with a message and its choices: select (Enter, Space, A) accepts, or purchases when
 * ShowPurchase is set; cancel (Escape, B) cancels. Either raises its event and closes the box.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObnoRen.Input;

namespace ObnoRen.Menu
{
    public class MessageBoxScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// acceptText is also the accept label when ShowPurchase is off; cancelText is dropped when
        /// ShowOnlyOk is set.
        /// </summary>
        string message;
        string acceptText;
        string cancelText;

        #endregion

        #region Properties

        /// <summary>
        /// Shows only the accept label.
        /// </summary>
        public bool ShowOnlyOk { get; set; }

        /// <summary>
        /// Select raises Purchased instead of Accepted, and is labelled Purchase.
        /// </summary>
        public bool ShowPurchase { get; set; }

        #endregion

        #region Events

        /// <summary>
        /// Each of these events is raised with the player whose press closed the box.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Canceled;
        public event EventHandler<PlayerIndexEventArgs> Purchased;

        #endregion

        #region Initialization

        /// <summary>
        /// Uses the resource texts as the default accept and cancel labels.
        /// </summary>
        public MessageBoxScreen(string message)
            : this(message, Resources.Ok, Resources.Cancel)
        { }

        public MessageBoxScreen(string message, string acceptText, string cancelText)
        {
            this.message = message;
            this.acceptText = acceptText;
            this.cancelText = cancelText;

            // As a popup it does not make ScreenManager mark the screens below as covered, so they
            // stay drawn under the dimmed backdrop.
            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        #endregion

        #region Handle Input

        public override void HandleInput(InputState input)
        {
            if (input.IsMenuSelect(ControllingPlayer))
            {
                // After ExitScreen the box stays on the stack for its 0.2-second fade. Its state
                // is TransitionOff during that fade, so ScreenManager gives it no more input, and
                // a second press cannot raise an event again.
                Raise(ShowPurchase ? Purchased : Accepted, input.ControllingPlayer);
                ExitScreen();
            }
            else if (input.IsMenuCancel(ControllingPlayer))
            {
                Raise(Canceled, input.ControllingPlayer);
                ExitScreen();
            }
        }

        /// <summary>
        /// Skips an event that has no subscribers.
        /// </summary>
        void Raise(EventHandler<PlayerIndexEventArgs> handler, PlayerIndex playerIndex)
        {
            if (handler != null)
            {
                handler(this, new PlayerIndexEventArgs(playerIndex));
            }
        }

        #endregion

        #region Draw

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            // The backdrop darkens to two thirds of black when the box is fully on: 255 * 2 / 3 =
            // 170 in integer arithmetic. It lightens with the box's fade.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            string labels = ShowPurchase ? Resources.Purchase : acceptText;
            if (!ShowOnlyOk)
            {
                // The two labels are one string, five spaces apart, so together they are centred
                // as a single line.
                labels += "     " + cancelText;
            }

            Vector2 center = new Vector2(viewport.Width, viewport.Height) / 2;
            Vector2 messageSize = font.MeasureString(message);
            Vector2 labelsSize = font.MeasureString(labels);
            // The message and labels are centred as one block of their two heights. For example,
            // with a 720-high viewport, a 40-high message and 40-high labels, the message top is
            // at 320.
            Vector2 messagePosition = center - new Vector2(messageSize.X / 2, (messageSize.Y + labelsSize.Y) / 2);
            // The labels start half a line spacing below the message, at 380 in that example with
            // a line spacing of 40, so the block hangs slightly below the centre.
            Vector2 labelsPosition = new Vector2(center.X - labelsSize.X / 2, messagePosition.Y + messageSize.Y + font.LineSpacing / 2);

            float alpha = TransitionAlpha / 255f;

            spriteBatch.Begin();
            spriteBatch.DrawString(font, message, messagePosition, Color.White * alpha, Color.Black * alpha);
            spriteBatch.DrawString(font, labels, labelsPosition, Color.Yellow * alpha, Color.Black * alpha);
            spriteBatch.End();
        }

        #endregion
    }
}
