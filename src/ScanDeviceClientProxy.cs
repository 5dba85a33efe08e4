/*
 * Client-side proxy for IScanDeviceClient. Each interface call becomes a message on the
 * ConnectionHandler, headed by StubId, the "scani" module id and a FunctionID, then followed by
 * any arguments. Every call allocates a buffer, encodes the header and then the arguments, sends
 * it, and frees the returned buffer without reading it. The reference count starts at 1, grows
 * through IncreaseReferenceCount, and is sent in full by ReleaseReferences, which the finalizer
 * also calls if nothing else has.
 */
using Ixvera.Proglibs.Dus;
using Ixvera.Proglibs.Ipc2;
using System;

namespace Ixvera.IFace.Scani
{
    internal class ScanDeviceClientProxy : IScanDeviceClient, IProxy
    {
        /// <summary>
        /// Set by ReleaseReferences so the finalizer does not release a second time.
        /// </summary>
        bool mDisposed;
        public int StubId { get; private set; }
        ConnectionHandler mConnectionHandler;
        /// <summary>
        /// Counts the references held through this proxy; ReleaseReferences reports the whole count
        /// in a single remove-ref message.
        /// </summary>
        int mReferenceCount = 1;
        readonly IInterfaceBrokers mBrokers;
        readonly byte mModuleId;

        internal ScanDeviceClientProxy(int stubId, ConnectionHandler connectionHandler, IInterfaceBrokers brokers)
        {
            StubId = stubId;
            mConnectionHandler = connectionHandler;
            mBrokers = brokers;
            // Looked up once here and written into every message header.
            mModuleId = mConnectionHandler.GetModuleId("scani");
        }

