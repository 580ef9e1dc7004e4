/*
 * Builds and manages 2D physics objects on one shared engine world, reached through a lazily
 * created singleton. Its create methods fill in engine shape, fixture and body definitions, create
 * the body in the world and wrap it in a RigidBody2D, which is tracked in a list. Its joint
 * methods turn caller anchors into engine joint definitions. Destroy requests made while the world
 * is locked are queued and carried out when the world raises its unlock event. Registered
 * controllers are driven from the world's PreSolve event, which is subscribed only while at least
 * one controller exists.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using System.Collections;

namespace selleLor.Physic
{
    /// <summary>
    /// Holds one engine world and the bookkeeping around it. World must be assigned before any
    /// create, destroy or controller method runs, because all of them call into the world field.
    /// </summary>
    public class PhysicSystem2D
    {

        /// <summary>
        /// Backing field for Instance; it stays null until the first read of Instance.
        /// </summary>
        private static PhysicSystem2D instance;

        /// <summary>
        /// The current engine world. Its setter moves the event subscriptions, and every create and
        /// destroy method uses it.
        /// </summary>
        private selleLor.Physic.TwoD.World world;

        /// <summary>
        /// Bodies whose destruction was asked for while the world was locked; world_WorldUnlock
        /// destroys them and then empties the list.
        /// </summary>
        private selleLor.Collections.FastList<selleLor.Physic.TwoD.Body> bodiesToDestroy;
        /// <summary>
        /// Joints whose destruction was asked for while the world was locked; they are handled the
        /// same way as bodiesToDestroy, after the bodies.
        /// </summary>
        private selleLor.Collections.FastList<selleLor.Physic.TwoD.Joint> jointsToDestroy;

        /// <summary>
        /// Wrappers made by the create methods; RigidBodyList enumerates them, and
        /// destroyBody(RigidBody2D) removes them.
        /// </summary>
        private selleLor.Collections.FastList<RigidBody2D> managedBodies;

        /// <summary>
        /// Controllers run by world_PreSolve. Going from empty to one entry subscribes the PreSolve
        /// handler, and going back to empty unsubscribes it.
        /// </summary>
        private selleLor.Collections.FastList<Controller2D> controllers;

        /// <summary>
        /// This list is internal so that other types in the assembly can register wrapped joints.
        /// Only DistanceJoint2D adds itself; the engine joints returned by the create methods below
        /// are never added to it.
        /// </summary>
        internal selleLor.Collections.FastList<Joint2D> managedJoints;

        /// <summary>
        /// Count of enabled controllers found by the last PreSolve pass. It also works as a gate:
        /// world_PreSolve does nothing while the count is zero or below. Once a pass finds no
        /// enabled controller, the count stays at 0 and later passes are skipped until other code
        /// in the assembly raises it.
        /// </summary>
        internal int enabledControllers;

        /// <summary>
        /// Returns the one shared instance and creates it on the first read. Later reads return the
        /// same object, so its world, lists and controllers are shared by every caller.
        /// </summary>
        public static PhysicSystem2D Instance
        {
            get
            {
                if (instance == null) instance = new PhysicSystem2D();
                return instance ;
            }
        }

        /// <summary>
        /// Private so that instances come only from Instance. It only creates the empty lists;
        /// world stays null until the World setter runs.
        /// </summary>
        private PhysicSystem2D()
        {
            bodiesToDestroy = new selleLor.Collections.FastList<selleLor.Physic.TwoD.Body>();
            jointsToDestroy = new selleLor.Collections.FastList<selleLor.Physic.TwoD.Joint>();
            managedBodies = new selleLor.Collections.FastList<RigidBody2D>();
            managedJoints = new selleLor.Collections.FastList<Joint2D>();
            controllers = new selleLor.Collections.FastList<Controller2D>();
        }

        public selleLor.Physic.TwoD.World World
        {
            get
            {
                return world;
            }
            set
            {
                // Assigning the same world again returns early, so handlers are never attached
                // twice to one world.
                if (world == value) return;

                // The unlock handler is detached from the old world before switching, because
                // world_WorldUnlock always works on the current world field; left attached, an
                // unlock of the old world would drain the queues into the new one. The controllers'
                // PreSolve handler moves with it.
                if (world != null)
                {
                    world.WorldUnlock -= world_WorldUnlock;
                    world.PreSolve -= world_PreSolve;
                    world = null;
                }

                world = value;

                if (world != null)
                {
                    world.WorldUnlock += world_WorldUnlock;
                    // PreSolve is attached only when controllers already exist. Otherwise
                    // AddController attaches it when the first controller is added.
                    if (controllers.Count > 0)
                        world.PreSolve += world_PreSolve;
                }
            }
        }

        /// <summary>
        /// Walks the engine's own linked list of bodies through m_next, so it also yields bodies
        /// that did not come from the create methods here. As an iterator it reads the world field
        /// only when enumeration starts, not when the property is read.
        /// </summary>
        public IEnumerable<selleLor.Physic.TwoD.Body> BodyList
        {
            get { for (selleLor.Physic.TwoD.Body b = world.GetBodyList(); b != null; b = b.m_next) yield return b; }
        }

        /// <summary>
        /// Yields only the RigidBody2D wrappers made by the create methods that are still in
        /// managedBodies.
        /// </summary>
        public IEnumerable<RigidBody2D> RigidBodyList
        {
            get
            {
                foreach (RigidBody2D body in managedBodies)
                    yield return body;
            }
        }

        /// <summary>
        /// Walks the engine's joint linked list. This covers the raw engine joints returned by the
        /// create methods, which managedJoints never holds.
        /// </summary>
        public IEnumerable<selleLor.Physic.TwoD.Joint> JointList
        {
            get { for (selleLor.Physic.TwoD.Joint j = world.GetJointList(); j != null; j = j.m_next) yield return j; }
        }

        /// <summary>
        /// Yields the Joint2D wrappers in managedJoints; per the field comment, only
        /// DistanceJoint2D puts entries there.
        /// </summary>
        public IEnumerable<Joint2D> Joint2DList
        {
            get
            {
                foreach (Joint2D joint in managedJoints)
                    yield return joint;
            }
        }

        /// <summary>
        /// The many createBox overloads differ only in which arguments they take. Where not given,
        /// they pass BodyType.DYNAMIC, angle 0, a center of Vector2.Zero, orientation 0, friction
        /// 0.2 and density 1 to the full overload at the end of the group.
        /// </summary>
        public RigidBody2D createBox(float x, float y, float width, float height, float friction)
        {
            return createBox(selleLor.Physic.TwoD.BodyType.DYNAMIC, new Vector2(x, y), width, height, 0f, Vector2.Zero, 0, friction, 1);
        }

        public RigidBody2D createBox(float x, float y, float width, float height)
        {
            return createBox(selleLor.Physic.TwoD.BodyType.DYNAMIC, new Vector2(x, y), width, height, 0f, Vector2.Zero, 0, 0.2f, 1);
        }

        public RigidBody2D createBox(float x, float y, Vector2 size, float friction)
        {
            return createBox(selleLor.Physic.TwoD.BodyType.DYNAMIC, new Vector2(x, y), size.X, size.Y, 0f, Vector2.Zero, 0, friction, 1);
        }

        public RigidBody2D createBox(float x, float y, Vector2 size)
        {
            return createBox(selleLor.Physic.TwoD.BodyType.DYNAMIC, new Vector2(x, y), size.X, size.Y, 0f, Vector2.Zero, 0, 0.2f, 1);
        }

        public RigidBody2D createBox(float x, float y, Vector2 size, float friction, float density)
        {
            return createBox(selleLor.Physic.TwoD.BodyType.DYNAMIC, new Vector2(x, y), size.X, size.Y, 0f, Vector2.Zero, 0, friction, density);
        }

        public RigidBody2D createBox(float x, float y, Vector2 size, float angle, float friction, float density)
        {
            return createBox(selleLor.Physic.TwoD.BodyType.DYNAMIC, new Vector2(x, y), size.X, size.Y, angle, Vector2.Zero, 0, friction, density);
        }

        public RigidBody2D createBox(float x, float y, float width, float height, float friction, float density)
        {
            return createBox(selleLor.Physic.TwoD.BodyType.DYNAMIC, new Vector2(x, y), width, height, 0f, Vector2.Zero, 0f, friction, density);
        }

        public RigidBody2D createBox(float x, float y, float width, float height, float angle, float friction, float density)
        {
            return createBox(selleLor.Physic.TwoD.BodyType.DYNAMIC, new Vector2(x, y), width, height, angle, Vector2.Zero, 0f, friction, density);
        }

        public RigidBody2D createBox(selleLor.Physic.TwoD.BodyType type, float x, float y, float width, float height, float friction)
        {
            return createBox(type, new Vector2(x, y), width, height, 0f, Vector2.Zero, 0, friction, 1);
        }

        public RigidBody2D createBox(selleLor.Physic.TwoD.BodyType type, float x, float y, float width, float height)
        {
            return createBox(type, new Vector2(x, y), width, height, 0f, Vector2.Zero, 0, 0.2f, 1);
        }

        public RigidBody2D createBox(selleLor.Physic.TwoD.BodyType type, float x, float y, Vector2 size, float friction)
        {
            return createBox(type, new Vector2(x, y), size.X, size.Y, 0f, Vector2.Zero, 0, friction, 1);
        }

        public RigidBody2D createBox(selleLor.Physic.TwoD.BodyType type, float x, float y, Vector2 size)
        {
            return createBox(type, new Vector2(x, y), size.X, size.Y, 0f, Vector2.Zero, 0, 0.2f, 1);
        }

        public RigidBody2D createBox(selleLor.Physic.TwoD.BodyType type, float x, float y, Vector2 size, float friction, float density)
        {
            return createBox(type, new Vector2(x, y), size.X, size.Y, 0f, Vector2.Zero, 0, friction, density);
        }

        public RigidBody2D createBox(selleLor.Physic.TwoD.BodyType type, float x, float y, Vector2 size, float angle, float friction, float density)
        {
            return createBox(type, new Vector2(x, y), size.X, size.Y, angle, Vector2.Zero, 0, friction, density);
        }

        public RigidBody2D createBox(selleLor.Physic.TwoD.BodyType type, float x, float y, float width, float height, float friction, float density)
        {
            return createBox(type, new Vector2(x, y), width, height, 0f, Vector2.Zero, 0, friction, density);
        }

        public RigidBody2D createBox(selleLor.Physic.TwoD.BodyType type, float x, float y, float width, float height, float angle, float friction, float density)
        {
            return createBox(type, new Vector2(x, y), width, height, angle, Vector2.Zero, 0, friction, density);
        }

        public RigidBody2D createBox(Vector2 position, float width, float height, float friction)
        {
            return createBox(selleLor.Physic.TwoD.BodyType.DYNAMIC, position, width, height, 0f, Vector2.Zero, 0, friction, 1);
        }

        public RigidBody2D createBox(Vector2 position, float width, float height)
        {
            return createBox(selleLor.Physic.TwoD.BodyType.DYNAMIC, position, width, height, 0f, Vector2.Zero, 0, 0.2f, 1);
        }

        public RigidBody2D createBox(Vector2 position, Vector2 size, float friction)
        {
            return createBox(selleLor.Physic.TwoD.BodyType.DYNAMIC, position, size.X, size.Y, 0f, Vector2.Zero, 0, friction, 1);
        }

        public RigidBody2D createBox(Vector2 position, Vector2 size)
        {
            return createBox(selleLor.Physic.TwoD.BodyType.DYNAMIC, position, size.X, size.Y, 0f, Vector2.Zero, 0, 0.2f, 1);
        }

        public RigidBody2D createBox(Vector2 position, Vector2 size, float friction, float density)
        {
            return createBox(selleLor.Physic.TwoD.BodyType.DYNAMIC, position, size.X, size.Y, 0f, Vector2.Zero, 0, friction, density);
        }

        public RigidBody2D createBox(Vector2 position, float width, float height, float friction, float density)
        {
            return createBox(selleLor.Physic.TwoD.BodyType.DYNAMIC, position, width, height, 0f, Vector2.Zero, 0f, friction, density);
        }

        public RigidBody2D createBox(selleLor.Physic.TwoD.BodyType type, Vector2 position, float width, float height, float friction)
        {
            return createBox(type, position, width, height, 0f, Vector2.Zero, 0, friction, 1);
        }

        public RigidBody2D createBox(selleLor.Physic.TwoD.BodyType type, Vector2 position, float width, float height)
        {
            return createBox(type, position, width, height, 0f, Vector2.Zero, 0, 0.2f, 1);
        }

        public RigidBody2D createBox(selleLor.Physic.TwoD.BodyType type, Vector2 position, Vector2 size, float friction)
        {
            return createBox(type, position, size.X, size.Y, 0f, Vector2.Zero, 0, friction, 1);
        }

        public RigidBody2D createBox(selleLor.Physic.TwoD.BodyType type, Vector2 position, Vector2 size)
        {
            return createBox(type, position, size.X, size.Y, 0f, Vector2.Zero, 0, 0.2f, 1);
        }

        public RigidBody2D createBox(selleLor.Physic.TwoD.BodyType type, Vector2 position, Vector2 size, float friction, float density)
        {
            return createBox(type, position, size.X, size.Y, 0f, Vector2.Zero, 0, friction, density);
        }

        /// <summary>
        /// The value named origin here is passed into the orientation slot of the full overload,
        /// and angle is fixed at 0.
        /// </summary>
        public RigidBody2D createBox(selleLor.Physic.TwoD.BodyType type, Vector2 position, Vector2 size, Vector2 center, float origin, float friction, float density)
        {
            return createBox(type, position, size.X, size.Y, 0f, center, origin, friction, density);
        }

        /// <summary>
        /// Does the work for every createBox overload. Width, height, center and orientation go to
        /// SetAsBox to shape the fixture polygon. Type, position and angle go to the body
        /// definition. The body is created in the world, the fixture is added to it, and the body
        /// is wrapped and registered in managedBodies.
        /// </summary>
        public RigidBody2D createBox(selleLor.Physic.TwoD.BodyType type, Vector2 position, float width, float height, float angle, Vector2 center, float orientation, float friction, float density)
        {
            selleLor.Physic.TwoD.PolygonShape polygonShape = new selleLor.Physic.TwoD.PolygonShape();

            polygonShape.SetAsBox(width, height, center, orientation);

            selleLor.Physic.TwoD.FixtureDef fd = new selleLor.Physic.TwoD.FixtureDef();
            fd.shape = polygonShape;
            fd.density = density;
            fd.friction = friction;

            selleLor.Physic.TwoD.BodyDef bodyDef = new selleLor.Physic.TwoD.BodyDef();
            bodyDef.type = type;
            bodyDef.position = position;
            bodyDef.angle = angle;

            selleLor.Physic.TwoD.Body body = world.CreateBody(bodyDef);

            // The fixture is added after CreateBody because it needs the live body. Density and
            // friction reach the engine only through this definition.
            body.CreateFixture(fd);

            RigidBody2D rigidBody = new RigidBody2D(body);
            managedBodies.Add(rigidBody);

            return rigidBody;
        }

        /// <summary>
        /// The createPolygon overloads fill in the same defaults as createBox (DYNAMIC, friction
        /// 0.2, density 1), with a center of Vector2.Zero and orientation 0. They take no angle,
        /// and the vertices come last as a params array.
        /// </summary>
        public RigidBody2D createPolygon(float x, float y, float friction, params Vector2[] vertices)
        {
            return createPolygon(selleLor.Physic.TwoD.BodyType.DYNAMIC, new Vector2(x, y), Vector2.Zero, 0f, friction, 1, vertices);
        }

        public RigidBody2D createPolygon(float x, float y, params Vector2[] vertices)
        {
            return createPolygon(selleLor.Physic.TwoD.BodyType.DYNAMIC, new Vector2(x, y), Vector2.Zero, 0f, 0.2f, 1, vertices);
        }

        public RigidBody2D createPolygon(float x, float y, float friction, float density, params Vector2[] vertices)
        {
            return createPolygon(selleLor.Physic.TwoD.BodyType.DYNAMIC, new Vector2(x, y), Vector2.Zero, 0f, friction, density, vertices);
        }

        public RigidBody2D createPolygon(selleLor.Physic.TwoD.BodyType type, float x, float y, float friction, params Vector2[] vertices)
        {
            return createPolygon(type, new Vector2(x, y), Vector2.Zero, 0f, friction, 1, vertices);
        }

        public RigidBody2D createPolygon(selleLor.Physic.TwoD.BodyType type, float x, float y, params Vector2[] vertices)
        {
            return createPolygon(type, new Vector2(x, y), Vector2.Zero, 0f, 0.2f, 1, vertices);
        }

        public RigidBody2D createPolygon(selleLor.Physic.TwoD.BodyType type, float x, float y, float friction, float density, params Vector2[] vertices)
        {
            return createPolygon(type, new Vector2(x, y), Vector2.Zero, 0f, friction, density, vertices);
        }

        public RigidBody2D createPolygon(Vector2 position, float friction, params Vector2[] vertices)
        {
            return createPolygon(selleLor.Physic.TwoD.BodyType.DYNAMIC, position, Vector2.Zero, 0f, friction, 1, vertices);
        }

        public RigidBody2D createPolygon(Vector2 position, params Vector2[] vertices)
        {
            return createPolygon(selleLor.Physic.TwoD.BodyType.DYNAMIC, position, Vector2.Zero, 0f, 0.2f, 1, vertices);
        }

        public RigidBody2D createPolygon(Vector2 position, float friction, float density, params Vector2[] vertices)
        {
            return createPolygon(selleLor.Physic.TwoD.BodyType.DYNAMIC, position, Vector2.Zero, 0f, friction, density, vertices);
        }

        public RigidBody2D createPolygon(selleLor.Physic.TwoD.BodyType type, Vector2 position, float friction, params Vector2[] vertices)
        {
            return createPolygon(type, position, Vector2.Zero, 0f, friction, 1, vertices);
        }

        public RigidBody2D createPolygon(selleLor.Physic.TwoD.BodyType type, Vector2 position, params Vector2[] vertices)
        {
            return createPolygon(type, position, Vector2.Zero, 0f, 0.2f, 1, vertices);
        }

        public RigidBody2D createPolygon(selleLor.Physic.TwoD.BodyType type, Vector2 position, float friction, float density, params Vector2[] vertices)
        {
            return createPolygon(type, position, Vector2.Zero, 0f, friction, density, vertices);
        }

        /// <summary>
        /// Builds the polygon from the caller's vertices, which are given in the body's local
        /// frame, then creates the body, adds the fixture and registers the wrapper. No angle is
        /// set on the body definition, so the body starts at that definition's default angle.
        /// </summary>
        public RigidBody2D createPolygon(selleLor.Physic.TwoD.BodyType type, Vector2 position, Vector2 center, float orientation, float friction, float density, params Vector2[] vertices)
        {
            selleLor.Physic.TwoD.PolygonShape polygonShape = new selleLor.Physic.TwoD.PolygonShape();

            // The vertex count passed in is the array length, so every vertex given is used.
            polygonShape.Set(vertices, vertices.Length);

            selleLor.Physic.TwoD.FixtureDef fd = new selleLor.Physic.TwoD.FixtureDef();
            fd.shape = polygonShape;
            fd.density = density;
            fd.friction = friction;

            selleLor.Physic.TwoD.BodyDef bodyDef = new selleLor.Physic.TwoD.BodyDef();
            bodyDef.type = type;
            bodyDef.position = position;


            selleLor.Physic.TwoD.Body body = world.CreateBody(bodyDef);
            body.CreateFixture(fd);

            RigidBody2D rigidBody = new RigidBody2D(body);
            managedBodies.Add(rigidBody);

            return rigidBody;
        }

        /// <summary>
        /// Overloads without a type make a STATIC body, unlike createBox, createPolygon and
        /// createCircle, which default to DYNAMIC.
        /// </summary>
        public RigidBody2D createBody(Vector2 position)
        {
            return createBody(selleLor.Physic.TwoD.BodyType.STATIC, position.X, position.Y, 0f);
        }

        public RigidBody2D createBody(Vector2 position, float angle)
        {
            return createBody(selleLor.Physic.TwoD.BodyType.STATIC, position.X, position.Y, angle);
        }

        public RigidBody2D createBody(float x, float y)
        {
            return createBody(selleLor.Physic.TwoD.BodyType.STATIC, x, y, 0f);
        }

        public RigidBody2D createBody(float x, float y, float angle)
        {
            return createBody(selleLor.Physic.TwoD.BodyType.STATIC, x, y, angle);
        }

        public RigidBody2D createBody(selleLor.Physic.TwoD.BodyType type, Vector2 position)
        {
            return createBody(type, position.X, position.Y, 0f);
        }

        public RigidBody2D createBody(selleLor.Physic.TwoD.BodyType type, Vector2 position, float angle)
        {
            return createBody(type, position.X, position.Y, angle);
        }

        public RigidBody2D createBody(selleLor.Physic.TwoD.BodyType type, float x, float y)
        {
            return createBody(type, x, y, 0f);
        }

        /// <summary>
        /// Creates a body with no fixture, so it has no shape until the caller adds one. It is
        /// wrapped and registered like the shaped bodies.
        /// </summary>
        public RigidBody2D createBody(selleLor.Physic.TwoD.BodyType type, float x, float y, float angle)
        {

            selleLor.Physic.TwoD.BodyDef bodyDef = new selleLor.Physic.TwoD.BodyDef();

            bodyDef.type = type;
            // Only the components of position are set here, leaving the definition's position
            // object in place.
            bodyDef.position.X = x;
            bodyDef.position.Y = y;
            bodyDef.angle = angle;


            RigidBody2D rigidBody = new RigidBody2D(world.CreateBody(bodyDef));
            managedBodies.Add(rigidBody);

            return rigidBody;
        }

        /// <summary>
        /// The createCircle overloads use the same defaults as createBox (DYNAMIC, friction 0.2,
        /// density 1) and forward to the full overload below.
        /// </summary>
        public RigidBody2D createCircle(float x, float y, float radius, float friction)
        {
            return createCircle(selleLor.Physic.TwoD.BodyType.DYNAMIC, new Vector2(x, y), radius, friction, 1);
        }

        public RigidBody2D createCircle(float x, float y, float radius)
        {
            return createCircle(selleLor.Physic.TwoD.BodyType.DYNAMIC, new Vector2(x, y), radius, 0.2f, 1);
        }

        public RigidBody2D createCircle(float x, float y, float radius, float friction, float density)
        {
            return createCircle(selleLor.Physic.TwoD.BodyType.DYNAMIC, new Vector2(x, y), radius, friction, density);
        }

        public RigidBody2D createCircle(selleLor.Physic.TwoD.BodyType type, float x, float y, float radius, float friction)
        {
            return createCircle(type, new Vector2(x, y), radius, friction, 1);
        }

        public RigidBody2D createCircle(selleLor.Physic.TwoD.BodyType type, float x, float y, float radius)
        {
            return createCircle(type, new Vector2(x, y), radius, 0.2f, 1);
        }

        public RigidBody2D createCircle(selleLor.Physic.TwoD.BodyType type, float x, float y, float radius, float friction, float density)
        {
            return createCircle(type, new Vector2(x, y), radius, friction, density);
        }

        public RigidBody2D createCircle(Vector2 position, float radius, float friction)
        {
            return createCircle(selleLor.Physic.TwoD.BodyType.DYNAMIC, position, radius, friction, 1);
        }

        public RigidBody2D createCircle(Vector2 position, float radius)
        {
            return createCircle(selleLor.Physic.TwoD.BodyType.DYNAMIC, position, radius, 0.2f, 1);
        }

        public RigidBody2D createCircle(Vector2 position, float radius, float friction, float density)
        {
            return createCircle(selleLor.Physic.TwoD.BodyType.DYNAMIC, position, radius, friction, density);
        }

        public RigidBody2D createCircle(selleLor.Physic.TwoD.BodyType type, Vector2 position, float radius, float friction)
        {
            return createCircle(type, position, radius, friction, 1);
        }

        public RigidBody2D createCircle(selleLor.Physic.TwoD.BodyType type, Vector2 position, float radius)
        {
            return createCircle(type, position, radius, 0.2f, 1);
        }

        /// <summary>
        /// Sets the radius of a circle shape, builds a fixture with the given density and friction,
        /// and creates, wraps and registers the body at the given position.
        /// </summary>
        public RigidBody2D createCircle(selleLor.Physic.TwoD.BodyType type, Vector2 position, float radius, float friction, float density)
        {
            selleLor.Physic.TwoD.CircleShape circleShape = new selleLor.Physic.TwoD.CircleShape();
            circleShape.m_radius = radius;

            selleLor.Physic.TwoD.FixtureDef fd = new selleLor.Physic.TwoD.FixtureDef();
            fd.shape = circleShape;
            fd.density = density;
            fd.friction = friction;

            selleLor.Physic.TwoD.BodyDef bodyDef = new selleLor.Physic.TwoD.BodyDef();
            bodyDef.type = type;
            bodyDef.position = position;

            selleLor.Physic.TwoD.Body body = world.CreateBody(bodyDef);

            body.CreateFixture(fd);

            RigidBody2D rigidBody = new RigidBody2D(body);
            managedBodies.Add(rigidBody);

            return rigidBody;
        }

        /// <summary>
        /// Makes a body with a single edge fixture from start to end. Neither the body type nor the
        /// body position is set, so both come from the BodyDef defaults. Density and friction come
        /// from the FixtureDef defaults.
        /// </summary>
        public RigidBody2D createEdge(Vector2 start, Vector2 end)
        {
            selleLor.Physic.TwoD.EdgeShape edgeShape = new selleLor.Physic.TwoD.EdgeShape();

            edgeShape.Set(start, end);

            selleLor.Physic.TwoD.FixtureDef fd = new selleLor.Physic.TwoD.FixtureDef();
            fd.shape = edgeShape;

            selleLor.Physic.TwoD.BodyDef bodyDef = new selleLor.Physic.TwoD.BodyDef();

            selleLor.Physic.TwoD.Body body = world.CreateBody(bodyDef);

            body.CreateFixture(fd);

            RigidBody2D rigidBody = new RigidBody2D(body);
            managedBodies.Add(rigidBody);

            return rigidBody;
        }

        /// <summary>
        /// Returns a wrapper instead of an engine joint. Per the managedJoints comment, this
        /// wrapper registers itself there, so it can be removed through destroyJoint(Joint2D).
        /// </summary>
        public DistanceJoint2D createDistanceJoint(RigidBody2D bodyA, RigidBody2D bodyB)
        {
            return new DistanceJoint2D(bodyA, bodyB);
        }

        /// <summary>
        /// Connects two bodies with a spring-like distance joint at 4 Hz and damping ratio 0.5. The
        /// anchors are given in each body's local frame.
        /// </summary>
        public selleLor.Physic.TwoD.DistanceJoint createDistanceJoint(RigidBody2D bodyA, Vector2 localAnchorA,
            RigidBody2D bodyB, Vector2 localAnchorB)
        {
            selleLor.Physic.TwoD.DistanceJointDef jd = new selleLor.Physic.TwoD.DistanceJointDef();
            jd.frequencyHz = 4.0f;
            jd.dampingRatio = 0.5f;
            jd.body1 = bodyA.Body;
            jd.body2 = bodyB.Body;
            jd.localAnchor1 = localAnchorA;
            jd.localAnchor2 = localAnchorB;

            // The rest length is the current world-space distance between the two anchors, so the
            // joint holds the spacing the bodies have when it is created. For example, anchors
            // that map to world points (0,0) and (3,4) give d = (3,4) and a length of 5.
            Vector2 p1 = jd.body1.GetWorldPoint(ref jd.localAnchor1);
            Vector2 p2 = jd.body2.GetWorldPoint(ref jd.localAnchor2);
            Vector2 d = p2 - p1;
            jd.length = d.Length();


            return (selleLor.Physic.TwoD.DistanceJoint)world.CreateJoint(jd);
        }

        /// <summary>
        /// Uses the world origin as body A's anchor and (0,10) as body B's anchor; both go through
        /// the conversion in the full overload below.
        /// </summary>
        public selleLor.Physic.TwoD.RevoluteJoint createRevoluteJoint(RigidBody2D bodyA, RigidBody2D bodyB)
        {
            return createRevoluteJoint(bodyA, Vector2.Zero, bodyB, new Vector2(0f, 10f), false);
        }

        /// <summary>
        /// Passes the same point for both bodies, so both anchors sit at one shared pivot in world
        /// space.
        /// </summary>
        public selleLor.Physic.TwoD.RevoluteJoint createRevoluteJoint(RigidBody2D bodyA, RigidBody2D bodyB,
            Vector2 localAnchor)
        {
            return createRevoluteJoint(bodyA, localAnchor, bodyB, localAnchor, false);
        }

        public selleLor.Physic.TwoD.RevoluteJoint createRevoluteJoint(RigidBody2D bodyA, RigidBody2D bodyB,
            Vector2 localAnchor, bool collideConnected)
        {
            return createRevoluteJoint(bodyA, localAnchor, bodyB, localAnchor, collideConnected);
        }

        public selleLor.Physic.TwoD.RevoluteJoint createRevoluteJoint(RigidBody2D bodyA, Vector2 localAnchor1,
            RigidBody2D bodyB, Vector2 localAnchor2)
        {
            return createRevoluteJoint(bodyA, localAnchor1, bodyB, localAnchor2, false);
        }

        /// <summary>
        /// Despite the parameter names, each anchor is run through GetLocalPoint, so callers give
        /// world-space points and the joint stores them in each body's frame. For example, a pivot
        /// at world (2,3) with an unrotated body A at (0,0) and body B at (2,0) gives local anchors
        /// (2,3) and (0,3). Joint limits are turned off.
        /// </summary>
        public selleLor.Physic.TwoD.RevoluteJoint createRevoluteJoint(RigidBody2D bodyA, Vector2 localAnchor1,
            RigidBody2D bodyB, Vector2 localAnchor2, bool collideConnected)
        {
            selleLor.Physic.TwoD.RevoluteJointDef rjd = new selleLor.Physic.TwoD.RevoluteJointDef();
            rjd.body1 = bodyA.Body;
            rjd.body2 = bodyB.Body;
            rjd.localAnchor1 = bodyA.Body.GetLocalPoint(localAnchor1);
            rjd.localAnchor2 = bodyB.Body.GetLocalPoint(localAnchor2);
            rjd.collideConnected = collideConnected;
            rjd.enableLimit = false;


            return (selleLor.Physic.TwoD.RevoluteJoint)world.CreateJoint(rjd);
        }

        /// <summary>
        /// Uses the world origin as the anchor and the world X axis as the sliding axis.
        /// </summary>
        public selleLor.Physic.TwoD.PrismaticJoint createPrismaticJoint(RigidBody2D bodyA, RigidBody2D bodyB)
        {
            return createPrismaticJoint(bodyA, bodyB, Vector2.Zero, Vector2.UnitX);
        }

        /// <summary>
        /// The anchor is one world point converted into each body's local frame. The axis is
        /// converted into body A's frame with GetLocalVector, so it is given in world space. The
        /// reference angle stores the current angle difference between the two bodies, so their
        /// relative rotation at creation is the one the joint keeps.
        /// </summary>
        public selleLor.Physic.TwoD.PrismaticJoint createPrismaticJoint(RigidBody2D bodyA, RigidBody2D bodyB,
            Vector2 localAnchor, Vector2 axis)
        {
            selleLor.Physic.TwoD.PrismaticJointDef jd = new selleLor.Physic.TwoD.PrismaticJointDef();
            jd.body1 = bodyA.Body;
            jd.body2 = bodyB.Body;
            jd.collideConnected = false;
            jd.localAxis1 = bodyA.Body.GetLocalVector(axis);
            jd.referenceAngle = bodyB.Angle - bodyA.Angle;
            // The limit is disabled, and both translation bounds are set to zero.
            jd.enableLimit = false;
            jd.lowerTranslation = 0.0f;
            jd.upperTranslation = -0.0f;
            jd.localAnchor1 = bodyA.Body.GetLocalPoint(localAnchor);
            jd.localAnchor2 = bodyB.Body.GetLocalPoint(localAnchor);

            return (selleLor.Physic.TwoD.PrismaticJoint)world.CreateJoint(jd);
        }

        /// <summary>
        /// Unlike the overload above, the anchors and the axis are passed straight through with no
        /// frame conversion, so they must already be in each body's local frame and in body A's
        /// frame. The reference angle is left at the definition's default.
        /// </summary>
        public selleLor.Physic.TwoD.PrismaticJoint createPrismaticJoint(RigidBody2D bodyA,RigidBody2D bodyB,
            Vector2 localAnchorA, Vector2 localAnchorB, Vector2 axis)
        {
            selleLor.Physic.TwoD.PrismaticJointDef jd = new selleLor.Physic.TwoD.PrismaticJointDef();
            jd.body1 = bodyA.Body;
            jd.body2 = bodyB.Body;
            jd.collideConnected = false;
            jd.localAxis1 = axis;
            jd.localAnchor1 = localAnchorA;
            jd.localAnchor2 = localAnchorB;


            return (selleLor.Physic.TwoD.PrismaticJoint)world.CreateJoint(jd);
        }

        /// <summary>
        /// The axis is fixed to UnitY in body A's local frame. The anchors are used as given, in
        /// local coordinates, and the two bodies do not collide with each other.
        /// </summary>
        public selleLor.Physic.TwoD.LineJoint createLineJoint(RigidBody2D bodyA, Vector2 localAnchorA, RigidBody2D bodyB,
            Vector2 localAnchorB)
        {
            selleLor.Physic.TwoD.LineJointDef jd = new selleLor.Physic.TwoD.LineJointDef();
            jd.body1 = bodyA.Body;
            jd.body2 = bodyB.Body;
            jd.collideConnected = false;
            jd.localAxis1 = Vector2.UnitY;
            jd.localAnchor1 = localAnchorA;
            jd.localAnchor2 = localAnchorB;

            return (selleLor.Physic.TwoD.LineJoint)world.CreateJoint(jd);
        }

        /// <summary>
        /// The anchor and both bodies are passed to the definition's Initialize method, which fills
        /// in the rest of the weld definition before the world creates the joint.
        /// </summary>
        public selleLor.Physic.TwoD.WeldJoint createWeldJoint(RigidBody2D bodyA, RigidBody2D bodyB,
            Vector2 anchor)
        {
            selleLor.Physic.TwoD.WeldJointDef jd = new selleLor.Physic.TwoD.WeldJointDef();
            jd.Initialize(bodyA.Body, bodyB.Body, anchor);

            return (selleLor.Physic.TwoD.WeldJoint)world.CreateJoint(jd);
        }

        /// <summary>
        /// The world cannot take destroy calls while it is locked, which is during a step, so the
        /// body is queued and destroyed by world_WorldUnlock. Otherwise it is destroyed at once.
        /// This overload does not touch managedBodies.
        /// </summary>
        public void destroyBody(selleLor.Physic.TwoD.Body body)
        {
            if (world.IsLocked())
            {
                bodiesToDestroy.Add(body);
            }
            else
            {
                world.DestroyBody(body);
            }
        }

        /// <summary>
        /// Removes the wrapper from managedBodies right away, even when the engine body is only
        /// queued, so RigidBodyList can stop listing a body that still exists in the world until
        /// the next unlock.
        /// </summary>
        public void destroyBody(RigidBody2D body)
        {
            destroyBody(body.Body);
            managedBodies.Remove(body);
        }

        /// <summary>
        /// Follows the same lock rule as destroyBody. A joint destroyed while the world is locked
        /// waits in jointsToDestroy until the world unlocks.
        /// </summary>
        public void destroyJoint(selleLor.Physic.TwoD.Joint joint)
        {
            if (world.IsLocked())
            {
                jointsToDestroy.Add(joint);
            }
            else
            {
                world.DestroyJoint(joint);
            }
        }

        /// <summary>
        /// Destroys or queues the wrapped engine joint and drops the wrapper from managedJoints at
        /// once, whether or not the engine joint was queued.
        /// </summary>
        public void destroyJoint(Joint2D joint)
        {
            destroyJoint(joint.Joint);
            managedJoints.Remove(joint);
        }

        /// <summary>
        /// Runs when the attached world unlocks. It destroys queued bodies first and then queued
        /// joints, all on the current world field.
        /// </summary>
        private void world_WorldUnlock(object sender, EventArgs e)
        {
            if (bodiesToDestroy.Count > 0)
            {
                foreach (selleLor.Physic.TwoD.Body b in bodiesToDestroy)
                    world.DestroyBody(b);

                // Each queue is cleared only after its loop ends, because removing entries during
                // the foreach would change the list being enumerated. Clearing also keeps a later
                // unlock from destroying the same objects again.
                bodiesToDestroy.Clear();
            }

            if (jointsToDestroy.Count > 0)
            {
                foreach (selleLor.Physic.TwoD.Joint j in jointsToDestroy)
                    world.DestroyJoint(j);

                jointsToDestroy.Clear();
            }
        }

        /// <summary>
        /// The PreSolve handler is subscribed only when the list goes from empty to one entry, so
        /// adding more controllers never subscribes it twice. The world must already be set when
        /// the first controller is added. Adding the same controller twice puts it in the list
        /// twice.
        /// </summary>
        public void AddController(Controller2D controller)
        {
            controllers.Add(controller);

            if (controllers.Count == 1)
                world.PreSolve += world_PreSolve;
        }

        /// <summary>
        /// Runs before the solver works on each step. It updates every enabled controller with the
        /// step data and recounts them. For example, with three controllers of which two are
        /// enabled, both enabled ones get Update(dt) and the count ends at 2.
        /// </summary>
        private void world_PreSolve(object sender, selleLor.Physic.TwoD.TimeStep dt)
        {
            if (enabledControllers <= 0) return;

            // The counter is reset and rebuilt on each pass, so it reflects only the Enabled flags
            // seen in this pass.
            enabledControllers = 0;

            foreach (Controller2D controller in controllers)
            {
                if (controller.Enabled)
                {
                    controller.Update(dt);
                    enabledControllers++;
                }
            }
        }

        /// <summary>
        /// Unsubscribes PreSolve when the last controller is removed. Removing a controller that is
        /// not in the list leaves the count unchanged; if the list is already empty, the -= line
        /// runs again and detaches nothing.
        /// </summary>
        public void RemoveController(Controller2D controller)
        {
            controllers.Remove(controller);

            if (controllers.Count <= 0)
                world.PreSolve -= world_PreSolve;
        }
        
    }
}
