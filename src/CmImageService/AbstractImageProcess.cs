/*
 * Runs one image through a fixed chain of native image steps and hands back the finished pieces.
 * Process loads the source into ProcessingSrcIntPtr, optionally resizes and rotates it by swapping
 * that handle, and asks the subclass's Cut to split it into pieces. Each piece then gets an
 * effect, edge fill, punch-hole removal, mosaic and watermark. ProcParameter drives the optional
 * steps, and a null sub-parameter skips its step. Whenever a step hands back a new handle, the one
 * it replaced is released, and the caller owns the returned images.
 */
using System;
using System.Collections.Generic;
using CmImageService.Model;

namespace CmImageService
{
    public abstract class AbstractImageProcess
    {
        internal ImageProcService.ICmImageService CmImageService;

        private readonly ProcParameter _procParameter;

        /// <summary>
        /// The image currently being worked on. LoadImage sets it, ResizeImage and RotateImage
        /// replace it, and Process releases it after all pieces are done.
        /// </summary>
        internal IntPtr ProcessingSrcIntPtr;

        internal List<IntPtr> ProcessedSrcList;

        protected AbstractImageProcess(ProcParameter procParameter, string dllPath, string key)
        {
            CmImageService = new ImageProcService.CmImageService();
            // Init loads the native library from dllPath and initialises it with key, so it must
            // run before any other service call.
            var res = CmImageService.Init(dllPath, key);
            _procParameter = procParameter;
        }

        /// <summary>
        /// 处理图片
        /// </summary>
        /// <param name="processedImages">处理后返回的结果</param>
        public void Process(out List<IntPtr> processedImages)
        {
            LoadImage();

            ResizeImage();

            RotateImage();

            Cut(out var cutPics);

            var outPic = new List<IntPtr>();
            foreach (var cutPic in cutPics)
            {
                var effectPic = SetImageEffect(cutPic);
                // FixEdge, PunchHoleRemoval and SetMosaic change effectPic in place, so their
                // order only matters for the pixels, not for ownership.
                FixEdge(effectPic);
                PunchHoleRemoval(effectPic);
                SetMosaic(effectPic);
                var waterMarkPic = SetWaterMark(effectPic);
                // CutMode.None hands back the source itself, which is released once, below.
                if (cutPic != ProcessingSrcIntPtr)
                {
                    ReleaseImage(cutPic);
                }
                // SetWaterMark returns its input when no watermark is set. Releasing effectPic in
                // that case would free the image just added to the output.
                if (waterMarkPic != effectPic)
                {
                    ReleaseImage(effectPic);
                }

                outPic.Add(waterMarkPic);
            }

            // Released only after every piece is finished, because cut pieces can be the source
            // itself.
            ReleaseImage(ProcessingSrcIntPtr);

            processedImages = outPic;
        }

        internal virtual IntPtr SetImageEffect(IntPtr ptr)
        {
            return CmImageService.SetImageEffect(ptr, _procParameter.ImageEffect);
        }

        internal virtual void ResizeImage()
        {
            if (_procParameter.ResizeImageParameter != null)
            {
                // The clone holds the pixels so the working handle can be released and reassigned.
                // The clone is released once the resized image exists.
                var newPic = CmImageSDKHelper.mcvClone(ProcessingSrcIntPtr);
                CmImageService.ReleaseImage(ProcessingSrcIntPtr);
                ProcessingSrcIntPtr = CmImageService.ResizeImage(
                    newPic,
                    _procParameter.ResizeImageParameter.Width,
                    _procParameter.ResizeImageParameter.Height);
                CmImageService.ReleaseImage(newPic);
            }
        }

        internal virtual void RotateImage()
        {
            if (_procParameter.RotateImageParameter != null)
            {
                // Rotation yields a new handle, so the old working image is released before the
                // swap.
                var newPic = CmImageService.RotateImage(ProcessingSrcIntPtr, _procParameter.RotateImageParameter.Angle);
                ReleaseImage(ProcessingSrcIntPtr);
                ProcessingSrcIntPtr = newPic;
            }
        }

        internal virtual void LoadImage()
        {
            ProcessingSrcIntPtr = CmImageService.LoadImage(_procParameter.SrcPath);
        }

        public virtual void ReleaseImage(IntPtr ptr)
        {
            CmImageService.ReleaseImage(ptr);
        }

        /// <summary>
        /// Subclasses fill outImage with native images that the base class takes over and
        /// releases after processing.
        /// </summary>
        internal abstract void Cut(out List<IntPtr> outImage);

        public virtual bool SaveImage(string path, IntPtr img, int dpiX, int dpiY)
        {
            return CmImageService.SaveImage(img, path, dpiX, dpiY);
        }

        public virtual void FixEdge(IntPtr img)
        {
            if (_procParameter.AdvancedParameter != null && _procParameter.AdvancedParameter.IsFixEdge)
            {
                CmImageService.FixEdge(img);
            }
        }

        public virtual void PunchHoleRemoval(IntPtr img)
        {
            if (_procParameter.AdvancedParameter != null && _procParameter.AdvancedParameter.IsPunchHoleRemoval)
            {
                CmImageService.PunchHoldRemoval(img);
            }
        }

        /// <summary>
        /// When there is no watermark parameter this returns img itself. Process compares handles
        /// to avoid a double release.
        /// </summary>
        public virtual IntPtr SetWaterMark(IntPtr img)
        {
            if (_procParameter.WatermarkParameter != null)
            {
                return CmImageService.SetWatermark(img, _procParameter.WatermarkParameter.WaterMarkText,
                    _procParameter.WatermarkParameter.FontFamily,
                    _procParameter.WatermarkParameter.FontSize, _procParameter.WatermarkParameter.FontColor,
                    _procParameter.WatermarkParameter.Opacity,
                    _procParameter.WatermarkParameter.WaterMarkPosition);
            }

            return img;
        }

        public virtual void SetMosaic(IntPtr img)
        {
            if (_procParameter.MosaicParameter != null)
            {
                CmImageService.SetMosaic(img, _procParameter.MosaicParameter.MasaicPoints);
            }
        }
    }
}
