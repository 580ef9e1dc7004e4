/*
 * Base class through which derived sources hand packets to subscribers and announce that they have
 * closed. Subscriptions go through custom event accessors that lock the instance. Derived code
 * calls ReportPacketReceived for each packet and Close to signal shutdown.
 */
using System;
using System.Runtime.CompilerServices;

namespace Sellelor.PacketSource
{
    public delegate void PacketReceiverDelegate(Packet packet);

    public abstract class PacketSource
    {
        #region events

        /// <summary>
        /// Null whenever nobody is subscribed.
        /// </summary>
        private PacketReceiverDelegate PacketReceivedDelegate = null;

        public event PacketReceiverDelegate PacketReceived
        {
            // Synchronized on an instance accessor locks this object, so all four accessors share
            // one lock.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                PacketReceivedDelegate = PacketReceivedDelegate + value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                // Removing the last subscriber returns the field to null.
                PacketReceivedDelegate = PacketReceivedDelegate - value;
            }
        }

        private EventHandler PacketSourceClosedDelegate = null;

        /// <summary>
        /// An override must call the base method, or closed subscribers are never notified.
        /// </summary>
        public virtual void Close()
        {
            EventHandler handler = PacketSourceClosedDelegate;
            if (handler != null)
            {
                // EventArgs is null, so handlers must not use it.
                handler(this, null);
            }
        }

        public event EventHandler PacketSourceClosed
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                PacketSourceClosedDelegate = PacketSourceClosedDelegate + value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                PacketSourceClosedDelegate = PacketSourceClosedDelegate - value;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// The field is read once into a local, so an unsubscribe from another thread cannot leave
        /// a null delegate to invoke.
        /// </summary>
        protected void ReportPacketReceived(Packet p)
        {
            PacketReceiverDelegate handler = PacketReceivedDelegate;
            if (handler != null)
            {
                // Handlers run synchronously on the caller's thread, in subscription order; an
                // exception stops the remaining handlers and reaches the caller.
                handler(p);
            }
        }

        #endregion
    }
}
