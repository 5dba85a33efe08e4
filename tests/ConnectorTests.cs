/*
 * Tests ScanServerConnector in two ways. One test follows a server through registration,
 * connection, disconnection and unregistration. The other uses brokers of its own on each side and
 * records which proxies and stubs each side makes, and in what order.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using Ixvera.Proglibs.Ipc2;
using Xunit;

namespace Ixvera.IFace.Scani.Tests
{
    public class ConnectorTests
    {
        [Fact]
        public void ClientsConnectWhileTheServerIsRegisteredAndNotAfter()
        {
            ScanServerConnector.RegisterServer(new RecordingServer(), true);
            try
            {
                IScanServer server = ScanServerConnector.Connect("localhost");
                // On each accepted connection the server's object gets the first stub, numbered 0,
                // so the client's server proxy refers to id 0.
                Assert.Equal(0, ((IProxy)server).StubId);

                ScanServerConnector.Disconnect(server);
                // After Disconnect the proxy still exists, but any call on it fails because the
                // link is closed.
                var e = Assert.Throws<InvalidOperationException>(() => server.RegisterClient(new RecordingClient()));
                Assert.Contains("connection was lost", e.Message);
            }
            finally
            {
                ScanServerConnector.UnregisterServer();
            }
            // Once the server is unregistered its listener is stopped, so a connection attempt
            // fails at the socket.
            Assert.ThrowsAny<SocketException>(() => ScanServerConnector.Connect());
        }

        [Fact]
        public void OwnBrokersMakeTheProxiesAndStubsOfBothSides()
        {
            var serverBrokers = new CountingBrokers();
            var clientBrokers = new CountingBrokers();
            ScanServerConnector.RegisterServerUsingBrokers(new RecordingServer(), serverBrokers);
            try
            {
                IScanServer server = ScanServerConnector.ConnectUsingBrokers(clientBrokers);
                server.RegisterClient(new RecordingClient());
                ScanServerConnector.Disconnect(server);
            }
            finally
            {
                ScanServerConnector.UnregisterServer();
            }
            // The server makes its own stub when a client is accepted, a proxy when RegisterClient
            // decodes the client, and a device stub when it returns the device. The client side
            // makes the mirror set, in the same order.
            Assert.Equal(new[] {"ScanServerStub", "ScanDeviceClientProxy", "ScanDeviceStub"}, serverBrokers.Broker.Made);
            Assert.Equal(new[] {"ScanServerProxy", "ScanDeviceClientStub", "ScanDeviceProxy"}, clientBrokers.Broker.Made);
        }

        private class CountingBrokers : IInterfaceBrokers
        {
            public readonly CountingBroker Broker = new CountingBroker();

            /// <summary>
            /// The same CountingBroker serves every request, so Made holds one side's whole
            /// sequence.
            /// </summary>
            public InterfaceBroker Scani => Broker;
        }

        /// <summary>
        /// Each override records its name and then defers to the base method, so the proxies and
        /// stubs it makes behave as the default ones do.
        /// </summary>
        private class CountingBroker : InterfaceBroker
        {
            public readonly List<string> Made = new List<string>();

            public override IProxy MakeScanServerProxy(int id, ConnectionHandler ch, IInterfaceBrokers brokers)
            {
                Made.Add("ScanServerProxy");
                return base.MakeScanServerProxy(id, ch, brokers);
            }

            public override IStub MakeScanServerStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, IScanServer instance)
            {
                Made.Add("ScanServerStub");
                return base.MakeScanServerStub(key, id, ch, brokers, instance);
            }

            public override IProxy MakeScanDeviceProxy(int id, ConnectionHandler ch, IInterfaceBrokers brokers)
            {
                Made.Add("ScanDeviceProxy");
                return base.MakeScanDeviceProxy(id, ch, brokers);
            }

            public override IStub MakeScanDeviceStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, IScanDevice instance)
            {
                Made.Add("ScanDeviceStub");
                return base.MakeScanDeviceStub(key, id, ch, brokers, instance);
            }

            public override IProxy MakeScanDeviceClientProxy(int id, ConnectionHandler ch, IInterfaceBrokers brokers)
            {
                Made.Add("ScanDeviceClientProxy");
                return base.MakeScanDeviceClientProxy(id, ch, brokers);
            }

            public override IStub MakeScanDeviceClientStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers, IScanDeviceClient instance)
            {
                Made.Add("ScanDeviceClientStub");
                return base.MakeScanDeviceClientStub(key, id, ch, brokers, instance);
            }
        }
    }
}
