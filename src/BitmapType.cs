/*
 * Bitmap pixel formats; the explicit numbers are the values BitmapTypeMarshaller writes.
 */
namespace Ixvera.IFace.Scani
{
    public enum BitmapType
    {
        Halftone = 0,
        Grayscale = 1,
        Ycc = 2,
        Cmyk = 3,
        Rgb = 4,
        YccYChannel = 5,
        CmykKChannel = 6,
        CmykAutoColorSelect = 7,
    }
}
