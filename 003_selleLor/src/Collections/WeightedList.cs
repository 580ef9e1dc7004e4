/*
 * Holds values with weights and draws one at random, with odds in proportion to each weight. The
 * running total in totalWeights is changed by the add, insert, remove, truncate and clear members
 * declared here, so the draw range in RandomValue matches the stored entries.
 */
using System;

namespace selleLor.Collections
{
	public class WeightedList<T> : FastList<WeightValuePair<T>>
	{
		private float totalWeights;
		public float TotalWeight { 
			get { 
				return totalWeights; 
			}
		}
		
		private Random random = new Random();
		
		public T RandomValue {
			get {
				float randomCeiling = random.NextFloat(0, totalWeights);
				float weightCounter = 0;
				int max = this.Count;
				for (int i=0; i<max; i++) {
					weightCounter += base[i].Weight;
					// Picks the first entry whose cumulative weight reaches the draw: weights 1
					// and 3 with a draw of 2.5 give sums 1 then 4, so the second value is
					// returned.
					if (weightCounter >= randomCeiling) {
						return base[i].Value;
					}
				}
				// Covers float rounding that leaves the sum just below the draw.
				return base[max-1].Value;
			}
		}
		
		new public T this[int index] {
			get { return base[index].Value; }
			set { base[index] = new WeightValuePair<T>(base[index].Weight, value); }
		}
		
		new public void Clear() {
			base.Clear();
			totalWeights = 0;
		}

		new public void Add(T item)
		{
			totalWeights += 1;
			base.Add(new WeightValuePair<T>(1, item));
		}
		public void Add(float weight, T item) {
			totalWeights += weight;
			base.Add(new WeightValuePair<T>(weight, item));
		}
		public void Add(WeightValuePair<T> wvp) {
			totalWeights += wvp.Weight;
			base.Add(wvp);
		}

		/// <summary>
		/// Hide the base members that add or drop entries, so the weight total follows them.
		/// </summary>
		new public void Insert(int index, WeightValuePair<T> wvp) {
			totalWeights += wvp.Weight;
			base.Insert(index, wvp);
		}
		new public bool Remove(WeightValuePair<T> wvp) {
			if (!base.Remove(wvp))
				return false;
			totalWeights -= wvp.Weight;
			return true;
		}
		new public void RemoveAt(int index) {
			totalWeights -= base[index].Weight;
			base.RemoveAt(index);
		}
		new public void Truncate(int head) {
			for (int i = head; i < Count; i++)
				totalWeights -= base[i].Weight;
			base.Truncate(head);
		}
	}
}
