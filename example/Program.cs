/*
 * Runs one input image through two pipelines and writes the results into the output folder. The
 * first pipeline uses CommonProc to cut a single page, enhance its colour and stamp an oblique
 * translucent watermark. The second uses BookProc to curve-cut the image and split it at the
 * middle into two pages. SavePages runs each pipeline, saves every resulting page as a numbered
 * JPEG at 300 by 300 resolution, and prints the paths that saved.
 */
using System;
using System.Drawing;
using System.IO;
using CmImageService;
using CmImageService.Enum;
using CmImageService.Model;
using CmImageService.Proc;

namespace Example
{
    /// <summary>
    /// Example.exe image outputFolder: cuts the page out of a flat scan, then splits the same image
    /// as a book spread, and saves every page it gets.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            // args[0] and args[1] are read without a length check, so fewer than two arguments
            // ends in IndexOutOfRangeException; the folder must exist before SaveImage writes into
            // it.
            Directory.CreateDirectory(args[1]);
            // The native engine is loaded from the executable's own folder, not from the working
            // directory.
            var engine = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libcmimage.so");

            var flat = new ImageProcParamBuilder().AddRequiredParam(args[0])
                .AddImageCutParam(new CutImageParameter { CutMode = CutMode.SingleCut })
                .AddImageEffectParam(ImageEffectEnum.ColorEnhance)
                .AddWatermarkParam(new WatermarkParameter
                {
                    WaterMarkText = "SAMPLE",
                    FontFamily = "Arial",
                    FontSize = 48,
                    FontColor = Color.Red,
                    Opacity = WaterMarkOpacityEnum.Translucent,
                    WaterMarkPosition = WaterMarkPositionEnum.Oblique
                })
                .Build();
            SavePages(new CommonProc(flat, engine, "your licence key"), args[1], "flat");

            var book = new ImageProcParamBuilder().AddRequiredParam(args[0])
                .AddImageCutParam(new CutImageParameter { CutMode = CutMode.CurveCut })
                .AddBookImageParameter(new BookImageParameter { LeftPercent = 0.5, RightPercent = 0.5 })
                .Build();
            SavePages(new BookProc(book, engine, "your licence key"), args[1], "book");
        }

        private static void SavePages(AbstractImageProcess proc, string folder, string name)
        {
            // Pages come back as native image handles, and this method owns them.
            proc.Process(out var pages);
            for (int i = 0; i < pages.Count; i++)
            {
                // Numbering starts at one, so the first page saves as flat-1.jpg or book-1.jpg.
                var path = Path.Combine(folder, name + "-" + (i + 1) + ".jpg");
                if (proc.SaveImage(path, pages[i], 300, 300))
                {
                    Console.WriteLine(path);
                }
                // Each page is released whether or not its save succeeded, so every handle is
                // freed exactly once.
                proc.ReleaseImage(pages[i]);
            }
        }
    }
}
