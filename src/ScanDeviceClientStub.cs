/*
 * Server-side stub that receives scani messages for one IScanDeviceClient instance and turns them
 * back into calls on it. Receive reads the module id and FunctionID, decodes any arguments, frees
 * the incoming buffer, invokes the instance and returns an empty reply buffer. REMOVE_REF messages
 * instead lower the reference count through the ConnectionHandler. That same handler, passed in at
 * construction, also allocates and frees every buffer.
 */
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Scani
{
    internal class ScanDeviceClientStub : IStub
    {
        internal ScanDeviceClientStub(object key, int id, ConnectionHandler ch, IInterfaceBrokers brokers,
                                      IScanDeviceClient instance)
        {
            mModuleId = ch.GetModuleId("scani");
            Key = key;
            Id = id;
            mConnection = ch;
            mBrokers = brokers;
            Instance = instance;
        }

        internal IScanDeviceClient Instance { get; private set; }
        public int Id { get; private set; }
        public object Key { get; private set; }
        private readonly byte mModuleId;
        private readonly ConnectionHandler mConnection;
        private int mReferenceCount = 1;
        private readonly IInterfaceBrokers mBrokers;

        /// <summary>
        /// Reports every method id as loggable.
        /// </summary>
        public bool LogCall(int methodId)
        {
            return true;
        }

        public ByteStream Receive(ByteStream data, ConnectionHandler ch)
        {
            ByteStream toSend = null;

            // Read only to advance the reader to the function id that follows.
            ByteMarshaller.Decode(data.Reader, ch); // module id

            int fidint = IntMarshaller.Decode(data.Reader, ch);
            FunctionID functionId = (FunctionID)fidint;
            switch (functionId)
            {
                case FunctionID.SCANDEVICECLIENT__REMOVE_REF:
                {
                    // This is the full count the proxy held when it released its references.
                    int amount = IntMarshaller.Decode(data.Reader, ch);
                    DecreaseReferenceCountLocked(amount);
                    toSend = ch.Allocate(0);
                    ch.Free(data);
                    break;
                }
                case FunctionID.SCANDEVICECLIENT_SCAN_FINISHED:
                {
                    // These messages carry no arguments, so the buffer is freed before the
                    // instance is called and no input buffer is held while it runs.
                    ch.Free(data);
                    Instance.ScanFinished();
                    toSend = ch.Allocate(0);
                    break;
                }
                case FunctionID.SCANDEVICECLIENT_SCAN_SUSPENDED:
                {
                    ch.Free(data);
                    Instance.ScanSuspended();
                    toSend = ch.Allocate(0);
                    break;
                }
                case FunctionID.SCANDEVICECLIENT_SCAN_ABORTED:
                {
                    ch.Free(data);
                    Instance.ScanAborted();
                    toSend = ch.Allocate(0);
                    break;
                }
                case FunctionID.SCANDEVICECLIENT_BITMAP_READY:
                {
                    // Arguments are decoded in the proxy's encoding order, and the buffer is freed
                    // only after the last one is read.
                    Bitmap bitmap = BitmapMarshaller.Decode(data.Reader, ch, mBrokers);
                    PageSize pageSize = PageSizeMarshaller.Decode(data.Reader, ch, mBrokers);
                    Offset sheetOffset = OffsetMarshaller.Decode(data.Reader, ch, mBrokers);
                    RegionOfInterest bitmapRegion = RegionOfInterestMarshaller.Decode(data.Reader, ch, mBrokers);
                    bool color = BoolMarshaller.Decode(data.Reader, ch);
                    ch.Free(data);
                    Instance.BitmapReady(bitmap, pageSize, sheetOffset, bitmapRegion, color);
                    toSend = ch.Allocate(0);
                    break;
                }
                case FunctionID.SCANDEVICECLIENT_SCAN_DEVICE_AVAILABLE:
                {
                    ch.Free(data);
                    Instance.ScanDeviceAvailable();
                    toSend = ch.Allocate(0);
                    break;
                }
                // This is the last notification case and uses the same free-then-call order as the
                // other argument-free cases.
                case FunctionID.SCANDEVICECLIENT_SCAN_DEVICE_UNAVAILABLE:
                {
                    ch.Free(data);
                    Instance.ScanDeviceUnavailable();
                    toSend = ch.Allocate(0);
                    break;
                }
                // An unknown id goes to Dus.Fatal; if that call returns, Receive returns null
                // instead of a reply buffer.
                default:
                    Dus.Fatal("Unsupported method: " + fidint);
                    break;
            }
            return toSend;
        }

        public void IncreaseReferenceCount()
        {
            mReferenceCount++;
        }

        /// <summary>
        /// Subtracts the amount, checks that the count is not negative and returns what remains;
        /// for example, a count of 3 lowered by 3 returns 0.
        /// </summary>
        public int DecreaseReferenceCount(int amount)
        {
            mReferenceCount -= amount;
            Dus.Assert(mReferenceCount >= 0, "Negative reference count");
            return mReferenceCount;
        }

        /// <summary>
        /// Routes the decrease through the connection handler, passing this stub and the
        /// IScanDeviceClient type, instead of changing mReferenceCount directly.
        /// </summary>
        private void DecreaseReferenceCountLocked(int amount)
        {
            mConnection.DecreaseStubReferenceCount(this, amount, typeof(IScanDeviceClient));
        }

    }
}
