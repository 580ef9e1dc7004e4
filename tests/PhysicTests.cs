using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using selleLor.Physic;
using selleLor.Physic.TwoD;
using Xunit;
using Aether = nkast.Aether.Physics2D;

namespace selleLor.Tests
{
    public class StepController : Controller2D
    {
        public readonly List<float> Steps = new List<float>();
        private readonly Action action;

        public StepController(Action action = null)
        {
            this.action = action;
        }

        /// <summary>
        /// Records every step length it receives, so tests can count how often and with which dt
        /// the controller ran.
        /// </summary>
        public override void Update(TimeStep dt)
        {
            Steps.Add(dt.dt);
            if (action != null)
                action();
        }
    }

    public class PhysicTests
    {
        private readonly PhysicSystem2D system = PhysicSystem2D.Instance;

        public PhysicTests()
        {
            // The system is a shared singleton, so each test installs a fresh world to keep
            // bodies, joints and controllers from earlier tests out of its counts.
            system.World = new World(new Vector2(0, 10));
        }

        private static IEnumerable<Body> Bodies(World world)
        {
            // Walks the world's body chain directly, so membership can be checked even after the
            // system has been pointed at another world.
            for (Body b = world.GetBodyList(); b != null; b = b.m_next)
                yield return b;
        }

        [Fact]
        public void CreatedBodiesStandInTheWorldWithTheirShapesAndDynamicOnesFall()
        {
            var box = system.createBox(BodyType.DYNAMIC, new Vector2(1, 2), 2f, 4f, 0.5f, Vector2.Zero, 0f, 0.3f, 1f);
            var triangle = system.createPolygon(BodyType.STATIC, 5, 0, new Vector2(0, 0), new Vector2(2, 0), new Vector2(0, 2));
            var ball = system.createCircle(3, 0, 0.5f);
            var ground = system.createEdge(new Vector2(-10, 20), new Vector2(10, 20));
            var bare = system.createBody(7, 8, 0.25f);

            var boxBody = box.Body.body;
            Assert.Equal(Aether.Dynamics.BodyType.Dynamic, boxBody.BodyType);
            Assert.Equal(new Vector2(1, 2), boxBody.Position);
            Assert.Equal(0.5f, box.Angle);
            var corners = ((Aether.Collision.Shapes.PolygonShape)boxBody.FixtureList.Single().Shape).Vertices;
            Assert.Equal(1f, corners.Max(v => v.X), 4);
            Assert.Equal(2f, corners.Max(v => v.Y), 4);
            Assert.Equal(0.3f, boxBody.FixtureList.Single().Friction);
            Assert.Equal(3, ((Aether.Collision.Shapes.PolygonShape)triangle.Body.body.FixtureList.Single().Shape).Vertices.Count);
            Assert.Equal(Aether.Dynamics.BodyType.Static, triangle.Body.body.BodyType);
            Assert.Equal(0.5f, ball.Body.body.FixtureList.Single().Shape.Radius);
            var edge = (Aether.Collision.Shapes.EdgeShape)ground.Body.body.FixtureList.Single().Shape;
            Assert.Equal(new Vector2(10, 20), edge.Vertex2);
            Assert.Equal(Aether.Dynamics.BodyType.Static, bare.Body.body.BodyType);
            Assert.Equal(0.25f, bare.Angle);
            Assert.Empty(bare.Body.body.FixtureList);

            var created = new[] { box, triangle, ball, ground, bare };
            Assert.Subset(new HashSet<RigidBody2D>(system.RigidBodyList), new HashSet<RigidBody2D>(created));
            // BodyList holds the newest body first, which is the reverse of creation order.
            Assert.Equal(created.Reverse().Select(b => b.Body), system.BodyList);
            Assert.Equal(5, system.World.world.BodyList.Count);

            for (int i = 0; i < 30; i++)
                system.World.Step(1 / 60f);
            // Gravity is +10 on Y, so Y grows downward. In 30 steps of 1/60 s (0.5 s) the box
            // drops about 1.25 to 1.3 units from Y = 2.
            Assert.True(boxBody.Position.Y > 2.5f);
            Assert.Equal(new Vector2(5, 0), triangle.Body.body.Position);
        }

