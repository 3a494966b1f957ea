/*
 * Checks how BookProc splits a two-page spread. Each test draws a synthetic scan with Pages.Draw,
 * builds parameters through the Book helper and runs them with Pages.Book. The tests then check
 * how many pages come back, their sizes, and colours sampled with the Near tolerance. Together
 * they cover the split percents, flattening of curved page tops, the fallback when no page is
 * found, and finger removal.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using CmImageService.Enum;
using CmImageService.Model;
using Xunit;

namespace CmImageService.Tests
{
    public class BookProcTests
    {
        private static readonly Color Bed = Color.FromArgb(30, 30, 30);
        private static readonly Color Paper = Color.FromArgb(245, 245, 235);
        private static readonly Color Skin = Color.FromArgb(224, 172, 140);

        /// <summary>
        /// Leaves Build to the caller, so a test can add parameters before building.
        /// </summary>
        private static ImageProcParamBuilder Book(string src, CutMode mode, BookImageParameter book) =>
            new ImageProcParamBuilder().AddRequiredParam(src)
                .AddImageCutParam(new CutImageParameter { CutMode = mode }).AddBookImageParameter(book);

        // Two pages whose top edges rise towards the outer sides, on a dark bed.
        private static string CurvedSpread(bool finger) => Pages.Draw(800, 500, Bed, g =>
        {
            // The two Bezier curves make a top edge that sits at y 40 at the outer corners and
            // dips to y 100 at the spine (x 400). The line adds the bottom at y 460, and FillPath
            // closes the figure back to the start.
            using (var path = new GraphicsPath())
            {
                path.AddBezier(60, 40, 200, 40, 300, 100, 400, 100);
                path.AddBezier(400, 100, 500, 100, 600, 40, 740, 40);
                path.AddLine(740, 460, 60, 460);
                g.FillPath(new SolidBrush(Paper), path);
            }
            if (finger)
            {
                // The finger (x 70 to 100, y 250 to 310) lies inside the left page, close to its
                // outer edge.
                g.FillEllipse(new SolidBrush(Skin), 70, 250, 30, 60);
            }
        });

        /// <summary>
        /// Adds the absolute channel differences and accepts a total under 30. For example, Paper
        /// against (240,240,235) gives 5 + 5 + 0 = 10, which counts as near.
        /// </summary>
        private static bool Near(Color a, Color b) =>
            System.Math.Abs(a.R - b.R) + System.Math.Abs(a.G - b.G) + System.Math.Abs(a.B - b.B) < 30;

        [Fact]
        public void AutoMode_SplitsTheCutSpreadAtThePercents()
        {
            // Paper covers x 50 to 300 and light blue covers x 300 to 550, both from y 50 to 350,
            // so the spread cut out is 500 by 300.
            var src = Pages.Draw(600, 400, Bed, g =>
            {
                g.FillRectangle(new SolidBrush(Paper), 50, 50, 250, 300);
                g.FillRectangle(Brushes.LightBlue, 300, 50, 250, 300);
            });
            // The left page is 0.6 × 500 = 300 wide: 250 columns of paper plus 50 of blue, which
            // is why column 295 is blue. The right page is 0.5 × 500 = 250 wide, the last 250
            // columns, so the two pages overlap by 50 columns.
            var param = Book(src, CutMode.SingleCut, new BookImageParameter { LeftPercent = 0.6, RightPercent = 0.5 }).Build();

            var pages = Pages.Book(param);

            Assert.Equal(2, pages.Count);
            Assert.Equal(new Size(300, 300), pages[0].Size);
            Assert.Equal(new Size(250, 300), pages[1].Size);
            Assert.True(Near(Paper, pages[0].GetPixel(5, 150)) && Near(Color.LightBlue, pages[0].GetPixel(295, 150)));
            Assert.True(Near(Color.LightBlue, pages[1].GetPixel(5, 150)));
        }

        [Fact]
        public void CurveCut_FlattensEachPageToAStraightTopEdge()
        {
            var pages = Pages.Book(Book(CurvedSpread(false), CutMode.CurveCut, new BookImageParameter()).Build());

            Assert.Equal(2, pages.Count);
            foreach (var page in pages)
            {
                // 460 − 40 = 420, so the page keeps roughly the full height measured from the
                // outer corners once it is flattened.
                Assert.InRange(page.Height, 415, 425);
                for (int x = 0; x < page.Width; x++)
                {
                    // Rows 1 and Height − 2 are checked in every column, so no dark bed may be
                    // left above or below the page anywhere.
                    Assert.True(Near(Paper, page.GetPixel(x, 1)) && Near(Paper, page.GetPixel(x, page.Height - 2)), "column " + x);
                }
            }
        }

        // Auto modes split the whole picture; CurveCut falls back to its fixed page rectangle.
        [Theory]
        [InlineData(CutMode.SingleCut, 300)]
        [InlineData(CutMode.CurveCut, 250)]
        public void WithNoPageToFind_FallsBackToTwoPages(CutMode mode, int width)
        {
            // The flat grey picture has no edges for the cut to find; all pages keep the full 400
            // height.
            var src = Pages.Draw(600, 400, Color.Gray, g => { });

            var pages = Pages.Book(Book(src, mode, new BookImageParameter()).Build());

            Assert.Equal(2, pages.Count);
            Assert.All(pages, p => Assert.Equal(new Size(width, 400), p.Size));
        }

        [Fact]
        public void CurveCut_RemovalFinger_PaintsTheFingerInThePageColour()
        {
            var book = new BookImageParameter { IsRemovalFinger = true };

            var left = Pages.Book(Book(CurvedSpread(true), CutMode.CurveCut, book).Build())[0];

            // Walks every pixel through a flat index, turning i into (i % Width, i / Width), and
            // counts those close to the skin colour.
            var skin = Enumerable.Range(0, left.Width * left.Height)
                .Count(i => Near(Skin, left.GetPixel(i % left.Width, i / left.Width)));
            Assert.Equal(0, skin);
        }
    }
}
