/*
 * Holds one float rotation angle, 0 until set.
 */
namespace CmImageService.Model
{
    public class RotateImageParameter
    {
        /// <summary>
        /// 旋转角度 
        /// </summary>
        public float Angle { set; get; }
    }
}
