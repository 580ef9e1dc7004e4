/*
 * Each shape holds its geometry and builds its Aether.Physics2D shape when Body.CreateFixture
 * calls Create with the fixture's density.
 */
using Microsoft.Xna.Framework;
using nkast.Aether.Physics2D.Common;
using Aether = nkast.Aether.Physics2D.Collision.Shapes;

namespace selleLor.Physic.TwoD
{
    public abstract class Shape
    {
        internal abstract Aether.Shape Create(float density);
    }

    public class PolygonShape : Shape
    {
        private Vertices vertices;

        /// <summary>
        /// A box width by height, centred on center in the body and turned by angle.
        /// </summary>
        public void SetAsBox(float width, float height, Vector2 center, float angle)
        {
            // CreateRectangle takes half extents, so width 2 and height 2 give corners at ±1
            // around center.
            vertices = PolygonTools.CreateRectangle(width * 0.5f, height * 0.5f, center, angle);
        }

        /// <summary>
        /// The first count vertices, in the body's frame.
        /// </summary>
        public void Set(Vector2[] vertices, int count)
        {
            // Copies the first count entries, so later changes to the caller's array do not reach
            // the shape; a count above the array's length throws.
            this.vertices = new Vertices(count);
            for (int i = 0; i < count; i++)
                this.vertices.Add(vertices[i]);
        }

        internal override Aether.Shape Create(float density)
        {
            return new Aether.PolygonShape(vertices, density);
        }
    }

    public class CircleShape : Shape
    {
        public float m_radius;

        internal override Aether.Shape Create(float density)
        {
            // Only the radius and the density are passed; no centre offset is given.
            return new Aether.CircleShape(m_radius, density);
        }
    }

    public class EdgeShape : Shape
    {
        private Vector2 start;
        private Vector2 end;

        public void Set(Vector2 start, Vector2 end)
        {
            this.start = start;
            this.end = end;
        }

        internal override Aether.Shape Create(float density)
        {
            // The density is not passed on; the edge is built from its two end points alone.
            return new Aether.EdgeShape(start, end);
        }
    }
}
