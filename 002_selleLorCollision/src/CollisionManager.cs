namespace selleLor.Collision
{
    /// <summary>
    /// Holds the pairs of overlapping objects that a broad phase builds.
    /// </summary>
    public class CollisionManager
    {
        private PairManager<ICollidable> pairManager = new PairManager<ICollidable>();

        public PairManager<ICollidable> PairManager
        {
            get { return pairManager; }
        }
    }
}
