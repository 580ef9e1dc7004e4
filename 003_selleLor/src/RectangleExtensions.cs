/*
 * Turns an XNA integer Rectangle into a RectangleF of the same position and size.
 */
using Microsoft.Xna.Framework;

namespace selleLor
{
	public static class RectangleExtensions
	{
		public static RectangleF ToRectangleF(this Rectangle rectangle)
		{
			return new RectangleF(new Vector2(rectangle.X, rectangle.Y), new Vector2(rectangle.Width, rectangle.Height));
		}
	}
}
