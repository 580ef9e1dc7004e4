using Microsoft.Xna.Framework;
using Aether = nkast.Aether.Physics2D.Dynamics;

namespace selleLor.Physic.TwoD
{
    public enum BodyType
    {
        STATIC,
        DYNAMIC
    }

    /// <summary>
    /// A body in a World; the defaults make a static body at the origin.
    /// </summary>
    public class BodyDef
    {
        public BodyType type;
        public Vector2 position;
        public float angle;
    }

    /// <summary>
    /// A rigid body, created by World.CreateBody.
    /// </summary>
    public class Body : WorldListItem<Body>
    {
        internal readonly Aether.Body body;

        internal Body(Aether.Body body)
        {
            this.body = body;
        }

        public void CreateFixture(FixtureDef def)
        {
            body.CreateFixture(def.shape.Create(def.density)).Friction = def.friction;
        }

        public float GetAngle()
        {
            return body.Rotation;
        }

        public Vector2 GetWorldPoint(ref Vector2 localPoint)
        {
            return body.GetWorldPoint(ref localPoint);
        }

        public Vector2 GetLocalPoint(Vector2 worldPoint)
        {
            return body.GetLocalPoint(worldPoint);
        }

        public Vector2 GetLocalVector(Vector2 worldVector)
        {
            return body.GetLocalVector(worldVector);
        }
    }

    /// <summary>
    /// What a fixture is made of: its shape, density and friction (0.2 unless set).
    /// </summary>
    public class FixtureDef
    {
        public Shape shape;
        public float density;
        public float friction = 0.2f;
    }

    /// <summary>
    /// The step's length in seconds, handed to the PreSolve handlers.
    /// </summary>
    public struct TimeStep
    {
        public float dt;
    }
}
