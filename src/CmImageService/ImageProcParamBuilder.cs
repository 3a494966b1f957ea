/*
 * Fluent builder that fills one ProcParameter. Each Add method sets a single member and returns
 * the same builder, so calls can be chained in any order, and a later call for the same member
 * replaces the earlier value. Build hands back that same instance rather than a copy, so Add calls
 * made after Build still change the object already returned. Members that are never added keep the
 * ProcParameter defaults: a new CutImageParameter with CutMode None, ImageEffect FullColor, and
 * null for the rest.
 */
using CmImageService.Enum;
using CmImageService.Model;

namespace CmImageService
{
    public class ImageProcParamBuilder
    {
        /// <summary>
        /// Created once per builder and shared by every Add call and by Build.
        /// </summary>
        private ProcParameter _procParameter = new ProcParameter();

        /// <summary>
        /// 添加必需参数
        /// </summary>
        /// <param name="srcPath">图片路径</param>
        public ImageProcParamBuilder AddRequiredParam(string srcPath)
        {
            // The path is stored as given, with no check that it is non-empty or that the file
            // exists.
            _procParameter.SrcPath = srcPath;
            return this;
        }

        /// <summary>
        /// 添加裁切参数
        /// </summary>
        public ImageProcParamBuilder AddImageCutParam(CutImageParameter cutImageParameter)
        {
            _procParameter.CutImageParameter = cutImageParameter;
            return this;
        }

        /// <summary>
        /// 修改图像大小
        /// </summary>
        public ImageProcParamBuilder AddResizeImageParam(ResizeImageParameter resizeImageParameter)
        {
            // The parameter is stored only when both sizes are positive. For example, Width 800
            // with Height 0 leaves the previous value, null by default. A null argument throws
            // here.
            if (resizeImageParameter.Width > 0 && resizeImageParameter.Height > 0)
            {
                _procParameter.ResizeImageParameter = resizeImageParameter;
            }
            return this;
        }

        public ImageProcParamBuilder AddImageEffectParam(ImageEffectEnum effect)
        {
           _procParameter.ImageEffect = effect;
            return this;
        }

        public ImageProcParamBuilder AddRotateImageParam(RotateImageParameter rotateImageParameter)
        {
            _procParameter.RotateImageParameter = rotateImageParameter;
            return this;
        }

        public ImageProcParamBuilder AddAdvancedParam(AdvancedParameter advancedParameter)
        {
            _procParameter.AdvancedParameter = advancedParameter;
            return this;
        }

        public ImageProcParamBuilder AddWatermarkParam(WatermarkParameter watermarkParameter)
        {
            _procParameter.WatermarkParameter = watermarkParameter;
            return this;
        }

        public ImageProcParamBuilder AddBookImageParameter(BookImageParameter bookImageParameter)
        {
            _procParameter.BookImageParameter = bookImageParameter;
            return this;
        }

        public ImageProcParamBuilder AddMosaicParameter(MosaicParameter mosaicParameter)
        {
            _procParameter.MosaicParameter = mosaicParameter;
            return this;
        }

        public ProcParameter Build()
        {
            // Returns the live instance, not a snapshot.
            return _procParameter;
        }
    }
}
