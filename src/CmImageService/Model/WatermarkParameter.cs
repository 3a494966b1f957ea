using System.Drawing;
using CmImageService.Enum;

namespace CmImageService.Model
{
    /// <summary>
    /// Every field is used to draw text onto the image; any field left unset keeps its type
    /// default.
    /// </summary>
    public class WatermarkParameter
    {
        public string WaterMarkText { set; get; }

        /// <summary>
        /// 水印字体名称
        /// </summary>
        public string FontFamily { set; get; }


        /// <summary>
        /// 水印字体大小
        /// </summary>
        public int FontSize { set; get; }

        /// <summary>
        /// 水印字体颜色
        /// </summary>
        public Color FontColor { set; get; }

        /// <summary>
        /// 不透明度
        /// </summary>
        public CmImageService.Enum.WaterMarkOpacityEnum Opacity { set; get; }

        /// <summary>
        /// 水印位置
        /// </summary>
        public CmImageService.Enum.WaterMarkPositionEnum WaterMarkPosition { set; get; }
    }
}
