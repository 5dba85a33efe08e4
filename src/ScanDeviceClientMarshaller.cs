/*
 * Converts scan device client references to and from 4-byte stub ids. The sides are the reverse of
 * ScanServerMarshaller and ScanDeviceMarshaller, because the client object lives in the connecting
 * process and is passed to the server as a callback. As a result, the connecting side creates
 * stubs for real objects and the server side holds proxies.
 */
using System.IO;

namespace Ixvera.IFace.Scani
{
    public static class ScanDeviceClientMarshaller
    {
        public static int SizeOf(IScanDeviceClient value)
        {
            return 4;
        }

        public static void Encode(
            BinaryWriter toSend,
            /* @non_null */ IScanDeviceClient scanDeviceClient,
            Ixvera.Proglibs.Ipc2.ConnectionHandler ch,
            IInterfaceBrokers brokers)
        {
            // On the server the client object is a proxy for a stub in the connecting process, so
            // that stub's id is sent back.
            if (ch.IsServer)
            {
                var proxy = scanDeviceClient as Ixvera.Proglibs.Ipc2.IProxy;
                toSend.Write(proxy.StubId);
            }
            else
            {
                // In the connecting process the real client is wrapped in a stub through the
                // brokers, which is what lets the server call back into it.
                var stub = ch.GetOrCreateStub(scanDeviceClient,
                                              typeof(IScanDeviceClient),
                                              (key, id, handler) =>
                                                  brokers.Scani.MakeScanDeviceClientStub(key, id, handler,
                                                                                        brokers, scanDeviceClient)
                    );
                toSend.Write(stub.Id);
            }
        }

        /* @non_null */
        public static IScanDeviceClient Decode(BinaryReader data,
                                               Ixvera.Proglibs.Ipc2.ConnectionHandler ch,
                                               IInterfaceBrokers brokers)
        {
            IScanDeviceClient scanDeviceClient = null;

            int id = data.ReadInt32();

            // The server turns the id into a proxy through GetOrCreateProxy; the connecting side
            // looks up its own stub and returns the original object.
            if (ch.IsServer)
                scanDeviceClient =
                    ch.GetOrCreateProxy(id,
                                        (stubId, handler) =>
                                            brokers.Scani.MakeScanDeviceClientProxy(stubId, handler, brokers)) as
                        IScanDeviceClient;
            else
            {
                var stub = ch.GetStub(id);
                scanDeviceClient = brokers.Scani.GetScanDeviceClientInstance(stub);
            }

            return scanDeviceClient;
        }
    }
}
