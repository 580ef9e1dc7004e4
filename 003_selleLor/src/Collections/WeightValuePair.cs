/*
 * Pairs a value with a float weight; both fields are read-only.
 */
namespace selleLor.Collections
{
	public struct WeightValuePair<T>
	{
		public readonly float Weight;
		public readonly T Value;

		public WeightValuePair(float weight, T value)
		{
			Weight = weight;
			Value = value;
		}
	}
}
