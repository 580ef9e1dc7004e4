namespace selleLor.Collision
{
    /// <summary>
    /// The base of every object that a broad phase can file and pair.
    /// </summary>
    public interface ICollidable
    {
    }

    public interface ICollidable2D : ICollidable
    {
        /// <summary>
        /// The object's bounding box in world space.
        /// </summary>
        RectangleF WorldBoundingRectangle { get; }

        /// <summary>
        /// Two static objects are never paired.
        /// </summary>
        bool Static { get; }

        CircleF BoundingCircle { get; }
    }

    public interface ICollidable3D : ICollidable
    {
    }
}
