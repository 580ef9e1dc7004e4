/*
 * Exercises FastList's list operations and WeightedList's weighted draws and total-weight
 * bookkeeping.
 */
using System.Linq;
using selleLor.Collections;
using Xunit;

namespace selleLor.Tests
{
    public class CollectionsTests
    {
        [Fact]
        public void FastListAddsInsertsRemovesIndexesEnumeratesAndClears()
        {
            var list = new FastList<string>();
            for (int i = 0; i < 40; i++)
                list.Add("item" + i);
            list.Insert(1, "inserted");
            // An index past the end is expected to append: 40 items plus two gives 42, with the
            // last at 41.
            list.Insert(100, "appended");

            Assert.Equal(42, list.Count);
            Assert.Equal("inserted", list[1]);
            Assert.Equal("item1", list[2]);
            Assert.Equal("appended", list[41]);
            Assert.True(list.Remove("item0"));
            Assert.False(list.Remove("missing"));
            // Removing item0 shifts inserted to the front.
            Assert.Equal(0, list.IndexOf("inserted"));
            Assert.True(list.Contains("item39"));
            Assert.Equal(new[] { "inserted", "item1", "item2" }, list.Take(3).ToArray());
            list.Insert(0, null);
            Assert.False(list.Contains("missing"));
            // LINQ Count() enumerates: 42 less item0 plus the null gives 42, and the null must not
            // trip Contains.
            Assert.Equal(42, list.Count());

            list.Clear();
            Assert.Empty(list);
            Assert.Equal(-1, list.IndexOf("item1"));
        }

        [Fact]
        public void WeightedListDrawsByWeightAndClearResetsTotal()
        {
            var list = new WeightedList<string>();
            list.Add(1, "light");
            list.Add(new WeightValuePair<string>(3, "heavy"));
            Assert.Equal(4, list.TotalWeight);

            int light = 0;
            for (int i = 0; i < 20000; i++)
                if (list.RandomValue == "light")
                    light++;
            // Weights 1 and 3 make light a quarter of the draws, about 5000 of 20000; the range
            // allows 600 either side.
            Assert.InRange(light, 4400, 5600);

            list.Add(2, "gone");
            list.Add(5, "removed");
            list.RemoveAt(2);
            Assert.True(list.Remove(new WeightValuePair<string>(5, "removed")));
            // RemoveAt(2) drops gone and Remove finds the equal pair, so 1 + 3 + 2 + 5 − 2 − 5
            // leaves 4.
            Assert.Equal(4, list.TotalWeight);

            list.Clear();
            Assert.Equal(0, list.TotalWeight);
            Assert.Empty(list);
        }
    }
}
