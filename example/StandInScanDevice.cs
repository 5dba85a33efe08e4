// A plain stand-in for the scanner hardware: it scans nothing. It prints each call that it gets
// and answers through the client's proxy as a scanner would.
using System;
using System.Collections.Generic;

namespace Ixvera.IFace.Scani.Example
{
    /// <summary>
    /// Answers every call at once and on the calling thread, sending each callback through the
    /// client proxy before the call returns.
    /// </summary>
    public class StandInScanDevice : IScanDevice
    {
        /// <summary>
        /// The client proxy handed over by ScanServer.RegisterClient; every callback of this device
        /// goes through it.
        /// </summary>
        private readonly IScanDeviceClient mClient;

        public StandInScanDevice(IScanDeviceClient client)
        {
            mClient = client;
        }

        /// <summary>
        /// Any type other than Halftone and Grayscale counts as color, so Rgb gives true.
        /// </summary>
        private static bool IsColor(ScanSettings settings)
        {
            return settings.BitmapType != BitmapType.Halftone && settings.BitmapType != BitmapType.Grayscale;
        }

        public void UnregisterClient()
        {
            Console.WriteLine("server: UnregisterClient()");
            mClient.ScanDeviceUnavailable();
        }

        /// <summary>
        /// One bitmap for each source setting, of its page size and first front-side region.
        /// </summary>
        public void StartScan(ScanSettings settings)
        {
            Console.WriteLine("server: StartScan(" + settings + ")");
            // Bitmap ids count from 1, so the second source setting gives Id 2. An empty
            // SourceSettings list gives only ScanFinished, and a source setting with no front-side
            // region makes the indexer throw.
            for (int i = 0; i < settings.SourceSettings.Count; i++)
            {
                SourceSetting source = settings.SourceSettings[i];
                mClient.BitmapReady(new Bitmap {Id = i + 1},
                                    source.PageSize,
                                    new Offset(),
                                    source.FrontSideRegions[0],
                                    IsColor(settings));
            }
            mClient.ScanFinished();
        }

        public void SuspendScan()
        {
            Console.WriteLine("server: SuspendScan()");
            mClient.ScanSuspended();
        }

        public void ResumeScan()
        {
            // Prints the call only and sends no callback.
            Console.WriteLine("server: ResumeScan()");
        }

        public void AbortScan()
        {
            Console.WriteLine("server: AbortScan()");
            mClient.ScanAborted();
        }

        public void ProcessBitmaps(ScanSettings settings, List<ProcessInstruction> processInstructions)
        {
            // The settings serve here only to choose the color flag of each BitmapReady.
            Console.WriteLine("server: ProcessBitmaps(" + settings + ", [" + string.Join(", ", processInstructions) + "])");
            foreach (var instruction in processInstructions)
            {
                mClient.BitmapReady(instruction.Bitmap,
                                    instruction.PageSize,
                                    new Offset(),
                                    instruction.RegionOfInterest,
                                    IsColor(settings));
            }
            mClient.ScanFinished();
        }
    }
}
