/*
 * Four image file formats with explicit values 0 to 3.
 */
namespace CmImageService.Enum
{
    public enum ImageFormatEnum
    {
        JPG=0,

        BMP=1,

        PNG=2,

        TIF=3
    }
}
