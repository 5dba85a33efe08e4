/*
 * Runs a demonstration of the scan interface across an Ipc2 link. The server side registers a
 * ScanServer with ScanServerConnector; the client side connects, registers a PrintingClient for
 * callbacks, and drives one device through a scan and a bitmap-processing pass. Each client call
 * on the device proxy reaches a StandInScanDevice on the server, which answers by calling back
 * into PrintingClient, so the two sides' printed lines alternate. RunClient must keep its order:
 * register before any device call, and unregister before releasing the device proxy and
 * disconnecting.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Ixvera.IFace.Scani.Example
{
    /// <summary>
    /// Plays the caller's two parts: "server" offers a scan server until it is stopped,
    /// "client [host]" connects to one and drives a scan, and no argument runs both in one process.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // With no arguments the switch value is null and both sides run in one process;
            // "client hostA" passes "hostA" as the host, and "client" alone passes null.
            switch (args.Length > 0 ? args[0] : null)
            {
                case "server":
                    ScanServerConnector.RegisterServer(new ScanServer());
                    Console.WriteLine("server: registered, Ctrl+C stops it");
                    // Blocks the main thread for good so the process, and the server registered in
                    // it, stays up until it is killed; the return below is never reached.
                    Thread.Sleep(Timeout.Infinite);
                    return 0;
                case "client":
                    RunClient(args.Length > 1 ? args[1] : null);
                    return 0;
                case null:
                    // The server must be registered before RunClient connects, or there is no
                    // listener to accept the client; it is unregistered only after the client has
                    // disconnected.
                    ScanServerConnector.RegisterServer(new ScanServer());
                    RunClient(null);
                    ScanServerConnector.UnregisterServer();
                    return 0;
                default:
                    // Any other first argument prints the usage and exits with 1.
                    Console.Error.WriteLine("usage: [server | client [host]]");
                    return 1;
            }
        }

        private static void RunClient(string host)
        {
            IScanServer server = ScanServerConnector.Connect(host);
            // The server gets a proxy of this PrintingClient. It calls ScanDeviceAvailable on it
            // before returning, so that callback prints before this call returns.
            IScanDevice device = server.RegisterClient(new PrintingClient());

            // StandInScanDevice reports one bitmap per source setting and reads
            // FrontSideRegions[0], so every source setting here needs at least one front-side
            // region.
            var settings = new ScanSettings
            {
                Source = Source.Adf,
                BitmapType = BitmapType.Rgb,
                Resolution = new Resolution {Width = 600, Height = 600},
                IccProfile = IccProfile.Srgb,
                Duplex = true,
                ExposureMode = ExposureMode.Auto,
                Destination = Destination.Export,
                SourceSettings = new List<SourceSetting>
                {
                    new SourceSetting
                    {
                        // "FrontSideRegions = {...}" is a collection initializer that adds to the
                        // list the object already holds, while BackSideRegions is assigned a new
                        // list.
                        PageSize = new PageSize {Width = 744, Height = 1052},
                        FrontSideRegions = {new RegionOfInterest {Width = 744, Height = 1052}},
                        BackSideRegions = new List<RegionOfInterest>
                            {new RegionOfInterest {OffsetX = 10, OffsetY = 20, Width = 300, Height = 200}},
                    },
                    new SourceSetting
                    {
                        PageSize = new PageSize {Width = 1052, Height = 744},
                        FrontSideRegions = {new RegionOfInterest {Width = 1052, Height = 744}},
                        FrontSideBitmapOperations = {new BitmapOperations {Rotation = Rotation.Rot90, Scale = 100}},
                    },
                },
            };
            device.StartScan(settings);
            device.SuspendScan();
            device.ResumeScan();
            device.AbortScan();

            var instructions = new List<ProcessInstruction>
            {
                new ProcessInstruction
                {
                    // "EngineData = {7, 8}" adds the two values to the collection the Bitmap
                    // already holds.
                    Bitmap = new Bitmap {Id = 1, RipUnitId = "rip-1", EngineData = {7, 8}, DataSize = 4096},
                    PageSize = new PageSize {Width = 744, Height = 1052},
                    RegionOfInterest = new RegionOfInterest {Width = 744, Height = 1052},
                },
                new ProcessInstruction
                {
                    Bitmap = new Bitmap {Id = 2, RipUnitId = "rip-1", DataSize = 2048},
                    PageSize = new PageSize {Width = 1052, Height = 744},
                    RegionOfInterest = new RegionOfInterest {Width = 1052, Height = 744},
                    BitmapOperations = new BitmapOperations {Rotation = Rotation.Rot180, Scale = 50},
                },
            };
            // Gives one BitmapReady per instruction in list order, carrying that instruction's
            // bitmap, page size and region, then ScanFinished.
            device.ProcessBitmaps(settings, instructions);
            // Answered with a ScanDeviceUnavailable callback.
            device.UnregisterClient();

            ((Ixvera.Proglibs.Ipc2.IProxy)device).ReleaseReferences();
            // Called after the device proxy has returned its references, so nothing on this side
            // still refers to the server's device stub when the link closes.
            ScanServerConnector.Disconnect(server);
        }
    }

    /// <summary>
    /// The server's side: each client gets a stand-in device that answers through the client.
    /// </summary>
    public class ScanServer : IScanServer
    {
        /// <summary>
        /// Each call makes a new StandInScanDevice bound to the given client proxy, so every
        /// registered client gets a device of its own.
        /// </summary>
        public IScanDevice RegisterClient(IScanDeviceClient client)
        {
            Console.WriteLine("server: RegisterClient()");
            // This callback runs while the client's RegisterClient call is still waiting for its
            // reply, so the link must carry calls in both directions at once.
            client.ScanDeviceAvailable();
            return new StandInScanDevice(client);
        }
    }

    /// <summary>
    /// The client's side: prints each callback with its arguments.
    /// </summary>
    public class PrintingClient : IScanDeviceClient
    {
        public void ScanFinished() => Console.WriteLine("client: ScanFinished()");

        public void ScanSuspended() => Console.WriteLine("client: ScanSuspended()");

        public void ScanAborted() => Console.WriteLine("client: ScanAborted()");

        public void BitmapReady(Bitmap bitmap, PageSize pageSize, Offset sheetOffset, RegionOfInterest bitmapRegion, bool color)
        {
            Console.WriteLine("client: BitmapReady(" + bitmap + ", " + pageSize + ", " + sheetOffset + ", " +
                              bitmapRegion + ", color=" + color + ")");
        }

        public void ScanDeviceAvailable() => Console.WriteLine("client: ScanDeviceAvailable()");

        public void ScanDeviceUnavailable() => Console.WriteLine("client: ScanDeviceUnavailable()");
    }
}
