/*
 * Two on/off switches for extra processing steps, both false by default.
 */
namespace CmImageService.Model
{
    public class AdvancedParameter
    {
        public bool IsPunchHoleRemoval { set; get; } 

        public bool IsFixEdge { set; get; } 
    }
}
