/*
 * Scan device operations: unregistering the client, starting, suspending, resuming and aborting a
 * scan, and processing bitmaps under given settings and instructions.
 */
using System.Collections.Generic;

namespace Ixvera.IFace.Scani
{
    public interface IScanDevice 
    {
        void UnregisterClient();
        void StartScan(ScanSettings settings);
        void SuspendScan();
        void ResumeScan();
        void AbortScan();
        void ProcessBitmaps(ScanSettings settings, List<ProcessInstruction> processInstructions);
    }
}
