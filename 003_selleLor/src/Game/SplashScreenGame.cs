/*
 * Game base class that draws a splash texture stretched over the whole back buffer during
 * initialization and presents it at once. If the named asset cannot be loaded, the splash is
 * skipped and startup continues.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace selleLor.Game
{
    public class SplashScreenGame : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Asset name passed to Content.Load; the parameterised constructor replaces this default.
        /// </summary>
        protected readonly string SplashScreenName = "SplashScreen";

        public SplashScreenGame()
        { }

        public SplashScreenGame(string splashScreenName)
        {
            SplashScreenName = splashScreenName;
        }

        protected override void Initialize()
        {
            base.Initialize();

            Texture2D texture = null;
            // A missing or unloadable asset raises ContentLoadException, which is swallowed, so
            // texture stays null and no splash is drawn.
            try
            {
                texture = Content.Load<Texture2D>(SplashScreenName);
            }
            catch (ContentLoadException)
            { }

            if (null != texture)
            {
                var batch = new SpriteBatch(GraphicsDevice);
                batch.Begin();
                // Stretches the texture to the back-buffer size from GetSize, through the
                // RectangleF overload in SpriteBatchExtensions.
                batch.Draw(texture, new RectangleF(Vector2.Zero, GraphicsDevice.Viewport.GetSize()), Microsoft.Xna.Framework.Color.White);
                batch.End();
                // Presents outside the normal Draw cycle, so the image shows before the first
                // frame is drawn.
                GraphicsDevice.Present();
                batch.Dispose();
            }
        }
    }
}