        [Fact]
        public void JointsJoinTheirBodiesAndAreListed()
        {
            var a = system.createBox(BodyType.STATIC, new Vector2(0, 0), 1, 1);
            var b = system.createBox(new Vector2(3, 4), 1, 1);

            var distance = system.createDistanceJoint(a, Vector2.Zero, b, Vector2.Zero);
            // With both anchors at the body origins, (0,0) to (3,4) gives a length of 5.
            Assert.Equal(5f, ((Aether.Dynamics.Joints.DistanceJoint)distance.joint).Length, 4);
            var wrapped = system.createDistanceJoint(a, b);
            Assert.Contains(wrapped, system.Joint2DList);
            var revolute = system.createRevoluteJoint(a, b, new Vector2(1, 1));
            Assert.Equal(new Vector2(1, 1), revolute.joint.WorldAnchorB);
            var prismatic = system.createPrismaticJoint(a, b);
            var line = system.createLineJoint(a, Vector2.Zero, b, Vector2.Zero);
            Assert.Equal(Vector2.UnitY, ((Aether.Dynamics.Joints.WheelJoint)line.joint).LocalXAxis);
            var weld = system.createWeldJoint(a, b, new Vector2(1, 2));
            Assert.Equal(new Vector2(1, 2), weld.joint.WorldAnchorA);

            // JointList is also newest first. The wrapper from the two-body overload is compared
            // through its Joint.
            var joints = new Joint[] { weld, line, prismatic, revolute, wrapped.Joint, distance };
            Assert.Equal(joints, system.JointList);
            Assert.All(joints, j => Assert.Same(b.Body.body, j.joint.BodyB));
            Assert.All(joints, j => Assert.Same(a.Body.body, j.joint.BodyA));
            Assert.Equal(6, system.World.world.JointList.Count);

            var slider = system.createBox(new Vector2(0, 4), 1, 1);
            system.createPrismaticJoint(a, slider, Vector2.Zero, Vector2.UnitY);
            for (int i = 0; i < 30; i++)
                system.World.Step(1 / 60f);
            // The slider is held to the Y axis, so it can only fall straight down from Y = 4.
            Assert.True(slider.Body.body.Position.Y > 4.5f);
        }

        [Fact]
        public void DestroyingRemovesAtOnceOrQueuesWhileTheWorldIsLocked()
        {
            var anchor = system.createBox(BodyType.STATIC, new Vector2(0, 0), 1, 1);
            var body = system.createCircle(0, 5, 1);
            var joint = system.createDistanceJoint(anchor, body);
            system.destroyJoint(joint);
            Assert.Empty(system.JointList);
            Assert.DoesNotContain(joint, system.Joint2DList);
            system.destroyBody(body);
            Assert.DoesNotContain(body.Body, system.BodyList);
            Assert.DoesNotContain(body, system.RigidBodyList);

            var doomed = system.createCircle(0, 5, 1);
            var other = system.createCircle(5, 5, 1);
            var queued = system.createDistanceJoint(anchor, doomed);
            var controller = new StepController(() =>
            {
                system.destroyBody(doomed);
                system.destroyJoint(queued);
                Assert.Contains(doomed.Body, system.BodyList);
                // Only the queued joint is left, because the first one was destroyed outside a
                // step.
                Assert.Single(system.JointList);
                Assert.DoesNotContain(doomed, system.RigidBodyList);
                Assert.DoesNotContain(queued, system.Joint2DList);
            });
            system.AddController(controller);
            system.World.Step(1 / 60f);
            system.RemoveController(controller);

            Assert.Single(controller.Steps);
            Assert.DoesNotContain(doomed.Body, system.BodyList);
            Assert.Empty(system.JointList);
            // The anchor and the other circle remain after the queued removals are applied at the
            // end of the step.
            Assert.Equal(2, system.World.world.BodyList.Count);
        }

        [Fact]
        public void EnabledControllersAreUpdatedOncePerStep()
        {
            var on = new StepController();
            var off = new StepController { Enabled = false };
            system.AddController(on);
            system.AddController(off);
            system.World.Step(0.5f);
            system.World.Step(0.25f);
            Assert.Equal(new[] { 0.5f, 0.25f }, on.Steps);
            Assert.Empty(off.Steps);

            on.Enabled = false;
            // A disabled controller gets no call for this step and never catches up on it later.
            system.World.Step(0.1f);
            on.Enabled = true;
            off.Enabled = true;
            system.World.Step(0.2f);
            Assert.Equal(new[] { 0.5f, 0.25f, 0.2f }, on.Steps);
            Assert.Equal(new[] { 0.2f }, off.Steps);

            system.RemoveController(on);
            system.RemoveController(off);
            system.World.Step(0.3f);
            Assert.Equal(3, on.Steps.Count);
        }

        [Fact]
        public void SettingAnotherWorldMovesTheUnlockHandling()
        {
            var controller = new StepController();
            system.AddController(controller);
            // Registered controllers carry over to the new world.
            system.World = new World(Vector2.Zero);
            system.World.Step(0.1f);
            system.RemoveController(controller);
            Assert.Single(controller.Steps);

            var old = system.World;
            var doomed = system.createCircle(0, 0, 1);
            EventHandler<TimeStep> switchAway = null;
            switchAway = (sender, dt) =>
            {
                system.destroyBody(doomed);
                // Switching worlds mid-step moves the unlock handling away, so the queued removal
                // is not applied when the old world's step ends.
                system.World = new World(Vector2.Zero);
                // The handler removes itself so the next step of the old world does not repeat the
                // switch.
                old.PreSolve -= switchAway;
            };
            old.PreSolve += switchAway;
            old.Step(0.1f);
            Assert.Contains(doomed.Body, Bodies(old));

            // Reattaching the old world restores its unlock handling, so the pending removal is
            // applied at the end of its next step.
            system.World = old;
            old.Step(0.1f);
            Assert.DoesNotContain(doomed.Body, Bodies(old));
        }
    }
}
