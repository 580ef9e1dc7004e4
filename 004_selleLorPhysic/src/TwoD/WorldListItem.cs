namespace selleLor.Physic.TwoD
{
    /// <summary>
    /// An item of one of a World's lists, its bodies or its joints, linked through m_next, newest
    /// first.
    /// </summary>
    public abstract class WorldListItem<T> where T : WorldListItem<T>
    {
        internal T m_prev;
        public T m_next;

        /// <summary>
        /// Puts this item at the head of list.
        /// </summary>
        internal void LinkFirst(ref T list)
        {
            m_next = list;
            if (list != null)
                list.m_prev = (T)this;
            list = (T)this;
        }

        /// <summary>
        /// Takes this item out of list. It keeps its m_next, so a walk through the list can go on
        /// past it.
        /// </summary>
        internal void Unlink(ref T list)
        {
            if (m_prev != null)
                m_prev.m_next = m_next;
            else if (list == this)
                list = m_next;
            if (m_next != null)
                m_next.m_prev = m_prev;
            m_prev = null;
        }
    }
}
