using System;
using System.Collections.Generic;
using selleLor.Collections;

namespace selleLor.Collision
{
    /// <summary>
    /// A class to hold all the pairs of overlapping AABBs (bounding boxes) in the DynamicTree. The pairs
    /// represent all the touching AABBs in the tree.
    /// </summary>
    /// <typeparam name="T">The type of user data that will be held in each UserPair.</typeparam>
    public class PairManager<T>
    {
        /// <summary>
        /// A dictionary to hold all the pairs based an int identifier. Utilises a custom hashcode
        /// to enable fast look up.
        /// </summary>
        private Dictionary<int, UserPair<T>> activePairs = new Dictionary<int, UserPair<T>>();

        /// <summary>
        /// A list of hashcodes that need to be removed from the dictionary or active pairs
        /// during the next removal update.
        /// </summary>
        private FastList<int> pairsToRemove = new FastList<int>();

        //Locked variable controls concurrency. A section of code may lock the list so no changes
        //can be introduced that will alter the list during iteration.
        private bool locked;

        /// <summary>
        /// Gets all the pairs (the touching AABBs) in this PairManager.
        /// </summary>
        public IEnumerable<UserPair<T>> Pairs
        {
            get
            {
                // The lock holds only while the caller keeps enumerating; an enumeration left
                // early, by break or an exception, still unlocks and applies queued removals.
                locked = true;
                try
                {
                    foreach (UserPair<T> item in activePairs.Values)
                        yield return item;
                }
                finally
                {
                    //Once we have finished looping over pairs enumerator get rid of queued pairs.
                    locked = false;
                    // Removals queued by RemovePair during the loop are applied here, once the
                    // dictionary is no longer being enumerated.
                    if (pairsToRemove.Count > 0)
                    {
                        for (int i = 0; i < pairsToRemove.Count; i++)
                            activePairs.Remove(pairsToRemove[i]);
                        pairsToRemove.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the number of pairs currently being held in this PairManager.
        /// </summary>
        /// <returns>A number representing the number of pairs.</returns>
        public int Count { get { return activePairs.Count; } }

        /// <summary>
        /// Adds an overlapping pair to the PairManager.
        /// </summary>
        /// <param name="id0">The id of the first AABB.</param>
        /// <param name="id1">The id of the second AABB.</param>
        /// <param name="object0">The first object held in the AABB.</param>
        /// <param name="object1">The second object held in the AABB.</param>
        /// <returns>The pair stored for the two ids.</returns>
        public UserPair<T> AddPair(int id0, int id1, T object0, T object1)
        {
            //Concurrency fault - Can't add pairs while iterating over them.
            if (locked)
                throw new InvalidOperationException("PairManager is locked...");
            // An existing pair for the same key is returned unchanged, so adding a pair twice
            // keeps the first objects and never throws.
            UserPair<T> userPair;

            //Generate hash int of ids.            
            int hash = Hash(id0, id1);

            //Did we find a valid item at the key (hashcode) position?
            if (!activePairs.TryGetValue(hash, out userPair))
            {
                //No we didn't. So augment dictionary by adding new pair.
                userPair = new UserPair<T>(id0, id1, object0, object1);
                activePairs.Add(hash, userPair);
            }
            return userPair;
        }

        /// <summary>
        /// Removes an overlapping pair from the active pairs.
        /// </summary>
        /// <param name="id0">The first id of the AABB.</param>
        /// <param name="id1">The second id of the AABB.</param>
        /// <returns>True if item was found (able to be removed).</returns>
        public bool RemovePair(int id0, int id1)
        {
            //get hash code based on Ids.
            int hash = Hash(id0, id1);
            //lock? then queue the removal rather than remove from list (to avoid concurrency faults!)
            if (locked)
            {
                // While locked, the removal is only queued and reported as successful, even when
                // no pair exists for these ids.
                pairsToRemove.Add(hash);
                return true;
            }
            //remove from pair list (dictionary).
            else return activePairs.Remove(hash);
        }

        /// <summary>
        /// Provides the hashing function to create the int that is used as a key
        /// to the pairs list.
        /// </summary>
        /// <param name="id0">The first of the integer keys.</param>
        /// <param name="id1">The second of the integer keys.</param>
        /// <returns>A single composite int.</returns>
        private int Hash(int id0, int id1)
        {
            unchecked
            {
                // The composite is order dependent: Hash(1, 2) and Hash(2, 1) differ, so callers
                // must pass ids in a consistent order. Ids at or above 65536 overlap the shifted
                // bits, so distinct pairs can share a key and one would replace the other in
                // lookups.
                int composite = id1 << 16 | id0;

                // 32 bit integer hash mixing. The right shifts are unsigned: a signed shift copies
                // the sign bit and makes distinct composites share a key.
                composite = ~composite + (composite << 15);
                composite = composite ^ (composite >>> 12);
                composite = composite + (composite << 2);
                composite = composite ^ (composite >>> 4);
                // Multiplication wraps inside the unchecked block instead of throwing on overflow.
                composite = composite * 2057;
                composite = composite ^ (composite >>> 16);

                return composite;
            }
        }
    }
}
