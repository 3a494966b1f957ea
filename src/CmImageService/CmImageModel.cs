/*
 * Declares the interop layouts for the native imaging library: points, rectangles, colours, image
 * headers, book edge data and rotated rectangles. Sequential layout keeps field order and 32-bit
 * sizes matching the native side, so fields must not be reordered or resized. BookProc relies on
 * MImage: it reads an image header from a native image pointer to get the width and height of each
 * page piece.
 */
using System;
using System.Runtime.InteropServices;

namespace CmImageService
{
    class CmImageModel
    {
        /// <summary>
        /// A class rather than a struct, so it is passed by reference in P/Invoke. It holds four
        /// X/Y pairs as eight consecutive ints, all starting at zero.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class MPointArray
        {
            [MarshalAs(UnmanagedType.I4)]
            public int X0 = 0;
            [MarshalAs(UnmanagedType.I4)]
            public int Y0 = 0;
            [MarshalAs(UnmanagedType.I4)]
            public int X1 = 0;
            [MarshalAs(UnmanagedType.I4)]
            public int Y1 = 0;
            [MarshalAs(UnmanagedType.I4)]
            public int X2 = 0;
            [MarshalAs(UnmanagedType.I4)]
            public int Y2 = 0;
            [MarshalAs(UnmanagedType.I4)]
            public int X3 = 0;
            [MarshalAs(UnmanagedType.I4)]
            public int Y3 = 0;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MPoint
        {
            [MarshalAs(UnmanagedType.I4)]
            public int X;
            [MarshalAs(UnmanagedType.I4)]
            public int Y;

            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="x">x坐标</param>
            /// <param name="y">y坐标</param>
            public MPoint(int x, int y)
            {
                X = x;
                Y = y;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MRect
        {
            [MarshalAs(UnmanagedType.I4)]
            public int m_nLeft;
            [MarshalAs(UnmanagedType.I4)]
            public int m_nTop;
            [MarshalAs(UnmanagedType.I4)]
            public int m_nRight;
            [MarshalAs(UnmanagedType.I4)]
            public int m_nBotton;

            /// <summary>
            /// 构造函数
            /// </summary>
            public MRect(int left, int top, int right, int bottom)
            {
                m_nLeft = left;
                m_nTop = top;
                m_nRight = right;
                m_nBotton = bottom;
            }
        }
        [StructLayout(LayoutKind.Sequential)]
        public struct MColor
        {
            [MarshalAs(UnmanagedType.I4)]
            public int m_nR;
            [MarshalAs(UnmanagedType.I4)]
            public int m_nG;
            [MarshalAs(UnmanagedType.I4)]
            public int m_nB;

            /// <summary>
            /// 构造函数
            /// </summary>
            public MColor(int nR, int nG, int nB)
            {
                m_nR = nR;
                m_nG = nG;
                m_nB = nB;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct MBookInfo
        {
            /// <summary>
            /// ByValArray embeds exactly SizeConst elements inline, so these arrays must be
            /// allocated at 5000 (and the control arrays at 30) before marshalling to native
            /// memory; a shorter array makes marshalling throw.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5000)]
            public MPoint[] Top;        //上表面边缘坐标矢量
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5000)]
            public MPoint[] Bottom;     //下表面边缘坐标矢量
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public MPoint[] ControlTop;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public MPoint[] ControlBottom;
            [MarshalAs(UnmanagedType.I4)]
            public int TopCount;        //上表面边缘坐标矢量的个数
            [MarshalAs(UnmanagedType.I4)]
            public int TopControlCount;
            [MarshalAs(UnmanagedType.I4)]
            public int BottomCount;     //下表面边缘坐标矢量的个数
            [MarshalAs(UnmanagedType.I4)]
            public int BottomControlCount;

        };

        /// <summary>
        /// Must match the header the native side stores behind an image pointer, because BookProc
        /// reads Width and Height from it with Marshal.PtrToStructure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MImage
        {
            [MarshalAs(UnmanagedType.I4)]
            public int Width;
            [MarshalAs(UnmanagedType.I4)]
            public int Height;
            [MarshalAs(UnmanagedType.I4)]
            public int Channel;
            [MarshalAs(UnmanagedType.I4)]
            public int WidthStep;
            /// <summary>
            /// Pointer to pixel data owned by native memory; copying the struct copies only the
            /// pointer, not the pixels.
            /// </summary>
            public IntPtr Data;
            /// <summary>
            /// Has no MarshalAs attribute, but an int still marshals as 4 bytes, so the layout
            /// stays in step with the surrounding fields.
            /// </summary>
            public int dataIndex;
            [MarshalAs(UnmanagedType.I4)]
            public int xDPI;       //X轴分辨率
            [MarshalAs(UnmanagedType.I4)]
            public int yDPI;       //Y轴分辨率
        };

        [StructLayout(LayoutKind.Sequential)]
        public struct MRectR
        {
            /// <summary>
            /// Always four corner points inline, followed by a float angle.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.Struct)]
            public MPoint[] Points;
            [MarshalAs(UnmanagedType.R4)]
            public float Angle;
        };

        [StructLayout(LayoutKind.Sequential)]
        public struct MRectRArray
        {
            /// <summary>
            /// Fixed block of 100 rotated rectangles; m_nCount tells how many of them are filled.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100, ArraySubType = UnmanagedType.Struct)]
            public MRectR[] m_rectR;
            public int m_nCount;
        };
    }
}
