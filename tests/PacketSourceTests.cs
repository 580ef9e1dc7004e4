using System.Collections.Generic;
using Sellelor.PacketSource;
using Xunit;

namespace selleLor.Tests
{
    public class PacketSourceTests
    {
        private class TestSource : PacketSource
        {
            public void Receive(Packet p) { ReportPacketReceived(p); }
        }

        [Fact]
        public void ReportedPacketsReachSubscribersAndCloseIsTold()
        {
            var source = new TestSource();
            var first = new List<Packet>();
            var second = new List<Packet>();
            var gone = new List<Packet>();
            PacketReceiverDelegate goneHandler = gone.Add;
            source.PacketReceived += first.Add;
            source.PacketReceived += second.Add;
            source.PacketReceived += goneHandler;
            source.PacketReceived -= goneHandler;
            object closedBy = null;
            source.PacketSourceClosed += (sender, e) => closedBy = sender;

            var packet = new Packet { PacketHeader = new Header { HeaderId = 7 }, PacketData = new byte[] { 1, 2 } };
            source.Receive(packet);
            source.Close();

            Assert.Same(packet, Assert.Single(first));
            Assert.Same(packet, Assert.Single(second));
            Assert.Empty(gone);
            Assert.Same(source, closedBy);
        }

        [Fact]
        public void ReportWithoutSubscribersDoesNothing()
        {
            new TestSource().Receive(new Packet());
            new TestSource().Close();
        }
    }
}
