namespace CmImageService.Enum
{
    /// <summary>
    /// The numbers are passed to the native engine and must keep their values; new entries need new
    /// numbers.
    /// </summary>
    public enum ImageEffectEnum
    {
        /// <summary>
        /// 全彩色
        /// </summary>
        FullColor = 0,

        /// <summary>
        /// 红色模式
        /// </summary>
        RedMode = 1,

        /// <summary>
        /// 色彩增强
        /// </summary>
        ColorEnhance = 2,

        /// <summary>
        /// 灰色
        /// </summary>
        GrayColor = 3,

        /// <summary>
        /// 黑白
        /// </summary>
        BlackAndWhite = 4,

        /// <summary>
        /// 暗调油画
        /// </summary>
        Painterly = 5,

        /// <summary>
        /// 怀旧
        /// </summary>
        Nostalgia = 6,

        /// <summary>
        /// 素描
        /// </summary>
        Sketch = 7,

        /// <summary>
        /// 发光边缘
        /// </summary>
        GlowingEdge = 8,

        /// <summary>
        /// 冷色调
        /// </summary>
        ColdBlue = 9,

        /// <summary>
        /// 马赛克
        /// </summary>
        Mosaic = 10,

        /// <summary>
        /// 模糊
        /// </summary>
        Blurry = 11,

        /// <summary>
        /// 负片
        /// </summary>
        Negative = 12,

        /// <summary>
        /// 蓝色模式
        /// </summary>
        BlueMode = 13,

        /// <summary>
        /// 黑白文档(改字)
        /// </summary>
        BlackAndWhiteDocument = 14,

        /// <summary>
        /// 黑白文档(改字+改线+改面)
        /// </summary>
        BlackAndWhiteDocument_BookModel = 15,

        /// <summary>
        /// 红色过滤
        /// </summary>
        FilterRed = 16,

        /// <summary>
        /// 蓝色过滤
        /// </summary>
        FilterBlue = 17,

        /// <summary>
        /// 自动增强
        /// </summary>
        Auto = 18,

        /// <summary>
        /// 1.0.3 票据类增强处理
        /// </summary>
        BillDocumentEnhance = 19,

        /// <summary>
        /// 1.0.4 彩色文档处理优化
        /// </summary>
        ColorDocument =20,
    }
}
