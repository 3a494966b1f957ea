/*
 * Target size in two ints; the builder keeps it only when both are positive.
 */
namespace CmImageService.Model
{
    public class ResizeImageParameter
    {
        public int Width { set; get; }

        public int Height { set; get; }
    }
}
