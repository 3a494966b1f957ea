/*
 * Loads a native image-processing library at run time and exposes its exports as static C# methods
 * that pass unmanaged image handles as IntPtr. InitCmImageHelper stores the module handle in the
 * shared static cmImageDll. Each wrapper then passes an export name to GetDelegate, directly or
 * through another wrapper. GetDelegate looks that name up with GetProcAddress and turns the
 * address into a Cdecl delegate of the matching private delegate type, which the wrapper invokes
 * with its arguments. Nothing is cached, so every call repeats the lookup. The order of use is
 * InitCmImageHelper, then any wrappers, then FreeCmImageHelper. Only mcvWaterMark2 explicitly
 * allocates and frees unmanaged memory itself.
 */
using MToolkit.Log;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace CmImageService
{
    /// <summary>
    /// Has no instance state; every member is static and reads the one module handle, so a later
    /// InitCmImageHelper call replaces the handle that all later wrapper calls resolve against.
    /// </summary>
    class CmImageSDKHelper
    {
        /// <summary>
        /// Module handle from LoadLibrary, read by GetDelegate on every wrapper call; it is
        /// IntPtr.Zero before InitCmImageHelper, after FreeCmImageHelper, and when LoadLibrary
        /// fails.
        /// </summary>
        private static IntPtr cmImageDll;


        /// <summary>
        /// LoadLibrary 函数
        /// </summary>
        /// <param name="path">dll路径名</param>
        /// <returns>dll模块</returns>
        [DllImport("kernel32.dll")]
        internal static extern IntPtr LoadLibrary(string path);

        /// <summary>
        /// GetProcAddress 函数
        /// </summary>
        /// <param name="lib">dll模块</param>
        /// <param name="funcName">函数名</param>
        /// <returns>函数指针</returns>
        [DllImport("kernel32.dll")]
        internal static extern IntPtr GetProcAddress(IntPtr lib, string funcName);

        /// <summary>
        /// FreeLibrary 函数
        /// </summary>
        /// <param name="lib">dll模块</param>
        /// <returns>是否成功</returns>
        [DllImport("kernel32.dll")]
        internal static extern bool FreeLibrary(IntPtr lib);

        /// <summary>
        /// DLL加载
        /// </summary>
        public static void InitCmImageHelper (string dllPath)
        {
            // LoadLibrary returns IntPtr.Zero when the DLL or one of its dependencies cannot be
            // loaded; the value is stored as is for GetDelegate to use.
            cmImageDll = LoadLibrary(dllPath);
        }

        /// <summary>
        /// DLL释放
        /// </summary>
        public static void FreeCmImageHelper ()
        {
            // Once the module's reference count drops to zero its code is unmapped, so no delegate
            // obtained earlier may still be running or be invoked after this.
            FreeLibrary(cmImageDll);
            // Resetting the handle marks the helper as unloaded; InitCmImageHelper has to run
            // again before any wrapper is used.
            cmImageDll = IntPtr.Zero;
        }

        /// <summary>
        /// 获取Delegate
        /// </summary>
        /// <param name="FuncName">函数名</param>
        /// <param name="t">函数类</param>
        private static Delegate GetDelegate(string FuncName, Type t)
        {
            // GetProcAddress matches the export name exactly, including case, and returns
            // IntPtr.Zero for a name the loaded module does not export.
            IntPtr proc = GetProcAddress(cmImageDll, FuncName);
            // The delegate type's UnmanagedFunctionPointer attribute supplies the Cdecl convention
            // and string marshalling. A zero address makes this call throw ArgumentNullException,
            // so a missing export fails here before any native code runs. Callers cast the result
            // back to the same type they passed in t.
            return Marshal.GetDelegateForFunctionPointer(proc, t);
        }

        /// <summary>
        /// 缩放之后增双线性插值放大处理。
        /// </summary>
        /// <param name="image">必传，待处理图片。</param>
        /// <returns>false--处理失败， true--处理成功。</returns>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool Enhancement3In1(IntPtr image, int type = 10, bool prm = true);

        /// <summary>
        /// 缩放之后增双线性插值放大处理。
        /// </summary>
        /// <param name="image">必传，待处理图片。</param>
        /// <returns>false--处理失败， true--处理成功。</returns>
        public static bool mcvEnhancement3In1(IntPtr image, int type = 10, bool prm = true)
        {
            // The defaults on the private delegate are never consulted, because every argument is
            // passed explicitly; only the public defaults, 10 and true, apply.
            Enhancement3In1 _Enhancement3In1 = (Enhancement3In1)GetDelegate("mcvEnhancement3In1", typeof(Enhancement3In1));
            // A bool return is marshalled by default as a 4-byte Win32 BOOL, so any non-zero
            // native value becomes true.
            return _Enhancement3In1(image, type, prm);
        }

        /// <summary>
        /// CharSet.Ansi passes path as a null-terminated copy in the system ANSI code page.
        /// Characters that code page cannot represent do not reach the native side unchanged.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private delegate IntPtr loadImage(string path);

        /// <summary>
        /// 加载位图。
        /// </summary>
        /// <param name="path">Mat文件路径</param>
        public static IntPtr mcvLoadImage(string path)
        {
            // Binds the export named mcvLoadImage. The three-argument overload further down binds
            // mcvLoadImageToThumb, even though its C# name is the same.
            loadImage _loadImage = (loadImage)GetDelegate("mcvLoadImage", typeof(loadImage));
            return _loadImage(path);
        }

        /// <summary>
        /// The key is marshalled as ANSI too. The call's result is the only sign of acceptance, and
        /// this class keeps no record of it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private delegate bool mcvInit(string key);

        /// <summary>
        /// 授权、鉴权函数。
        /// </summary>
        /// <param name="key">32字节的字符串</param>
        /// <returns>true---成功 false--失败</returns>
        public static bool McvInit(string key)
        {
            mcvInit _McvInit = (mcvInit)GetDelegate("mcvInit", typeof(mcvInit));
            return _McvInit(key);
        }

        /// <summary>
        /// Both arguments are raw pointers; the image and the coordinate block that pointInfo
        /// refers to stay owned by the caller.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr Text_seg(IntPtr srcPtr, IntPtr pointInfo);
        /// <summary>
        /// 配文识别。
        /// </summary>
        /// <param name="srcPtr">待处理图片Pointer。</param>
        /// <param name="pointInfo">当前网格对应的4个坐标。</param>
        /// <returns>IntPtr的值为0，本格内学生配文置空；（1,1）-（1024,1024）范围内的值，本格内学生配文坐标；-1，本格内学生配文置见识别失败</returns>
        public static IntPtr mcvText_seg(IntPtr srcPtr, IntPtr pointInfo)
        {
            Text_seg _text_seg = (Text_seg)GetDelegate("mcvText_seg", typeof(Text_seg));
            // The returned IntPtr carries one of the status or coordinate values listed above, not
            // necessarily an address. Callers compare it as an integer, for example against
            // IntPtr.Zero or new IntPtr(-1), before any other use.
            return _text_seg(srcPtr, pointInfo);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr clone(IntPtr image);
        /// <summary>
        /// 备份图片
        /// </summary>
        /// <param name="src">传入图片</param>
        /// <returns>复制好的图片，请及时用mcvReleaseImage函数释放，否则内存泄漏。</returns>
        public static IntPtr mcvClone(IntPtr src)
        {
            clone _clone = (clone)GetDelegate("mcvClone", typeof(clone));
            return _clone(src);
        }

        /// <summary>
        /// These delegate defaults mirror the public ones but never take effect, since the wrapper
        /// forwards all six arguments.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool saveImage(string path, IntPtr image, int x = -1, int y = -1, int jpgQuanlity = 75, bool bBW = false);
        /// <summary>
        /// 保存图片，可选择压缩质量，缩放，黑白等操作。
        /// </summary>
        /// <param name="path">保存路径</param>
        /// <param name="image">图片</param>
        /// <param name="x">指定缩放到某范围，负数则标示按比例缩放，长度以此为准</param>
        /// <param name="y">指定缩放到某范围，负数则标示按比例缩放，长度以此为准</param>
        /// <param name="jpgQuanlity">jpg压缩参数</param>
        /// <param name="bBW">是否黑白化处理</param>
        public static bool mcvSaveImage(string path, IntPtr image, int x = -1, int y = -1, int jpgQuanlity = 75, bool bBW = false)
        {
            saveImage _saveImage = (saveImage)GetDelegate("mcvSaveImage", typeof(saveImage));
            // With only path and image given, x and y stay -1 and quality stays 75. Both sizes are
            // therefore negative, which the notes describe as proportional scaling, and bBW false
            // keeps colour.
            return _saveImage(path, image, x, y, jpgQuanlity, bBW);
        }

        /// <summary>
        /// 清理内存。
        /// </summary>
        /// <param name="obj">用它处理的图片对象，比如mcvBookStretch_Enhance_Back的返回结果。</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void ReleaseImage(IntPtr obj);
        public static void mcvReleaseImage(IntPtr obj)
        {
            // The public mcvReleaseImage resolves the export named mcvReleaseImage1, so the two
            // names differ on purpose of lookup and must stay in step with the DLL.
            ReleaseImage _ReleaseImage = (ReleaseImage)GetDelegate("mcvReleaseImage1", typeof(ReleaseImage));
            _ReleaseImage(obj);
        }

        /// <summary>
        /// All six arguments go through unchanged. The parameter names match those of
        /// mcvBookStretch_Getlandamarks and mcvPictureClassification, but nothing in this class
        /// connects them.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr BookStretch_landamarksStretch_double(IntPtr src, IntPtr mbookInfo_left, IntPtr mbookInfo_right, bool type, int centerLine, int angle);
        public static IntPtr mcvBookStretch_landamarksStretch_double(IntPtr src, IntPtr mbookInfo_left, IntPtr mbookInfo_right, bool type, int centerLine, int angle)
        {
            BookStretch_landamarksStretch_double _BookStretch_landamarksStretch_double = (BookStretch_landamarksStretch_double)GetDelegate("mcvBookStretch_landamarksStretch_double", typeof(BookStretch_landamarksStretch_double));
            return _BookStretch_landamarksStretch_double(src, mbookInfo_left, mbookInfo_right, type, centerLine, angle);
        }

        /// <summary>
        /// 图片分类。
        /// </summary>
        /// <param name="src">词条图片,图片太大(大于3M)会返回出错，可以对图片进行缩放处理</param>
        /// <param name="result">一二三四象限；</param>
        /// <param name="centerLine">中轴线。</param>
        /// <param name="angle">旋转角度。</param>
        /// <param name="boundary">图片边缘。</param>
        /// <returns>分类编号, -1代表分类失败。<br/>
        /// mCV_CLASSIFY_GENERAL = 0,     普通图片过或普通图片背<br/>
        ///mCV_CLASSIFY_UNIT = 1,        单词词条闯过或词条背<br/>
        ///mCV_CLASSIFY_BOOK_FRONT = 10, 书本正面过 <br/>
        ///mCV_CLASSIFY_BOOK_BACK = 11,  书本背面过 <br/>
        ///mCV_CLASSIFY_BOOK_FRONT_BACK = 12, 书本正背均可 <br/>
        ///mCV_CLASSIFY_BOOK_BLANK1 = 20,未开始词条闯过左半页 <br/>
        ///mCV_CLASSIFY_BOOK_BLANK2 = 21,未开始词条闯过 右半页 <br/>
        ///mCV_CLASSIFY_BOOK_WAIT = 22,书本等待状态<br/>
        ///mCV_CLASSIFY_UNKNOWN = 30
        /// </returns>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate byte PictureClassification(IntPtr src, ref int result, ref int centerLine, ref int angle, ref bool boundary);

        /// <summary>
        /// 图片分类。
        /// </summary>
        public static byte mcvPictureClassification(IntPtr src, ref int result, ref int centerLine, ref int angle, ref bool boundary)
        {
            // The four ref arguments are passed by address so the native function can write them
            // back. The ref bool uses the 4-byte BOOL layout.
            PictureClassification _PictureClassification = (PictureClassification)GetDelegate("mcvPictureClassification", typeof(PictureClassification));
            // The return type is an unsigned byte, so the documented -1 failure code arrives as
            // 255 (0xFF). Callers test for 255, not -1.
            return _PictureClassification(src, ref result, ref centerLine, ref angle, ref boundary);
        }

        /// <summary>
        /// 图片分类: 普通图片和单词词条分类
        /// </summary>
        /// <param name="src">左右页</param>
        /// <param name="result">词条左页是否完整 =1 完整=0不完整 =-1 程序出错</param>
        /// <returns>词条左右页是否正确 =1 正确=0不正确 =-1 程序出错</returns>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool PictureClassification_text(IntPtr src, ref int result);

        /// <summary>
        /// 图片分类: 普通图片和单词词条分类
        /// </summary>
        /// <param name="src">左右页</param>
        /// <param name="result">词条左页是否完整 =1 完整=0不完整 =-1 程序出错</param>
        /// <returns>词条左右页是否正确 =1 正确=0不正确 =-1 程序出错</returns>
        public static bool mcvPictureClassification_text(IntPtr src, ref int result)
        {
            PictureClassification_text _mcvPictureClassification_text = (PictureClassification_text)GetDelegate("mcvPictureClassification_text", typeof(PictureClassification_text));
            // result is passed by address and filled in by the native function.
            return _mcvPictureClassification_text(src, ref result);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr BillDocumentEnhance(IntPtr src);
        /// <summary>
        /// 单据类型等文本增强
        /// </summary>
        /// <param name="src">奇怪的图片，是跟别的变化不同的格式。</param>
        public static IntPtr mcvBillDocumentEnhance(IntPtr src)
        {
            // This export returns an image handle, while mcvDocumentEnhance below returns only a
            // success flag for the image it was given.
            BillDocumentEnhance _BillDocumentEnhance = (BillDocumentEnhance)GetDelegate("mcvBillDocumentEnhance", typeof(BillDocumentEnhance));
            return _BillDocumentEnhance(src);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool DocumentEnhance(IntPtr src);
        /// <summary>
        /// 单据类型等文本增强
        /// </summary>
        /// <param name="src">一般指Mat类型的图片。</param>
        /// <returns>true成功，false失败</returns>
        public static bool mcvDocumentEnhance(IntPtr src)
        {
            DocumentEnhance _DocumentEnhance = (DocumentEnhance)GetDelegate("mcvDocumentEnhance", typeof(DocumentEnhance));
            return _DocumentEnhance(src);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool BrightBalance(IntPtr image, int preprocessType = 0);

        /// <summary>
        /// 亮度均衡处理
        /// </summary>
        /// <param name="image">参考类cmImage_SDK_model下面的mcvImage类，不详细解释了。</param>
        /// <param name="preprocessType">预处理类型，可选数值为0或者1。<br/>
        /// 0表示文本图片预处理，<br/>
        /// 1表示彩色图片预处理。<br/>
        /// 图片类型：目前种类有文档图片，品质图片。 <br/>
        /// 若是文档图片就采用2，图片品质类型增强较好，字体边缘清晰；<br/>
        /// 若是品质图片的话采用1就行，图片增强之后颜色更加丰富，亮度更加均衡。<br/>
        /// 结果有True和False两种，True为通过达到处理效果，false为未通过达到处理效果<br/>
        /// </param>
        public static bool mcvBrightBalance(IntPtr image, int preprocessType = 0)
        {
            BrightBalance _BrightBalance = (BrightBalance)GetDelegate("mcvBrightBalance", typeof(BrightBalance));
            // When the caller omits preprocessType, the public default 0 is what reaches the
            // native side.
            return _BrightBalance(image, preprocessType);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void ColorDropout(IntPtr image, int indexOfHue, int scopeRadius);

        /// <summary>
        /// 图片颜色消除
        /// </summary>
        /// <param name="image">参考类cmImage_SDK_model下面的mcvImage类，不详细解释了。</param>
        /// <param name="indexOfHue">0--彩底 1--蓝底  2--绿底</param>
        /// <param name="scopeRadius">色度半径，推荐值 30</param>
        public static void mcvColorDropout(IntPtr image, int indexOfHue, int scopeRadius)
        {
            ColorDropout _colorDropout = (ColorDropout)GetDelegate("mcvColorDropout", typeof(ColorDropout));
            // The export returns void, so this wrapper gives the caller nothing to check.
            _colorDropout(image, indexOfHue, scopeRadius);
        }

        /// <summary>
        /// The MPoint array is marshalled as a pointer to its first element, so MPoint's field
        /// layout has to match the native point struct. No length is sent, which is why the count
        /// is fixed at four in the notes.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr KeystoneCorrection(IntPtr image, CmImageModel.MPoint[] points);

        /// <summary>
        /// 图片透视矫正。
        /// </summary>
        /// <param name="image">参考类cmImage_SDK_model下面的mcvImage类。不详细解释了。</param>
        /// <param name="points">4个点，顺序顺时针。左上(bl)，右上(br)，右下(ur)，左下(ul)</param>
        /// <returns>IntPtr 参考类cmImage_SDK_model下面的mcvImage类。不详细解释了。</returns>
        public static IntPtr mcvKeystoneCorrection(IntPtr image, CmImageModel.MPoint[] points)
        {
            KeystoneCorrection _KeystoneCorrection = (KeystoneCorrection)GetDelegate("mcvKeystoneCorrection", typeof(KeystoneCorrection));
            return _KeystoneCorrection(image, points);
        }

        /// <summary>
        /// angle goes by address so the detected rotation can be written back. points and rect are
        /// buffers supplied by the caller.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool DetectRect(IntPtr image, ref float angle, IntPtr points, IntPtr rect);

        /// <summary>
        /// 图片切割识别。
        /// </summary>
        /// <param name="image">参考类cmImage_SDK_model下面的mcvImage类。不详细解释了。</param>
        /// <param name="angle">切割矩形旋转角度。</param>
        /// <param name="points">矩形的4个顶点坐标集。</param>
        /// <param name="rect">切割外接矩形。</param>
        /// <returns>true成功,false失败。</returns>
        public static bool mcvDetectRect(IntPtr image, ref float angle, IntPtr points, IntPtr rect)
        {
            DetectRect _DetectRect = (DetectRect)GetDelegate("mcvDetectRect", typeof(DetectRect));
            return _DetectRect(image, ref angle, points, rect);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr DetectMulti(IntPtr image, IntPtr rect);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr DetectRectMulti(IntPtr image, IntPtr rect);

        /// <summary>
        /// 图片切割识别多个矩形，存结构体。
        /// </summary>
        /// <param name="image">参考类cmImage_SDK_model下面的mcvImage类。不详细解释了。</param>
        /// <param name="rect">切割外接矩形。</param>
        /// <returns>每一个矩形的结构体信息。</returns>
        public static IntPtr mcvDetectRectMulti(IntPtr image, IntPtr rect)
        {
            // Unlike mcvDetectRectMulti2, which returns JSON text, this returns a pointer to
            // rectangle structures, and their layout is interpreted by the caller.
            DetectRectMulti _DetectRectMulti = (DetectRectMulti)GetDelegate("mcvDetectRectMulti", typeof(DetectRectMulti));
            return _DetectRectMulti(image, rect);
        }

        /// <summary>
        /// With CharSet.Ansi, the StringBuilder is passed as an ANSI buffer sized by its Capacity
        /// and copied back into sb after the call. It has to be created with enough capacity for
        /// the whole JSON text.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private delegate int DetectRectMulti2(IntPtr image, StringBuilder sb, IntPtr rect);

        /// <summary>
        ///  图片切割识别多个矩形，存json。
        /// </summary>
        /// <param name="image">参考类cmImage_SDK_model下面的mcvImage类。不详细解释了。</param>
        /// <param name="sb">每一个矩形对应的json数据字符串</param>
        /// <param name="rect">切割外接矩形。</param>
        /// <returns>函数所处理矩形的数量，负数代表程序出错。</returns>
        public static int mcvDetectRectMulti2(IntPtr image, StringBuilder sb, IntPtr rect)
        {
            // A non-negative return is the rectangle count, and a negative return signals an
            // error, so callers check the sign before parsing sb.
            DetectRectMulti2 _DetectRectMulti2 = (DetectRectMulti2)GetDelegate("mcvDetectRectMulti2", typeof(DetectRectMulti2));
            return _DetectRectMulti2(image, sb, rect);
        }

        /// <summary>
        /// Same signature as DetectRect, but bound to the separate mcvDetectRect_1 export.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool DetectRect_1(IntPtr image, ref float angle, IntPtr points, IntPtr rect);

        /// <summary>
        /// 图片矩形识别。
        /// </summary>
        /// <param name="image">参考类cmImage_SDK_model下面的mcvImage类。不详细解释了。</param>
        /// <param name="angle">矩形框的旋转角度。</param>
        /// <param name="points">矩形的4个顶点坐标集。</param>
        /// <param name="rect">矩形框的坐标集。</param>
        public static bool mcvDetectRect_1(IntPtr image, ref float angle, IntPtr points, IntPtr rect)
        {
            DetectRect_1 _DetectRect_1 = (DetectRect_1)GetDelegate("mcvDetectRect_1", typeof(DetectRect_1));
            return _DetectRect_1(image, ref angle, points, rect);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool FillBorder(IntPtr image, int offsetNum = 10, int mappingScope = -1, int isColorFill = 1, int nR = 255, int nG = 255, int nB = 255);

        /// <param name="image">参考类cmImage_SDK_model下面的mcvImage类。不详细解释了。</param>
        /// <param name="offsetNum">源图方形遮罩像素大小</param>
        /// <param name="mappingScope">图片缩小的百分之多少来映射到网格区域边缘</param>
        /// <param name="isColorFill">长方形填充颜色值r,g,b</param>
        /// <param name="nR">长方形填充颜色值r</param>
        /// <param name="nG">长方形填充颜色值g</param>
        /// <param name="nB">长方形填充颜色值b</param>
        public static bool mcvFillBorder(IntPtr image, int offsetNum = 10, int mappingScope = -1, int isColorFill = 1, int nR = 255, int nG = 255, int nB = 255)
        {
            // Called with only an image, the arguments become (image, 10, -1, 1, 255, 255, 255).
            // An RGB of 255, 255, 255 is white.
            FillBorder _FillBorder = (FillBorder)GetDelegate("mcvFillBorder", typeof(FillBorder));
            return _FillBorder(image, offsetNum, mappingScope, isColorFill, nR, nG, nB);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr Resize(IntPtr image, int width, int height, float radio = 0, int type = 1);

        /// <summary>
        /// 图片缩放。
        /// </summary>
        /// <param name="image">参考类cmImage_SDK_model下面的mcvImage类。不详细解释了。</param>
        /// <param name="width">根据传入的宽度来进行缩放。</param>
        /// <param name="height">根据传入的高度来进行缩放。</param>
        /// <param name="radio">根据请传入的比例来进行缩放。</param>
        /// <param name="type">大于0表示存为3通道图片，小于等于0表示存为1通道图片。</param>
        public static IntPtr mcvResize(IntPtr image, int width, int height, float radio = 0, int type = 1)
        {
            // With the defaults radio = 0 and type = 1, the type note applies its "greater than 0"
            // case, giving a 3-channel result.
            Resize _Resize = (Resize)GetDelegate("mcvResize", typeof(Resize));
            return _Resize(image, width, height, radio, type);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr cutR2(IntPtr image, IntPtr rect);

        /// <summary>
        ///  根据矩形框抠图。
        /// </summary>
        /// <param name="image">参考类cmImage_SDK_model下面的mcvImage类。不详细解释了。</param>
        /// <param name="rect">矩形框的坐标集。</param>
        public static IntPtr mcvCutR2(IntPtr image, IntPtr rect)
        {
            // rect is a pointer to a rectangle block that the caller owns, and the cut-out comes
            // back as a handle.
            cutR2 _CutR2 = (cutR2)GetDelegate("mcvCutR2", typeof(cutR2));
            return _CutR2(image, rect);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr BookStretch_Enhance(IntPtr src_rgb);

        /// <summary>
        /// 还原图片弯曲图片。
        /// </summary>
        /// <param name="src_rgb">参考类cmImage_SDK_model下面的mcvImage类。不详细解释了。</param>
        /// <returns>还原图片弯曲图片之后的图片。</returns>
        public static IntPtr mcvBookStretch_Enhance(IntPtr src_rgb)
        {
            BookStretch_Enhance _BookStretch_Enhance = (BookStretch_Enhance)GetDelegate("mcvBookStretch_Enhance", typeof(BookStretch_Enhance));
            return _BookStretch_Enhance(src_rgb);
        }

        /// <summary>
        /// MRect is passed by value, so the struct is copied into the call and any native changes
        /// to it are not visible to the caller. Its layout has to match the native struct.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool PSEffectEx(IntPtr src, int nType, CmImageModel.MRect rectROI);

        /// <summary>
        /// 给图片设置边框,来提高识别率。
        /// </summary>
        /// <param name="src">参考类cmImage_SDK_model下面的mcvImage类。不详细解释了。</param>
        /// <param name="nType">根据网格大小而产生的参数。<br/>
        /// 目前图片显示网格边界范围为20,则： <br/>
        /// 32: 页边细黑线 <br/>
        /// 36: 页边细白线 <br/>
        /// 40: 页边粗白线 <br/>
        /// 44: 文字加细黑框 <br/>
        /// 48: 文字加粗白框 <br/>
        /// 52：指定矩形框区域加粗白框<br/>
        /// 默认区域标示为1/2的状态栏</param>
        /// <param name="rectROI">矩形框，指定加粗白框时用到。</param>
        /// <returns>true成功,false失败。</returns>
        public static bool mcvPSEffectEx(IntPtr src, int nType, CmImageModel.MRect rectROI)
        {
            PSEffectEx _PSEffectEx = (PSEffectEx)GetDelegate("mcvPSEffectEx", typeof(PSEffectEx));
            return _PSEffectEx(src, nType, rectROI);
        }

        /// <summary>
        /// arrRectROI points to arrLen contiguous rectangles in unmanaged memory. The count travels
        /// separately because a raw pointer carries no length.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool PSEffectEx2(IntPtr src, int nType, IntPtr arrRectROI, int arrLen);
        /// <summary>
        /// 图片加白边，加黑边(32, 36)，加粗白边（40,44），切蒙泊（55），切其余（56）
        /// </summary>
        /// <param name="nType">加白边32，加黑边36，粗框44，蒙泊55，切边56</param>
        public static bool mcvPSEffectEx2(IntPtr src, int nType, IntPtr arrRectROI, int arrLen)
        {
            PSEffectEx2 _PSEffectEx2 = (PSEffectEx2)GetDelegate("mcvPSEffectEx2", typeof(PSEffectEx2));
            return _PSEffectEx2(src, nType, arrRectROI, arrLen);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr AdaptiveThreshold2(IntPtr info);

        public static IntPtr mcvAdaptiveThreshold2(IntPtr info)
        {
            // Takes one opaque info pointer and returns a handle; neither is interpreted here.
            AdaptiveThreshold2 _AdaptiveThreshold2 = (AdaptiveThreshold2)GetDelegate("mcvAdaptiveThreshold2", typeof(AdaptiveThreshold2));
            return _AdaptiveThreshold2(info);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool ColorEnhance(IntPtr image, int type = -1);

        /// <summary>
        /// 图片增强处理，若图片为非白色背景，命令将图片处理成白底彩字的图片。
        /// </summary>
        /// <param name="image">参考类cmImage_SDK_model下面的mcvImage类。不详细解释了。</param>
        /// <param name="type">-1(写入Mat)或1(写入Bitmap)。</param>
        /// <returns>true成功,false失败。</returns>
        public static bool mcvColorEnhance(IntPtr image, int type = -1)
        {
            // With the default type of -1, the result is written in the Mat form described above.
            ColorEnhance _ColorEnhance = (ColorEnhance)GetDelegate("mcvColorEnhance", typeof(ColorEnhance));
            return _ColorEnhance(image, type);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr GetImageData(IntPtr src);

        /// <summary>
        /// 图片数据对象初始化。
        /// </summary>
        /// <param name="src">参考类cmImage_SDK_model下面的mcvImage类。不详细解释了。</param>
        public static IntPtr mcvGetImageData(IntPtr src)
        {
            // The returned pointer comes straight from the native side with no conversion.
            GetImageData _GetImageData = (GetImageData)GetDelegate("mcvGetImageData", typeof(GetImageData));
            return _GetImageData(src);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr GrayStyle(IntPtr ptr);

        /// <summary>
        /// 黑白化图片。
        /// </summary>
        /// <param name="ptr">参考类cmImage_SDK_model下面的mcvImage类。不详细解释了。</param>
        /// <returns>黑白化图片之后的图片。</returns>
        public static IntPtr mcvGrayStyle(IntPtr ptr)
        {
            GrayStyle _GrayStyle = (GrayStyle)GetDelegate("mcvGrayStyle", typeof(GrayStyle));
            return _GrayStyle(ptr);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr BookStretch_inpaint(IntPtr ptr, int type = 0);

        /// <summary>
        /// 修补图片。
        /// </summary>
        /// <param name="ptr">参考类cmImage_SDK_model下面的mcvImage类。不详细解释了。</param>
        /// <param name="type">修补的范围。</param>
        public static IntPtr mcvBookStretch_inpaint(IntPtr ptr, int type = 0)
        {
            // type defaults to 0 in both the delegate and the public method, and the public value
            // is what is forwarded.
            BookStretch_inpaint _BookStretch_inpaint = (BookStretch_inpaint)GetDelegate("mcvBookStretch_inpaint", typeof(BookStretch_inpaint));
            return _BookStretch_inpaint(ptr, type);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool Rect_Detect_Video_end();

        /// <summary>
        /// 释放切割识别资源。
        /// </summary>
        /// <returns>true成功,false失败</returns>
        public static bool mcvRect_Detect_Video_end()
        {
            // The export takes no arguments, so the wrapper passes nothing and only reports the
            // native success flag.
            Rect_Detect_Video_end _Rect_Detect_Video_end = (Rect_Detect_Video_end)GetDelegate("mcvRect_Detect_Video_end", typeof(Rect_Detect_Video_end));
            return _Rect_Detect_Video_end();
        }

        /// <summary>
        /// loadImage and LoadImage differ only in case, which C# treats as distinct type names.
        /// This one is bound to the mcvLoadImageToThumb export.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr LoadImage(string path, long width, long height);

        /// <summary>
        /// 缩放图片，计算耗时。
        /// without inputting a parameter of 'path', please input empty string.
        /// </summary>
        /// <param name="path">图片路径</param>
        /// <param name="width">指定宽度，or -1 if not care about width</param>
        /// <param name="height">指定高度，or -1 if not care about height</param>
        public static IntPtr mcvLoadImage(string path, long width, long height)
        {
            // Passing -1 for width or height leaves that side unconstrained, per the notes. An
            // empty string stands in when no path is given.
            LoadImage _LoadImage = (LoadImage)GetDelegate("mcvLoadImageToThumb", typeof(LoadImage));
            return _LoadImage(path, width, height);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr RotateImage(IntPtr image, float angle);

        /// <summary>
        /// 图片旋转。
        /// </summary>
        /// <param name="image">参考类cmImage_SDK_model下面的mcvImage类。不详细解释了。</param>
        /// <param name="angle">旋转角度。</param>
        public static IntPtr mcvRotateImage(IntPtr image, float angle)
        {
            // The angle is passed as a float, and a handle to the rotated image is returned.
            RotateImage _RotateImage = (RotateImage)GetDelegate("mcvRotateImage", typeof(RotateImage));
            return _RotateImage(image, angle);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr MergerImage(IntPtr Img1, IntPtr Img2, bool bVertical = true, bool bFrame = false);

        /// <summary>
        /// 拼图。
        /// </summary>
        /// <param name="Img1">参考类cmImage_SDK_model下面的mcvImage类。不详细解释了。</param>
        /// <param name="Img2">参考类cmImage_SDK_model下面的mcvImage类。不详细解释了。</param>
        /// <param name="bVertical">true为水平拼接，false为垂直拼接。</param>
        /// <param name="bFrame">拼图视图模式。</param>
        /// <returns>拼图之后的图片。</returns>
        public static IntPtr mcvMergerImage(IntPtr Img1, IntPtr Img2, bool bVertical = true, bool bFrame = false)
        {
            // bVertical defaults to true. The notes read true as horizontal joining, so callers
            // follow those notes rather than the parameter name.
            MergerImage _MergerImage = (MergerImage)GetDelegate("mcvMergerImage", typeof(MergerImage));
            return _MergerImage(Img1, Img2, bVertical, bFrame);
        }

        /// <summary>
        /// content and font are raw pointers to ANSI strings, which lets mcvWaterMark2 control when
        /// their buffers are freed. transparent is a float here.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr WaterMark2Private(IntPtr src, IntPtr content, IntPtr font, int fontSize = 72, int colorR = 255, int colorG = 0, int colorB = 0, float transparent = 255, int layout = 0);
        /// <summary>
        /// 创建水印图片
        /// </summary>
        public static IntPtr mcvWaterMark2Private(IntPtr src, IntPtr content, IntPtr font, int fontSize = 72, int colorR = 255, int colorG = 0, int colorB = 0, float transparent = 255, int layout = 0)
        {
            // Resolves the export named mcvWaterMark2. The public mcvWaterMark2 reaches the native
            // code only through this method.
            WaterMark2Private _WaterMark2Private = (WaterMark2Private)GetDelegate("mcvWaterMark2", typeof(WaterMark2Private));
            return _WaterMark2Private(src, content, font, fontSize, colorR, colorG, colorB, transparent, layout);
        }

        /// <summary>
        /// 创建水印图片
        /// </summary>
        public static IntPtr mcvWaterMark2(IntPtr src, string content = "Water Mark", string font = "Arial", int fontSize = 72, int colorR = 255, int colorG = 0, int colorB = 0, int transparent = 0, int layout = 0)
        {
            // Both strings are copied into unmanaged ANSI buffers that must outlive the native
            // call; they are freed once it returns.
            IntPtr _content = Marshal.StringToHGlobalAnsi(content);
            IntPtr _font = Marshal.StringToHGlobalAnsi(font);

            // transparent works as a switch: 0, which is also the default, becomes 50, and any
            // other value, such as 1 or 200, becomes 255. The caller's number itself never reaches
            // the native side.
            int iTransparent = 255;
            if (transparent == 0)
            {
                iTransparent = 50;
            }

            LogHelper.LogInfo("CmImage mcvWaterMark2Private");
            // iTransparent converts implicitly from int to the float parameter, so the native side
            // receives 50.0 or 255.0.
            IntPtr result = mcvWaterMark2Private(src, _content, _font, fontSize, colorR, colorG, colorB, iTransparent, layout);
            Marshal.FreeHGlobal(_content);
            Marshal.FreeHGlobal(_font);
            return result;
        }

        /// <summary>
        /// MRectR and MColor are copied by value into the call, so their layouts have to match the
        /// native structs.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool DrawRectR(IntPtr src, CmImageModel.MRectR rectR, CmImageModel.MColor color, int thickness = 10);
        /// <summary>
        /// 图片上画旋转矩形
        /// </summary>
        public static bool mcvDrawRectR(IntPtr src, CmImageModel.MRectR rectR, CmImageModel.MColor color, int thickness = 10)
        {
            DrawRectR _DrawRectR = (DrawRectR)GetDelegate("mcvDrawRectR", typeof(DrawRectR));
            return _DrawRectR(src, rectR, color, thickness);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void bookStretch_Getlandamarks(IntPtr src_left, IntPtr src_right, IntPtr mbookInfo_left, IntPtr mbookInfo_right, bool isShortArm);

        /// <summary>
        /// 取得书的轮廓坐标。
        /// </summary>
        /// <param name="src_left">左页矩阵</param>
        /// <param name="src_right">右页矩阵</param>
        /// <param name="mbookInfo_left">参考cmImage_SDK_model下面的mcvBookInfo类。不详细解释了。</param>
        /// <param name="mbookInfo_right">参考cmImage_SDK_model下面的mcvBookInfo类。不详细解释了。</param>
        /// <param name="isShortArm">书本是否为正确配图，若配图为左手则设为false否则设为true</param>
        public static void mcvBookStretch_Getlandamarks(IntPtr src_left, IntPtr src_right, IntPtr mbookInfo_left, IntPtr mbookInfo_right, bool isShortArm)
        {
            // The export returns nothing. Its results are written into the structures that
            // mbookInfo_left and mbookInfo_right point to, which the caller allocates and reads
            // afterwards.
            bookStretch_Getlandamarks _bookStretch_Getlandamarks = (bookStretch_Getlandamarks)GetDelegate("mcvBookStretch_Getlandamarks", typeof(bookStretch_Getlandamarks));
            _bookStretch_Getlandamarks(src_left, src_right, mbookInfo_left, mbookInfo_right, isShortArm);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr bookStretch_landamarksStretch(IntPtr src_left, IntPtr src_right, IntPtr mbookInfo_left_old, IntPtr mbookInfo_left, IntPtr mbookInfo_right_old, IntPtr mbookInfo_right, bool type);
        /// <summary>
        /// 取得4个拉伸后的边界点坐标。
        /// </summary>
        /// <param name="src_left">左页矩阵</param>
        /// <param name="src_right">右页矩阵</param>
        /// <param name="mbookInfo_left_old">上一段视频的左页的对书本的识别结果(参考cmImage_SDK_model下面的mcvBookInfo类)。不详细解释了。</param>
        /// <param name="mbookInfo_left">左页边界信息(参考cmImage_SDK_model下面的mcvBookInfo类)。不详细解释了。</param>
        /// <param name="mbookInfo_right_old">上一段视频的右页边界信息(参考cmImage_SDK_model下面的mcvBookInfo类)。不详细解释了。</param>
        /// <param name="mbookInfo_right">右页边界信息(参考cmImage_SDK_model下面的mcvBookInfo类)。不详细解释了。</param>
        /// <param name="type">特定的参数。</param>
        /// <returns>图集。</returns>
        public static IntPtr mcvBookStretch_landamarksStretch(IntPtr src_left, IntPtr src_right, IntPtr mbookInfo_left_old, IntPtr mbookInfo_left, IntPtr mbookInfo_right_old, IntPtr mbookInfo_right, bool type)
        {
            // The _old pointers carry the previous segment's results, per the notes, so callers
            // keep those earlier structures alive until this call returns.
            bookStretch_landamarksStretch _bookStretch_landamarksStretch = (bookStretch_landamarksStretch)GetDelegate("mcvBookStretch_landamarksStretch", typeof(bookStretch_landamarksStretch));
            return _bookStretch_landamarksStretch(src_left, src_right, mbookInfo_left_old, mbookInfo_left, mbookInfo_right_old, mbookInfo_right, type);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool Rect_Detection_beta(IntPtr srcIntPtr, IntPtr rects);
        /// <summary>
        /// 切割检测矩形
        /// </summary>
        public static bool mcvRect_Detection_beta(IntPtr srcIntPtr, IntPtr rects)
        {
            // The log line is written before the export is resolved, so it appears even when
            // GetDelegate throws for a missing export.
            LogHelper.LogInfo("CmImage mcvRect_Detection_beta");
            Rect_Detection_beta _Rect_Detection_beta = (Rect_Detection_beta)GetDelegate("mcvRect_Detection_beta", typeof(Rect_Detection_beta));
            return _Rect_Detection_beta(srcIntPtr, rects);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool PunchHold(IntPtr src, bool isCircularHole = true, bool isColorFill = true, int nR = 255, int nG = 255, int nB = 255);
        /// <summary>
        /// 图片去打孔  
        /// </summary>
        /// <param name="src">图片对象</param>
        /// <param name="isCircularHole">是否圆孔填充</param>
        /// <param name="isColorFill">是否颜色填充</param>
        /// <param name="nR">颜色r值</param>
        /// <param name="nG">颜色g值</param>
        /// <param name="nB">颜色b值</param>
        public static bool mcvPunchHold(IntPtr src, bool isCircularHole = true, bool isColorFill = true, int nR = 255, int nG = 255, int nB = 255)
        {
            // Called with only src, the wrapper uses circular-hole filling with colour fill set to
            // 255, 255, 255, which is white.
            PunchHold _PunchHold = (PunchHold)GetDelegate("mcvPunchHold", typeof(PunchHold));
            return _PunchHold(src, isCircularHole, isColorFill, nR, nG, nB);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate long Compare1(IntPtr src, IntPtr src1, ref int isSame);
        /// <summary>
        /// 9格图片识别显示有无叉叉
        /// </summary>
        /// <param name="src">图片1指针</param>
        /// <param name="src1">图片2指针</param>
        /// <param name="isSame">0表示无叉叉，1表示有叉叉</param>
        /// <returns>图片1可识别变化区域的行数</returns>
        public static long mcvCompare1(IntPtr src, IntPtr src1, ref int isSame)
        {
            // isSame is passed by address for the native function to set.
            Compare1 _Compare1 = (Compare1)GetDelegate("mcvCompare1", typeof(Compare1));
            return _Compare1(src, src1, ref isSame);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate long SealDocRemoveW(IntPtr src, int isBlueOrRed = 1);
        public static long mcvSealDocRemoveW(IntPtr src, int isBlueOrRed = 1)
        {
            // isBlueOrRed defaults to 1. This export returns a long, unlike its enhance
            // counterpart below, which returns a bool.
            SealDocRemoveW _SealDocRemoveW = (SealDocRemoveW)GetDelegate("mcvSealDocRemoveW", typeof(SealDocRemoveW));
            return _SealDocRemoveW(src, isBlueOrRed);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool SealDocEnhanceW(IntPtr src, int isBlueOrRed = 1);
        public static bool mcvSealDocEnhanceW(IntPtr src, int isBlueOrRed = 1)
        {
            // Same argument shape as mcvSealDocRemoveW, bound to the mcvSealDocEnhanceW export,
            // with a BOOL result.
            SealDocEnhanceW _SealDocEnhanceW = (SealDocEnhanceW)GetDelegate("mcvSealDocEnhanceW", typeof(SealDocEnhanceW));
            return _SealDocEnhanceW(src, isBlueOrRed);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool ColorEnhanceWA(IntPtr src, int isAutoDetectWhiteBackGround = -1);
        public static bool mcvColorEnhanceWA(IntPtr src, int isAutoDetectWhiteBackGround = -1)
        {
            // isAutoDetectWhiteBackGround defaults to -1 in both the delegate and the public
            // method; only the public value is forwarded.
            ColorEnhanceWA _ColorEnhanceWA = (ColorEnhanceWA)GetDelegate("mcvColorEnhanceWA", typeof(ColorEnhanceWA));
            return _ColorEnhanceWA(src, isAutoDetectWhiteBackGround);
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool ColorDocEnhanceW(IntPtr src, int isAutoDetectWhiteBackGround = -1);
        public static bool mcvColorDocEnhanceW(IntPtr src, int isAutoDetectWhiteBackGround = -1)
        {
            // Same signature and default as mcvColorEnhanceWA, but resolves the separate
            // mcvColorDocEnhanceW export.
            ColorDocEnhanceW _ColorDocEnhanceW = (ColorDocEnhanceW)GetDelegate("mcvColorDocEnhanceW", typeof(ColorDocEnhanceW));
            return _ColorDocEnhanceW(src, isAutoDetectWhiteBackGround);
        }
    }
}
