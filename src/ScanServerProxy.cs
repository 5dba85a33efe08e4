/*
 * Stands in for the remote scan server on the client. Its one interface method, RegisterClient,
 * sends the client callback object to the server and returns a proxy for the scan device that the
 * server hands back. Reference counting, release and the finalizer follow the same scheme as
 * ScanDeviceProxy, but use the SCANSERVER remove-ref function id. GetConnectionHandler lets
 * ScanServerConnector.Disconnect find the connection behind a proxy.
 */
using System;
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;

namespace Ixvera.IFace.Scani
{
    class ScanServerProxy : IScanServer, IProxy
    {
        private bool mDisposed;
        private ConnectionHandler mConnectionHandler;
        private readonly IInterfaceBrokers mBrokers;
        private int mReferenceCount = 1;
        private byte mModuleId;

        internal ScanServerProxy(int stubId, ConnectionHandler connectionHandler, IInterfaceBrokers brokers)
        {
            StubId = stubId;
            mConnectionHandler = connectionHandler;
            mBrokers = brokers;
            mModuleId = mConnectionHandler.GetModuleId("scani");
        }

        /// <summary>
        /// Exceptions are swallowed so that a failed release cannot end the process from the
        /// finalizer thread.
        /// </summary>
        ~ScanServerProxy()
        {
            try
            {
                if (!mDisposed)
                {
                    ReleaseReferences();
                }
            }
            catch (System.Exception)
            {
            }
        }

        public void ReleaseReferences()
        {
            mDisposed = true;
            if (mConnectionHandler.IsConnected)
            {
                // The 9-byte header plus the 4-byte reference count.
                ByteStream toSend = mConnectionHandler.Allocate(13);
                IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
                ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
                IntMarshaller.Encode(toSend.Writer,
                                     (int)FunctionID.SCANSERVER__REMOVE_REF,
                                     mConnectionHandler);
                IntMarshaller.Encode(toSend.Writer, mReferenceCount, mConnectionHandler);

                var reply = mConnectionHandler.Send(toSend, true);
                mConnectionHandler.Free(reply);
            }
            mConnectionHandler.RemoveProxy(StubId);
        }

        public void IncreaseReferenceCount()
        {
            lock (this)
            {
                ++mReferenceCount;
            }
        }

        public int StubId { get; }

        public ConnectionHandler GetConnectionHandler()
        {
            return mConnectionHandler;
        }

        /* @non_null */
        public IScanDevice RegisterClient( /* @non_null */ IScanDeviceClient client)
        {
            int length = 9;
            // The client is sent as a 4-byte stub id, so the request is 13 bytes.
            length += ScanDeviceClientMarshaller.SizeOf(client);

            ByteStream toSend = mConnectionHandler.Allocate(length);
            IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
            ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
            IntMarshaller.Encode(toSend.Writer,
                                 (int)FunctionID.SCANSERVER_REGISTER_CLIENT,
                                 mConnectionHandler);

            // In the connecting process this wraps the client in a stub, which makes it callable
            // from the server.
            ScanDeviceClientMarshaller.Encode(toSend.Writer, client, mConnectionHandler, mBrokers);

            var reply = mConnectionHandler.Send(toSend, true);
            // A null reply means the connection was lost; because a result has to be decoded, this
            // case goes to Dus.Assert instead of returning null.
            Dus.Assert(reply != null,
                       "The connection was lost unexpectedly during method call but 'ScanServer.RegisterClient' has a return value or out params!");

            // The device comes back as a stub id and is turned into a proxy through the
            // connection's GetOrCreateProxy.
            IScanDevice scanDevice = ScanDeviceMarshaller.Decode(reply.Reader, mConnectionHandler, mBrokers);

            mConnectionHandler.Free(reply);
            // Keeps the caller's client object reachable until the reply has been decoded.
            GC.KeepAlive(client);

            GC.KeepAlive(this);

            return scanDevice;
        }

        // End of class ScanServerProxy
    }
}
