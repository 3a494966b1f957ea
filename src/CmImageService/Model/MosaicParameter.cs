/*
 * Holds an int array of mosaic points; it is null until assigned.
 */
namespace CmImageService.Model
{
    public class MosaicParameter
    {
        public int[] MasaicPoints { get; set; }
    }
}
