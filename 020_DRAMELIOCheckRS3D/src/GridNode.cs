using System;

namespace DRAMELIO.Check.RS3D
{
    /// <summary>
    /// 格网层，一共由14层格网构成
    /// 第一层必须提供格网大小
    /// </summary>
    public class GridNode
    {
        public GridNode(GridNode parent, int numRow, int numCol, double xSize, double ySize)
        {
            Parent = parent;
            NumRow = numRow;
            NumCol = numCol;

            // A negative size means the cell size comes from the parent, split evenly, e.g. a
            // parent of 21600 with numCol 15 gives 1440.
            if (xSize < 0 || ySize < 0)
            {
                // A top node has no parent to split, so it must be given an explicit size.
                if (Parent == null)
                    throw new Exception("第一级格网必须设置格网大小");
                GridSizeX = Parent.GridSizeX / numCol;
                GridSizeY = Parent.GridSizeY / numRow;
            }
            else
            {
                GridSizeX = xSize;
                GridSizeY = ySize;
            }
        }

        /// <summary>
        /// 上级格网
        /// </summary>
        public GridNode Parent { get; private set; }
        /// <summary>
        /// 下级格网
        /// </summary>
        public GridNode Child { get; set; }
        /// <summary>
        /// 当前编码级别
        /// </summary>
        /// <remarks>从0开始层级</remarks>
        public int CodeLevel
        {
            get
            {
                // The level is found by walking up through the parents, so the root has level 0
                // and each child adds 1.
                if (Parent != null)
                    return Parent.CodeLevel + 1;
                return 0;
            }
        }

        /// <summary>
        /// 是否为最后一层编码
        /// </summary>
        public bool IsBottom
        {
            get
            {
                return Child == null;
            }
        }

        /// <summary>
        /// 是否为第一层编码
        /// </summary>
        public bool IsTop
        {
            get
            {
                return Parent == null;
            }
        }

        /// <summary>
        /// 编码方式
        /// </summary>
        public GridCoder GridCoder { get; internal set; }

        /// <summary>
        /// 分块行数
        /// </summary>
        public int NumRow { get; set; }

        /// <summary>
        /// 分块列数
        /// </summary>
        public int NumCol { get; set; }

        /// <summary>
        /// 分块网格的单元宽度
        /// </summary>
        public double GridSizeX { get; set; }

        /// <summary>
        /// 分块网格的单元高度
        /// </summary>
        public double GridSizeY { get; set; }

        #region 方法

        /// <summary>
        /// 计算编码
        /// </summary>
        /// <param name="x">X轴坐标</param>
        /// <param name="y">Y轴坐标</param>
        /// <returns></returns>
        public string Coding(double x, double y)
        {
            // Row and column are 1-based and use the absolute coordinate, so points mirrored
            // across an axis fall in the same cell.
            long row = (int)(Math.Abs(y) / GridSizeY) + 1;
            long col = (int)(Math.Abs(x) / GridSizeX) + 1;

            // Below the top level the index wraps modulo the division count to give a position
            // inside the parent. Because the count is 1-based, the last cell wraps to 0.
            long fy = IsTop ? row : (row % NumRow);
            long fx = IsTop ? col : (col % NumCol);
            return GridCoder.Code(fy, fx, NumRow, NumCol);
        } 
        
        /// <summary>
        /// 计算编码块
        /// </summary>
        /// <param name="x">X轴坐标</param>
        /// <param name="y">Y轴坐标</param>
        /// <param name="startX">X轴偏差</param>
        /// <param name="startY">Y轴偏差</param>
        /// <returns></returns>
        public string Coding(double x, double y, double startX, double startY,out long row,out long col)
        {
            // These indices are 0-based and relative to the parent cell's origin, measured on the
            // absolute coordinate (the hemisphere gives the sign). Both are returned so the caller
            // can move the origin down one level.
            row = (int)((Math.Abs(y) - startY) / GridSizeY);
            col = (int)((Math.Abs(x) - startX) / GridSizeX);
            return GridCoder.Code(row, col, NumRow, NumCol);
        } 

        /// <summary>
        /// 对当前网格进行计算
        /// </summary>
        /// <param name="xMin">xMin</param>
        /// <param name="xMax">xMax</param>
        /// <param name="yMin">yMin</param>
        /// <param name="yMax">yMax</param>
        /// <returns></returns>
        public string Coding(double xMin, double xMax, double yMin, double yMax)
        {
            // A string of 'X' the width of a full code marks an extent that does not fit in a
            // single cell.
            string resultCode = new string('X',GridCoder.CodeLength);

            //检测四个角是否属于同一个门格即同一编码
            string code1 = Coding(xMax, yMax);
            string code2 = Coding(xMax, yMin);
            string code3 = Coding(xMin, yMin);
            string code4 = Coding(xMin, yMax);

            // All four corners must give the same code, otherwise the placeholder is returned.
            if (!code1.Equals(code2))
            {
                return resultCode;
            }
            if (!code2.Equals(code3))
            {
                return resultCode;
            }
            if (!code3.Equals(code4))
            {
                return resultCode;
            }
            return code1;
        }
        #endregion
    }
}
