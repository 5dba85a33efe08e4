/*
 * Checks the scan interface end to end over a Loopback link: that proxies work on both sides, that
 * settings and instructions arrive equal and in order, and that callbacks get through while a call
 * is still waiting. It also checks that released proxies let their stub be dropped, and that a
 * failure on the server closes the link rather than leaving the caller waiting. Each test builds
 * its own Loopback and disposes it at the end through using.
 */
using System;
using System.Runtime.CompilerServices;
using Ixvera.Proglibs.Ipc2;
using Xunit;

namespace Ixvera.IFace.Scani.Tests
{
    public class CallTests
    {
        [Fact]
        public void RegisterClientGivesEachSideAWorkingProxy()
        {
            using var link = new Loopback();
            Assert.IsAssignableFrom<IProxy>(link.Server.Client);
            link.Server.Client.ScanDeviceAvailable();
            Assert.Equal(new[] {"ScanDeviceAvailable"}, link.Client.Calls);

            Assert.IsAssignableFrom<IProxy>(link.Device);
            link.Device.ResumeScan();
            Assert.Equal(new[] {"ResumeScan"}, link.Server.Device.Calls);
        }

        [Fact]
        public void ScanCallsReachTheDeviceWithEqualSettings()
        {
            using var link = new Loopback();
            ScanSettings settings = Samples.Settings();
            link.Device.StartScan(settings);
            Assert.Equal(Samples.Settings(), link.Server.Device.Settings);

            settings.IccProfile = null;
            link.Device.StartScan(settings);
            // An IccProfile set to null crosses the link as absent, so the received copy reports
            // HasIccProfile false.
            Assert.False(link.Server.Device.Settings.HasIccProfile);
            Assert.Equal(settings, link.Server.Device.Settings);

            link.Device.SuspendScan();
            link.Device.ResumeScan();
            link.Device.AbortScan();
            link.Device.UnregisterClient();
            // Each call waits for its reply before the next is sent, so the recorded order is the
            // order of sending.
            Assert.Equal(new[] {"StartScan", "StartScan", "SuspendScan", "ResumeScan", "AbortScan", "UnregisterClient"},
                         link.Server.Device.Calls);
        }

        [Fact]
        public void ProcessBitmapsHandsOnSettingsAndInstructionsInOrder()
        {
            using var link = new Loopback();
            link.Device.ProcessBitmaps(Samples.Settings(), Samples.Instructions());
            Assert.Equal(Samples.Settings(), link.Server.Device.Settings);
            Assert.Equal(Samples.Instructions(), link.Server.Device.Instructions);
        }

        [Fact]
        public void CallbacksReachTheClientAlsoDuringItsOwnCall()
        {
            using var link = new Loopback();
            var instruction = Samples.Instructions()[0];
            var offset = new Offset {X = -9, Y = 4};
            IScanDeviceClient client = link.Server.Client;
            // These callbacks run on the server while the client's StartScan call still waits. The
            // connection runs each incoming request on a thread of its own, so they are served
            // without a deadlock.
            link.Server.Device.DuringStartScan = () =>
            {
                client.ScanDeviceAvailable();
                client.BitmapReady(instruction.Bitmap, instruction.PageSize, offset, instruction.RegionOfInterest, true);
                client.ScanSuspended();
                client.ScanAborted();
                client.ScanFinished();
            };
            link.Device.StartScan(Samples.Settings());
            // Sent after StartScan has returned, so it must come last in Calls.
            client.ScanDeviceUnavailable();

            Assert.Equal(new[] {"ScanDeviceAvailable", "BitmapReady", "ScanSuspended", "ScanAborted", "ScanFinished", "ScanDeviceUnavailable"},
                         link.Client.Calls);
            // The decoded arguments must equal the originals, including the negative offset X of
            // -9.
            Assert.Equal(new object[] {instruction.Bitmap, instruction.PageSize, offset, instruction.RegionOfInterest, true},
                         link.Client.BitmapReadyArguments);
        }

        [Fact]
        public void ReleasedProxiesReturnTheirWholeCountAndTheStubIsDropped()
        {
            using var link = new Loopback();
            // Registered twice, the server's proxy of the client holds two references.
            IScanDeviceClient first = link.Server.Client;
            // Registering the same client again reuses the live proxy and raises its count rather
            // than making a second one.
            link.ServerProxy.RegisterClient(link.Client);
            Assert.Same(first, link.Server.Client);

            ((IProxy)first).ReleaseReferences();
            link.ServerProxy.RegisterClient(link.Client);
            int second = StubIdOfClient(link.Server);
            // ReleaseReferences returned both counts, so the stub was dropped and the next
            // registration got a newly numbered stub.
            Assert.NotEqual(((IProxy)first).StubId, second);

            // The finalizer of an unused proxy releases it too.
            link.Server.Client = null;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            link.ServerProxy.RegisterClient(link.Client);
            Assert.NotEqual(second, StubIdOfClient(link.Server));
        }

        /// <summary>
        /// Keeping the cast in its own non-inlined method keeps any reference to the proxy out of
        /// the test method's frame, so GC.Collect can reclaim it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int StubIdOfClient(RecordingServer server)
        {
            return ((IProxy)server.Client).StubId;
        }

        [Fact]
        public void ACallThatFailsOnTheServerDropsTheLinkInsteadOfHanging()
        {
            using var link = new Loopback();
            link.Server.Device.DuringStartScan = () => throw new InvalidOperationException("scanner jammed");
            // The failure on the server does not surface here: this call returns without an
            // exception, and the closed link shows only at the next call.
            link.Device.StartScan(Samples.Settings());

            var e = Assert.Throws<InvalidOperationException>(() => link.ServerProxy.RegisterClient(link.Client));
            Assert.Contains("connection was lost", e.Message);
        }
    }
}
