/*
 * Shared fixtures for the tests. Loopback sets up a server, a client and a device in one process
 * through ScanServerConnector. The Recording types implement the three interfaces by adding each
 * call's name to a Calls list and keeping the latest arguments, so a test can check which calls
 * arrived and with what values. Samples builds a new value on every call, so a test can change one
 * value and still compare it against a fresh copy.
 */
using System;
using System.Collections.Generic;
using Xunit;

// Server registration is static per process, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ixvera.IFace.Scani.Tests
{
    /// <summary>
    /// A scan server in this process on loopback, a client connected to it, and the client's
    /// device proxy; disposing disconnects and withdraws the server.
    /// </summary>
    public sealed class Loopback : IDisposable
    {
        public readonly RecordingServer Server = new RecordingServer();
        public readonly RecordingClient Client = new RecordingClient();
        public readonly IScanServer ServerProxy;
        public readonly IScanDevice Device;

        /// <summary>
        /// Each step needs the one before it: Connect runs after the server is registered, and
        /// RegisterClient goes through the proxy that Connect returned.
        /// </summary>
        public Loopback()
        {
            ScanServerConnector.RegisterServer(Server);
            ServerProxy = ScanServerConnector.Connect();
            Device = ServerProxy.RegisterClient(Client);
        }

        public void Dispose()
        {
            // Teardown runs in the reverse order of setup: the proxy is disconnected before the
            // server is withdrawn.
            ScanServerConnector.Disconnect(ServerProxy);
            ScanServerConnector.UnregisterServer();
        }
    }

    public class RecordingServer : IScanServer
    {
        public readonly RecordingDevice Device = new RecordingDevice();
        /// <summary>
        /// Set by RegisterClient to whatever client reached the server, so a test can invoke the
        /// client's callbacks through it.
        /// </summary>
        public IScanDeviceClient Client;

        public IScanDevice RegisterClient(IScanDeviceClient client)
        {
            Client = client;
            // Returns the same RecordingDevice every time, so all registered clients share one
            // device and one Calls list.
            return Device;
        }
    }

    public class RecordingDevice : IScanDevice
    {
        public readonly List<string> Calls = new List<string>();
        public ScanSettings Settings;
        public List<ProcessInstruction> Instructions;
        /// <summary>
        /// Runs inside StartScan after the settings are stored. It does nothing by default; a test
        /// can replace it to act while StartScan is still in progress.
        /// </summary>
        public Action DuringStartScan = () => { };

        public void UnregisterClient() => Calls.Add("UnregisterClient");

        public void StartScan(ScanSettings settings)
        {
            Calls.Add("StartScan");
            // StartScan and ProcessBitmaps both overwrite Settings, so it holds the settings from
            // whichever of them ran last.
            Settings = settings;
            DuringStartScan();
        }

        public void SuspendScan() => Calls.Add("SuspendScan");

        public void ResumeScan() => Calls.Add("ResumeScan");

        public void AbortScan() => Calls.Add("AbortScan");

        public void ProcessBitmaps(ScanSettings settings, List<ProcessInstruction> processInstructions)
        {
            Calls.Add("ProcessBitmaps");
            Settings = settings;
            Instructions = processInstructions;
        }
    }

    public class RecordingClient : IScanDeviceClient
    {
        public readonly List<string> Calls = new List<string>();
        /// <summary>
        /// Holds only the latest BitmapReady arguments, in parameter order; each call replaces the
        /// ones before it.
        /// </summary>
        public object[] BitmapReadyArguments;

        public void ScanFinished() => Calls.Add("ScanFinished");

        public void ScanSuspended() => Calls.Add("ScanSuspended");

        public void ScanAborted() => Calls.Add("ScanAborted");

        public void BitmapReady(Bitmap bitmap, PageSize pageSize, Offset sheetOffset, RegionOfInterest bitmapRegion, bool color)
        {
            Calls.Add("BitmapReady");
            BitmapReadyArguments = new object[] {bitmap, pageSize, sheetOffset, bitmapRegion, color};
        }

        public void ScanDeviceAvailable() => Calls.Add("ScanDeviceAvailable");

        public void ScanDeviceUnavailable() => Calls.Add("ScanDeviceUnavailable");
    }

    public static class Samples
    {
        /// <summary>
        /// Every member set away from its default; the first source setting has all four lists,
        /// the second none of the optional back-side ones.
        /// </summary>
        public static ScanSettings Settings()
        {
            return new ScanSettings
            {
                Source = Source.ManualFeeder,
                BitmapType = BitmapType.Cmyk,
                Resolution = new Resolution {Width = 600, Height = 450},
                Brightness = -3,
                Contrast = 7,
                ColorBalance = new ColorBalance {Value1 = 0.25, Value2 = -1.5},
                BackgroundSuppression = 2,
                IccProfile = IccProfile.Adobergb,
                Duplex = true,
                Tab = true,
                MixedFormat = true,
                SourceSettings = new List<SourceSetting>
                {
                    new SourceSetting
                    {
                        // The second source setting swaps these sizes to 1052 by 744, and
                        // Instructions reuses both. The front-side lists are filled by collection
                        // initializers, which add to lists that SourceSetting already holds. The
                        // back-side lists are assigned new lists, and the second source setting
                        // leaves them unset.
                        PageSize = new PageSize {Width = 744, Height = 1052},
                        FrontSideRegions = {new RegionOfInterest {OffsetX = 1, OffsetY = 2, Width = 3, Height = 4}},
                        BackSideRegions = new List<RegionOfInterest>
                            {new RegionOfInterest {OffsetX = 5, OffsetY = 6, Width = 7, Height = 8}},
                        FrontSideBitmapOperations = {new BitmapOperations {Rotation = Rotation.Rot90, Scale = 50}},
                        BackSideBitmapOperations = new List<BitmapOperations>
                            {new BitmapOperations {Rotation = Rotation.Rot270, Scale = 200}},
                    },
                    new SourceSetting
                    {
                        PageSize = new PageSize {Width = 1052, Height = 744},
                        FrontSideRegions = {new RegionOfInterest {Width = 9, Height = 10}},
                    },
                },
                ExposureMode = ExposureMode.HighDetail,
                ExposureLight = 11,
                ExposureDark = 12,
                FilterBitmap = true,
                Destination = Destination.ToneCorrection,
            };
        }

        /// <summary>
        /// The first instruction sets every member. The second sets only Bitmap and PageSize, and
        /// everything else keeps the value ProcessInstruction's initialisation gives it.
        /// </summary>
        public static List<ProcessInstruction> Instructions()
        {
            return new List<ProcessInstruction>
            {
                new ProcessInstruction
                {
                    // RipUnitId contains a non-ASCII character, so the round trips cover
                    // multi-byte string encoding. EngineData holds 3, 1, 2 in an order that
                    // changes when reversed, which ValueTests relies on.
                    Bitmap = new Bitmap {Id = 1, RipUnitId = "rip-ä", EngineData = {3, 1, 2}, DataSize = 4096},
                    PageSize = new PageSize {Width = 744, Height = 1052},
                    RegionOfInterest = new RegionOfInterest {OffsetX = 1, OffsetY = 2, Width = 3, Height = 4},
                    BitmapOperations = new BitmapOperations {Rotation = Rotation.Rot180, Scale = 25},
                },
                new ProcessInstruction
                {
                    Bitmap = new Bitmap {Id = 2, RipUnitId = "rip-2", DataSize = 16},
                    PageSize = new PageSize {Width = 1052, Height = 744},
                },
            };
        }
    }
}
