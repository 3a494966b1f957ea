/*
 * Checks that AddResizeImageParam ignores a size with a zero or negative side, and that a later
 * valid call replaces the kept parameter object itself.
 */
using CmImageService;
using CmImageService.Model;
using Xunit;

namespace CmImageService.Tests
{
    public class ImageProcParamBuilderTests
    {
        [Fact]
        public void AddResizeImageParam_IgnoresNonPositiveSide_AndLaterCallReplaces()
        {
            var first = new ResizeImageParameter { Width = 800, Height = 600 };
            var second = new ResizeImageParameter { Width = 400, Height = 300 };
            var builder = new ImageProcParamBuilder().AddResizeImageParam(first);

            // Height 0 and then width −1 are each ignored, so Assert.Same still finds the first
            // object.
            builder.AddResizeImageParam(new ResizeImageParameter { Width = 800, Height = 0 });
            builder.AddResizeImageParam(new ResizeImageParameter { Width = -1, Height = 600 });
            Assert.Same(first, builder.Build().ResizeImageParameter);

            builder.AddResizeImageParam(second);
            Assert.Same(second, builder.Build().ResizeImageParameter);
        }
    }
}
