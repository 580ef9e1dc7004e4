using System;
using Microsoft.Xna.Framework;

namespace selleLor.Collision
{
	public struct CollisionPair2D : IEquatable<CollisionPair2D>
	{
		public readonly ICollidable2D A;
		public readonly ICollidable2D B;
		public CollisionData CollisionData;

		public CollisionPair2D(ICollidable2D a, ICollidable2D b)
		{
			this.A = a;
			this.B = b;
			// All result fields start out null or false.
			this.CollisionData = new CollisionData();
			this.CollisionData.NarrowPhaseCollision = false;
		}

		public bool Equals(CollisionPair2D other)
		{
			// Order-insensitive reference match, so a pair found twice in swapped order counts
			// once.
			return (object.ReferenceEquals(A, other.A) && object.ReferenceEquals(B, other.B)) ||
				(object.ReferenceEquals(A, other.B) && object.ReferenceEquals(B, other.A));
		}
	}

	/// <summary>
	/// Separation, UnitVector and Overlap stay null until a result is stored. Test HasValue before
	/// reading them.
	/// </summary>
	public struct CollisionData
	{
		/// <summary>
		/// Sanity check to tell if the broad phase collision check was valid.
		/// </summary>
		public bool NarrowPhaseCollision;
		/// <summary>
		/// Distance necessary to move A away from B in order to not intersect.
		/// </summary>
		public Vector2? Separation;
		/// <summary>
		/// Normalized vector from A to B
		/// </summary>
		public Vector2? UnitVector;
		/// <summary>
		/// Magnitude of overlap from A to B.
		/// </summary>
		public float? Overlap;
	}
}
