/*
 * Drawing helpers: SpriteBatch overloads that take a second colour and
 * draw a shadow in it, a little down and to the right, before the item itself.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObnoRen
{
    public static class Extensions
    {
        /// <summary>
        /// How far the shadow lies from the item, in pixels.
        /// </summary>
        const int ShadowOffset = 2;

        public static void DrawString(this SpriteBatch spriteBatch, SpriteFont font, string text, Vector2 position,
                                      Color color, Color shadowColor)
        {
            // Each helper draws the item twice with the same font or texture: once in the shadow
            // colour, moved ShadowOffset pixels right and down, and then in the item's colour at
            // the given place. Under SpriteBatch's default sort mode the second draw lies over the
            // first, so only a thin edge of shadow shows below and to the right.
            spriteBatch.DrawString(font, text, position + new Vector2(ShadowOffset), shadowColor);
            spriteBatch.DrawString(font, text, position, color);
        }

        public static void DrawString(this SpriteBatch spriteBatch, SpriteFont font, string text, Vector2 position,
                                      Color color, Color shadowColor, float rotation, Vector2 origin, float scale,
                                      SpriteEffects effects, float layerDepth)
        {
            // The offset goes on the screen position, not the origin, so the shadow sits 2 pixels
            // away at any scale or rotation, while both copies share the same origin, scale and
            // rotation.
            spriteBatch.DrawString(font, text, position + new Vector2(ShadowOffset), shadowColor, rotation, origin, scale, effects, layerDepth);
            spriteBatch.DrawString(font, text, position, color, rotation, origin, scale, effects, layerDepth);
        }

        public static void Draw(this SpriteBatch spriteBatch, Texture2D texture, Rectangle destinationRectangle,
                                Color color, Color shadowColor)
        {
            // Shadow gets the rectangle by value, so the caller's destinationRectangle is left
            // where it was and is used again for the second draw.
            spriteBatch.Draw(texture, Shadow(destinationRectangle), shadowColor);
            spriteBatch.Draw(texture, destinationRectangle, color);
        }

        public static void Draw(this SpriteBatch spriteBatch, Texture2D texture, Rectangle destinationRectangle,
                                Rectangle? sourceRectangle, Color color, Color shadowColor, float rotation,
                                Vector2 origin, SpriteEffects effects, float layerDepth)
        {
            spriteBatch.Draw(texture, Shadow(destinationRectangle), sourceRectangle, shadowColor, rotation, origin, effects, layerDepth);
            spriteBatch.Draw(texture, destinationRectangle, sourceRectangle, color, rotation, origin, effects, layerDepth);
        }

        static Rectangle Shadow(Rectangle rectangle)
        {
            // Offset moves only this local copy and keeps its size: (10, 20, 32, 32) becomes (12,
            // 22, 32, 32).
            rectangle.Offset(ShadowOffset, ShadowOffset);
            return rectangle;
        }
    }
}
