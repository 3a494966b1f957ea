/*
 * Implements ICmImageService by turning each operation into calls on CmImageSDKHelper.
 * CmImageHelper builds and marshals the corner arrays and rectangles those calls take. Init must
 * come first, since it loads the native library and initialises it with a key. Images travel as
 * native handles, and the caller releases returned ones with ReleaseImage. FixEdge,
 * PunchHoldRemoval and SetMosaic change the image they are given. Unmanaged rectangles and info
 * blocks allocated here are freed before each method returns.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using CmImageService;
using static CmImageService.CmImageModel;
using CmImageService.Enum;

namespace ImageProcService
{
    public class CmImageService : ICmImageService
    {
        /// <summary>
        /// points holds eight ints, four corners clockwise from top-left, so fewer than eight
        /// throws. Keystone correction yields one straightened image, and the list always holds
        /// exactly that one.
        /// </summary>
        void ICmImageService.CroppingMulti(IntPtr src, out List<IntPtr> cutImage, int[] points)
        {
            cutImage = new List<IntPtr>();
            var corners = CmImageHelper.ConvertInts2MPoints(points[0], points[1], points[2], points[3], points[4], points[5], points[6], points[7]);
            var corrected = CmImageSDKHelper.mcvKeystoneCorrection(src, corners);
            cutImage.Add(corrected);
        }

        void ICmImageService.ImageCutting(IntPtr src, out List<IntPtr> cutImage, bool isSingleCut)
        {
            cutImage = new List<IntPtr>();
            // Rectangles with no Points are skipped, so there can be fewer crops than detections;
            // on a blank page nothing is detected and there are none.
            var rects = CmImageHelper.DetectRectByIntPtr(src, isSingleCut);
            for (int i = 0; i < rects.Count; i++)
            {
                if (rects[i].Points == null)
                {
                    continue;
                }

                // Each rectangle is marshaled, used for one cut and freed at once, so only the cut
                // images outlive the loop.
                var rectPtr = CmImageHelper.ConvertMRectR2IntPtr(rects[i]);
                var cutPic = CmImageSDKHelper.mcvCutR2(src, rectPtr);
                Marshal.FreeHGlobal(rectPtr);
                cutImage.Add(cutPic);
            }
        }

        IntPtr ICmImageService.ResizeImage(IntPtr img, int width, int height)
        {
            try
            {
                // Any exception from the native call becomes IntPtr.Zero instead of propagating.
                return CmImageSDKHelper.mcvResize(img, width, height, 0f, 1);
            }
            catch (Exception)
            {
                return IntPtr.Zero;
            }
        }

        IntPtr ICmImageService.SetImageEffect(IntPtr src, ImageEffectEnum effect)
        {
            var result = IntPtr.Zero;
            // Only the image header is read, to get the width and height for fullRect. The effect
            // calls use that rectangle to cover the whole image.
            var image = (MImage)Marshal.PtrToStructure(src, typeof(MImage));
            var fullRect = new MRect()
            {
                m_nLeft = 0,
                m_nTop = 0,
                m_nRight = image.Width,
                m_nBotton = image.Height
            };
            // Clone-then-modify cases leave src untouched and return the clone. The others return
            // whatever image the producing call gives back. An unlisted effect falls through to a
            // plain clone.
            switch (effect)
            {
                case ImageEffectEnum.BillDocumentEnhance:
                    result = CmImageSDKHelper.mcvBillDocumentEnhance(src);
                    break;
                case ImageEffectEnum.ColorDocument:
                    result = CmImageSDKHelper.mcvClone(src);
                    CmImageSDKHelper.mcvDocumentEnhance(result);
                    break;
                case ImageEffectEnum.FullColor:
                    result = CmImageSDKHelper.mcvClone(src);
                    break;
                case ImageEffectEnum.RedMode:
                    result = CmImageSDKHelper.mcvClone(src);
                    CmImageSDKHelper.mcvEnhancement3In1(result, 10, true);
                    break;
                case ImageEffectEnum.ColorEnhance:
                    result = CmImageSDKHelper.mcvClone(src);
                    CmImageSDKHelper.mcvColorEnhance(result, -1);
                    break;
                case ImageEffectEnum.GrayColor:
                    result = CmImageSDKHelper.mcvGrayStyle(src);
                    break;
                case ImageEffectEnum.BlackAndWhite:
                    result = CmImageSDKHelper.mcvAdaptiveThreshold2(src);
                    break;
                case ImageEffectEnum.Painterly:
                    result = CmImageSDKHelper.mcvClone(src);
                    CmImageSDKHelper.mcvPSEffectEx(result, 3, fullRect);
                    break;
                case ImageEffectEnum.Nostalgia:
                    result = CmImageSDKHelper.mcvClone(src);
                    CmImageSDKHelper.mcvPSEffectEx(result, 4, fullRect);
                    break;
                case ImageEffectEnum.Sketch:
                    result = CmImageSDKHelper.mcvClone(src);
                    CmImageSDKHelper.mcvPSEffectEx(result, 5, fullRect);
                    break;
                case ImageEffectEnum.GlowingEdge:
                    result = CmImageSDKHelper.mcvClone(src);
                    CmImageSDKHelper.mcvPSEffectEx(result, 6, fullRect);
                    break;
                case ImageEffectEnum.ColdBlue:
                    result = CmImageSDKHelper.mcvClone(src);
                    CmImageSDKHelper.mcvPSEffectEx(result, 7, fullRect);
                    break;
                case ImageEffectEnum.Mosaic:
                    // The mosaic itself is not applied here. SetMosaic does that later, on a
                    // chosen region.
                    result = CmImageSDKHelper.mcvClone(src);
                    break;
                case ImageEffectEnum.Blurry:
                    result = CmImageSDKHelper.mcvClone(src);
                    CmImageSDKHelper.mcvPSEffectEx(result, 9, fullRect);
                    break;
                case ImageEffectEnum.Negative:
                    result = CmImageSDKHelper.mcvClone(src);
                    CmImageSDKHelper.mcvPSEffectEx(result, 10, fullRect);
                    break;
                case ImageEffectEnum.BlueMode:
                    result = CmImageSDKHelper.mcvClone(src);
                    CmImageSDKHelper.mcvEnhancement3In1(result, 20, true);
                    break;
                case ImageEffectEnum.BlackAndWhiteDocument:
                    // The gray image is produced from a temporary clone, which is released once
                    // result exists.
                    var clonePic = CmImageSDKHelper.mcvClone(src);
                    result = CmImageSDKHelper.mcvGrayStyle(clonePic);
                    CmImageSDKHelper.mcvBrightBalance(result, 0);
                    CmImageSDKHelper.mcvReleaseImage(clonePic);
                    break;
                case ImageEffectEnum.BlackAndWhiteDocument_BookModel:
                    result = CmImageSDKHelper.mcvBookStretch_Enhance(src);
                    break;
                case ImageEffectEnum.FilterRed:
                    result = CmImageSDKHelper.mcvClone(src);
                    CmImageSDKHelper.mcvColorDropout(result, 0, 10);
                    break;
                case ImageEffectEnum.FilterBlue:
                    result = CmImageSDKHelper.mcvClone(src);
                    CmImageSDKHelper.mcvColorDropout(result, 240, 10);
                    break;
                default:
                    result = CmImageSDKHelper.mcvClone(src);
                    break;
            }

            return result;
        }

        IntPtr ICmImageService.RotateImage(IntPtr imgPtr, float angle)
        {
            try
            {
                // Exceptions from the native call become IntPtr.Zero, just as in ResizeImage.
                return CmImageSDKHelper.mcvRotateImage(imgPtr, angle);
            }
            catch (Exception)
            {
                return IntPtr.Zero;
            }
        }

        bool ICmImageService.SaveImage(IntPtr src, string dstPath, int dpiX, int dpiY)
        {
            // The native call takes the path before the image, the reverse of this method's
            // parameters.
            return CmImageSDKHelper.mcvSaveImage(dstPath, src, dpiX, dpiY, 75, false);
        }

        bool ICmImageService.Init(string dllPath, string key)
        {
            CmImageSDKHelper.InitCmImageHelper(dllPath);
            // The library must be loaded from dllPath before the key can initialise it. The return
            // value reports that initialisation.
            return CmImageSDKHelper.McvInit(key);
        }

        IntPtr ICmImageService.LoadImage(string srcPath)
        {
            return CmImageSDKHelper.mcvLoadImage(srcPath);
        }

        /// <summary>
        /// Returns false only when the native call throws. A normal return is reported as true.
        /// </summary>
        bool ICmImageService.ReleaseImage(IntPtr img)
        {
            try
            {
                CmImageSDKHelper.mcvReleaseImage(img);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        bool ICmImageService.PunchHoldRemoval(IntPtr img)
        {
            return CmImageSDKHelper.mcvPunchHold(img, true, true, 255, 255, 255);
        }

        bool ICmImageService.FixEdge(IntPtr img)
        {
            return CmImageSDKHelper.mcvFillBorder(img, 10, -1, 1, 255, 255, 255);
        }

        IntPtr ICmImageService.SetWatermark(IntPtr img, string content, string font, int fontSize, Color color, WaterMarkOpacityEnum transparent, WaterMarkPositionEnum layout)
        {
            // Only the red, green and blue bytes of color are passed, not its alpha. The opacity
            // and position enums go through as their integer values.
            return CmImageSDKHelper.mcvWaterMark2(img, content, font, fontSize, color.R, color.G, color.B, (int)transparent, (int)layout);
        }

        List<IntPtr> ICmImageService.CroppingHorizontalByPercent(IntPtr image, double percentleft, double percentright)
        {
            var result = new List<IntPtr>();
            var mImage = (MImage)Marshal.PtrToStructure(image, typeof(MImage));
            int width = mImage.Width;
            int height = mImage.Height;

            // The cast truncates. With width 1000 and percentleft 0.55, splitX is 550 and the left
            // piece spans 0 to 550. With percentright 0.45 the right piece spans 450 to 1000, so
            // the two pieces overlap.
            int splitX = (int)(width * percentleft);
            var leftRectPtr = CmImageHelper.ConvertMRectR2IntPtr(new MRectR()
            {
                Points = CmImageHelper.ConvertInts2MPoints(0, 0, splitX, 0, splitX, height, 0, height),
                Angle = 0f
            });
            var leftPic = CmImageSDKHelper.mcvCutR2(image, leftRectPtr);
            Marshal.FreeHGlobal(leftRectPtr);
            result.Add(leftPic);

            splitX = (int)(width * percentright);
            var rightRectPtr = CmImageHelper.ConvertMRectR2IntPtr(new MRectR()
            {
                Points = CmImageHelper.ConvertInts2MPoints(splitX, 0, width, 0, width, height, splitX, height),
                Angle = 0f
            });
            var rightPic = CmImageSDKHelper.mcvCutR2(image, rightRectPtr);
            Marshal.FreeHGlobal(rightRectPtr);
            result.Add(rightPic);

            return result;
        }

        IntPtr ICmImageService.BookAdjust(IntPtr img, bool isLeft, bool isShortArm, bool isRemoveFinger)
        {
            var leftImg = IntPtr.Zero;
            var rightImg = IntPtr.Zero;

            // Three unmanaged MBookInfo blocks are used: left and right receive landmarks, and
            // empty fills the unused slots of the stretch call. All three are freed at the end.
            var leftInfo = new MBookInfo();
            int size = Marshal.SizeOf(leftInfo);
            var leftInfoPtr = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(leftInfo, leftInfoPtr, true);

            var rightInfo = new MBookInfo();
            size = Marshal.SizeOf(rightInfo);
            var rightInfoPtr = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(rightInfo, rightInfoPtr, true);

            if (isLeft)
            {
                leftImg = img;
            }
            else
            {
                rightImg = img;
            }

            var result = IntPtr.Zero;
            // Only the chosen side's slot holds the image, and the other stays IntPtr.Zero.
            // Landmarks for that page land in its info block.
            CmImageSDKHelper.mcvBookStretch_Getlandamarks(leftImg, rightImg, leftInfoPtr, rightInfoPtr, isShortArm);

            var emptyInfo = new MBookInfo();
            size = Marshal.SizeOf(emptyInfo);
            var emptyInfoPtr = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(emptyInfo, emptyInfoPtr, true);

            MBookInfo bookInfo;
            if (isLeft)
            {
                bookInfo = (MBookInfo)Marshal.PtrToStructure(leftInfoPtr, typeof(MBookInfo));
            }
            else
            {
                bookInfo = (MBookInfo)Marshal.PtrToStructure(rightInfoPtr, typeof(MBookInfo));
            }

            // The landmark stretch runs only when both top and bottom landmarks were found.
            // Otherwise the page is cut out by a fixed rectangle.
            if (bookInfo.TopCount != 0 && bookInfo.BottomCount != 0)
            {
                result = CmImageSDKHelper.mcvBookStretch_landamarksStretch(leftImg, rightImg, leftInfoPtr, emptyInfoPtr, rightInfoPtr, emptyInfoPtr, isRemoveFinger);
            }
            else
            {
                var image = (MImage)Marshal.PtrToStructure(img, typeof(MImage));
                var pageRect = new MRectR();
                int left = 0;
                int right = image.Width;
                int top = 0;
                int bottom = image.Height;
                if (isLeft)
                {
                    // A sixth of the width is dropped on one side. With width 1200, a left page
                    // keeps x 0 to 1000 and a right page keeps 200 to 1200.
                    right = image.Width - (int)(image.Width / 6d);
                }
                else
                {
                    left = (int)(image.Width / 6d);
                }

                pageRect.Points = CmImageHelper.ConvertInts2MPoints(left, top, right, top, right, bottom, left, bottom);
                var corrected = CmImageSDKHelper.mcvKeystoneCorrection(img, pageRect.Points);
                // corrected holds that page alone, so the fixed rectangle now spans all of it.
                pageRect.Points = CmImageHelper.ConvertInts2MPoints(0, top, right - left, top, right - left, bottom, 0, bottom);
                var detected = CmImageHelper.DetectRectByIntPtr(corrected, true);
                // With nothing detected, the fixed page rectangle is used.
                MRectR cutRect;
                // When detection finds a rectangle, the first one is used.
                if (detected.Count > 0)
                {
                    cutRect = detected[0];
                }
                else
                {
                    cutRect = pageRect;
                }

                var cutRectPtr = CmImageHelper.ConvertMRectR2IntPtr(cutRect);
                result = CmImageSDKHelper.mcvCutR2(corrected, cutRectPtr);
                Marshal.FreeHGlobal(cutRectPtr);

                // img (leftImg or rightImg) belongs to the caller, which releases it.
                CmImageSDKHelper.mcvReleaseImage(corrected);
            }

            // These frees run on both paths, after the native calls that read the blocks.
            Marshal.FreeHGlobal(leftInfoPtr);
            Marshal.FreeHGlobal(rightInfoPtr);
            Marshal.FreeHGlobal(emptyInfoPtr);
            return result;
        }

        bool ICmImageService.SetMosaic(IntPtr img, int[] points)
        {
            // points must hold left, top, right and bottom in that order. The rectangle is
            // marshaled to unmanaged memory and freed right after the call.
            int size = Marshal.SizeOf(typeof(MRect));
            var rectPtr = Marshal.AllocHGlobal(size);
            var rect = new MRect()
            {
                m_nLeft = points[0],
                m_nTop = points[1],
                m_nRight = points[2],
                m_nBotton = points[3]
            };
            Marshal.StructureToPtr(rect, rectPtr, true);
            var result = CmImageSDKHelper.mcvPSEffectEx2(img, 8, rectPtr, 1);
            Marshal.FreeHGlobal(rectPtr);
            return result;
        }
    }
}
