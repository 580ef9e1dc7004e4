/*
 * Turns the mouse cursor's integer X and Y into a Vector2 for float-based drawing and geometry.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace selleLor
{
    public static class InputExtensions
    {
        public static Vector2 GetPosition(this MouseState mouse)
        {
            return new Vector2(mouse.X, mouse.Y);
        }
    }
}
