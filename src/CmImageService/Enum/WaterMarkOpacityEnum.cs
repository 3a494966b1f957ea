/*
 * Two opacity choices; Opaque takes the implicit value 1.
 */
namespace CmImageService.Enum
{
    public enum WaterMarkOpacityEnum
    {
        Translucent=0,//半透明
        Opaque//不透明
    }
}
