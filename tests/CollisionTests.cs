/*
 * Checks the collision code through its observable behaviour: SpatialFiniteHash pairing and
 * compatibility, PairManager's one pair per ID pair with removals deferred during enumeration,
 * UserPair ordering, Hull2D shape tests, Transform2D's matrix and Changed event, pair equality and
 * EndPoint sorting. Box is the shared 2D object, and BrokenBox and Solid feed the failure and 3D
 * cases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using selleLor.Collision;
using selleLor.Collision.BroadPhase;
using Xunit;

namespace selleLor.Tests
{
    public class Box : ICollidable2D
    {
        public Box(float x, float y, float width, float height, bool isStatic = false)
        {
            WorldBoundingRectangle = new RectangleF(new Vector2(x, y), new Vector2(width, height));
            // The circle is fixed at construction, so moving the rectangle later leaves it behind
            // unless it is set again.
            BoundingCircle = new CircleF(WorldBoundingRectangle);
            Static = isStatic;
        }

        public RectangleF WorldBoundingRectangle { get; set; }
        public bool Static { get; set; }
        public virtual CircleF BoundingCircle { get; set; }
    }

    public class CollisionTests
    {
        private class BrokenBox : Box
        {
            public BrokenBox() : base(0, 0, 1, 1) { }
            /// <summary>
            /// Throws on read, so the test can check that CheckCompatibility answers false instead
            /// of letting the exception out.
            /// </summary>
            public override CircleF BoundingCircle { get { throw new InvalidOperationException(); } }
        }

        private class Solid : ICollidable3D { }

        [Fact]
        public void SpatialFiniteHashPairsOverlappingObjectsOnceByTheirSlots()
        {
            // a (10–110) and b (50–150) overlap; apart touches nothing; ground and wall overlap,
            // but both are static.
            var a = new Box(10, 10, 100, 100);
            var b = new Box(50, 50, 100, 100);
            var apart = new Box(300, 300, 20, 20);
            var ground = new Box(400, 10, 20, 20, true);
            var wall = new Box(410, 15, 20, 20, true);
            var hash = new SpatialFiniteHash(640, 480, 64);
            ICollidable[] all = { a, b, apart, ground, wall };
            foreach (Box box in all)
                hash.RegisterObject(box);

            var manager = new CollisionManager();
            hash.BuildCollisionPairs(manager, ref all);
            // Building twice into one manager must still leave a single pair.
            hash.BuildCollisionPairs(manager, ref all);

            var pair = Assert.Single(manager.PairManager.Pairs);
            // a and b are first and second in all, and the test expects those places, 0 and 1, as
            // the IDs, with a first.
            Assert.Equal(0, pair.ID0);
            Assert.Equal(1, pair.ID1);
            Assert.Same(a, pair.object0);
            Assert.Same(b, pair.object1);
            Assert.True(hash.TestCount > 0);

            // The first box starts outside the hash at (-20, -20) yet reaches 10, so it overlaps
            // the 0–5 box; built with a new manager, this gives one pair.
            ICollidable[] atEdge = { new Box(-20, -20, 30, 30), new Box(0, 0, 5, 5) };
            foreach (Box box in atEdge)
                hash.RegisterObject(box);
            hash.BuildCollisionPairs(manager = new CollisionManager(), ref atEdge);
            Assert.Single(manager.PairManager.Pairs);
        }

        [Fact]
        public void SpatialFiniteHashChecksCompatibilityAndIs2DOnly()
        {
            var hash = new SpatialFiniteHash(640, 480, 64);
            Assert.True(hash.CheckCompatibility(new Box(0, 0, 4, 4)));
            Assert.False(hash.CheckCompatibility(new Box(0, 0, 4, 4) { BoundingCircle = new CircleF() }));
            Assert.False(hash.CheckCompatibility(new BrokenBox()));
            Assert.False(hash.CheckCompatibility(new Solid()));
            // A 3D pair throws instead of returning false.
            Assert.Throws<NotSupportedException>(() => hash.Test(new Solid(), new Solid()));
        }

        [Fact]
        public void PairManagerKeepsOnePairPerIdsAndQueuesRemovalsWhileEnumerating()
        {
            var manager = new PairManager<string>();
            var first = manager.AddPair(1, 2, "a", "b");
            // The same IDs return the existing pair, and the new objects are ignored.
            Assert.Same(first, manager.AddPair(1, 2, "c", "d"));
            manager.AddPair(3, 4, "c", "d");
            Assert.True(manager.RemovePair(3, 4));
            Assert.False(manager.RemovePair(3, 4));
            manager.AddPair(5, 6, "e", "f");
            Assert.NotSame(manager.AddPair(117, 1288, "g", "h"), manager.AddPair(30, 1466, "i", "j"));
            manager.RemovePair(117, 1288);
            manager.RemovePair(30, 1466);

            // Left now are (1, 2) and (5, 6). While enumerating, a removal is held back: Count
            // stays 2, and AddPair throws.
            foreach (var pair in manager.Pairs)
            {
                manager.RemovePair(pair.ID0, pair.ID1);
                Assert.Equal(2, manager.Count);
                Assert.Throws<InvalidOperationException>(() => manager.AddPair(7, 8, "g", "h"));
            }
            // The held-back removals take effect once the enumeration ends.
            Assert.Equal(0, manager.Count);

            manager.AddPair(1, 2, "a", "b");
            manager.AddPair(3, 4, "c", "d");
            foreach (var pair in manager.Pairs)
            {
                manager.RemovePair(pair.ID0, pair.ID1);
                break;
            }
            // Breaking out after one removal still applies it, which leaves 1, and AddPair works
            // again afterwards.
            Assert.Equal(1, manager.Count);
            manager.AddPair(5, 6, "e", "f");
        }

        [Fact]
        public void UserPairPutsTheLowerIdFirstAndComparesByIds()
        {
            // The lower ID goes first, and its object moves with it.
            var pair = new UserPair<string>(9, 4, "nine", "four");
            Assert.Equal(4, pair.ID0);
            Assert.Equal("four", pair.object0);
            Assert.Equal("nine", pair.object1);
            // Equality looks only at the IDs, in either order, not at the objects.
            Assert.True(pair.Equals(new UserPair<string>(4, 9, "x", "y")));
            Assert.False(pair.Equals(new UserPair<string>(4, 8, "four", "nine")));
            Assert.Throws<InvalidOperationException>(() => new UserPair<string>(3, 3, "a", "b"));
        }

        [Fact]
        public void Hull2DTellsConvexConcaveAndInvalidPolygons()
        {
            var square = new Hull2D(new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 4), new Vector2(0, 4));
            Assert.True(square.IsConvex);
            Assert.Equal(new Vector2(2, 2), square.Center);
            // Each edge is the next vertex less this one, wrapping round: (0, 4) − (4, 4) is (−4,
            // 0). The centre (2, 2) is the middle of the square.
            Assert.Equal(new[] { new Vector2(4, 0), new Vector2(0, 4), new Vector2(-4, 0), new Vector2(0, -4) }, square.Edges.ToArray());

            var arrow = new Hull2D();
            // The fourth vertex (2, 1) points inward, which makes the outline concave but still
            // valid; there are 5 edges because the last closes back to the first.
            foreach (var v in new[] { new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 4), new Vector2(2, 1), new Vector2(0, 4) })
                arrow.AddVertex(v);
            Assert.Equal(5, arrow.VertexCount);
            Assert.Equal(5, arrow.EdgeCount);
            Assert.True(arrow.IsConcave);
            Assert.True(arrow.IsValid);
            var grown = new Hull2D(new Vector2[0]);
            grown.AddVertex(new Vector2(1, 1));
            Assert.Equal(1, grown.VertexCount);

            // Three points on one line are not a valid hull, and neither are two points.
            Assert.False(new Hull2D(new Vector2(0, 0), new Vector2(1, 1), new Vector2(2, 2)).IsValid);
            Assert.False(new Hull2D(new Vector2(0, 0), new Vector2(1, 1)).IsValid);
        }

        [Fact]
        public void Transform2DAppliesOriginScaleRotationThenTranslation()
        {
            // Trace of (2, 0): less the origin (1, 0) is (1, 0), scaled by 2 is (2, 0), and moved
            // by (5, 5) is (7, 5); (1, 0) itself lands on (5, 5).
            var transform = new Transform2D(new Vector2(5, 5), new Vector2(1, 0), 0f, 2f);
            Assert.Equal(new Vector2(5, 5), Vector2.Transform(new Vector2(1, 0), transform.TransformationMatrix));
            Assert.Equal(new Vector2(7, 5), Vector2.Transform(new Vector2(2, 0), transform.TransformationMatrix));

            int changes = 0;
            transform.Changed += (sender, e) => changes++;
            transform.Orientation = MathHelper.PiOver2;
            // Setting the same position raises no Changed, so only the turn is counted.
            transform.Position = new Vector2(5, 5);
            Assert.Equal(1, changes);
            // (2, 0) becomes (2, 0) after the origin and scale, turns a quarter to (0, 2), then
            // moves to (5, 7); the floats are compared to four places.
            var turned = Vector2.Transform(new Vector2(2, 0), transform.TransformationMatrix);
            Assert.Equal(5, turned.X, 4);
            Assert.Equal(7, turned.Y, 4);

            Assert.True(transform.Equals(new Transform2D(new Vector2(5, 5), new Vector2(1, 0), MathHelper.PiOver2, 2f)));
            Assert.False(transform.Equals(new Transform2D(new Vector2(5, 5), MathHelper.PiOver2, 2f)));
        }

        [Fact]
        public void CollisionPairsMatchInEitherOrderByReference()
        {
            Box a = new Box(0, 0, 1, 1), b = new Box(0, 0, 1, 1);
            Assert.True(new CollisionPair2D(a, b).Equals(new CollisionPair2D(b, a)));
            // Matching goes by reference, so a box with the same bounds makes a different pair.
            Assert.False(new CollisionPair2D(a, b).Equals(new CollisionPair2D(a, new Box(0, 0, 1, 1))));
            Solid c = new Solid(), d = new Solid();
            Assert.True(new CollisionPair3D(c, d).Equals(new CollisionPair3D(d, c)));
            Assert.False(new CollisionPair3D(c, d).Equals(new CollisionPair3D(c, c)));
        }

        [Fact]
        public void EndPointsSortByValueWithMinBeforeMax()
        {
            var points = new List<EndPoint>
            {
                new EndPoint { Value = 3, IsMin = false, OwnerHash = 1 },
                new EndPoint { Value = 1, IsMin = true, OwnerHash = 1 },
                new EndPoint { Value = 3, IsMin = true, OwnerHash = 2 },
            };
            points.Sort();
            // Sorted by value, with the min first in a tie: 1 (owner 1), 3 min (owner 2), 3 max
            // (owner 1).
            Assert.Equal(new uint[] { 1, 2, 1 }, points.Select(p => p.OwnerHash).ToArray());
            Assert.Equal(0, points[0].CompareTo(points[0]));
        }
    }
}
