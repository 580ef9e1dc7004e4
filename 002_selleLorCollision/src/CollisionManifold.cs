namespace selleLor.Collision
{
    /// <summary>
    /// Collision information between two objects, handed on with CollisionEventArgs.
    /// </summary>
    /// <typeparam name="T">The type of the colliding objects.</typeparam>
    public class CollisionManifold<T>
    {
    }
}
