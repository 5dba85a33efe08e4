/*
 * Scan exposure modes, sent as these explicit integer values.
 */
namespace Ixvera.IFace.Scani
{
    public enum ExposureMode
    {
        Photo = 0,
        Text = 1,
        Auto = 2,
        LightDark = 3,
        HighDetail = 4,
    }
}
