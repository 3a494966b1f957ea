using System;
using System.Collections.Generic;
using System.Drawing;
using CmImageService.Enum;

namespace ImageProcService
{
    /// <summary>
    /// Images are passed as native pointers; each pointer a method returns must be freed once with
    /// ReleaseImage.
    /// </summary>
    public interface ICmImageService
    {
        

        /// <summary> 图像切割处理</summary>
        /// <param name="src">输入图像数据指针，图像为平面图像</param>
        /// <param name="cutImage">输出图像信息的指针</param>
        /// <param name="isSingleCut">是否为单页切割</param>
        void ImageCutting(IntPtr src, out List<IntPtr>  cutImage, bool isSingleCut);

        IntPtr LoadImage(string srcPath);

        bool Init(string dllPath, string key);

        void CroppingMulti(IntPtr src, out List<IntPtr> desImage, int[] points);

        /// <summary>
        /// Takes height before width, the reverse of the order used in ResizeImageParameter.
        /// </summary>
        IntPtr ResizeImage(IntPtr img, int height, int width);

        IntPtr SetImageEffect(IntPtr img, CmImageService.Enum.ImageEffectEnum effect);

        IntPtr RotateImage(IntPtr img, float angle);

        bool SaveImage(IntPtr img, string dstPath, int dpiX, int dpiY);

        bool ReleaseImage(IntPtr img);

        /// <summary>
        /// 图像去孔洞处理
        /// </summary>
        bool PunchHoldRemoval(IntPtr img);

        /// <summary>
        /// 图像修复边缘
        /// </summary>
        bool FixEdge(IntPtr img);

        /// <summary>
        /// The optional arguments take effect only when left out; a default Color is Color.Empty.
        /// </summary>
        IntPtr SetWatermark(IntPtr img, string content,string font, int fontSize = 72,
            Color color = new Color(), CmImageService.Enum.WaterMarkOpacityEnum watermarkOpacityEnum = CmImageService.Enum.WaterMarkOpacityEnum.Translucent,
            CmImageService.Enum.WaterMarkPositionEnum waterMarkPosition = CmImageService.Enum.WaterMarkPositionEnum.LeftTop);

        /// <summary>
        /// 特定比例裁切图像
        /// </summary>
        List<IntPtr> CroppingHorizontalByPercent(IntPtr image, double percentleft,
             double percentright);
        
        /// <summary>
        /// isleft picks which page of the spread the curve correction is fitted for; the result is
        /// a new image.
        /// </summary>
        IntPtr BookAdjust(IntPtr img, bool isleft, bool isShortArm, bool isRemoveFinger);

        bool SetMosaic(IntPtr img, int[] points);

    }
}
