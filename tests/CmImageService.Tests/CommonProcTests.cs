/*
 * Covers CommonProc and the service beneath it. Most tests draw a white page on a dark bed and
 * build parameters through the Cut helper. They then check the pages that come back for each cut
 * mode, for resizing before the cut, for rotation and for no processing at all. They also check
 * errors thrown on bad input and the resolution written by SaveImage.
 */
using System;
using System.Drawing;
using System.IO;
using CmImageService.Enum;
using CmImageService.Model;
using CmImageService.Proc;
using Xunit;

namespace CmImageService.Tests
{
    public class CommonProcTests
    {
        private static string PageOnDarkBed() =>
            Pages.Draw(400, 300, Color.FromArgb(40, 40, 40), g => g.FillRectangle(Brushes.White, 50, 40, 200, 150));

        private static ImageProcParamBuilder Cut(string src, CutMode mode, int[] points = null) =>
            new ImageProcParamBuilder().AddRequiredParam(src)
                .AddImageCutParam(new CutImageParameter { CutMode = mode, ManualCutPoints = points });

        [Fact]
        public void Init_LoadsTheEngine_WhoseLicenceCheckRefusesTheKey()
        {
            // Calls the service directly: Init is expected to return false for any key, yet
            // LoadImage still returns a non-zero handle.
            ImageProcService.ICmImageService service = new ImageProcService.CmImageService();

            Assert.False(service.Init(Pages.Engine, "any key"));
            var image = service.LoadImage(PageOnDarkBed());
            Assert.NotEqual(IntPtr.Zero, image);
            service.ReleaseImage(image);
        }

        [Fact]
        public void SingleCut_GivesThePageOnly()
        {
            // The white rectangle is 200 by 150 at (50,40), so the page must be exactly that size,
            // with white (R 255) at its corner, meaning no bed is left.
            var page = Assert.Single(Pages.Common(Cut(PageOnDarkBed(), CutMode.SingleCut).Build()));

            Assert.Equal(new Size(200, 150), page.Size);
            Assert.Equal(255, page.GetPixel(0, 0).R);
        }

        [Fact]
        public void SingleCut_WithNothingToCut_GivesNoPage()
        {
            // A flat picture gives an empty list rather than the whole image.
            Assert.Empty(Pages.Common(Cut(Pages.Draw(400, 300, Color.Gray, g => { }), CutMode.SingleCut).Build()));
        }

        [Fact]
        public void MultipleCut_GivesEachCard()
        {
            var src = Pages.Draw(500, 400, Color.White, g =>
            {
                g.FillRectangle(Brushes.DarkBlue, 20, 20, 120, 80);
                g.FillRectangle(Brushes.DarkGreen, 250, 40, 150, 100);
                g.FillRectangle(Brushes.Black, 100, 250, 200, 90);
            });

            var pages = Pages.Common(Cut(src, CutMode.MultipleCut).Build());

            Assert.Equal(3, pages.Count);
            // Only the black 200 by 90 card is matched by its exact size; the other two are only
            // counted.
            Assert.Contains(pages, p => p.Size == new Size(200, 90));
        }

        [Fact]
        public void ManualCut_StraightensTheQuadrilateral()
        {
            // The corners run clockwise from top-left. The top side is √(200² + 40²) ≈ 204 long
            // and the left side is √(30² + 150²) ≈ 153, which sets the ranges checked below.
            var corners = new[] { new Point(100, 50), new Point(300, 90), new Point(270, 240), new Point(70, 200) };
            var src = Pages.Draw(400, 300, Color.Black, g => g.FillPolygon(Brushes.White, corners));
            // Flat x,y pairs in the same order as the corners.
            var points = new[] { 100, 50, 300, 90, 270, 240, 70, 200 };

            var page = Assert.Single(Pages.Common(Cut(src, CutMode.ManualCut, points).Build()));

            Assert.InRange(page.Width, 202, 206);
            Assert.InRange(page.Height, 151, 155);
            Assert.Equal(255, page.GetPixel(page.Width / 2, page.Height / 2).R);
            // Samples just inside two opposite corners to show the black outside the quadrilateral
            // was cut away.
            Assert.True(page.GetPixel(3, 3).R > 200 && page.GetPixel(page.Width - 4, page.Height - 4).R > 200);
        }

        [Theory]
        [InlineData(CutMode.ManualCut, typeof(IndexOutOfRangeException))]
        [InlineData(CutMode.CurveCut, typeof(ArgumentOutOfRangeException))]
        public void Process_Throws_ForShortManualPointsAndBookModes(CutMode mode, Type exception)
        {
            // Four values make only two points. ManualCut is expected to throw
            // IndexOutOfRangeException; CurveCut, a book mode run under CommonProc, is expected to
            // throw ArgumentOutOfRangeException.
            var param = Cut(PageOnDarkBed(), mode, new[] { 1, 2, 3, 4 }).Build();

            Assert.Throws(exception, () => Pages.Common(param));
        }

        [Fact]
        public void Resize_HappensBeforeTheCut()
        {
            // 400 by 300 shrinks to 200 by 150, which halves the page, so a 100 by 75 result shows
            // the cut ran on the resized image.
            var param = Cut(PageOnDarkBed(), CutMode.SingleCut)
                .AddResizeImageParam(new ResizeImageParameter { Width = 200, Height = 150 }).Build();

            var page = Assert.Single(Pages.Common(param));

            Assert.Equal(new Size(100, 75), page.Size);
        }

        [Fact]
        public void Rotate90_SwapsSides_TurningCounterClockwise()
        {
            // A red 40 by 40 square sits in the top-left corner.
            var src = Pages.Draw(400, 300, Color.White, g => g.FillRectangle(Brushes.Red, 0, 0, 40, 40));
            var param = new ImageProcParamBuilder().AddRequiredParam(src)
                .AddRotateImageParam(new RotateImageParameter { Angle = 90 }).Build();

            var page = Assert.Single(Pages.Common(param));

            Assert.Equal(new Size(300, 400), page.Size);
            // After the turn the image is 300 by 400, and the red square is at the bottom-left;
            // top-left moving to bottom-left is a counter-clockwise turn.
            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), page.GetPixel(10, 390).ToArgb());
        }

        [Fact]
        public void None_GivesTheWholePage()
        {
            // With no cut mode, the bed at (5,5) and the white page at (100,100) both come through
            // unchanged.
            var page = Assert.Single(Pages.Common(new ImageProcParamBuilder().AddRequiredParam(PageOnDarkBed()).Build()));

            Assert.Equal(new Size(400, 300), page.Size);
            Assert.Equal(Color.FromArgb(40, 40, 40).ToArgb(), page.GetPixel(5, 5).ToArgb());
            Assert.Equal(Color.White.ToArgb(), page.GetPixel(100, 100).ToArgb());
        }

        [Fact]
        public void SaveImage_WritesTheResolution()
        {
            var proc = new CommonProc(new ImageProcParamBuilder().AddRequiredParam(PageOnDarkBed()).Build(), Pages.Engine, "any key");
            proc.Process(out var pages);
            var path = Pages.NewPath(".jpg");

            // The page is released right after saving; the file on disk is then checked on its
            // own.
            Assert.True(proc.SaveImage(path, pages[0], 300, 200));
            proc.ReleaseImage(pages[0]);

            using (var saved = new Bitmap(path))
            {
                Assert.Equal(new Size(400, 300), saved.Size);
                // With precision 0, the stored resolution is rounded before it is compared.
                Assert.Equal(300, saved.HorizontalResolution, 0);
                Assert.Equal(200, saved.VerticalResolution, 0);
            }
        }
    }
}
