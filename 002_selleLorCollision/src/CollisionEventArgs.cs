using System;

namespace selleLor.Collision
{
    /// <summary>
    /// Provides customized event information required by partitioning classes
    /// to notify when collision occurs.
    /// </summary>
    public class CollisionEventArgs : EventArgs
    {
        /// <summary>
        /// Creates a new CollisionEventArgs instance.
        /// </summary>
        /// <param name="pair">The pair of AABBs (bounding boxes) that overlap.</param>
        /// <param name="manifold">Collision information between the AABBs.</param>
        public CollisionEventArgs(UserPair<ICollidable> pair, CollisionManifold<ICollidable> manifold)
        {
            // Both values are stored as given with no null check, and the setters below allow them
            // to be replaced after the event is raised.
            this.pair = pair;
            this.manifold = manifold;
        }

        private UserPair<ICollidable> pair;
        /// <summary>
        /// The pair of AABBs (bounding boxes).
        /// </summary>
        public UserPair<ICollidable> Pair
        {
            get { return pair; }
            set { pair=value; }
        }

        private CollisionManifold<ICollidable> manifold;
        /// <summary>
        /// The collision manifold.
        /// </summary>
        public CollisionManifold<ICollidable> Manifold
        {
            get { return manifold; }
            set { manifold=value; }
        }
    }
}
