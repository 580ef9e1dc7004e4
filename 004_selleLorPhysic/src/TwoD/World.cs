using System;
using Microsoft.Xna.Framework;
using Aether = nkast.Aether.Physics2D.Dynamics;

namespace selleLor.Physic.TwoD
{
    /// <summary>
    /// A 2D physics world. The physics itself is handed on to Aether.Physics2D; this class keeps
    /// its bodies and joints in linked lists through m_next, newest first, and is locked for the
    /// whole of Step.
    /// </summary>
    public class World
    {
        internal readonly Aether.World world;
        private Body bodyList;
        private Joint jointList;
        private bool locked;

        /// <summary>
        /// Raised once in each Step, before the physics step, while the world is locked.
        /// </summary>
        public event EventHandler<TimeStep> PreSolve;

        /// <summary>
        /// Raised after each Step, once the world is unlocked.
        /// </summary>
        public event EventHandler WorldUnlock;

        public World(Vector2 gravity)
        {
            world = new Aether.World(gravity);
        }

        public Body GetBodyList()
        {
            return bodyList;
        }

        public Joint GetJointList()
        {
            return jointList;
        }

        public bool IsLocked()
        {
            return locked;
        }

        public void Step(float dt)
        {
            locked = true;
            try
            {
                if (PreSolve != null)
                    PreSolve(this, new TimeStep { dt = dt });
                world.Step(dt);
            }
            finally
            {
                locked = false;
            }

            if (WorldUnlock != null)
                WorldUnlock(this, EventArgs.Empty);
        }

        public Body CreateBody(BodyDef def)
        {
            var body = new Body(world.CreateBody(def.position, def.angle,
                def.type == BodyType.DYNAMIC ? Aether.BodyType.Dynamic : Aether.BodyType.Static));
            body.LinkFirst(ref bodyList);
            return body;
        }

        /// <summary>
        /// The joints attached to the body go with it, as they do in the physics world.
        /// </summary>
        public void DestroyBody(Body body)
        {
            for (Joint j = jointList; j != null; j = j.m_next)
                if (j.joint.BodyA == body.body || j.joint.BodyB == body.body)
                    j.Unlink(ref jointList);
            world.Remove(body.body);
            body.Unlink(ref bodyList);
        }

        public Joint CreateJoint(JointDef def)
        {
            Joint joint = def.Create();
            joint.joint.CollideConnected = def.collideConnected;
            world.Add(joint.joint);
            joint.LinkFirst(ref jointList);
            return joint;
        }

        /// <summary>
        /// A joint that already went with one of its bodies is left as it is.
        /// </summary>
        public void DestroyJoint(Joint joint)
        {
            if (joint.joint.World == null)
                return;
            world.Remove(joint.joint);
            joint.Unlink(ref jointList);
        }
    }
}
