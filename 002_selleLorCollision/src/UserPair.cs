using System;

namespace selleLor.Collision
{
    /// <summary>
    /// A pair of two overlapping objects, identified by their ids. The lower id is always stored first.
    /// </summary>
    /// <typeparam name="T">The type of user data held in the pair.</typeparam>
    public class UserPair<T> : IEquatable<UserPair<T>>
    {
        /// <summary>
        /// Creates a new pair, ordering the ids and objects so that the lower id comes first.
        /// </summary>
        /// <param name="id0">The id of the first object.</param>
        /// <param name="id1">The id of the second object.</param>
        /// <param name="object0">The first object.</param>
        /// <param name="object1">The second object.</param>
        public UserPair(int id0, int id1, T object0, T object1)
        {
            // Ordering the ids makes a pair built from (a, b) equal to one built from (b, a); each
            // object stays with its own id.
            if (id0 < id1)
            {
                ID0 = id0;
                ID1 = id1;
                this.object0 = object0;
                this.object1 = object1;
                return;
            }
            if (id0 > id1)
            {
                ID0 = id1;
                ID1 = id0;
                this.object0 = object1;
                this.object1 = object0;
                return;
            }
            // Equal ids are rejected, so a pair always holds two distinct ids.
            throw new InvalidOperationException("object can't be paired with itself...");
        }

        /// <summary>
        /// Gets the lower id of the pair.
        /// </summary>
        public int ID0 { get; private set; }

        /// <summary>
        /// Gets the higher id of the pair.
        /// </summary>
        public int ID1 { get; private set; }

        /// <summary>
        /// Gets the object belonging to the lower id.
        /// </summary>
        public T object0 { get; private set; }

        /// <summary>
        /// Gets the object belonging to the higher id.
        /// </summary>
        public T object1 { get; private set; }

        /// <summary>
        /// Returns a hash code built from both ids.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            unchecked
            {
                // Operands here are ID0 then ID1, the reverse of the PairManager key, so this hash
                // does not match that dictionary key.
                int composite = ID0 << 16 | ID1;

                composite = ~composite + (composite << 15);
                composite = composite ^ (composite >> 12);
                composite = composite + (composite << 2);
                composite = composite ^ (composite >> 4);
                composite = composite * 2057;
                composite = composite ^ (composite >> 16);

                return composite;
            }
        }

        /// <summary>
        /// Returns true if the other pair holds the same ids.
        /// </summary>
        /// <param name="other">The pair to compare against.</param>
        /// <returns>True if both ids match.</returns>
        public bool Equals(UserPair<T> other)
        {
            // A null argument throws instead of returning false as IEquatable callers usually
            // expect.
            if (other == null)
                throw new ArgumentNullException("other");
            // Only the ids are compared; the held objects play no part in equality.
            return ID0 == other.ID0 && ID1 == other.ID1;
        }
    }
}
