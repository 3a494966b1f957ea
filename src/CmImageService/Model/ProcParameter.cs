/*
 * Carries every setting for one image job and is filled by ImageProcParamBuilder.
 * CutImageParameter starts as a new instance with CutMode None, and ImageEffect starts as
 * FullColor. The other parameter objects stay null until set, and BookProc reads
 * BookImageParameter without a null check.
 */
using CmImageService.Enum;

namespace CmImageService.Model
{
    public class ProcParameter
    {
        public string SrcPath { set; get; }

       public CutImageParameter CutImageParameter { set; get; } = new CutImageParameter();

        public ResizeImageParameter ResizeImageParameter { set; get; }

        public ImageEffectEnum ImageEffect { set; get; }  = ImageEffectEnum.FullColor;

        public RotateImageParameter RotateImageParameter { set; get; }

        public AdvancedParameter AdvancedParameter { set; get; } 

        public WatermarkParameter WatermarkParameter { set; get; }

        public BookImageParameter BookImageParameter { set; get; }

        public MosaicParameter MosaicParameter { set; get; }

    }
}
