using Microsoft.Xna.Framework;
namespace selleLor.Collision {
	/// Defines a circle.
	public struct CircleF {
		private Vector2 center;
		private float radius;
		/// Creates a new struct with the specific center and radius.
		/// The circle's center.
		/// The circle's radius.
		public CircleF(Vector2 center, float radius) {
			this.center = center;
			this.radius = radius;
		}
		/// Creates a new struct with the center and radius that closely encapsulates the .
		/// The RectangleF to derive the circle from.
		public CircleF(RectangleF fromRectangle) {
			this.center = fromRectangle.Center;
			// Half the diagonal, so all four corners lie on the circle. For example, a 6 by 8
			// rectangle gives radius 5.
			this.radius = Vector2.Distance(fromRectangle.Center, fromRectangle.TopLeft);
		}
		/// Gets the circle's center.
		public Vector2 Center {
			get {
				return this.center;
			}
		}
		/// Gets the circle's radius.
		public float Radius {
			get {
				return this.radius;
			}
		}
		/// Indicates if anothe CircleF intersects this one...
		/// The other circle.
		/// A boolean indicating the status of intersection.
		public bool Intersects(CircleF other) {
			float distance = float.MaxValue;
			Vector2.DistanceSquared(ref this.center, ref other.center, out distance);
			// Squared distance is compared with the squared sum of the radii, which avoids a
			// square root; circles that only touch count as intersecting.
			return distance <= (this.radius + other.radius) * (this.radius + other.radius);
		}
		/// True for a circle with no radius, such as the default CircleF.
		public bool IsEmpty {
			get {
				return this.radius == 0f;
			}
		}

	}
}
