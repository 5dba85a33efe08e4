/*
 * Converts scan device references to and from 4-byte stub ids, using the same side rules as
 * ScanServerMarshaller. Devices live on the server, which sends ids of its own stubs, while the
 * client sends the stub id that its proxy stands for. Decode yields a proxy on the client and the
 * original device on the server.
 */
using System.IO;

namespace Ixvera.IFace.Scani
{
    public static class ScanDeviceMarshaller
    {
        public static int SizeOf(IScanDevice value)
        {
            return 4;
        }

        public static void Encode(
            BinaryWriter toSend,
            /* @non_null */ IScanDevice scanDevice,
            Ixvera.Proglibs.Ipc2.ConnectionHandler ch,
            IInterfaceBrokers brokers)
        {
            // On the client the device can only be a proxy, so the cast to IProxy is expected to
            // succeed.
            if (!ch.IsServer)
            {
                var proxy = scanDevice as Ixvera.Proglibs.Ipc2.IProxy;
                toSend.Write(proxy.StubId);
            }
            else
            {
                // The stub is built through the brokers' factory, so a subclassed broker decides
                // the stub type.
                var stub = ch.GetOrCreateStub(scanDevice,
                                              typeof(IScanDevice),
                                              (key, id, handler) =>
                                                  brokers.Scani.MakeScanDeviceStub(key, id, handler, brokers,
                                                                                  scanDevice)
                    );
                toSend.Write(stub.Id);
            }
        }

        /* @non_null */
        public static IScanDevice Decode(BinaryReader data,
                                         Ixvera.Proglibs.Ipc2.ConnectionHandler ch,
                                         IInterfaceBrokers brokers)
        {
            IScanDevice scanDevice = null;

            int id = data.ReadInt32();

            if (!ch.IsServer)
                scanDevice =
                    ch.GetOrCreateProxy(id,
                                        (stubId, handler) =>
                                            brokers.Scani.MakeScanDeviceProxy(stubId, handler, brokers)) as
                        IScanDevice;
            else
            {
                // On the server the id names one of this connection's stubs, and the real device
                // is unwrapped from it.
                var stub = ch.GetStub(id);
                scanDevice = brokers.Scani.GetScanDeviceInstance(stub);
            }

            return scanDevice;
        }
    }
}
