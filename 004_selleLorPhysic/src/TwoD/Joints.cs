using Microsoft.Xna.Framework;
using Aether = nkast.Aether.Physics2D.Dynamics.Joints;

namespace selleLor.Physic.TwoD
{
    /// <summary>
    /// A joint between two bodies, created by World.CreateJoint from a JointDef; the def's kind
    /// gives the joint's.
    /// </summary>
    public abstract class Joint : WorldListItem<Joint>
    {
        internal readonly Aether.Joint joint;

        internal Joint(Aether.Joint joint)
        {
            this.joint = joint;
        }
    }

    public class DistanceJoint : Joint
    {
        internal DistanceJoint(Aether.Joint joint) : base(joint) { }
    }

    public class RevoluteJoint : Joint
    {
        internal RevoluteJoint(Aether.Joint joint) : base(joint) { }
    }

    public class PrismaticJoint : Joint
    {
        internal PrismaticJoint(Aether.Joint joint) : base(joint) { }
    }

    /// <summary>
    /// Body2 slides along an axis fixed in body1 and turns freely.
    /// </summary>
    public class LineJoint : Joint
    {
        internal LineJoint(Aether.Joint joint) : base(joint) { }
    }

    public class WeldJoint : Joint
    {
        internal WeldJoint(Aether.Joint joint) : base(joint) { }
    }

    public abstract class JointDef
    {
        public Body body1;
        public Body body2;
        public bool collideConnected;

        internal abstract Joint Create();
    }

    /// <summary>
    /// Keeps the anchors, in their bodies' frames, length apart; a frequency above zero makes it
    /// a spring.
    /// </summary>
    public class DistanceJointDef : JointDef
    {
        public Vector2 localAnchor1;
        public Vector2 localAnchor2;
        public float length = 1f;
        public float frequencyHz;
        public float dampingRatio;

        internal override Joint Create()
        {
            return new DistanceJoint(new Aether.DistanceJoint(body1.body, body2.body, localAnchor1, localAnchor2, false)
            {
                Length = length,
                Frequency = frequencyHz,
                DampingRatio = dampingRatio
            });
        }
    }

    public class RevoluteJointDef : JointDef
    {
        public Vector2 localAnchor1;
        public Vector2 localAnchor2;
        public bool enableLimit;

        internal override Joint Create()
        {
            return new RevoluteJoint(new Aether.RevoluteJoint(body1.body, body2.body, localAnchor1, localAnchor2, false)
            {
                LimitEnabled = enableLimit
            });
        }
    }

    /// <summary>
    /// Body2 slides along localAxis1, fixed in body1, keeping referenceAngle between the two.
    /// </summary>
    public class PrismaticJointDef : JointDef
    {
        public Vector2 localAnchor1;
        public Vector2 localAnchor2;
        public Vector2 localAxis1 = Vector2.UnitX;
        public float referenceAngle;
        public bool enableLimit;
        public float lowerTranslation;
        public float upperTranslation;

        internal override Joint Create()
        {
            var joint = new Aether.PrismaticJoint(body1.body, body2.body, localAnchor1, localAnchor2,
                body1.body.GetWorldVector(localAxis1), false);
            joint.ReferenceAngle = referenceAngle;
            joint.SetLimits(lowerTranslation, upperTranslation);
            joint.LimitEnabled = enableLimit;
            return new PrismaticJoint(joint);
        }
    }

    /// <summary>
    /// Handed on as a wheel joint with no spring along the axis.
    /// </summary>
    public class LineJointDef : JointDef
    {
        public Vector2 localAnchor1;
        public Vector2 localAnchor2;
        public Vector2 localAxis1 = Vector2.UnitX;

        internal override Joint Create()
        {
            return new LineJoint(new Aether.WheelJoint(body1.body, body2.body, localAnchor2,
                body1.body.GetWorldVector(localAxis1), false)
            {
                LocalAnchorA = localAnchor1,
                Frequency = 0f
            });
        }
    }

    public class WeldJointDef : JointDef
    {
        private Vector2 anchor;

        /// <summary>
        /// Welds the two bodies at a world point, as they stand now.
        /// </summary>
        public void Initialize(Body body1, Body body2, Vector2 anchor)
        {
            this.body1 = body1;
            this.body2 = body2;
            this.anchor = anchor;
        }

        internal override Joint Create()
        {
            return new WeldJoint(new Aether.WeldJoint(body1.body, body2.body, anchor, anchor, true));
        }
    }
}
