/*
 * Splits a book scan into page images. In every mode except CurveCut, it auto-crops the source,
 * splits the first cropped region by LeftPercent and RightPercent, and runs keystone correction on
 * each piece over that piece's full bounds. CurveCut splits the source directly and runs
 * BookAdjust on each piece instead. Intermediate native images are released along the way, so
 * outImage ends up holding only the final images. BookImageParameter must be set, because it is
 * read directly.
 */
using CmImageService.Enum;
using CmImageService.Model;
using ImageProcService;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace CmImageService.Proc
{
    public class BookProc : AbstractImageProcess
    {
        private readonly ProcParameter _procParameter;

        public BookProc(ProcParameter procParameter,string dllPath,string key) : base(procParameter,dllPath,key)
        {
            _procParameter = procParameter;
        }

        internal override void Cut(out List<IntPtr> outImage)
        {
            outImage = new List<IntPtr>();
            // Modes that are not listed explicitly, for example a cast integer, reach the default
            // branch and throw ArgumentOutOfRangeException.
            switch (_procParameter.CutImageParameter.CutMode)
            {
                case CutMode.None:
                case CutMode.SingleCut:
                case CutMode.MultipleCut:
                case CutMode.ManualCut:
                case CutMode.StraightCut:

                    // Only the first auto-cropped region is split below; any further regions are
                    // released without being used. With no region found, the whole source is split.
                    CmImageService.ImageCutting(ProcessingSrcIntPtr, out outImage, true);//读取图片后自动单图裁切
                    var croppinglist =CmImageService.
                        CroppingHorizontalByPercent(outImage.Count > 0 ? outImage[0] : ProcessingSrcIntPtr, _procParameter.BookImageParameter.LeftPercent, _procParameter.BookImageParameter.RightPercent);
                    // Released only after the split, because the split reads outImage[0];
                    // releasing earlier would free the image being cropped.
                    foreach (var img in outImage)
                    {
                        CmImageService.ReleaseImage(img);
                    }
                    // Cleared so the list can be refilled with the correction results only.
                    outImage.Clear();
                    for(int i=0;i<croppinglist.Count;i++)
                    {
                        // Reads the native image header to get this piece's width and height.
                        var matrixinfo = (CmImageModel.MImage)Marshal.PtrToStructure(croppinglist[i], typeof(CmImageModel.MImage));
                        // Corners are given as top-left, top-right, bottom-left and bottom-right.
                        // For a 1200×1600 piece they are (0,0), (1200,0), (0,1600) and
                        // (1200,1600), so the correction spans the whole piece.
                        var points = new CmImageModel.MPoint[] { new CmImageModel.MPoint(0, 0), new CmImageModel.MPoint(matrixinfo.Width, 0), new CmImageModel.MPoint(0, matrixinfo.Height), new CmImageModel.MPoint(matrixinfo.Width, matrixinfo.Height) };
                        var keystone=CmImageSDKHelper.mcvKeystoneCorrection(croppinglist[i], points);
                        outImage.Add(keystone);                   
                    }
                    // The crop pieces are released after correction; outImage keeps only the
                    // pointers returned by the correction call.
                    for (int i = 0; i < croppinglist.Count; i++)
                    {
                        CmImageService.ReleaseImage(croppinglist[i]);
                    }
                    break;
                case CutMode.CurveCut:
                    //先根据页的左右比例截取图像
                    var croppedlist= CmImageService.
                        CroppingHorizontalByPercent(ProcessingSrcIntPtr, _procParameter.BookImageParameter.LeftPercent, _procParameter.BookImageParameter.RightPercent);
                    
                    for(int i = 0; i < croppedlist.Count; i++)
                    {
                        IntPtr img = IntPtr.Zero;
                        // The first piece is passed true and every later piece is passed false;
                        // IsShortArm and IsRemovalFinger are forwarded unchanged.
                        if (i == 0)
                        {
                            //曲面矫正后默认截取整页
                            img = CmImageService.BookAdjust(croppedlist[0], true, _procParameter.BookImageParameter.IsShortArm, _procParameter.BookImageParameter.IsRemovalFinger);
                        }
                        else
                        {
                            //曲面矫正后默认截取整页
                            img = CmImageService.BookAdjust(croppedlist[1], false, _procParameter.BookImageParameter.IsShortArm, _procParameter.BookImageParameter.IsRemovalFinger);
                        }
                        outImage.Add(img);
                    }
                    // Each split piece is released after BookAdjust, so only the adjusted images
                    // remain in outImage.
                    for (int i = 0; i < croppedlist.Count; i++)
                    {
                        CmImageService.ReleaseImage(croppedlist[i]);
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
