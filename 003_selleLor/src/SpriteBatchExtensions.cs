/*
 * Adds primitive drawing to SpriteBatch by stretching, rotating and tinting one shared 1x1 white
 * texture, which CreatePixel builds lazily on first use. Circle and box outlines are made from
 * DrawLine calls, while filled rectangles draw the pixel directly over an integer Rectangle. The
 * pixel and the cached circle points are static, so every batch shares them, and the pixel belongs
 * to the GraphicsDevice of the first batch that drew. As with any SpriteBatch.Draw, calls belong
 * between Begin and End.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace selleLor
{
    public static class SpriteBatchExtensions
    {
        private static Texture2D pixel;
        private static RectangleF tempRectF;
        /// <summary>
        /// Unit-circle points for the most recently used segment count; each call scales them by
        /// radius and offsets them by center.
        /// </summary>
        private static Vector2[] tempVertices;

        /// <summary>
        /// Fractional position and size are lost here, since the batch receives the integer
        /// Rectangle from ToRectangle.
        /// </summary>
        public static void Draw(this SpriteBatch spriteBatch, Texture2D texture, RectangleF destinationRectangle, Microsoft.Xna.Framework.Color tint)
        {
            spriteBatch.Draw(texture, destinationRectangle.ToRectangle(), tint);
        }

        public static void DrawLine(this SpriteBatch spriteBatch, Vector2 start, Vector2 end, Microsoft.Xna.Framework.Color color)
        {
            spriteBatch.DrawLine(start, end, 1, color);
        }

        public static void DrawLine(this SpriteBatch spriteBatch, Vector2 start, Vector2 end, float width, Microsoft.Xna.Framework.Color color)
        {
            // Must run before pixel is used; it is null until the first helper creates it.
            spriteBatch.CreatePixel();

            // calculate the length of the needed line
            float length;
            // Distance between the original endpoints; it is taken before start is shifted below.
            Vector2.Distance(ref start, ref end, out length);

            // calculate width points
            var halfWidth = width * 0.5f;

            // calculate angle to rotate line
            var angle = (float)Math.Atan2(end.Y - start.Y, end.X - start.X);

            // move the starting point half the width across the line, so the line is centred on
            // its segment
            var dX = halfWidth * (float)Math.Cos(angle);
            var dY = halfWidth * (float)Math.Sin(angle);
            // Adding (dY, -dX) steps perpendicular to the line. Example: a rightward line at angle
            // 0 with width 4 gives dX 2 and dY 0, so start moves up 2 and the 4-pixel-tall quad
            // spans from 2 above to 2 below the segment.
            start.X += dY;
            start.Y -= dX;

            // Scale (length, width) stretches the 1x1 pixel into the line's rectangle; with origin
            // zero, rotation turns it about the shifted start.
            spriteBatch.Draw(pixel, start, null, color, angle, Vector2.Zero, new Vector2(length, width), SpriteEffects.None, 0);
        }

        public static void DrawCircle(this SpriteBatch spriteBatch, Vector2 center, float radius, int segments, Microsoft.Xna.Framework.Color color)
        {
            spriteBatch.DrawCircle(center, radius, segments, 1, color);
        }

        public static void DrawCircle(this SpriteBatch spriteBatch, Vector2 center, float radius, int segments, float lineWidth, Microsoft.Xna.Framework.Color color)
        {
            // cache the unit circle vertices, they are only rebuilt when the segment count changes
            if (tempVertices == null || tempVertices.Length != segments)
            {
                // Example: 4 segments give a step of π/2 and points near (1,0), (0,1), (-1,0),
                // (0,-1).
                var step = MathHelper.TwoPi / segments;
                tempVertices = new Vector2[segments];
                for (var i = 0; i < segments; i++)
                {
                    tempVertices[i].X = (float)Math.Cos(step * i);
                    tempVertices[i].Y = (float)Math.Sin(step * i);
                }
            }

            // Joins neighbouring points, and the closing chord from the last point back to the
            // first follows the loop. With segments 0, that closing index is -1 and throws.
            for (var i = 0; i < segments - 1; i++)
            {
                spriteBatch.DrawLine(center + tempVertices[i] * radius, center + tempVertices[i + 1] * radius, lineWidth, color);
            }
            spriteBatch.DrawLine(center + tempVertices[segments - 1] * radius, center + tempVertices[0] * radius, lineWidth, color);
        }

        public static void DrawBox(this SpriteBatch spriteBatch, Microsoft.Xna.Framework.Rectangle rectangle, Microsoft.Xna.Framework.Color color)
        {
            spriteBatch.DrawBox(rectangle.ToRectangleF(), color);
        }

        public static void DrawBox(this SpriteBatch spriteBatch, RectangleF rectangle, Microsoft.Xna.Framework.Color color)
        {
            // Edges run clockwise on screen; because DrawLine centres its width on the segment,
            // each edge straddles the border.
            spriteBatch.DrawLine(rectangle.TopLeft, rectangle.TopRight, color);
            spriteBatch.DrawLine(rectangle.TopRight, rectangle.BottomRight, color);
            spriteBatch.DrawLine(rectangle.BottomRight, rectangle.BottomLeft, color);
            spriteBatch.DrawLine(rectangle.BottomLeft, rectangle.TopLeft, color);
        }

        public static void DrawRectangle(this SpriteBatch spriteBatch, Microsoft.Xna.Framework.Rectangle rectangle, Microsoft.Xna.Framework.Color color)
        {
            spriteBatch.CreatePixel();
            spriteBatch.Draw(pixel, rectangle, color);
        }

        public static void DrawRectangle(this SpriteBatch spriteBatch, RectangleF rectangle, Microsoft.Xna.Framework.Color color)
        {
            spriteBatch.CreatePixel();
            spriteBatch.Draw(pixel, rectangle.ToRectangle(), color);
        }

        public static void DrawRectangle(this SpriteBatch spriteBatch, float x, float y, float width, float height, Microsoft.Xna.Framework.Color color)
        {
            var rect = tempRectF;
            rect.X = x;
            rect.Y = y;
            rect.Width = width;
            rect.Height = height;

            spriteBatch.CreatePixel();
            spriteBatch.Draw(pixel, rect.ToRectangle(), color);
        }

        private static void CreatePixel(this SpriteBatch spriteBatch)
        {
            if (pixel == null)
            {
                // Built on the device of the first batch that needs it; every later call reuses
                // this texture.
                pixel = new Texture2D(spriteBatch.GraphicsDevice, 1, 1);
                pixel.SetData(new[] { Microsoft.Xna.Framework.Color.White });
            }
        }
    }
}
