/*
 * Caches the back-buffer size as a Vector2 and subscribes to DeviceReset, so the next call after a
 * reset reads the size again. The flags are static, so only the first device passed in gets the
 * handler, and all callers share one cached size.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace selleLor
{
	public static class GraphicsDeviceExtensions
	{
		private static Vector2 screenSize;
		private static bool resetEventHandler = false;
		private static bool screenSizeDirty = true;

		public static Vector2 GetSize(this GraphicsDevice device)
		{
			if (!resetEventHandler)
			{
				device.DeviceReset += new EventHandler<EventArgs>(device_DeviceReset);
				resetEventHandler = true;
			}

			if (screenSizeDirty)
			{
				screenSize = new Vector2(device.PresentationParameters.BackBufferWidth, device.PresentationParameters.BackBufferHeight);
				screenSizeDirty = false;
			}

			return screenSize;
		}

		static void device_DeviceReset(object sender, EventArgs e)
		{
			screenSizeDirty = true;
		}
	}
}
