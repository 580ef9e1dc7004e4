using System;

namespace selleLor.Collision.BroadPhase
{
    /// <summary>
    /// Represents a single end point of a projected bounding box.
    /// </summary>
    public struct EndPoint : IComparable<EndPoint>
    {
        #region Properties
        /// <summary>
        /// Gets or sets the hash value of the object that owns this end point.
        /// </summary>
        public uint OwnerHash { get; set; }

        /// <summary>
        /// Gets or sets the mapped value.
        /// </summary>
        public float Value { get; set; }

        /// <summary>
        /// Gets or sets the flag indicating whether this is the lower (min) side
        /// of the projected AABB or not.
        /// </summary>
        public bool IsMin { get; set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Compares this instance to the specified other object and returns an integer that
        /// indicates whether the value of this instance is less than, equal to, or greater than the
        /// value of the specified other object.
        /// </summary>
        /// <param name="other">Another object to compare to.</param>
        /// <returns>
        /// A signed number indicating the relative values of this instance and the other parameter.
        /// Returns -1 if this is less than other; <see langword="0"/> if this equals other;
        /// or 1 if this is greater than other.
        /// </returns>
        public int CompareTo(EndPoint other)
        {
            if (Value < other.Value) return -1;
            if (Value > other.Value) return 1;
            if (Value == other.Value && IsMin == other.IsMin) return 0;
            // On equal values a min end point sorts before a max end point, so boxes that only
            // touch at one coordinate still register as overlapping during the sweep.
            if (Value == other.Value && IsMin == true) return -1;
            if (Value == other.Value && IsMin == false) return 1;
            // Reached only when a value is NaN, since every comparison with NaN is false.
            throw new NotImplementedException("unknown sorting case");
        }
        #endregion
    }
}
