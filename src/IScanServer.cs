/*
 * Publishes and reaches the SCANI scan server over the Ipc2 connector, and turns scan server
 * references into ids that can be sent between processes. A server calls one of the RegisterServer
 * overloads, and each of them ends in RegisterServerUsingBrokers, which installs a factory that
 * wraps the given instance in a stub. A client calls a Connect overload, and each of them ends in
 * ConnectUsingBrokers, which sends a connect request and gets back a proxy. Both paths share the
 * single static connector and set its protocol checksum first. ScanServerMarshaller sends a
 * reference as a 4-byte id, and what that id means depends on which side of the connection is
 * encoding.
 */
using System.Collections.Generic;
using System.IO;

namespace Ixvera.IFace.Scani
{
    /// <summary>
    /// On the client side this is implemented by ScanServerProxy, which forwards each call over the
    /// connection.
    /// </summary>
    public interface IScanServer
    {
        IScanDevice RegisterClient(IScanDeviceClient client);
    }

    public class ScanServerConnector : Ixvera.Proglibs.Ipc2.Connector
    {
        private const string CLIENT_VERSION = "2.1.0";
        /// <summary>
        /// Every static member of the connector works through this one shared instance.
        /// </summary>
        private static ScanServerConnector sInstance = new ScanServerConnector();

        /// <summary>
        /// Registers for local connections only and uses a fresh set of default brokers.
        /// </summary>
        public static void RegisterServer( /* @non_null */ IScanServer instance)
        {
            RegisterServerUsingBrokers(instance, false, new InterfaceBrokers());
        }

        public static void RegisterServer( /* @non_null */ IScanServer instance, bool allowRemote)
        {
            RegisterServerUsingBrokers(instance, allowRemote, new InterfaceBrokers());
        }

        public static void RegisterServerUsingBrokers( /* @non_null */ IScanServer instance,
                                                      IInterfaceBrokers brokers)
        {
            RegisterServerUsingBrokers(instance, false, brokers);
        }

        public static void RegisterServerUsingBrokers( /* @non_null */ IScanServer instance,
                                                      bool allowRemote,
                                                      IInterfaceBrokers brokers)
        {
            // Set before registering; ConnectUsingBrokers sets the same value before it connects.
            sInstance.SetProtocolChksum("F64C7E0EE884114B8D5C1F8432A33F32");
            // The lambda is the stub factory: when the connector needs a stub for the registered
            // server, it builds one through the brokers, so a subclassed InterfaceBroker can
            // supply its own stub type.
            sInstance.RegisterServerImpl(
                "SCANI",
                allowRemote,
                typeof(IScanServer),
                instance,
                (key, id, ch) => brokers.Scani.MakeScanServerStub(key, id, ch, brokers, instance),
                new List<string> {"scani"});
        }

        public static void UnregisterServer()
        {
            sInstance.UnregisterServerImpl();
        }

        /* @non_null */
        public static IScanServer Connect()
        {
            return ConnectUsingBrokers(null, new InterfaceBrokers());
        }

        /* @non_null */
        public static IScanServer Connect(string host)
        {
            return ConnectUsingBrokers(host, new InterfaceBrokers());
        }

        /* @non_null */
        public static IScanServer ConnectUsingBrokers(IInterfaceBrokers brokers)
        {
            return ConnectUsingBrokers(null, brokers);
        }

        /* @non_null */
        public static IScanServer ConnectUsingBrokers(string host, IInterfaceBrokers brokers)
        {
            sInstance.SetProtocolChksum("F64C7E0EE884114B8D5C1F8432A33F32");
            // The overloads that take no host pass null here.
            var ch = sInstance.ConnectImpl("SCANI", host, new List<string> {"scani"});

            // The query is a bare 9-byte header of zeros for stub id, module id and function id,
            // with no arguments after it.
            Ixvera.Proglibs.Ipc2.ByteStream query = ch.Allocate(9);
            Ixvera.Proglibs.Ipc2.IntMarshaller.Encode(query.Writer, 0, ch);
            Ixvera.Proglibs.Ipc2.ByteMarshaller.Encode(query.Writer, 0, ch);
            Ixvera.Proglibs.Ipc2.IntMarshaller.Encode(query.Writer, 0, ch);

            // The reply holds the server reference and then the version string, in the order that
            // the SCANSERVER__CONNECT case in ScanServerStub writes them.
            Ixvera.Proglibs.Ipc2.ByteStream reply = ch.Send(query, true);
            var instance = ScanServerMarshaller.Decode(reply.Reader, ch, brokers);
            string version = Ixvera.Proglibs.Ipc2.StringMarshaller.Decode(reply.Reader, ch);
            // The reply buffer is freed only after both values have been read from it.
            ch.Free(reply);
            // A version mismatch is reported through Dus.Assert, after the proxy has already been
            // built.
            Ixvera.Proglibs.Dus.Dus.Assert(version == CLIENT_VERSION,
                                        "Server version differs from client version (" + version + " != " +
                                        CLIENT_VERSION + ")");

            return instance;
        }

        public static void Disconnect( /* @non_null */ IScanServer connectorProxy)
        {
            // The argument must be the ScanServerProxy that Connect returned; for any other object
            // the cast yields null and the call throws.
            sInstance.DisconnectImpl((connectorProxy as ScanServerProxy).GetConnectionHandler());
        }
    }

    /// <summary>
    /// Encode and Decode depend on the connection side: the server writes ids of its own stubs, and
    /// the client writes the stub id that its proxy stands for, so one id names the same object at
    /// both ends.
    /// </summary>
    public static class ScanServerMarshaller
    {
        public static int SizeOf(IScanServer value)
        {
            // Every reference travels as one 4-byte stub id, whatever the object is.
            return 4;
        }

        public static void Encode(
            BinaryWriter toSend,
            /* @non_null */ IScanServer scanServer,
            Ixvera.Proglibs.Ipc2.ConnectionHandler ch,
            IInterfaceBrokers brokers)
        {
            // On the client the object is expected to be a proxy, so its remote stub id is sent
            // unchanged.
            if (!ch.IsServer)
            {
                var proxy = scanServer as Ixvera.Proglibs.Ipc2.IProxy;
                toSend.Write(proxy.StubId);
            }
            else
            {
                // On the server the real object is wrapped in a stub through the brokers' factory,
                // and the stub's id is sent.
                var stub = ch.GetOrCreateStub(scanServer,
                                              typeof(IScanServer),
                                              (key, id, handler) =>
                                                  brokers.Scani.MakeScanServerStub(key, id, handler, brokers,
                                                                                  scanServer)
                    );
                toSend.Write(stub.Id);
            }
        }

        /* @non_null */
        public static IScanServer Decode(BinaryReader data,
                                         Ixvera.Proglibs.Ipc2.ConnectionHandler ch,
                                         IInterfaceBrokers brokers)
        {
            IScanServer scanServer = null;

            int id = data.ReadInt32();

            // The client maps the id to a proxy obtained through GetOrCreateProxy; the server
            // looks up its own stub and unwraps the original instance.
            if (!ch.IsServer)
                scanServer =
                    ch.GetOrCreateProxy(id,
                                        (stubId, handler) =>
                                            brokers.Scani.MakeScanServerProxy(stubId, handler, brokers)) as
                        IScanServer;
            else
            {
                var stub = ch.GetStub(id);
                scanServer = brokers.Scani.GetScanServerInstance(stub);
            }

            return scanServer;
        }
    }
}
