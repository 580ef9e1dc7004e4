using System;

namespace selleLor
{
	public static class RandomExtensions
	{
		/// <summary>
		/// A float from min up to, but not including, max.
		/// </summary>
		public static float NextFloat(this Random random, float min, float max)
		{
			return min + (float)random.NextDouble() * (max - min);
		}
	}
}
