// A small replacement of the maker's Ixvera.Proglibs.Ipc2 library: one end of one connection.
// Each message on the socket is a 4-byte payload length, a reply flag, a 4-byte call id and the
// payload. Calls run both ways at once: the reading thread hands each request to a thread of its
// own and each reply to the call that waits for it.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Ixvera.Proglibs.Ipc2
{
    public class ConnectionHandler
    {
        private readonly TcpClient mClient;
        private readonly NetworkStream mStream;
        private readonly List<string> mModules;
        private readonly Dictionary<int, (IStub Stub, Type Type)> mStubs = new Dictionary<int, (IStub, Type)>();
        private readonly Dictionary<int, WeakReference<IProxy>> mProxies = new Dictionary<int, WeakReference<IProxy>>();
        private readonly Dictionary<int, TaskCompletionSource<ByteStream>> mPending =
            new Dictionary<int, TaskCompletionSource<ByteStream>>();
        private int mNextStubId;
        private int mLastCallId;

        internal ConnectionHandler(TcpClient client, bool isServer, List<string> modules)
        {
            mClient = client;
            mStream = client.GetStream();
            IsServer = isServer;
            mModules = modules;
            IsConnected = true;
        }

        public bool IsServer { get; }

        public bool IsConnected { get; private set; }

        public byte GetModuleId(string name)
        {
            return (byte)mModules.IndexOf(name);
        }

        public ByteStream Allocate(int length)
        {
            return new ByteStream(new byte[length]);
        }

        public void Free(ByteStream stream)
        {
            stream?.Reader.Dispose();
        }

        /// <summary>
        /// Sends what was written to the stream; with wait, returns the reply, or null once the
        /// link is down.
        /// </summary>
        public ByteStream Send(ByteStream stream, bool wait)
        {
            var reply = new TaskCompletionSource<ByteStream>();
            int callId;
            lock (mPending)
            {
                if (!IsConnected)
                {
                    return null;
                }
                callId = ++mLastCallId;
                if (wait)
                {
                    mPending.Add(callId, reply);
                }
            }
            Write(false, callId, stream.Written());
            return wait ? reply.Task.Result : null;
        }

        /// <summary>
        /// The live stub of this object and type with its count raised, else a new one.
        /// </summary>
        public IStub GetOrCreateStub(object key, Type type, Func<object, int, ConnectionHandler, IStub> factory)
        {
            lock (mStubs)
            {
                foreach (var entry in mStubs.Values)
                {
                    if (ReferenceEquals(entry.Stub.Key, key) && entry.Type == type)
                    {
                        entry.Stub.IncreaseReferenceCount();
                        return entry.Stub;
                    }
                }
                IStub stub = factory(key, mNextStubId, this);
                mStubs.Add(mNextStubId++, (stub, type));
                return stub;
            }
        }

        public IStub GetStub(int id)
        {
            lock (mStubs)
            {
                return mStubs.TryGetValue(id, out var entry) ? entry.Stub : null;
            }
        }

        /// <summary>
        /// Drops the stub when its count reaches 0.
        /// </summary>
        public void DecreaseStubReferenceCount(IStub stub, int amount, Type type)
        {
            lock (mStubs)
            {
                if (stub.DecreaseReferenceCount(amount) == 0)
                {
                    mStubs.Remove(stub.Id);
                }
            }
        }

        /// <summary>
        /// Proxies are held weakly, so that the finalizer of an unused one releases its stub.
        /// </summary>
        public IProxy GetOrCreateProxy(int stubId, Func<int, ConnectionHandler, IProxy> factory)
        {
            lock (mProxies)
            {
                if (mProxies.TryGetValue(stubId, out var weak) && weak.TryGetTarget(out IProxy proxy))
                {
                    proxy.IncreaseReferenceCount();
                }
                else
                {
                    proxy = factory(stubId, this);
                    mProxies[stubId] = new WeakReference<IProxy>(proxy);
                }
                return proxy;
            }
        }

        public void RemoveProxy(int stubId)
        {
            lock (mProxies)
            {
                mProxies.Remove(stubId);
            }
        }

        /// <summary>
        /// Reads messages until the link is down, then closes it.
        /// </summary>
        internal void Run()
        {
            try
            {
                var reader = new BinaryReader(mStream);
                while (true)
                {
                    int length = reader.ReadInt32();
                    bool isReply = reader.ReadBoolean();
                    int callId = reader.ReadInt32();
                    byte[] payload = reader.ReadBytes(length);
                    if (payload.Length < length)
                    {
                        break;
                    }
                    if (isReply)
                    {
                        TaskCompletionSource<ByteStream> reply;
                        lock (mPending)
                        {
                            mPending.Remove(callId, out reply);
                        }
                        reply?.SetResult(new ByteStream(payload));
                    }
                    else
                    {
                        new Thread(() => Dispatch(callId, payload)) {IsBackground = true}.Start();
                    }
                }
            }
            catch (Exception)
            {
                // The link is down.
            }
            Close();
        }

        /// <summary>
        /// Runs one request on its stub and sends back the reply; a failure closes the link, so
        /// the caller gets null instead of waiting for ever.
        /// </summary>
        private void Dispatch(int callId, byte[] payload)
        {
            try
            {
                var request = new ByteStream(payload);
                IStub stub = GetStub(request.Reader.ReadInt32());
                Write(true, callId, stub.Receive(request, this).Written());
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Ipc2: a call failed and closes its connection: " + e);
                Close();
            }
        }

        private void Write(bool isReply, int callId, byte[] payload)
        {
            var message = new byte[9 + payload.Length];
            BinaryPrimitives.WriteInt32LittleEndian(message, payload.Length);
            message[4] = (byte)(isReply ? 1 : 0);
            BinaryPrimitives.WriteInt32LittleEndian(message.AsSpan(5), callId);
            payload.CopyTo(message, 9);
            try
            {
                lock (mStream)
                {
                    mStream.Write(message);
                }
            }
            catch (Exception)
            {
                Close();
            }
        }

        /// <summary>
        /// Closes the link; every call still waiting gets null.
        /// </summary>
        internal void Close()
        {
            List<TaskCompletionSource<ByteStream>> waiting;
            lock (mPending)
            {
                if (!IsConnected)
                {
                    return;
                }
                IsConnected = false;
                waiting = mPending.Values.ToList();
                mPending.Clear();
            }
            mClient.Close();
            foreach (var reply in waiting)
            {
                reply.SetResult(null);
            }
        }
    }
}
