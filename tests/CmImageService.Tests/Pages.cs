/*
 * Test helper. It draws pictures into a pictures folder next to the test binaries, runs a
 * CommonProc or BookProc over them with "any key" as the licence, and turns each resulting page
 * into a managed Bitmap. It does this by saving the page as a PNG and loading it back. Run owns
 * the page handles and releases each one after reading it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using CmImageService.Model;
using CmImageService.Proc;

namespace CmImageService.Tests
{
    /// <summary>
    /// Draws the test pictures, runs a proc over them as a caller would, and reads each page back
    /// through SaveImage.
    /// </summary>
    internal static class Pages
    {
        internal static readonly string Engine = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libcmimage.so");

        /// <summary>
        /// Created once when the class is first used; NewPath names every file with a new GUID, so
        /// tests never overwrite each other's files.
        /// </summary>
        private static readonly string Folder = Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pictures")).FullName;

        internal static string NewPath(string extension) => Path.Combine(Folder, Guid.NewGuid() + extension);

        internal static string Draw(int width, int height, Color background, Action<Graphics> draw)
        {
            var path = NewPath(".png");
            // 24-bit RGB keeps exact colours once saved as PNG.
            using (var bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb))
            {
                using (var g = Graphics.FromImage(bitmap))
                {
                    g.Clear(background);
                    draw(g);
                }
                bitmap.Save(path, ImageFormat.Png);
            }
            return path;
        }

        internal static List<Bitmap> Run(AbstractImageProcess proc)
        {
            proc.Process(out var pages);
            var result = new List<Bitmap>();
            foreach (var page in pages)
            {
                // Read must come before ReleaseImage, since it needs a live handle.
                result.Add(Read(proc, page));
                proc.ReleaseImage(page);
            }
            return result;
        }

        internal static List<Bitmap> Common(ProcParameter param) => Run(new CommonProc(param, Engine, "any key"));

        internal static List<Bitmap> Book(ProcParameter param) => Run(new BookProc(param, Engine, "any key"));

        internal static Bitmap Read(AbstractImageProcess proc, IntPtr page)
        {
            var path = NewPath(".png");
            // A failed save is thrown as an exception so a test cannot go on reading a stale or
            // missing file.
            if (!proc.SaveImage(path, page, 300, 300))
            {
                throw new IOException("SaveImage failed");
            }
            using (var saved = new Bitmap(path))
            {
                // Copies into a new Bitmap so that disposing the loaded one releases the file.
                return new Bitmap(saved);
            }
        }
    }
}
