// A small replacement of the maker's Ixvera.Proglibs.Ipc2 library: one message buffer, written
// through Writer and read through Reader.
using System;
using System.IO;

namespace Ixvera.Proglibs.Ipc2
{
    public class ByteStream
    {
        private readonly byte[] mBytes;
        private readonly MemoryStream mStream;

        /// <summary>
        /// The buffer has a fixed size: writing past it throws.
        /// </summary>
        internal ByteStream(byte[] bytes)
        {
            mBytes = bytes;
            mStream = new MemoryStream(bytes);
            Writer = new BinaryWriter(mStream);
            Reader = new BinaryReader(mStream);
        }

        public BinaryWriter Writer { get; }

        public BinaryReader Reader { get; }

        internal byte[] Written()
        {
            return mBytes.AsSpan(0, (int)mStream.Position).ToArray();
        }
    }
}
