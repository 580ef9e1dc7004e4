namespace selleLor.Physic
{
    /// <summary>
    /// A joint of the physics world, as PhysicSystem2D lists it in Joint2DList.
    /// </summary>
    public abstract class Joint2D
    {
        /// <summary>
        /// The engine joint this wraps.
        /// </summary>
        public selleLor.Physic.TwoD.Joint Joint { get; protected set; }
    }
}
