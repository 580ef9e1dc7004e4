namespace selleLor.Physic
{
    /// <summary>
    /// A body of the physics world, as PhysicSystem2D hands it out.
    /// </summary>
    public class RigidBody2D
    {
        private selleLor.Physic.TwoD.Body body;

        public RigidBody2D(selleLor.Physic.TwoD.Body body)
        {
            this.body = body;
        }

        public selleLor.Physic.TwoD.Body Body
        {
            get { return body; }
        }

        public float Angle
        {
            get { return body.GetAngle(); }
        }
    }
}
