/*
 * Maps CutMode onto the cutting calls for ordinary images. SingleCut and MultipleCut both
 * auto-crop and differ only in the boolean flag. ManualCut crops at the points the caller
 * supplied. None passes the source through unchanged. CurveCut and StraightCut are not handled
 * here and throw, so those modes need BookProc.
 */
using System;
using System.Collections.Generic;
using CmImageService.Enum;
using CmImageService.Model;
using ImageProcService;

namespace CmImageService.Proc
{
    public class CommonProc : AbstractImageProcess
    {
        private readonly ProcParameter _procParameter;

        public CommonProc(ProcParameter procParameter, string dllPath, string key) : base(procParameter, dllPath, key)
        {
            _procParameter = procParameter;
        }

        internal override void Cut(out List<IntPtr> outImage)
        {
            outImage = new List<IntPtr>();
            switch (_procParameter.CutImageParameter.CutMode)
            {
                case CutMode.SingleCut:
                    // Same call as MultipleCut; only the last argument, true, differs.
                    CmImageService.ImageCutting(ProcessingSrcIntPtr, out outImage, true);
                    break;
                case CutMode.MultipleCut:
                    CmImageService.ImageCutting(ProcessingSrcIntPtr, out outImage, false);
                    break;
                case CutMode.ManualCut:
                    // ManualCutPoints is passed as given, and it is null unless the caller set it.
                    CmImageService.CroppingMulti(ProcessingSrcIntPtr, out outImage, _procParameter.CutImageParameter.ManualCutPoints);
                    break;
                case CutMode.None:
                    // The source pointer itself is returned, not a copy; Process releases it once,
                    // as the source.
                    outImage.Add(ProcessingSrcIntPtr);
                    break;
                default:
                    // Reached by CurveCut, StraightCut and any value outside the enum.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
