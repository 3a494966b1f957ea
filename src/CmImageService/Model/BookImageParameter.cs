/*
 * Page split ratios for book images, both 0.5 by default; the two flags default to false.
 */
namespace CmImageService.Model
{
    public class BookImageParameter
    {
        public double LeftPercent { get; set; } = 0.5;

        public double RightPercent { get; set; } = 0.5;

        public bool IsRemovalFinger { get; set; }

        public bool IsShortArm { set; get; }
    }
}
