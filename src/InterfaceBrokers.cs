/*
 * Builds the proxy and stub objects for the three SCANI interfaces and recovers the real object
 * behind a stub. The marshallers and connectors shown never construct these types themselves; they
 * call through IInterfaceBrokers.Scani. Every factory method is virtual, so a subclass can
 * substitute its own proxies or stubs. InterfaceBrokers is the default holder and supplies a plain
 * InterfaceBroker.
 */
namespace Ixvera.IFace.Scani
{
    public class InterfaceBroker
    {
        public virtual Ixvera.Proglibs.Ipc2.IProxy MakeScanServerProxy(int id,
            Ixvera.Proglibs.Ipc2.ConnectionHandler ch,
            IInterfaceBrokers brokers)
        {
            return new ScanServerProxy(id, ch, brokers);
        }

        public virtual Ixvera.Proglibs.Ipc2.IStub MakeScanServerStub(object key,
            int id,
            Ixvera.Proglibs.Ipc2.ConnectionHandler ch,
            IInterfaceBrokers brokers,
            IScanServer instance)
        {
            return new ScanServerStub(key, id, ch, brokers, instance);
        }

        /// <summary>
        /// Expects a stub made by MakeScanServerStub; for any other stub type the cast yields null
        /// and reading Instance throws.
        /// </summary>
        public virtual IScanServer GetScanServerInstance(Ixvera.Proglibs.Ipc2.IStub stub)
        {
            return (stub as ScanServerStub).Instance;
        }

        public virtual Ixvera.Proglibs.Ipc2.IProxy MakeScanDeviceProxy(int id,
            Ixvera.Proglibs.Ipc2.ConnectionHandler ch,
            IInterfaceBrokers brokers)
        {
            return new ScanDeviceProxy(id, ch, brokers);
        }

        public virtual Ixvera.Proglibs.Ipc2.IStub MakeScanDeviceStub(object key,
            int id,
            Ixvera.Proglibs.Ipc2.ConnectionHandler ch,
            IInterfaceBrokers brokers,
            IScanDevice instance)
        {
            return new ScanDeviceStub(key, id, ch, brokers, instance);
        }

        /// <summary>
        /// The same rule applies here: the stub must come from MakeScanDeviceStub.
        /// </summary>
        public virtual IScanDevice GetScanDeviceInstance(Ixvera.Proglibs.Ipc2.IStub stub)
        {
            return (stub as ScanDeviceStub).Instance;
        }

        public virtual Ixvera.Proglibs.Ipc2.IProxy MakeScanDeviceClientProxy(int id,
            Ixvera.Proglibs.Ipc2.ConnectionHandler ch,
            IInterfaceBrokers brokers)
        {
            return new ScanDeviceClientProxy(id, ch, brokers);
        }

        public virtual Ixvera.Proglibs.Ipc2.IStub MakeScanDeviceClientStub(object key,
            int id,
            Ixvera.Proglibs.Ipc2.ConnectionHandler ch,
            IInterfaceBrokers brokers,
            IScanDeviceClient instance)
        {
            return new ScanDeviceClientStub(key, id, ch, brokers, instance);
        }

        /// <summary>
        /// The stub must come from MakeScanDeviceClientStub, or the cast yields null.
        /// </summary>
        public virtual IScanDeviceClient GetScanDeviceClientInstance(Ixvera.Proglibs.Ipc2.IStub stub)
        {
            return (stub as ScanDeviceClientStub).Instance;
        }
    }

    public class InterfaceBrokers : IInterfaceBrokers
    {
        public InterfaceBrokers()
        {
            // Set only here, because the property has no setter.
            Scani = new InterfaceBroker();
        }

        public InterfaceBroker Scani { get; }
    }
}
