/*
 * Receives scan server requests and runs them on the registered server instance. Besides
 * RegisterClient, it answers the connect request from ScanServerConnector.ConnectUsingBrokers by
 * sending a reference to the server itself followed by SERVER_VERSION, which the client compares
 * with its own version. Remove-ref requests lower the reference count through the connection
 * handler, in the same way as ScanDeviceStub.
 */
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Scani
{
    class ScanServerStub : IStub
    {
        private readonly byte mModuleId;
        private readonly ConnectionHandler mConnection;
        private readonly IInterfaceBrokers mBrokers;
        private int mReferenceCount = 1;

        internal ScanServerStub(object key,
                                int id,
                                ConnectionHandler ch,
                                IInterfaceBrokers brokers,
                                IScanServer instance)
        {
            mModuleId = ch.GetModuleId("scani");
            Key = key;
            Id = id;
            mConnection = ch;
            mBrokers = brokers;
            Instance = instance;
        }

        internal IScanServer Instance { get; }

        /// <summary>
        /// Compared by connecting clients with CLIENT_VERSION in ScanServerConnector; if the two
        /// differ, the client's version assertion fails.
        /// </summary>
        private const string SERVER_VERSION = "2.1.0";

        public int Id { get; }

        public object Key { get; }

        public bool LogCall(int methodId)
        {
            return true;
        }

        public ByteStream Receive(ByteStream data, ConnectionHandler ch)
        {
            ByteStream toSend = null;

            // Ignore module ID
            ByteMarshaller.Decode(data.Reader, ch);

            int functionId = IntMarshaller.Decode(data.Reader, ch);
            FunctionID fid = (FunctionID)functionId;
            switch (fid)
            {
                case FunctionID.SCANSERVER__CONNECT:
                {
                    // The reply size is the 4-byte server id plus the marshalled version string.
                    int length = 0;
                    length += ScanServerMarshaller.SizeOf(Instance);
                    length += StringMarshaller.SizeOf(SERVER_VERSION);

                    toSend = ch.Allocate(length);
                    // The request carries no arguments, so it is freed before the reply is
                    // encoded.
                    ch.Free(data);

                    // Encoding on the server side yields the id of a stub for Instance, which the
                    // client decodes into its ScanServerProxy.
                    ScanServerMarshaller.Encode(toSend.Writer, Instance, ch, mBrokers);
                    StringMarshaller.Encode(toSend.Writer, SERVER_VERSION, ch);
                }
                    break;
                case FunctionID.SCANSERVER__REMOVE_REF:
                {
                    int amount = IntMarshaller.Decode(data.Reader, ch);
                    DecreaseReferenceCountLocked(amount);

                    toSend = ch.Allocate(0);
                    ch.Free(data);
                }
                    break;
                case FunctionID.SCANSERVER_REGISTER_CLIENT:
                {
                    // The client arrives as a stub id from the connecting process and becomes a
                    // proxy here, so calls on it go back over the connection.
                    IScanDeviceClient client = ScanDeviceClientMarshaller.Decode(data.Reader,
                                                                                 ch,
                                                                                 mBrokers);
                    ch.Free(data);

                    // The returned device is encoded after the call as a server-side stub id,
                    // which the client decodes into a device proxy.
                    IScanDevice scanDevice = Instance.RegisterClient(client);

                    int length = 0;
                    length += ScanDeviceMarshaller.SizeOf(scanDevice);

                    toSend = ch.Allocate(length);
                    ScanDeviceMarshaller.Encode(toSend.Writer, scanDevice, ch, mBrokers);
                }
                    break;
                default:
                    Dus.Fatal("Unsupported method: " + functionId);
                    break;
            }
            return toSend;
        }

        public void IncreaseReferenceCount()
        {
            ++mReferenceCount;
        }

        /// <summary>
        /// For example, a count of 2 lowered by 2 returns 0; any result below 0 fails the
        /// assertion.
        /// </summary>
        public int DecreaseReferenceCount(int amount)
        {
            mReferenceCount -= amount;
            Dus.Assert(mReferenceCount >= 0, "Negative reference count");

            return mReferenceCount;
        }

        private void DecreaseReferenceCountLocked(int amount)
        {
            mConnection.DecreaseStubReferenceCount(this, amount, typeof(IScanServer));
        }

        // End of class ScanServerStub
    }
}
