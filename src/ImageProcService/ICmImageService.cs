using System;
using System.Collections.Generic;
using System.Drawing;
using CmImageService.Enum;

namespace ImageProcService
{
    /// <summary>
    /// Every IntPtr image returned here is a native image owned by the caller, which releases it
    /// with ReleaseImage.
    /// </summary>
    public interface ICmImageService
    {
        /// <summary> 图像切割处理
        /// isSingleCut asks for one detected rectangle; otherwise all detected rectangles are cut.
        /// </summary>
        /// <param name="src">输入图像数据指针，图像为平面图像</param>
        /// <param name="cutImage">输出图像信息的指针</param>
        /// <param name="isSingleCut">是否为单页切割</param>
        void ImageCutting(IntPtr src, out List<IntPtr> cutImage, bool isSingleCut);

        /// <summary>
        /// points holds eight ints, x/y pairs for four corners; only one corrected image is
        /// produced.
        /// </summary>
        void CroppingMulti(IntPtr src, out List<IntPtr> cutImage, int[] points);

        IntPtr ResizeImage(IntPtr img, int width, int height);

        IntPtr SetImageEffect(IntPtr src, ImageEffectEnum effect);

        IntPtr RotateImage(IntPtr imgPtr, float angle);

        bool SaveImage(IntPtr src, string dstPath, int dpiX, int dpiY);

        bool Init(string dllpath, string key);

        IntPtr LoadImage(string srcPath);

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
        IntPtr SetWatermark(IntPtr img,string content, string font, int fontSize = 72,
            Color color = new Color(), WaterMarkOpacityEnum transparent = WaterMarkOpacityEnum.Translucent,
            WaterMarkPositionEnum layout = WaterMarkPositionEnum.LeftTop);

        /// <summary>
        /// 特定比例裁切图像
        /// Both percents are fractions of the width; the left piece ends at percentleft and the
        /// right piece starts at percentright.
        /// </summary>
        List<IntPtr> CroppingHorizontalByPercent(IntPtr image, double percentleft, double percentright);

        /// <summary>
        /// isLeft says whether img is the left or the right page, the one the curve correction is
        /// fitted for; the other page slot is passed as empty. The result is a new image.
        /// </summary>
        IntPtr BookAdjust(IntPtr img, bool isLeft, bool isShortArm,bool isRemoveFinger);

        /// <summary>
        /// points holds left, top, right, bottom of the mosaic area.
        /// </summary>
        bool SetMosaic(IntPtr img, int[] points);
    }
}
