/*
 * ICC color profiles, sent as these explicit integer values.
 */
namespace Ixvera.IFace.Scani
{
    public enum IccProfile
    {
        Srgb = 0,
        Adobergb = 1,
    }
}
