using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace selleLor.Game
{
    /// <summary>
    /// Shows an exception that ended another game until the user closes the window. The project
    /// has no font, so the window title carries the exception's type and message.
    /// </summary>
    public class ExceptionGame : Microsoft.Xna.Framework.Game
    {
        private readonly GraphicsDeviceManager graphics;
        private readonly Exception exception;

        public ExceptionGame(Exception exception)
        {
            graphics = new GraphicsDeviceManager(this);
            this.exception = exception;
        }

        protected override void Initialize()
        {
            base.Initialize();
            Window.Title = exception.GetType().Name + ": " + exception.Message;
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Microsoft.Xna.Framework.Color.DarkRed);
            base.Draw(gameTime);
        }
    }
}
