using Microsoft.Xna.Framework;

namespace selleLor.Physic
{
    /// <summary>
    /// A distance joint between the origins of two bodies, its length their distance at creation.
    /// It registers itself with PhysicSystem2D, so Joint2DList lists it.
    /// </summary>
    public class DistanceJoint2D : Joint2D
    {
        public DistanceJoint2D(RigidBody2D bodyA, RigidBody2D bodyB)
        {
            Joint = PhysicSystem2D.Instance.createDistanceJoint(bodyA, Vector2.Zero, bodyB, Vector2.Zero);
            PhysicSystem2D.Instance.managedJoints.Add(this);
        }
    }
}
