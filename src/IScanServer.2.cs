namespace Ixvera.IFace.Scani
{
    /// <summary>
    /// Entry point where a client registers and receives its scan device.
    /// </summary>
    public interface IScanServer
    {
        IScanDevice RegisterClient(IScanDeviceClient client);
    }
}
