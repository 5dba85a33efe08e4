/*
 * Identifiers for scan server, scan device and device client calls. They are numbered implicitly
 * from 0 in declaration order, so SCANSERVER__CONNECT is 0 and
 * SCANDEVICECLIENT_SCAN_DEVICE_UNAVAILABLE is 16; inserting or reordering members shifts every
 * later number.
 */
namespace Ixvera.IFace.Scani
{
    public enum FunctionID
    {
        SCANSERVER__CONNECT,
        SCANSERVER__REMOVE_REF,
        SCANSERVER_REGISTER_CLIENT,
        SCANDEVICE__REMOVE_REF,
        SCANDEVICE_UNREGISTER_CLIENT,
        SCANDEVICE_START_SCAN,
        SCANDEVICE_SUSPEND_SCAN,
        SCANDEVICE_RESUME_SCAN,
        SCANDEVICE_ABORT_SCAN,
        SCANDEVICE_PROCESS_BITMAPS,
        SCANDEVICECLIENT__REMOVE_REF,
        SCANDEVICECLIENT_SCAN_FINISHED,
        SCANDEVICECLIENT_SCAN_SUSPENDED,
        SCANDEVICECLIENT_SCAN_ABORTED,
        SCANDEVICECLIENT_BITMAP_READY,
        SCANDEVICECLIENT_SCAN_DEVICE_AVAILABLE,
        SCANDEVICECLIENT_SCAN_DEVICE_UNAVAILABLE,
    }
}
