/*
 * Stores a line segment as two XNA Vector2 endpoints in a mutable value type, with read-write
 * access to each.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace selleLor.Collision
{
    public struct Edge2D
    {
        private Vector2 a;
        private Vector2 b;

        public Edge2D(Vector2 a, Vector2 b)
        {
            this.a = a;
            this.b = b;
        }

        /// <summary>
        /// Edge2D is a struct, so setting A or B on a copy leaves the original edge unchanged.
        /// </summary>
        public Vector2 A { get => a; set => a = value; }
        public Vector2 B { get => b; set => b = value; }
    }
}
