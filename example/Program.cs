/*
 * Runs a demo that steps a physics world of boxes and balls and also builds broad-phase pairs for
 * six screen-space crates. LoadContent sets up the world on the shared PhysicSystem2D and fills
 * the crate array. Update steps the world by the frame's elapsed seconds, slides the first crate,
 * then builds pairs through a new SpatialFiniteHash into a new CollisionManager. Draw scales body
 * points to pixels and colours each crate by whether it is in a pair.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using selleLor;
using selleLor.Collision;
using selleLor.Collision.BroadPhase;
using selleLor.Extensions;
using selleLor.Game;
using selleLor.Physic;
using selleLor.Physic.TwoD;

namespace selleLor.Example
{
    /// <summary>
    /// Uses the libraries as a game would: a splash-screen game, started through
    /// GameExtensions.Run, with a physics world and a broad phase, drawn with the SpriteBatch
    /// helpers. Close the window to end it.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            GameExtensions.Run<ExampleGame>();
        }
    }

    public class Crate : ICollidable2D
    {
        public Crate(float x, float y, float size, bool isStatic)
        {
            WorldBoundingRectangle = new RectangleF(new Vector2(x, y), new Vector2(size, size));
            Static = isStatic;
        }

        public RectangleF WorldBoundingRectangle { get; set; }
        public bool Static { get; private set; }
        /// <summary>
        /// The circle is built anew from the current rectangle on each read, so it follows the
        /// crate as it slides.
        /// </summary>
        public CircleF BoundingCircle { get { return new CircleF(WorldBoundingRectangle); } }
    }

    public class ExampleGame : SplashScreenGame
    {
        /// <summary>
        /// World points are multiplied by this to get pixels, so y 21.5 becomes 430.
        /// </summary>
        private const float PixelsPerMeter = 20f;
        private readonly GraphicsDeviceManager graphics;
        private readonly PhysicSystem2D physics = PhysicSystem2D.Instance;
        private readonly List<RigidBody2D> boxes = new List<RigidBody2D>();
        private readonly List<RigidBody2D> balls = new List<RigidBody2D>();
        private ICollidable[] crates;
        private CollisionManager collisions = new CollisionManager();
        private SpriteBatch spriteBatch;

        public ExampleGame()
        {
            graphics = new GraphicsDeviceManager(this) { PreferredBackBufferWidth = 800, PreferredBackBufferHeight = 480 };
            Content.RootDirectory = "Content";
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // Gravity along +Y falls down the screen, because world points map straight to pixels
            // with no flip.
            physics.World = new World(new Vector2(0, 10));
            physics.createBox(BodyType.STATIC, 20, 22, 36, 1);
            boxes.Add(physics.createBox(14, 2, 2, 2));
            boxes.Add(physics.createBox(14.8f, 8, 2, 2, 0.6f, 0.2f, 1));
            boxes.Add(physics.createBox(27, 4, 2, 2));
            balls.Add(physics.createCircle(20, 0, 1));
            balls.Add(physics.createCircle(26.5f, -4, 1));

            // Crates 2 and 3 overlap, 40–120 against 90–170 on both axes; crates 4 and 5 overlap
            // too, but both are static.
            crates = new ICollidable[]
            {
                new Crate(450, 60, 60, false),
                new Crate(560, 80, 60, true),
                new Crate(40, 40, 80, false),
                new Crate(90, 90, 80, false),
                new Crate(250, 50, 50, true),
                new Crate(280, 70, 50, true),
            };
        }

        protected override void Update(GameTime gameTime)
        {
            physics.World.Step((float)gameTime.ElapsedGameTime.TotalSeconds);

            var sliding = (Crate)crates[0];
            var bounds = sliding.WorldBoundingRectangle;
            // X swings between 400 and 720. Crate 1 spans 560 to 620, and the two share Y 80 to
            // 120, so they overlap while X lies between 500 and 620.
            bounds.X = 560 + 160 * (float)Math.Sin(gameTime.TotalGameTime.TotalSeconds);
            // RectangleF is a struct, so bounds is a copy and has to be stored back for the move
            // to take effect.
            sliding.WorldBoundingRectangle = bounds;

            // Sized to the 800 by 480 back buffer; every crate is registered before the pairs are
            // built.
            var hash = new SpatialFiniteHash(800, 480, 64);
            foreach (Crate crate in crates)
                hash.RegisterObject(crate);
            // A new manager each frame means Draw reads only the pairs from this build.
            collisions = new CollisionManager();
            hash.BuildCollisionPairs(collisions, ref crates);

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin();

            spriteBatch.DrawBox(new RectangleF(new Vector2(2, 21.5f) * PixelsPerMeter, new Vector2(36, 1) * PixelsPerMeter), Color.Gray);
            foreach (var box in boxes)
            {
                // The loop below overwrites the corners with pixel positions, so each box needs a
                // fresh array; ±1 traces a 2 by 2 square about the body's origin.
                Vector2[] corners = { new Vector2(-1, -1), new Vector2(1, -1), new Vector2(1, 1), new Vector2(-1, 1) };
                for (int i = 0; i < corners.Length; i++)
                    corners[i] = box.Body.GetWorldPoint(ref corners[i]) * PixelsPerMeter;
                for (int i = 0; i < corners.Length; i++)
                    spriteBatch.DrawLine(corners[i], corners[(i + 1) % corners.Length], 2, Color.Orange);
            }
            foreach (var ball in balls)
            {
                var center = Vector2.Zero;
                spriteBatch.DrawCircle(ball.Body.GetWorldPoint(ref center) * PixelsPerMeter, PixelsPerMeter, 24, 2, Color.White);
            }

            // A crate in at least one pair is drawn red, and any other crate green.
            var paired = new HashSet<ICollidable>();
            foreach (var pair in collisions.PairManager.Pairs)
            {
                paired.Add(pair.object0);
                paired.Add(pair.object1);
            }
            foreach (Crate crate in crates)
                spriteBatch.DrawBox(crate.WorldBoundingRectangle, paired.Contains(crate) ? Color.Red : Color.LimeGreen);

            spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
