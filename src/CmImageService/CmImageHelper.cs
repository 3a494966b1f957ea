/*
 * Moves corner coordinates between plain ints, managed point and rectangle structs, and unmanaged
 * memory for the native SDK, and wraps native rectangle detection. DetectRectByIntPtr sets up
 * output buffers, calls single or multi detection, parses the answer into MRectR values and drops
 * empty ones. Unmanaged blocks from the Convert…2IntPtr helpers come from AllocHGlobal, and their
 * users free them with Marshal.FreeHGlobal. ConvertMRectR2TopBottomPoints sorts four corners into
 * quadrants around the centre of their bounding box and returns them as top and bottom pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using static CmImageService.CmImageModel;
using Point = System.Windows.Point;

namespace CmImageService
{
    internal class CmImageHelper
    {
        #region method

        /// <summary>
        /// Corners come clockwise (top-left, top-right, bottom-right, bottom-left), and the array
        /// keeps that order.
        /// </summary>
        internal static MPoint[] ConvertInts2MPoints(int lefttopX, int lefttopY, int righttopX, int righttopY, int rightbottomX, int rightbottomY, int leftbottomX, int leftbottomY)
        {
            MPoint[] poArray = new MPoint[4];
            poArray[0] = new MPoint()
            {
                X = lefttopX,
                Y = lefttopY
            };
            poArray[1] = new MPoint()
            {
                X = righttopX,
                Y = righttopY
            };
            poArray[2] = new MPoint()
            {
                X = rightbottomX,
                Y = rightbottomY
            };
            poArray[3] = new MPoint()
            {
                X = leftbottomX,
                Y = leftbottomY
            };
            return poArray;
        }

        /// <summary>
        /// Returns an AllocHGlobal block laid out as a default MPointArray, for a native call to
        /// write corners into. The argument's own values are not copied, and the caller frees the
        /// block.
        /// </summary>
        private static IntPtr ConvertMPointArray2IntPtr(MPointArray array)
        {
            array = new MPointArray();
            var conSize = Marshal.SizeOf(array);
            var item = Marshal.AllocHGlobal(conSize);
            Marshal.StructureToPtr(array, item, true);
            return item;
        }

        /// <summary>
        /// The returned block belongs to the caller, who must free it with Marshal.FreeHGlobal
        /// after the native call.
        /// </summary>
        internal static IntPtr ConvertMRectR2IntPtr(MRectR rectR)
        {
            int conSize = Marshal.SizeOf(rectR);
            IntPtr item = Marshal.AllocHGlobal(conSize);
            Marshal.StructureToPtr(rectR, item, true);
            return item;
        }

        /// <summary>
        /// Copies X0/Y0 through X3/Y3 into Points[0] to Points[3] in that order and attaches the
        /// given angle.
        /// </summary>
        private static MRectR ConvertMPointArray2MRectR(MPointArray array, float angle)
        {
            var mrect = new MRectR();
            mrect.Points=new MPoint[4];
            mrect.Points[0]=new MPoint() { X = array.X0, Y = array.Y0 };
            mrect.Points[1] = new MPoint() { X = array.X1, Y = array.Y1 };
            mrect.Points[2] = new MPoint() { X = array.X2, Y = array.Y2 };
            mrect.Points[3] = new MPoint() { X = array.X3, Y = array.Y3 };
            mrect.Angle = angle;
            return mrect;
        }


        /// <summary>
        /// Returns an empty list for a zero image. A rectangle with every corner at zero means
        /// nothing was found and is left out, so single mode returns one rectangle or none.
        /// </summary>
        internal static List<MRectR> DetectRectByIntPtr(IntPtr imageSrc, bool isSingleCut)
        {
            List<MRectR> detectRectList = new List<MRectR>();
            List<MRectR> normalDetectRectList = new List<MRectR>();
            if (imageSrc == IntPtr.Zero)
            {
                return detectRectList;
            }
            MPointArray cutPointOutArr = new MPointArray();
            // Output buffer for the single-cut corners. It is read back after the call and freed
            // near the end.
            IntPtr cutPointPtr = ConvertMPointArray2IntPtr(cutPointOutArr);
            float angle = 0.0f;
            IntPtr emptyRectPtr = ConvertMRectR2IntPtr(new MRectR()
            {
                Points = ConvertInts2MPoints(0, 0, 0, 0, 0, 0, 0, 0)
            });

            if (isSingleCut)
            {
                // The native call writes the angle through the ref and the four corners into
                // cutPointPtr. PtrToStructure then copies them into cutPointOutArr.
                CmImageSDKHelper.mcvDetectRect(imageSrc, ref angle, cutPointPtr, emptyRectPtr);
                Marshal.PtrToStructure(cutPointPtr, cutPointOutArr);
                detectRectList.Add(ConvertMPointArray2MRectR(cutPointOutArr, angle));

                normalDetectRectList = detectRectList;
            }
            else
            {
                // The multi call writes all corners as comma-separated integers into this
                // 1024-character buffer and returns how many rectangles it found.
                StringBuilder buffer = new StringBuilder(1024);
                int rectCount = CmImageSDKHelper.mcvDetectRectMulti2(imageSrc, buffer, emptyRectPtr);
                string pointsStr = buffer.ToString();
                string[] coordinates = pointsStr.Split(',');
                // Each rectangle has four points and each point has two numbers, so point i reads
                // coordinates[2i] and [2i+1]. For example, rectCount 2 gives 8 points from 16
                // numbers.
                var mPointRects = new MPoint[rectCount * 4];
                int t = 0;
                for (int i = 0; i < rectCount * 4; i++)
                {
                    mPointRects[i] = new MPoint(Convert.ToInt32(coordinates[t]), Convert.ToInt32(coordinates[t + 1]));
                    t = t + 2;
                }
                int startPoint = 0;
                // Consecutive groups of four points form one rectangle. Points 0–3 form the first
                // and 4–7 the second, each with angle 0.
                for (int i = 0; i < rectCount; i++)
                {
                    var rectr = new MRectR()
                    {
                        Points = new MPoint[] { mPointRects[startPoint], mPointRects[startPoint + 1], mPointRects[startPoint + 2], mPointRects[startPoint + 3] },
                        Angle = 0.0f
                    };
                    normalDetectRectList.Add(rectr);
                    startPoint += 4;
                }
            }

            // Both unmanaged buffers are freed on every path past the zero-image check. The parsed
            // rectangles are already managed copies.
            Marshal.FreeHGlobal(cutPointPtr);
            Marshal.FreeHGlobal(emptyRectPtr);
            normalDetectRectList.RemoveAll(r => r.Points.All(p => p.X == 0 && p.Y == 0));
            return normalDetectRectList;
        }

        /// <summary>
        /// 将检测框的四个点转换为左右的上下左右四个点
        /// </summary>
        /// <param name="rect">检测框的四个点</param>
        /// <param name="isLeft">是否纸张在左侧</param>
        /// <param name="topPointList">修改后左上角和右上角的顺序</param>
        /// <param name="bottomPointList">修改后左下角和右下角的顺序</param>
        internal static bool ConvertMRectR2TopBottomPoints(MRectR rect, bool isLeft, ref List<Point> topPointList, ref List<Point> bottomPointList)
        {
            // Starting at 65535 and 0 means any coordinate in that range replaces these limits on
            // the first pass.
            double xMin = 65535;
            double xMax = 0;
            double yMin = 65535;
            double yMax = 0;
            for (int i = 0; i < 4; i++)
            {
                if (rect.Points[i].X <= xMin)
                {
                    xMin = rect.Points[i].X;
                }

                if (rect.Points[i].X > xMax)
                {
                    xMax = rect.Points[i].X;
                }

                if (rect.Points[i].Y <= yMin)
                {
                    yMin = rect.Points[i].Y;
                }

                if (rect.Points[i].Y > yMax)
                {
                    yMax = rect.Points[i].Y;
                }
            }

            // Centre of the bounding box. For corners (10,20), (110,20), (110,220) and (10,220)
            // this gives xHalf 60 and yHalf 120, so (10,20) is top-left and (110,220) is
            // bottom-right.
            double xHalf = xMin + (xMax - xMin) * 0.5;
            double yHalf = yMin + (yMax - yMin) * 0.5;

            MPoint topLeftMPoint = new MPoint();
            MPoint topRightMPoint = new MPoint();
            MPoint bottomLeftMPoint = new MPoint();
            MPoint bottomRightMPoint = new MPoint();
            // A corner lying exactly on a centre line matches no quadrant and leaves that slot as
            // a default MPoint. If two corners share a quadrant, the later one wins.
            for (int i = 0; i < 4; i++)
            {
                if (rect.Points[i].X < xHalf && rect.Points[i].Y < yHalf)
                {
                    topLeftMPoint = rect.Points[i];
                }

                if (rect.Points[i].X > xHalf && rect.Points[i].Y < yHalf)
                {
                    topRightMPoint = rect.Points[i];
                }

                if (rect.Points[i].X < xHalf && rect.Points[i].Y > yHalf)
                {
                    bottomLeftMPoint = rect.Points[i];
                }

                if (rect.Points[i].X > xHalf && rect.Points[i].Y > yHalf)
                {
                    bottomRightMPoint = rect.Points[i];
                }
            }

            // For a left page each pair is ordered right then left. Otherwise it is left then
            // right. The method returns true in every case.
            if (isLeft)
            {
                topPointList.Add(new Point(topRightMPoint.X, topRightMPoint.Y));
                topPointList.Add(new Point(topLeftMPoint.X, topLeftMPoint.Y));
                bottomPointList.Add(new Point(bottomRightMPoint.X, bottomRightMPoint.Y));
                bottomPointList.Add(new Point(bottomLeftMPoint.X, bottomLeftMPoint.Y));
            }
            else
            {
                topPointList.Add(new Point(topLeftMPoint.X, topLeftMPoint.Y));
                topPointList.Add(new Point(topRightMPoint.X, topRightMPoint.Y));
                bottomPointList.Add(new Point(bottomLeftMPoint.X, bottomLeftMPoint.Y));
                bottomPointList.Add(new Point(bottomRightMPoint.X, bottomRightMPoint.Y));
            }

            return true;
        }
        #endregion
    }
}
