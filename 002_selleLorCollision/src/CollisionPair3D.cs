/*
 * Pairs two 3D collidables by reference with a CollisionData record whose narrow-phase flag starts
 * false, and treats (A, B) and (B, A) as equal.
 */
using System;

namespace selleLor.Collision
{
	public struct CollisionPair3D : IEquatable<CollisionPair3D>
	{
		public readonly ICollidable3D A;
		public readonly ICollidable3D B;
		public CollisionData CollisionData;

		public CollisionPair3D(ICollidable3D a, ICollidable3D b)
		{
			this.A = a;
			this.B = b;
			// Separation, UnitVector and Overlap start as null.
			this.CollisionData = new CollisionData();
			this.CollisionData.NarrowPhaseCollision = false;
		}

		public bool Equals(CollisionPair3D other)
		{
			return (object.ReferenceEquals(A, other.A) && object.ReferenceEquals(B, other.B)) ||
				(object.ReferenceEquals(A, other.B) && object.ReferenceEquals(B, other.A));
		}
	}
}
