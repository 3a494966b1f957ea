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
        /// <summary>
        /// isSingleCut asks for one detected rectangle; otherwise all detected rectangles are cut.
        /// </summary>
        void ImageCutting(IntPtr src, out List<IntPtr> cutImage, bool isSingleCut);

        /// <summary>
        /// points holds eight ints, x/y pairs for four corners; only one corrected image is
        /// produced.
        /// </summary>
        void CroppingMulti(IntPtr src, out List<IntPtr> desPath, int[] points);

        IntPtr ResizeImage(IntPtr img, int width, int height);

        IntPtr SetImageEffect(IntPtr src, ImageEffectEnum effect);

        IntPtr RotateImage(IntPtr imgPtr, float angle);

        bool SaveImage(IntPtr src, string dstPath, int dpiX, int dpiY);

        bool Init(string dllpath, string key);

        IntPtr LoadImage(string srcPath);

        bool ReleaseImage(IntPtr img);

        bool PunchHoldRemoval(IntPtr img);

        bool FixEdge(IntPtr img);

        IntPtr SetWatermark(IntPtr img,string content, string font, int fontSize, Color color, WaterMarkOpacityEnum transparent, WaterMarkPositionEnum layout);

        /// <summary>
        /// Both percents are fractions of the width; the left piece ends at percentleft and the
        /// right piece starts at percentright.
        /// </summary>
        List<IntPtr> CroppingHorizontalByPercent(IntPtr image, double percentleft, double percentright);

        /// <summary>
        /// isLeft says whether img is the left or the right page; the other page slot is passed as
        /// empty.
        /// </summary>
        IntPtr BookAdjust(IntPtr img, bool isLeft, bool isShortArm,bool isRemoveFinger);

        /// <summary>
        /// points holds left, top, right, bottom of the mosaic area.
        /// </summary>
        bool SetMosaic(IntPtr img, int[] points);
    }
}
