using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using selleLor.Collision;
using Xunit;

namespace selleLor.Tests
{
    public class GeometryTests
    {
        [Fact]
        public void CirclesIntersectWhenTheirEdgesOverlap()
        {
            var a = new CircleF(Vector2.Zero, 5);
            Assert.True(a.Intersects(new CircleF(new Vector2(8, 0), 5)));
            Assert.True(a.Intersects(new CircleF(new Vector2(10, 0), 5)));
            Assert.False(a.Intersects(new CircleF(new Vector2(0, 11), 5)));
            Assert.True(new CircleF(Vector2.Zero, 10).Intersects(new CircleF(new Vector2(1, 1), 1)));
        }

        [Fact]
        public void CircleAroundRectangleTouchesItsCorners()
        {
            var circle = new CircleF(new RectangleF(new Vector2(2, 4), new Vector2(6, 8)));
            Assert.Equal(new Vector2(5, 8), circle.Center);
            Assert.Equal(5, circle.Radius, 4);
            Assert.False(circle.IsEmpty);
            Assert.True(new CircleF().IsEmpty);
        }

        [Fact]
        public void NumberMouseAndViewportHelpers()
        {
            Assert.Equal(3, 2.5f.ToNearestInt());
            Assert.Equal(-3, (-2.5f).ToNearestInt());
            Assert.Equal(2, 2.4f.ToNearestInt());
            var mouse = new MouseState(3, 4, 0, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
            Assert.Equal(new Vector2(3, 4), mouse.GetPosition());
            var viewport = new Viewport(0, 0, 801, 600);
            Assert.Equal(new Vector2(801, 600), viewport.GetSize());
            Assert.Equal(new Vector2(400.5f, 300), viewport.GetCenter());
        }
    }
}
