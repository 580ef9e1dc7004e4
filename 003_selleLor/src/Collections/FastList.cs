namespace selleLor.Collections
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Fast implementation of a List. Structured just like the System.Collections.Generic.List.
    /// Allows for faster iteration and less memory consumption. Also avoids pinning the list to 
    /// one thread if we happen to use it in an enumerator, as can happen when using
    /// the List.Clear or List.Remove method: http://support.microsoft.com/kb/815735
    /// 
    /// Modified as needed to function as an ObjectPool or ObjectCache.
    /// </summary>
    public class FastList<T> : IList<T>
    {
        /// <summary>
        /// Slots from _size up to the buffer length may still hold old references, since Clear and
        /// Truncate only move _size.
        /// </summary>
        internal T[] _buffer;
        private int _size;

        #region Constructor Methods

        /// <summary>
        /// Class constructor method.
        /// </summary>
        public FastList()
        {
            // Default initialization, do nothing.
        }

        /// <summary>
        /// Class constructor method.
        /// </summary>
        /// <param name="capacity">Predefined increased capacity to set the list to.</param>
        public FastList(int capacity)
        {
            this.Capacity = capacity;
        }

        #endregion

        #region Helper Properties and Methods

        /// <summary>
        /// Determine the size of this FastList.
        /// </summary>
        public int Count
        {
            get { return this._size; }
        }

        /// <summary>
        /// Determine if we are a read-only or not.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Amount of items that this list can handle before being resized.
        /// </summary>
        public int Capacity
        {
            get
            {
                // If the current buffer is null, the return 0; otherwise, we return the length of the buffer.
                return ((this._buffer != null) ? this._buffer.Length : 0);
            }
            set
            {
                // Setting the capacity it already has keeps the current buffer rather than copying
                // it again.
                if (value != this.Capacity)
                {
                    if (value > 0)
                    {
                        T[] newBuffer = new T[value];

                        if (this._size > 0)
                        {
                            // Only the first _size items are copied, so a capacity below _size
                            // makes Array.Copy throw instead of dropping items.
                            Array.Copy(this._buffer, 0, newBuffer, 0, this._size);
                        }

                        this._buffer = newBuffer;
                    }
                    else
                    {
                        // Zero or a negative value drops the buffer but leaves _size as it was.
                        this._buffer = null;
                    }
                }
            }
        }

        /// <summary>
        /// Resize this FastList.
        /// </summary>
        private void AllocateMore()
        {
            int length = (this._buffer == null) ? 0 : this._buffer.Length;
            // Growth doubles the buffer with a floor of 32: 0 gives 32, 32 gives 64, 64 gives 128.
            T[] newBuffer = new T[Math.Max(length << 1, 32)];
            if (length > 0)
            {
                Array.Copy(this._buffer, 0, newBuffer, 0, length);
            }
            this._buffer = newBuffer;
        }

        /// <summary>
        /// Truncate this FastList to the given size, if larger.
        /// </summary>
        public void Truncate(int head)
        {
            // Only shrinks; a head at or beyond the current size leaves the list unchanged, and
            // the dropped slots are not cleared.
            if (head < this._size)
            {
                this._size = head;
            }
        }

        #endregion

        #region Main Helper Methods

        /// <summary>
        /// Clear out the entire FastList of all items.
        /// </summary>
        public void Clear()
        {
            // Only the count is reset; the buffer and the references it holds are kept for reuse,
            // so later Adds need no new allocation.
            this._size = 0;
        }

        /// <summary>
        /// Release out all objects in this FastList.
        /// </summary>
        public void Release()
        {
            // Drops the buffer as well, so the next Add allocates a fresh 32-slot array.
            this._size = 0;
            this._buffer = null;
        }

        #endregion

        #region IList<T> Implementation

        /// <summary>
        /// Getter and setter for this FastList indexing.
        /// </summary>
        public T this[int i]
        {
            // Index checks run against the buffer length, not Count, so indexes between Count and
            // Capacity read or write stale slots without an error.
            get { return this._buffer[i]; }
            set { this._buffer[i] = value; }
        }

        /// <summary>
        /// Append the given item to the end of the FastList.
        /// </summary>
        /// <param name="item">The item to append.</param>
        public void Add(T item)
        {
            if (this._buffer == null || this._size == this._buffer.Length)
            {
                this.AllocateMore();
            }
            // Writes into the next free slot and then moves _size past it.
            this._buffer[this._size++] = item;
        }

        /// <summary>
        /// Check to see if this FastList contains the item in question.
        /// </summary>
        /// <param name="item">The item to verify existence for.</param>
        /// <returns>Returns true if the item is contained, false otherwise.</returns>
        public bool Contains(T item)
        {
            if (this._buffer != null)
            {
                for (int i = 0; i < this._size; ++i)
                {
                    // Calls Equals on the stored item; a null element matches only a null item.
                    if (object.Equals(this._buffer[i], item))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Copy the contents of this FastList into the fresh one given.
        /// </summary>
        /// <param name="array">An already instantiated one-dimensional array.</param>
        /// <param name="arrayIndex">The index in <paramref name="array"/> at which copying begins.</param>
        public void CopyTo(T[] array, int arrayIndex)
        {
            if (this._buffer != null)
            {
                Array.Copy(this._buffer, 0, array, arrayIndex, this._size);
            }
        }

        public int IndexOf(T item)
        {
            if (this._buffer == null)
                return -1;

            // The search is limited to the first _size slots, so stale entries beyond Count are
            // never matched.
            return Array.IndexOf(this._buffer, item, 0, this._size);
        }

        public bool Remove(T item)
        {
            int index = this.IndexOf(item);
            if (index != -1)
            {
                this.RemoveAt(index);
                return true;
            }
            return false;
        }

        public void RemoveAt(int index)
        {
            this._size--;
            // Items after the index shift down one place; with _size already lowered, _size -
            // index is the count of items that move.
            Array.Copy(this._buffer, index + 1, this._buffer, index, this._size - index);
            // The freed last slot is reset so it no longer holds a reference to the removed item.
            this._buffer[_size] = default(T);
        }

        public void Insert(int index, T item)
        {
            if (this._buffer == null || this._size == this._buffer.Length)
            {
                AllocateMore();
            }
            if (index < this._size)
            {
                // Items from the index onward move up one place; room is already assured by the
                // growth check above.
                Array.Copy(this._buffer, index, this._buffer, index + 1, this._size - index);
                this._buffer[index] = item;
                this._size++;
            }
            else
            {
                // An index at or past Count appends at the end instead of leaving a gap.
                this.Add(item);
            }
        }

        #endregion

        #region IEnumerable<T> Implementation

        /// <summary>
        /// Retrieve the custom enumerator for this FastList.
        /// </summary>
        /// <returns>A new FastList.Enumerator.</returns>
        public IEnumerator<T> GetEnumerator()
        {
            return new Enumerator(this);
        }

        #region IEnumerable Implementation

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new Enumerator(this);
        }

        #endregion // end IEnumerable Implementation

        #endregion // end IEnumerable<T> Implementation

        /// <summary>
        /// Enumerator for the FastList class.
        /// </summary>
        [Serializable]
        public struct Enumerator : IEnumerator<T>
        {
            private readonly FastList<T> _list;
            /// <summary>
            /// Counts from 1: index n means Current is element n-1, so zero means MoveNext has not
            /// yet been called.
            /// </summary>
            private volatile int _index;

            #region Helper Methods

            void IDisposable.Dispose()
            {
                // No implementation.
            }

            #endregion

            #region IEnumerator<T> Implementation

            internal Enumerator(FastList<T> list)
            {
                this._list = list;
                this._index = 0;
            }

            /// <summary>
            /// Get the current value of index.
            /// </summary>
            public T Current
            {
                // Reads the list's live buffer, so changes made during a foreach show up here and
                // are not detected.
                get { return this._list._buffer[this._index - 1]; }
            }

            /// <summary>
            /// Move to the next item in the FastList.
            /// </summary>
            public bool MoveNext()
            {
                // The bound is read on each step, so items added during iteration are visited as
                // well.
                if (this._index < this._list._size)
                {
                    this._index++;
                    return true;
                }
                return false;
            }

            #endregion // end IEnumerator<T> Implementation

            #region IEnumerator Implementation

            object IEnumerator.Current
            {
                get { return this._list._buffer[this._index - 1]; }
            }

            void IEnumerator.Reset()
            {
                this._index = 0;
            }

            #endregion // end IEnumerator Implementation
        }
    }
}
