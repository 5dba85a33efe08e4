// A small replacement of the maker's Ixvera.Proglibs.Ipc2 library: registers a server and
// connects clients to it over TCP. The port is the setting IPC2_PORT (an environment variable),
// 47510 when it is not set. A client sends the service name and the protocol checksum and is
// refused unless both are the registered server's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Ixvera.Proglibs.Ipc2
{
    public class Connector
    {
        private readonly List<ConnectionHandler> mConnections = new List<ConnectionHandler>();
        private string mProtocolChksum;
        private TcpListener mListener;

        private static int Port => int.Parse(Environment.GetEnvironmentVariable("IPC2_PORT") ?? "47510");

        protected void SetProtocolChksum(string chksum)
        {
            mProtocolChksum = chksum;
        }

        /// <summary>
        /// Listens on this machine only unless allowRemote. Each accepted client gets a connection
        /// whose stub 0 is the instance's.
        /// </summary>
        protected void RegisterServerImpl(string service,
                                          bool allowRemote,
                                          Type type,
                                          object instance,
                                          Func<object, int, ConnectionHandler, IStub> stubFactory,
                                          List<string> modules)
        {
            string chksum = mProtocolChksum;
            var listener = new TcpListener(allowRemote ? IPAddress.Any : IPAddress.Loopback, Port);
            listener.Start();
            mListener = listener;
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = listener.AcceptTcpClient();
                        new Thread(() => Serve(client, service, chksum, type, instance, stubFactory, modules))
                            {IsBackground = true}.Start();
                    }
                }
                catch (Exception)
                {
                    // The listener was stopped.
                }
            }) {IsBackground = true}.Start();
        }

        private void Serve(TcpClient client,
                           string service,
                           string chksum,
                           Type type,
                           object instance,
                           Func<object, int, ConnectionHandler, IStub> stubFactory,
                           List<string> modules)
        {
            client.NoDelay = true;
            bool accepted = false;
            try
            {
                var reader = new BinaryReader(client.GetStream());
                accepted = reader.ReadString() == service & reader.ReadString() == chksum;
                new BinaryWriter(client.GetStream()).Write(accepted);
            }
            catch (IOException)
            {
                // The client left during the handshake.
            }
            if (!accepted)
            {
                client.Close();
                return;
            }
            var ch = new ConnectionHandler(client, true, modules);
            ch.GetOrCreateStub(instance, type, stubFactory);
            lock (mConnections)
            {
                mConnections.Add(ch);
            }
            ch.Run();
            lock (mConnections)
            {
                mConnections.Remove(ch);
            }
        }

        /// <summary>
        /// Stops listening and closes the server's connections.
        /// </summary>
        protected void UnregisterServerImpl()
        {
            mListener?.Stop();
            mListener = null;
            lock (mConnections)
            {
                foreach (var ch in mConnections)
                {
                    ch.Close();
                }
            }
        }

        /// <summary>
        /// Connects to the server on host, this machine when null; throws when none is there or it
        /// refuses.
        /// </summary>
        protected ConnectionHandler ConnectImpl(string service, string host, List<string> modules)
        {
            var client = new TcpClient(host ?? "localhost", Port) {NoDelay = true};
            var stream = client.GetStream();
            var writer = new BinaryWriter(stream);
            writer.Write(service);
            writer.Write(mProtocolChksum ?? "");
            if (!new BinaryReader(stream).ReadBoolean())
            {
                client.Close();
                throw new IOException("The server refused the connection to '" + service +
                                      "': its service name or protocol checksum differs.");
            }
            var ch = new ConnectionHandler(client, false, modules);
            new Thread(ch.Run) {IsBackground = true}.Start();
            return ch;
        }

        protected void DisconnectImpl(ConnectionHandler ch)
        {
            ch.Close();
        }
    }
}
