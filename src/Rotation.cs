/*
 * Rotation steps, sent as these explicit integer values.
 */
namespace Ixvera.IFace.Scani
{
    public enum Rotation
    {
        RotSame = 0,
        Rot90 = 1,
        Rot180 = 2,
        Rot270 = 3,
    }
}
