/*
 * Checks the page effects that CommonProc applies, each on a drawn picture read back through
 * Pages. Every ImageEffectEnum value is run once against a page with colours and black shapes.
 * Further tests cover edge fixing, punch-hole removal, a mosaic limited to an area, and watermark
 * placement and opacity. Each test samples pixels or scans the whole page, comparing exact ARGB
 * values or ranges.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using CmImageService.Enum;
using CmImageService.Model;
using CmImageService.Proc;
using Xunit;

namespace CmImageService.Tests
{
    public class PageEffectTests
    {
        private static readonly Color Paper = Color.FromArgb(240, 230, 200);

        /// <summary>
        /// Red, blue and green shapes plus black strokes on cream give both the colour effects and
        /// the grey effects something to change.
        /// </summary>
        private static string ColouredPage() => Pages.Draw(300, 200, Paper, g =>
        {
            g.FillRectangle(Brushes.Red, 30, 30, 60, 50);
            g.FillRectangle(Brushes.Blue, 120, 30, 60, 50);
            g.FillEllipse(Brushes.Green, 210, 30, 60, 60);
            g.FillRectangle(Brushes.Black, 30, 120, 240, 6);
            g.FillRectangle(Brushes.Black, 30, 140, 120, 40);
        });

        /// <summary>
        /// Compares exact ARGB values over a's dimensions. A b smaller than a would throw in
        /// GetPixel.
        /// </summary>
        private static bool Same(Bitmap a, Bitmap b)
        {
            for (int y = 0; y < a.Height; y++)
                for (int x = 0; x < a.Width; x++)
                    if (a.GetPixel(x, y).ToArgb() != b.GetPixel(x, y).ToArgb()) return false;
            return true;
        }

        /// <summary>
        /// Yields one case per enum value, so any value added to the enum is tested too.
        /// </summary>
        public static IEnumerable<object[]> Effects() =>
            System.Enum.GetValues(typeof(ImageEffectEnum)).Cast<ImageEffectEnum>().Select(e => new object[] { e });

        [Theory]
        [MemberData(nameof(Effects))]
        public void SetImageEffect_GivesANewImage_ChangedUnlessAPlainCopy(ImageEffectEnum effect)
        {
            var src = ColouredPage();
            var proc = new CommonProc(new ImageProcParamBuilder().AddRequiredParam(src).AddImageEffectParam(effect).Build(), Pages.Engine, "any key");
            proc.Process(out var pages);
            var page = Assert.Single(pages);
            // The native image header has to be read before ReleaseImage, because the handle is no
            // longer valid after that.
            var image = (CmImageModel.MImage)Marshal.PtrToStructure(page, typeof(CmImageModel.MImage));
            var result = Pages.Read(proc, page);
            proc.ReleaseImage(page);

            // The effect must return a new image, not the source handle changed in place.
            Assert.NotEqual(proc.ProcessingSrcIntPtr, page);
            // FullColor, Mosaic and Auto are expected to match the source pixel for pixel; saving
            // to lossless PNG is what makes exact comparison possible.
            var plainCopy = effect == ImageEffectEnum.FullColor || effect == ImageEffectEnum.Mosaic || effect == ImageEffectEnum.Auto;
            Assert.Equal(plainCopy, Same(new Bitmap(src), result));
            if (effect == ImageEffectEnum.GrayColor)
            {
                // Grey output is expected to have a single channel.
                Assert.Equal(1, image.Channel);
            }
        }

        [Fact]
        public void FixEdge_PaintsTheBorderBandWhite()
        {
            var src = Pages.Draw(300, 200, Color.DarkRed, g => { });
            var param = new ImageProcParamBuilder().AddRequiredParam(src)
                .AddAdvancedParam(new AdvancedParameter { IsFixEdge = true }).Build();

            var page = Assert.Single(Pages.Common(param));

            // Points 0, 4 or 9 pixels from an edge must be white, while (10,10) stays dark red,
            // which puts the band's inner limit between 9 and 10 pixels.
            foreach (var p in new[] { new Point(0, 0), new Point(9, 100), new Point(150, 195), new Point(295, 50) })
            {
                Assert.Equal(Color.White.ToArgb(), page.GetPixel(p.X, p.Y).ToArgb());
            }
            Assert.Equal(Color.DarkRed.ToArgb(), page.GetPixel(10, 10).ToArgb());
        }

        [Fact]
        public void PunchHoleRemoval_WhitensARoundHoleNearTheEdge()
        {
            // A solid black disc centred at (27,197) and a hollow ring of the same size at y 285
            // to 309.
            var src = Pages.Draw(300, 400, Color.White, g =>
            {
                g.FillEllipse(Brushes.Black, 15, 185, 24, 24);
                g.DrawEllipse(new Pen(Color.Black, 3), 15, 285, 24, 24);
            });
            var param = new ImageProcParamBuilder().AddRequiredParam(src)
                .AddAdvancedParam(new AdvancedParameter { IsPunchHoleRemoval = true }).Build();

            var page = Assert.Single(Pages.Common(param));

            // The disc's centre turns white, while points on the ring at (15,297) and (27,285)
            // stay black, so the hollow ring is not removed.
            Assert.Equal(Color.White.ToArgb(), page.GetPixel(27, 197).ToArgb());
            Assert.Equal(Color.Black.ToArgb(), page.GetPixel(15, 297).ToArgb());
            Assert.Equal(Color.Black.ToArgb(), page.GetPixel(27, 285).ToArgb());
        }

        [Fact]
        public void Mosaic_PixelatesTheAreaOnly()
        {
            // One-pixel blue columns at every even x over red, so any two neighbouring pixels
            // differ unless they have been blended.
            var src = Pages.Draw(300, 200, Color.Red, g =>
            {
                for (int x = 0; x < 300; x += 2) g.FillRectangle(Brushes.Blue, x, 0, 1, 200);
            });
            var param = new ImageProcParamBuilder().AddRequiredParam(src)
                .AddMosaicParameter(new MosaicParameter { MasaicPoints = new[] { 100, 50, 200, 150 } }).Build();

            var page = Assert.Single(Pages.Common(param));

            // Neighbours inside the area match; stripes still differ at columns 98 and 99 and at
            // 200 and 201.
            Assert.Equal(page.GetPixel(100, 50), page.GetPixel(101, 50));
            Assert.Equal(page.GetPixel(150, 100), page.GetPixel(151, 101));
            Assert.NotEqual(page.GetPixel(98, 50), page.GetPixel(99, 50));
            Assert.NotEqual(page.GetPixel(200, 100), page.GetPixel(201, 100));
        }

        [Theory]
        [InlineData(WaterMarkPositionEnum.Oblique, WaterMarkOpacityEnum.Opaque)]
        [InlineData(WaterMarkPositionEnum.RightBottom, WaterMarkOpacityEnum.Translucent)]
        public void Watermark_DrawsTheTextWhereThePositionSays(WaterMarkPositionEnum position, WaterMarkOpacityEnum opacity)
        {
            var src = Pages.Draw(400, 400, Color.White, g => { });
            var param = new ImageProcParamBuilder().AddRequiredParam(src).AddWatermarkParam(new WatermarkParameter
            {
                WaterMarkText = "COPY",
                FontFamily = "Arial",
                FontSize = 40,
                FontColor = Color.Blue,
                Opacity = opacity,
                WaterMarkPosition = position
            }).Build();

            var page = Assert.Single(Pages.Common(param));

            // Ink means red below 230; deepest keeps the lowest red value seen, which is 0 for
            // solid blue.
            var ink = new List<Point>();
            int deepest = 255;
            for (int y = 0; y < page.Height; y++)
                for (int x = 0; x < page.Width; x++)
                {
                    var c = page.GetPixel(x, y);
                    deepest = Math.Min(deepest, c.R);
                    if (c.R < 230) ink.Add(new Point(x, y));
                }
            // Bounding box of all ink pixels, and its centre.
            var box = Rectangle.FromLTRB(ink.Min(p => p.X), ink.Min(p => p.Y), ink.Max(p => p.X), ink.Max(p => p.Y));
            var centre = new Point(box.Left + box.Width / 2, box.Top + box.Height / 2);

            // Opaque text should reach red 0; translucent text only 205, within ±2.
            var expected = opacity == WaterMarkOpacityEnum.Opaque ? 0 : 255 - 50;
            Assert.InRange(deepest, expected - 2, expected + 2);
            switch (position)
            {
                case WaterMarkPositionEnum.RightBottom:
                    // For RightBottom the whole text must lie right of x 200 and below y 300.
                    Assert.True(box.Left > 200 && box.Top > 300, box.ToString());
                    break;
                default:
                    Assert.InRange(centre.X, 180, 220);
                    Assert.InRange(centre.Y, 180, 220);
                    // A box over 80 tall for size-40 text shows the oblique text runs at a slant
                    // rather than flat.
                    Assert.True(box.Height > 80, box.ToString());
                    break;
            }
        }
    }
}
