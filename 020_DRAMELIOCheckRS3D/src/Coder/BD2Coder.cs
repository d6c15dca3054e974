/*
 * Builds a hierarchical location code for a point or a box by walking a fixed chain of grid levels
 * kept in shared static state: a root grid, then the 15 levels that Init puts in NodeArray. Init
 * must run before any coding call, and it also sets the hemisphere text that starts every code.
 * Each level picks the cell holding the point, measured from the cell chosen one level up, and the
 * per-level codes are joined in order. The box overload uses Level and the point overloads to keep
 * only the code the box's corners share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DRAMELIO.Check.RS3D.Coder
{
    public static class BD2Coder
    {
        /// <summary>
        /// Root cells are 324000 by 158400, split 2 by 2 and numbered 0 to 3 row by row; the root's
        /// row and column set the starting corner for NodeArray[0].
        /// </summary>
        public static GridNode RootNode = new GridNode(null, 2, 2, 108000 * 3d, 52800 * 3d) { GridCoder = new ZOrderCoder(new NumericalCodeGenerator(1), ' ') };

        /// <summary>
        /// Slots stay null until Init fills all 15, and every coding method and Level reads them,
        /// so each of these fails if called before Init.
        /// </summary>
        public static GridNode[] NodeArray = new GridNode[15];
        public static enumHemisphere Hemisphere { get; private set; }
        public static void Init(enumHemisphere hemisphere = enumHemisphere.NE, int codeNum = 26)
        {
            Hemisphere = hemisphere;
            // Level 0 cells are 21600 by 14400 in an 11-row, 15-column block; the code is a
            // two-digit, zero-padded column number followed by a row letter, so column 3, row 0
            // gives "03A".
            NodeArray[0] = new GridNode(RootNode, 11, 15, 21600, 14400) { GridCoder = new ColRowOrderCoder(new NumericalCodeGenerator(2, 0), new AlphabeticalCodeGenerator(1, 'A'), '0') };
            // A negative size makes GridNode divide the parent's cell by this level's columns and
            // rows, so the chain runs 10800×7200, 3600×3600, 1800×1800, 900×600, 300×300, 60×60,
            // 12×12, 4×4, 2×2 and 1×1 up to NodeArray[10].
            NodeArray[1] = new GridNode(NodeArray[0], 2, 2, -1, -1) { GridCoder = new ZOrderCoder(new NumericalCodeGenerator(1), ' ') };
            NodeArray[2] = new GridNode(NodeArray[1], 2, 3, -1, -1) { GridCoder = new ZOrderCoder(new NumericalCodeGenerator(1), ' ') };
            NodeArray[3] = new GridNode(NodeArray[2], 2, 2, -1, -1) { GridCoder = new ZOrderCoder(new NumericalCodeGenerator(1), ' ') };
            NodeArray[4] = new GridNode(NodeArray[3], 3, 2, -1, -1) { GridCoder = new ZOrderCoder(new NumericalCodeGenerator(1), ' ') };
            NodeArray[5] = new GridNode(NodeArray[4], 2, 3, -1, -1) { GridCoder = new ZOrderCoder(new NumericalCodeGenerator(1), ' ') };
            NodeArray[6] = new GridNode(NodeArray[5], 5, 5, -1, -1) { GridCoder = new ColRowOrderCoder(new NumericalCodeGenerator(1), new NumericalCodeGenerator(1), ' ') };
            NodeArray[7] = new GridNode(NodeArray[6], 5, 5, -1, -1) { GridCoder = new ColRowOrderCoder(new NumericalCodeGenerator(1), new NumericalCodeGenerator(1), ' ') };
            NodeArray[8] = new GridNode(NodeArray[7], 3, 3, -1, -1) { GridCoder = new ZOrderCoder(new NumericalCodeGenerator(1), ' ') };
            NodeArray[9] = new GridNode(NodeArray[8], 2, 2, -1, -1) { GridCoder = new ZOrderCoder(new NumericalCodeGenerator(1), ' ') };
            NodeArray[10] = new GridNode(NodeArray[9], 2, 2, -1, -1) { GridCoder = new ZOrderCoder(new NumericalCodeGenerator(1), ' ') };
            // codeNum is the total code length: two hemisphere letters, root 1, level 0 three,
            // levels 1–5 and 8–10 one each and levels 6–7 two each make 18, and the last four
            // levels add 8 or 6.
            if (codeNum == 26)
            {
                // Explicit sizes: 1 split 4 by 4 gives 0.25, then each 8 by 8 split gives 1/32,
                // 1/256 and 1/2048.
                NodeArray[11] = new GridNode(NodeArray[10], 4, 4, 0.25, 0.25) { GridCoder = new ColRowOrderCoder(new NumericalCodeGenerator(1), new NumericalCodeGenerator(1), ' ') };
                NodeArray[12] = new GridNode(NodeArray[11], 8, 8, 0.03125, 0.03125) { GridCoder = new ColRowOrderCoder(new NumericalCodeGenerator(1), new NumericalCodeGenerator(1), ' ') };
                NodeArray[13] = new GridNode(NodeArray[12], 8, 8, 0.00390625, 0.00390625) { GridCoder = new ColRowOrderCoder(new NumericalCodeGenerator(1), new NumericalCodeGenerator(1), ' ') };
                NodeArray[14] = new GridNode(NodeArray[13], 8, 8, 0.00390625 / 8, 0.00390625 / 8) { GridCoder = new ColRowOrderCoder(new NumericalCodeGenerator(1), new NumericalCodeGenerator(1), ' ') };
            }
            else if (codeNum == 24)
            {
                // Two 2 by 2 halvings give 0.5 and 0.25, then two 8 by 8 splits give 1/32 and
                // 1/256.
                NodeArray[11] = new GridNode(NodeArray[10], 2, 2, 1d / 2, 1d / 2) { GridCoder = new ZOrderCoder(new NumericalCodeGenerator(1), ' ') };
                NodeArray[12] = new GridNode(NodeArray[11], 2, 2, 1d / 2 / 2, 1d / 2 / 2) { GridCoder = new ZOrderCoder(new NumericalCodeGenerator(1), ' ') };
                NodeArray[13] = new GridNode(NodeArray[12], 8, 8, 1d / 2 / 2 / 8, 1d / 2 / 2 / 8) { GridCoder = new ColRowOrderCoder(new NumericalCodeGenerator(1), new NumericalCodeGenerator(1), ' ') };
                NodeArray[14] = new GridNode(NodeArray[13], 8, 8, 1d / 2 / 2 / 8 / 8, 1d / 2 / 2 / 8 / 8) { GridCoder = new ColRowOrderCoder(new NumericalCodeGenerator(1), new NumericalCodeGenerator(1), ' ') };
            }
            else
            {
                throw new Exception(string.Format("不支持{0}位的位置码", codeNum));
            }
        }

        /// <summary>
        /// 编码
        /// </summary>
        /// <param name="x">X轴坐标，以秒为单位，左负右正</param>
        /// <param name="y">Y轴坐标，以秒位单位，北正南负</param>
        /// <returns></returns>
        public static string Coding(double x, double y)
        {
            StringBuilder codeBuilder = new StringBuilder();

            //星球编码
            codeBuilder.Append(Hemisphere.ToString());

            //根编码
            codeBuilder.Append(RootNode.Coding(x, y, 0d, 0d, out long row, out long col));

            //中间编码
            double startX = col * RootNode.GridSizeX;
            // Each level measures the point from the corner nearest the origin of the cell chosen
            // at the level above.
            double startY = row * RootNode.GridSizeY;
            for (int i = 0; i < NodeArray.Length; ++i)
            {
                // Worked: x = 400000 gives root column 1 and startX 324000; level 0 takes (400000
                // − 324000) / 21600 = 3.5, so column 3, and startX becomes 388800.
                codeBuilder.Append(NodeArray[i].Coding(x, y, startX, startY, out row, out col));
                startX += col * NodeArray[i].GridSizeX;
                startY += row * NodeArray[i].GridSizeY;
            }

            return codeBuilder.ToString();
        }

        /// <summary>
        /// Same walk as Coding(x, y), but segments stay apart: index 0 is the hemisphere, 1 the
        /// root and 2 to 16 NodeArray[0] to [14], so the box overload can compare corners segment
        /// by segment.
        /// </summary>
        public static List<string> Coding2(double x, double y)
        {
            List<string> result = new List<string>();
            //星球编码
            result.Add(Hemisphere.ToString());

            //根编码
            result.Add(RootNode.Coding(x, y, 0d, 0d, out long row, out long col));

            //中间编码
            double startX = col * RootNode.GridSizeX;
            double startY = row * RootNode.GridSizeY;
            for (int i = 0; i < NodeArray.Length; ++i)
            {
                result.Add(NodeArray[i].Coding(x, y, startX, startY, out row, out col));
                startX += col * NodeArray[i].GridSizeX;
                startY += row * NodeArray[i].GridSizeY;
            }
            return result;
        }

        /// <summary>
        /// Encodes only NodeArray[0] to [level] and fills each deeper level with as many 'X' as its
        /// CodeLength, so the length stays fixed; level −1 keeps just hemisphere and root, and
        /// level must not exceed 14.
        /// </summary>
        public static string Coding(double x, double y, int level)
        {
            StringBuilder codeBuilder = new StringBuilder();

            //星球编码
            codeBuilder.Append(Hemisphere.ToString());

            //根编码
            codeBuilder.Append(RootNode.Coding(x, y, 0d, 0d, out long row, out long col));

            //中间编码
            double startX = col * RootNode.GridSizeX;
            double startY = row * RootNode.GridSizeY;
            for (int i = 0; i <= level; ++i)
            {
                codeBuilder.Append(NodeArray[i].Coding(x, y, startX, startY, out row, out col));
                startX += col * NodeArray[i].GridSizeX;
                startY += row * NodeArray[i].GridSizeY;
            }
            for (int i = level + 1; i < NodeArray.Length; ++i)
            {
                codeBuilder.Append(new string('X', NodeArray[i].GridCoder.CodeLength));
            }
            return codeBuilder.ToString();
        }

        /// <summary>
        /// 编码
        /// </summary>
        /// <param name="xMin">起始位置x</param>
        /// <param name="xMax">结束位置x</param>
        /// <param name="yMin">起始位置y</param>
        /// <param name="yMax">结束位置y</param>
        /// <returns></returns>
        public static string Coding(double xMin, double xMax, double yMin, double yMax)
        {
            double xsize = xMax - xMin;
            double ysize = yMax - yMin;

            // Worked: a 500 by 500 box fits NodeArray[4] (900×600) but not [5] (300×300), so level
            // is 4 and the corners are compared at level 3.
            int level = Level(xsize, ysize);

            // The corners are compared one level coarser than the fitted level, but no coarser
            // than the root alone.
            int coarseLevel = Math.Max(level - 1, -1);
            string code1 = Coding(xMax, yMax, coarseLevel);
            string code2 = Coding(xMax, yMin, coarseLevel);
            string code3 = Coding(xMin, yMin, coarseLevel);
            string code4 = Coding(xMin, yMax, coarseLevel);

            // If any corner differs at the coarse level, the box crosses a cell edge there, and
            // the box is coded by its centre point at the fitted level instead.
            if (!code1.Equals(code2) || !code1.Equals(code3) || !code1.Equals(code4))
            {
                //如果出现四个角属于不同网格时，说明该级别的格网不能很好地把当前面域划在一起
                //比如覆盖三个以上的网格，那么直接把级别降低一级
                double x = (xMin + xMax) / 2;
                double y = (yMin + yMax) / 2;

                return Coding(x, y, level);
            }
            //分割处理，棋盘分割
            List<string> codeItemList1 = Coding2(xMin, yMax);
            List<string> codeItemList2 = Coding2(xMax, yMin);

            StringBuilder codeBuilder = new StringBuilder();
            // Turns false at the first differing segment and is never reset, so later equal
            // segments stay masked.
            bool isSame = true;
            for (int i = 0; i < codeItemList1.Count; ++i)
            {
                if (!isSame)
                {
                    codeBuilder.Append('X', codeItemList1[i].Length);
                }
                else
                {
                    string code31 = codeItemList1[i];
                    string code32 = codeItemList2[i];

                    //如果相同，直接拼接，不相同，进一步处理
                    if (code31.Equals(code32))
                    {
                        codeBuilder.Append(code31);
                    }
                    else
                    {
                        codeBuilder.Append('X', codeItemList1[i].Length);
                        isSame = false;
                    }
                }
            }
            return codeBuilder.ToString();
        }

        /// <summary>
        /// 计算两个值的并集索引级
        /// </summary>
        /// <param name="xSize"></param>
        /// <param name="ySize"></param>
        /// <returns></returns>
        public static int Level(double xSize, double ySize)
        {
            // Walks from coarse to fine and stops at the first level whose cell is narrower or
            // shorter than the box; the level before it is the deepest whose cell is at least as
            // large both ways.
            for (int i = 0; i < NodeArray.Length; ++i)
            {
                if (NodeArray[i].GridSizeX < xSize || NodeArray[i].GridSizeY < ySize)
                {
                    // At i = 0 this gives −1, when the box is wider than 21600 or taller than
                    // 14400.
                    return i - 1;
                }
            }
            // No level is too small, as for a zero-size box, so the finest level 14 is used.
            return NodeArray.Length - 1;
        }
    }
}
