/*
 * Callbacks that report scan finish, suspension and abort, each bitmap with its geometry and color
 * flag, and device availability.
 */
namespace Ixvera.IFace.Scani
{
    public interface IScanDeviceClient 
    {
        void ScanFinished();
        void ScanSuspended();
        void ScanAborted();
        void BitmapReady(Bitmap bitmap, PageSize pageSize, Offset sheetOffset, RegionOfInterest bitmapRegion, bool color);
        void ScanDeviceAvailable();
        void ScanDeviceUnavailable();
    }
}
