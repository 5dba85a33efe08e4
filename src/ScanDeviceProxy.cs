/*
 * Stands in for a remote scan device on the client. Each interface method writes a request, sends
 * it on the connection, and frees the reply it gets back. Every request starts with the same
 * header of stub id, module id byte and function id, followed by the marshalled arguments, and
 * ScanDeviceStub reads them in that order. The proxy also tracks how many references it
 * represents. When it is released, either explicitly or by the finalizer, it tells the stub to
 * drop all of them in one message and then removes itself from the connection's proxy table.
 */
using System;
using System.Collections.Generic;
using Ixvera.Proglibs.Ipc2;
using Ixvera.Proglibs.Dus;

namespace Ixvera.IFace.Scani
{
    class ScanDeviceProxy : IScanDevice, IProxy
    {
        /// <summary>
        /// Set by ReleaseReferences, so the finalizer skips a second release.
        /// </summary>
        private bool mDisposed;
        private ConnectionHandler mConnectionHandler;
        private readonly IInterfaceBrokers mBrokers;
        /// <summary>
        /// Starts at 1. ReleaseReferences sends the whole count, so the stub's count drops by the
        /// same amount.
        /// </summary>
        private int mReferenceCount = 1;
        /// <summary>
        /// Looked up once from the connection for the "scani" module and written as the second
        /// header field of every request.
        /// </summary>
        private byte mModuleId;

        internal ScanDeviceProxy(int stubId, ConnectionHandler connectionHandler, IInterfaceBrokers brokers)
        {
            StubId = stubId;
            mConnectionHandler = connectionHandler;
            mBrokers = brokers;
            mModuleId = mConnectionHandler.GetModuleId("scani");
        }

        /// <summary>
        /// Exceptions are swallowed because this runs on the finalizer thread, where an unhandled
        /// exception would end the process.
        /// </summary>
        ~ScanDeviceProxy()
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
            // The flag is set before sending, so the proxy stays marked as released even if the
            // send throws.
            mDisposed = true;
            // When the connection is down no message is sent, but the proxy is still removed from
            // the connection's table.
            if (mConnectionHandler.IsConnected)
            {
                // 13 bytes: the 9-byte header plus the 4-byte count.
                ByteStream toSend = mConnectionHandler.Allocate(13);
                IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
                ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
                IntMarshaller.Encode(toSend.Writer,
                                     (int)FunctionID.SCANDEVICE__REMOVE_REF,
                                     mConnectionHandler);
                IntMarshaller.Encode(toSend.Writer, mReferenceCount, mConnectionHandler);

                // The empty reply is freed unread; Send has returned it, so the request has been
                // answered before the proxy is removed locally.
                var reply = mConnectionHandler.Send(toSend, true);
                mConnectionHandler.Free(reply);
            }
            mConnectionHandler.RemoveProxy(StubId);
        }

        /// <summary>
        /// Each increment adds one to the count that ReleaseReferences later sends in a single
        /// message.
        /// </summary>
        public void IncreaseReferenceCount()
        {
            lock (this)
            {
                ++mReferenceCount;
            }
        }

        public int StubId { get; }

        public void UnregisterClient()
        {
            // Methods without arguments send only the 9-byte header.
            ByteStream toSend = mConnectionHandler.Allocate(9);
            IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
            ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
            IntMarshaller.Encode(toSend.Writer,
                                 (int)FunctionID.SCANDEVICE_UNREGISTER_CLIENT,
                                 mConnectionHandler);

            var reply = mConnectionHandler.Send(toSend, true);
            mConnectionHandler.Free(reply);
            // Keeps the proxy reachable until the reply has arrived, so the finalizer cannot
            // release the remote reference while the call is still in progress.
            GC.KeepAlive(this);
        }

        public void StartScan( /* @non_null */ ScanSettings settings)
        {
            // The length is the header plus the exact marshalled size of the settings, and it has
            // to match what Encode writes.
            int length = 9;
            length += ScanSettingsMarshaller.SizeOf(settings);

            ByteStream toSend = mConnectionHandler.Allocate(length);
            IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
            ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
            IntMarshaller.Encode(toSend.Writer,
                                 (int)FunctionID.SCANDEVICE_START_SCAN,
                                 mConnectionHandler);

            // Arguments follow the header in declaration order, which is the order in which the
            // stub decodes them.
            ScanSettingsMarshaller.Encode(toSend.Writer, settings, mConnectionHandler, mBrokers);

            var reply = mConnectionHandler.Send(toSend, true);
            mConnectionHandler.Free(reply);
            GC.KeepAlive(this);
        }

        public void SuspendScan()
        {
            ByteStream toSend = mConnectionHandler.Allocate(9);
            IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
            ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
            IntMarshaller.Encode(toSend.Writer,
                                 (int)FunctionID.SCANDEVICE_SUSPEND_SCAN,
                                 mConnectionHandler);

            var reply = mConnectionHandler.Send(toSend, true);
            mConnectionHandler.Free(reply);
            GC.KeepAlive(this);
        }

        public void ResumeScan()
        {
            ByteStream toSend = mConnectionHandler.Allocate(9);
            IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
            ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
            IntMarshaller.Encode(toSend.Writer,
                                 (int)FunctionID.SCANDEVICE_RESUME_SCAN,
                                 mConnectionHandler);

            var reply = mConnectionHandler.Send(toSend, true);
            mConnectionHandler.Free(reply);
            GC.KeepAlive(this);
        }

        public void AbortScan()
        {
            ByteStream toSend = mConnectionHandler.Allocate(9);
            IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
            ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
            IntMarshaller.Encode(toSend.Writer,
                                 (int)FunctionID.SCANDEVICE_ABORT_SCAN,
                                 mConnectionHandler);

            var reply = mConnectionHandler.Send(toSend, true);
            mConnectionHandler.Free(reply);
            GC.KeepAlive(this);
        }

        public void ProcessBitmaps(
            /* @non_null */ ScanSettings settings,
            /* @non_null */ List<ProcessInstruction> processInstructions)
        {
            // The length is the header plus both argument sizes; for example, settings of 20 bytes
            // and instructions of 12 bytes give 9 + 20 + 12 = 41 bytes.
            int length = 9;
            length += ScanSettingsMarshaller.SizeOf(settings);
            length += ProcessInstructionsMarshaller.SizeOf(processInstructions);

            ByteStream toSend = mConnectionHandler.Allocate(length);
            IntMarshaller.Encode(toSend.Writer, StubId, mConnectionHandler);
            ByteMarshaller.Encode(toSend.Writer, mModuleId, mConnectionHandler);
            IntMarshaller.Encode(toSend.Writer,
                                 (int)FunctionID.SCANDEVICE_PROCESS_BITMAPS,
                                 mConnectionHandler);

            ScanSettingsMarshaller.Encode(toSend.Writer, settings, mConnectionHandler, mBrokers);
            // The instructions come after the settings, which is the order ScanDeviceStub decodes
            // them in.
            ProcessInstructionsMarshaller.Encode(toSend.Writer,
                                                 processInstructions,
                                                 mConnectionHandler,
                                                 mBrokers);

            var reply = mConnectionHandler.Send(toSend, true);
            mConnectionHandler.Free(reply);
            GC.KeepAlive(this);
        }

        // End of class ScanDeviceProxy
    }
}
