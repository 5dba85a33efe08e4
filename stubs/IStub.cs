// A small replacement of the maker's Ixvera.Proglibs.Ipc2 library: the receiving end of the
// calls on one local object, counted by the references that the other side holds.
namespace Ixvera.Proglibs.Ipc2
{
    public interface IStub
    {
        int Id { get; }

        object Key { get; }

        /// <summary>
        /// Runs one request, read past its stub id, and returns the reply.
        /// </summary>
        ByteStream Receive(ByteStream data, ConnectionHandler ch);

        void IncreaseReferenceCount();

        int DecreaseReferenceCount(int amount);
    }
}
