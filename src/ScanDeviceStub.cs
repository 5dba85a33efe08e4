/*
 * Receives scan device requests on the server and runs them on the real device. Receive skips the
 * module byte, reads the function id and dispatches on it. Each method case decodes its arguments,
 * frees the request buffer, calls the instance and returns an empty reply. A remove-ref request
 * lowers the stub's reference count by the amount the proxy sends, and it does this through the
 * connection handler rather than directly.
 */
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;

namespace Ixvera.IFace.Scani
{
    class ScanDeviceStub : IStub
    {
        private readonly byte mModuleId;
        private readonly ConnectionHandler mConnection;
        private readonly IInterfaceBrokers mBrokers;
        /// <summary>
        /// Starts at 1; DecreaseReferenceCount asserts that it never falls below 0.
        /// </summary>
        private int mReferenceCount = 1;

        internal ScanDeviceStub(object key,
                                int id,
                                ConnectionHandler ch,
                                IInterfaceBrokers brokers,
                                IScanDevice instance)
        {
            mModuleId = ch.GetModuleId("scani");
            Key = key;
            Id = id;
            mConnection = ch;
            mBrokers = brokers;
            Instance = instance;
        }

        internal IScanDevice Instance { get; }

        public int Id { get; }

        public object Key { get; }

        /// <summary>
        /// Returns true for every method id.
        /// </summary>
        public bool LogCall(int methodId)
        {
            return true;
        }

        public ByteStream Receive(ByteStream data, ConnectionHandler ch)
        {
            ByteStream toSend = null;

            // Ignore module ID
            ByteMarshaller.Decode(data.Reader, ch);

            // The function id selects the case; any value that is not listed ends in Dus.Fatal.
            int functionId = IntMarshaller.Decode(data.Reader, ch);
            FunctionID fid = (FunctionID)functionId;
            switch (fid)
            {
                case FunctionID.SCANDEVICE__REMOVE_REF:
                {
                    // The amount is the proxy's whole count; for example, an amount of 3 takes a
                    // count of 3 to 0 in one step.
                    int amount = IntMarshaller.Decode(data.Reader, ch);
                    DecreaseReferenceCountLocked(amount);

                    // The reply is allocated before the request is freed, and it carries no
                    // payload.
                    toSend = ch.Allocate(0);
                    ch.Free(data);
                }
                    break;
                case FunctionID.SCANDEVICE_UNREGISTER_CLIENT:
                {
                    // Requests without arguments are freed before the device call, so the buffer
                    // is not held while the device works.
                    ch.Free(data);

                    Instance.UnregisterClient();

                    toSend = ch.Allocate(0);
                }
                    break;
                case FunctionID.SCANDEVICE_START_SCAN:
                {
                    // Arguments must be decoded before the buffer is freed; the device call runs
                    // only afterwards.
                    ScanSettings settings = ScanSettingsMarshaller.Decode(data.Reader,
                                                                          ch,
                                                                          mBrokers);
                    ch.Free(data);

                    Instance.StartScan(settings);

                    toSend = ch.Allocate(0);
                }
                    break;
                case FunctionID.SCANDEVICE_SUSPEND_SCAN:
                {
                    ch.Free(data);

                    Instance.SuspendScan();

                    toSend = ch.Allocate(0);
                }
                    break;
                case FunctionID.SCANDEVICE_RESUME_SCAN:
                {
                    ch.Free(data);

                    Instance.ResumeScan();

                    toSend = ch.Allocate(0);
                }
                    break;
                case FunctionID.SCANDEVICE_ABORT_SCAN:
                {
                    ch.Free(data);

                    Instance.AbortScan();

                    toSend = ch.Allocate(0);
                }
                    break;
                case FunctionID.SCANDEVICE_PROCESS_BITMAPS:
                {
                    ScanSettings settings = ScanSettingsMarshaller.Decode(data.Reader,
                                                                          ch,
                                                                          mBrokers);
                    var processInstructions = ProcessInstructionsMarshaller.Decode(data.Reader,
                                                                                   ch,
                                                                                   mBrokers);
                    ch.Free(data);

                    Instance.ProcessBitmaps(settings, processInstructions);

                    toSend = ch.Allocate(0);
                }
                    break;
                default:
                    Dus.Fatal("Unsupported method: " + functionId);
                    break;
            }
            return toSend;
        }

        /// <summary>
        /// Adds one; DecreaseReferenceCount subtracts whole amounts.
        /// </summary>
        public void IncreaseReferenceCount()
        {
            ++mReferenceCount;
        }

        /// <summary>
        /// Returns the new count; for example, 2 minus 2 returns 0, while 1 minus 2 gives -1 and
        /// fails the assertion.
        /// </summary>
        public int DecreaseReferenceCount(int amount)
        {
            mReferenceCount -= amount;
            Dus.Assert(mReferenceCount >= 0, "Negative reference count");

            return mReferenceCount;
        }

        /// <summary>
        /// Routes the decrease through the connection handler and passes the interface type,
        /// instead of changing the count here.
        /// </summary>
        private void DecreaseReferenceCountLocked(int amount)
        {
            mConnection.DecreaseStubReferenceCount(this, amount, typeof(IScanDevice));
        }

        // End of class ScanDeviceStub
    }
}