        /// <summary>
        /// Acts as a fallback that releases the remote references if ReleaseReferences was never
        /// called. Any exception is discarded, because an unhandled exception on the finalizer
        /// thread ends the process.
        /// </summary>
        ~ScanDeviceClientProxy()
        {
            try
            {
                if (!mDisposed) 
                {
                    ReleaseReferences();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Marks the proxy disposed first and sends REMOVE_REF with the current count only while
        /// connected. It always unregisters the proxy from the connection handler, so a dropped
        /// connection still removes it locally.
        /// </summary>
        public void ReleaseReferences()
        {
            mDisposed = true;
            if (mConnectionHandler.IsConnected)
            {
                // Allocates the 9-byte header used by the other calls plus room for the
                // reference-count int written last.
                ByteStream toSend = mConnectionHandler.Allocate(13);
                IntMarshaller.Encode(toSend.Writer, StubId,
                                     mConnectionHandler);
                ByteMarshaller.Encode(toSend.Writer, mModuleId,
                                      mConnectionHandler);
                IntMarshaller.Encode(toSend.Writer, (int)FunctionID.SCANDEVICECLIENT__REMOVE_REF,
                                     mConnectionHandler);
                IntMarshaller.Encode(toSend.Writer, mReferenceCount,
                                     mConnectionHandler);
                ByteStream buffer = mConnectionHandler.Send(toSend, true);
                mConnectionHandler.Free(buffer);
            }
            mConnectionHandler.RemoveProxy(StubId);
        }

        public void IncreaseReferenceCount()
        {
            // Locks the proxy itself so concurrent increments are not lost.
            lock(this)
            {
                mReferenceCount++;
            }
        }

        public void ScanFinished()
        {
            // The 9 bytes cover the header written next, namely stub id, module id and function
            // id; this call has no arguments.
            ByteStream toSend = mConnectionHandler.Allocate(9);
            IntMarshaller.Encode(toSend.Writer, StubId,
                                 mConnectionHandler);
            ByteMarshaller.Encode(toSend.Writer, mModuleId,
                                  mConnectionHandler);
            IntMarshaller.Encode(toSend.Writer, (int)FunctionID.SCANDEVICECLIENT_SCAN_FINISHED,
                                 mConnectionHandler);
            ByteStream buffer = mConnectionHandler.Send(toSend, true);
            mConnectionHandler.Free(buffer);
            // Keeps the proxy reachable until the send has returned, so the finalizer cannot
            // release references in the middle of the call.
            GC.KeepAlive(this);
        }
        
        
        public void ScanSuspended()
        {
            ByteStream toSend = mConnectionHandler.Allocate(9);
            IntMarshaller.Encode(toSend.Writer, StubId,
                                 mConnectionHandler);
            ByteMarshaller.Encode(toSend.Writer, mModuleId,
                                  mConnectionHandler);
            IntMarshaller.Encode(toSend.Writer, (int)FunctionID.SCANDEVICECLIENT_SCAN_SUSPENDED,
                                 mConnectionHandler);
            ByteStream buffer = mConnectionHandler.Send(toSend, true);
            mConnectionHandler.Free(buffer);
            GC.KeepAlive(this);
        }
        
        
        public void ScanAborted()
        {
            ByteStream toSend = mConnectionHandler.Allocate(9);
            IntMarshaller.Encode(toSend.Writer, StubId,
                                 mConnectionHandler);
            ByteMarshaller.Encode(toSend.Writer, mModuleId,
                                  mConnectionHandler);
            IntMarshaller.Encode(toSend.Writer, (int)FunctionID.SCANDEVICECLIENT_SCAN_ABORTED,
                                 mConnectionHandler);
            ByteStream buffer = mConnectionHandler.Send(toSend, true);
            mConnectionHandler.Free(buffer);
            GC.KeepAlive(this);
        }
        
        
        public void BitmapReady(Bitmap bitmap, PageSize pageSize, Offset sheetOffset, RegionOfInterest bitmapRegion, bool color)
        {
            // Starts from the 9-byte header and adds each argument's SizeOf, so these sizes must
            // agree with what the Encode calls write. A null bitmap fails in
            // BitmapMarshaller.SizeOf before any buffer is allocated.
            int bufferLength = 9;
            bufferLength += BitmapMarshaller.SizeOf(bitmap);
            bufferLength += PageSizeMarshaller.SizeOf(pageSize);
            bufferLength += OffsetMarshaller.SizeOf(sheetOffset);
            bufferLength += RegionOfInterestMarshaller.SizeOf(bitmapRegion);
            bufferLength += BoolMarshaller.SizeOf(color);
            ByteStream toSend = mConnectionHandler.Allocate(bufferLength);
            IntMarshaller.Encode(toSend.Writer, StubId,
                                 mConnectionHandler);
            ByteMarshaller.Encode(toSend.Writer, mModuleId,
                                  mConnectionHandler);
            IntMarshaller.Encode(toSend.Writer, (int)FunctionID.SCANDEVICECLIENT_BITMAP_READY,
                                 mConnectionHandler);
            // The arguments follow the header in the order the stub decodes them: bitmap, page
            // size, sheet offset, region, color.
            BitmapMarshaller.Encode(toSend.Writer, bitmap,
                                                  mConnectionHandler, mBrokers);
            PageSizeMarshaller.Encode(toSend.Writer, pageSize,
                                                  mConnectionHandler, mBrokers);
            OffsetMarshaller.Encode(toSend.Writer, sheetOffset,
                                                  mConnectionHandler, mBrokers);
            RegionOfInterestMarshaller.Encode(toSend.Writer, bitmapRegion,
                                                  mConnectionHandler, mBrokers);
            BoolMarshaller.Encode(toSend.Writer, color,
                                  mConnectionHandler);
            ByteStream buffer = mConnectionHandler.Send(toSend, true);
            mConnectionHandler.Free(buffer);
            GC.KeepAlive(this);
        }
        
        
        public void ScanDeviceAvailable()
        {
            ByteStream toSend = mConnectionHandler.Allocate(9);
            IntMarshaller.Encode(toSend.Writer, StubId,
                                 mConnectionHandler);
            ByteMarshaller.Encode(toSend.Writer, mModuleId,
                                  mConnectionHandler);
            IntMarshaller.Encode(toSend.Writer, (int)FunctionID.SCANDEVICECLIENT_SCAN_DEVICE_AVAILABLE,
                                 mConnectionHandler);
            ByteStream buffer = mConnectionHandler.Send(toSend, true);
            mConnectionHandler.Free(buffer);
            GC.KeepAlive(this);
        }
        
        
        /// <summary>
        /// Follows the same header-only pattern as ScanFinished with its own FunctionID; the stub
        /// replies with an empty buffer.
        /// </summary>
        public void ScanDeviceUnavailable()
        {
            ByteStream toSend = mConnectionHandler.Allocate(9);
            IntMarshaller.Encode(toSend.Writer, StubId,
                                 mConnectionHandler);
            ByteMarshaller.Encode(toSend.Writer, mModuleId,
                                  mConnectionHandler);
            IntMarshaller.Encode(toSend.Writer, (int)FunctionID.SCANDEVICECLIENT_SCAN_DEVICE_UNAVAILABLE,
                                 mConnectionHandler);
            ByteStream buffer = mConnectionHandler.Send(toSend, true);
            mConnectionHandler.Free(buffer);
            GC.KeepAlive(this);
        }
        
        
    }
}
