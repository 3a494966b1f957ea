namespace CmImageService.Enum
{
    /// <summary>
    /// 裁切模式
    /// </summary>
    public enum CutMode
    {
        /// <summary>
        /// 无裁切
        /// </summary>
        None = 0,

        /// <summary>
        /// 单页裁切
        /// </summary>
        SingleCut = 1,

        /// <summary>
        /// 多页裁切
        /// </summary>
        MultipleCut = 2,

        /// <summary>
        /// 手动裁剪
        /// </summary>
        ManualCut = 3,

        /// <summary>
        /// 曲面矫正
        /// </summary>
        CurveCut = 4,

        /// <summary>
        /// 直背矫正
        /// </summary>
        StraightCut = 5,
    }
}
