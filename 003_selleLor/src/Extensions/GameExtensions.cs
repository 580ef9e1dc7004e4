/*
 * Runs a game type to completion and disposes it. With a debugger attached, exceptions pass
 * through uncaught; otherwise any exception thrown while constructing or running the game is
 * caught, and an ExceptionGame built from it runs instead.
 */
using System;
using Microsoft.Xna.Framework;
using selleLor.Game;


namespace selleLor.Extensions
{
    public static class GameExtensions
	{
        public static void Run<T>() where T : Microsoft.Xna.Framework.Game, new()
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                using (var game = new T())
                {
                    game.Run();
                }
            }
            else
            {
                try
                {
                    using (var game = new T())
                    {
                        game.Run();
                    }
                }
                catch (Exception ex)
                {
                    using (var game = new ExceptionGame(ex))
                    {
                        game.Run();
                    }
                }
            }
        }
	}
}
