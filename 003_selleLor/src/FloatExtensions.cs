/*
 * Rounds floats half away from zero: 2.5 gives 3, -2.5 gives -3.
 */
namespace selleLor
{
	public static class FloatExtensions
	{
		public static int ToNearestInt(this float value)
		{
			return (int)(value > 0 ? value + 0.5f : value - 0.5f);
		}
	}
}
