/*
 * A float rectangle kept as a corner plus a size, whose corners and centre are worked out on each
 * read.
 */
using Microsoft.Xna.Framework;

namespace selleLor
{
    /// <summary>
    /// An axis-aligned rectangle with float position and size.
    /// </summary>
    public struct RectangleF
    {
        public float X;
        public float Y;
        public float Width;
        public float Height;

        public RectangleF(Vector2 position, Vector2 size)
        {
            X = position.X;
            Y = position.Y;
            Width = size.X;
            Height = size.Y;
        }

        public Vector2 TopLeft { get { return new Vector2(X, Y); } }
        public Vector2 TopRight { get { return new Vector2(X + Width, Y); } }
        public Vector2 BottomRight { get { return new Vector2(X + Width, Y + Height); } }
        public Vector2 BottomLeft { get { return new Vector2(X, Y + Height); } }
        /// <summary>
        /// Half the size past the corner: X 2 and Width 4 give a centre X of 4.
        /// </summary>
        public Vector2 Center { get { return new Vector2(X + Width * 0.5f, Y + Height * 0.5f); } }

        /// <summary>
        /// Edges that only touch do not count as an intersection.
        /// </summary>
        public bool Intersects(RectangleF other)
        {
            // The comparisons are strict: X 0, Width 10 against another at X 10 tests 10 < 10,
            // which is false.
            return other.X < X + Width && X < other.X + other.Width &&
                other.Y < Y + Height && Y < other.Y + other.Height;
        }

        public Rectangle ToRectangle()
        {
            // Each field goes through ToNearestInt on its own, so the right edge comes from the
            // results for X and Width, not from X + Width taken as one.
            return new Rectangle(X.ToNearestInt(), Y.ToNearestInt(), Width.ToNearestInt(), Height.ToNearestInt());
        }
    }
}
