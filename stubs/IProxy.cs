// A small replacement of the maker's Ixvera.Proglibs.Ipc2 library: a local stand-in for an object
// of the other side, named by the id of its stub there.
namespace Ixvera.Proglibs.Ipc2
{
    public interface IProxy
    {
        int StubId { get; }

        void ReleaseReferences();

        void IncreaseReferenceCount();
    }
}
