/*
 * Destinations for scan output, sent as these integer values.
 */
namespace Ixvera.IFace.Scani
{
    public enum Destination
    {
        Copy = 0,
        Export = 1,
        Docbox = 2,
        ToneCorrection = 3,
    }
}
