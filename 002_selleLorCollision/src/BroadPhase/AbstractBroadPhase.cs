namespace selleLor.Collision.BroadPhase
{
    /// <summary>
    /// The base of the broad phases, which find the pairs of objects that may collide.
    /// </summary>
    public abstract class AbstractBroadPhase
    {
        /// <summary>
        /// The number of tests made by the last build of collision pairs.
        /// </summary>
        public int TestCount { get; protected set; }

        public abstract void BuildCollisionPairs(CollisionManager manager, ref ICollidable[] collidables);

        public abstract bool Test(ICollidable2D a, ICollidable2D b);

        public abstract bool Test(ICollidable3D a, ICollidable3D b);

        public abstract bool CheckCompatibility(ICollidable c);

        public abstract void RegisterObject(ICollidable2D c);
    }
}
