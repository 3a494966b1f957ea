/*
 * Cutting settings. The constructor sets CutMode to None. ManualCutPoints stays null until set,
 * and CommonProc passes it to CroppingMulti for ManualCut.
 */
using CmImageService.Enum;

namespace CmImageService.Model
{
    public class CutImageParameter
    {
        public CutImageParameter()
        {
            CutMode = CutMode.None;
        }

        /// <summary>
        /// 裁切模式
        /// </summary>
        public CutMode CutMode { set; get; }

        /// <summary>
        /// 手动裁剪模型所需坐标
        /// </summary>
        public int[] ManualCutPoints { set; get; }
    }
}
