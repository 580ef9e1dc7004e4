/*
 * Extension methods that return a viewport's width and height, or half of each as its center, as a
 * Vector2.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace selleLor {
	public static class ViewportExtensions {
		public static Vector2 GetSize(this Viewport vp) {
				return new Vector2(vp.Width, vp.Height);
		}
		public static Vector2 GetCenter(this Viewport vp) {
			return new Vector2(vp.Width*0.5f, vp.Height*0.5f);
		}
	}
}
