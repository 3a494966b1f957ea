namespace CmImageService.Enum
{
    /// <summary>
    /// Oblique is centred text rotated 45 degrees.
    /// </summary>
    public enum WaterMarkPositionEnum
    {
        LeftTop = 0,//左上
        Center = 1,  //居中
        Oblique = 2,//居中旋转45°
        RightBottom =3    //右下
    }
}
