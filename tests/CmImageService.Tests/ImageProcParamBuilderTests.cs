using CmImageService;
using CmImageService.Enum;
using CmImageService.Model;
using Xunit;

namespace CmImageService.Tests
{
    public class ImageProcParamBuilderTests
    {
        [Fact]
        public void Build_StartsWithNoCutAndFullColor_AndHandsOutTheSameInstance()
        {
            var builder = new ImageProcParamBuilder();
            var param = builder.AddRequiredParam("a.png").Build();

            Assert.Equal(CutMode.None, param.CutImageParameter.CutMode);
            Assert.Equal(ImageEffectEnum.FullColor, param.ImageEffect);
            builder.AddImageEffectParam(ImageEffectEnum.GrayColor);
            Assert.Same(param, builder.Build());
            Assert.Equal(ImageEffectEnum.GrayColor, param.ImageEffect);
        }

        [Fact]
        public void AddResizeImageParam_IgnoresNonPositiveSide_AndLaterCallReplaces()
        {
            var first = new ResizeImageParameter { Width = 800, Height = 600 };
            var second = new ResizeImageParameter { Width = 400, Height = 300 };
            var builder = new ImageProcParamBuilder().AddResizeImageParam(first);

            builder.AddResizeImageParam(new ResizeImageParameter { Width = 800, Height = 0 });
            builder.AddResizeImageParam(new ResizeImageParameter { Width = -1, Height = 600 });
            Assert.Same(first, builder.Build().ResizeImageParameter);

            builder.AddResizeImageParam(second);
            Assert.Same(second, builder.Build().ResizeImageParameter);
        }
    }
}
