/*
 * Scan input sources, sent as these explicit integer values.
 */
namespace Ixvera.IFace.Scani
{
    public enum Source
    {
        Adf = 0,
        GlassPlaten = 1,
        ManualFeeder = 2,
    }
}
