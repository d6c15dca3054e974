/*
 * Marks which map sheets lie on the outline of their layout and looks up each sheet's neighbours
 * by grid position. DetectMapEdge draws the sheets' MapCol/MapRow positions into a byte grid (0 =
 * sheet, 255 = empty) with a one-cell empty border, and rewrites each sheet's MapCol/MapRow to its
 * grid cell. TraceBoundaryAllDirection then walks the outline of each connected group of cells.
 * IsTraceClosed decides when a walk stops, and ClearConnectedRegion (built from Dilate, BinaryAnd
 * and BinaryContrast) erases the group so the raster scan does not walk it again. GetNeighborMap
 * compares MapCol/MapRow values, so its results match real adjacency only if all sheets in the
 * list carry positions from the same system, either all shifted by one DetectMapEdge call or none.
 * CommonMapInfo and MapEdgePair are plain holders that no method here reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Check.MapNameRef;

namespace DRAMELIO.Check.MapEdgeMatch
{
    /// <summary>
    /// Holds a sheet's name, its extent as min/max X and Y, and a list of neighbouring names;
    /// NeighborMaps is a public field already set to an empty list, unlike the properties beside
    /// it.
    /// </summary>
    public class CommonMapInfo
    {
        /// <summary>
        /// 该幅影像的全名
        /// </summary>
        public string MapFullName { get; set; }
        public double MinExtX { get; set; }
        public double MaxExtX { get; set; }
        public double MinExtY { get; set; }
        public double MaxExtY { get; set; }
        /// <summary>
        /// 周边图名
        /// </summary>
        public List<string> NeighborMaps = new List<string>();


    }

    public class MapEdgePair
    {
        /// <summary>
        /// 图对路径
        /// </summary>
        public string MapPairPath { get; set; }

        /// <summary>
        /// 是否已被匹配
        /// </summary>
        public bool EdgeMath { get; set; }
    }

    /// <summary>
    /// MapCol and MapRow start as the sheet's grid position and are overwritten by DetectMapEdge
    /// with its cell in the padded byte grid; NeighborMapNames has no initialiser, so it must be
    /// given a dictionary before GetHalfNeighborMap or GetAllNeighborMap add to it.
    /// </summary>
    public class PrimaryScaleMapInfo
    {
        /// <summary>
        /// 该幅影像的全名
        /// </summary>
        public string MapFullName { get; set; }

        /// <summary>
        /// 对应于队列二值矩阵中的列数
        /// </summary>
        public Int32 MapCol { get; set; }

        /// <summary>
        /// 对应于队列二值矩阵中的行数
        /// </summary>
        public Int32 MapRow { get; set; }

        /// <summary>
        /// 是否为边缘图
        /// </summary>
        public bool MapEdge { get; set; }

        /// <summary>
        /// 周边图名
        /// </summary>
        public Dictionary<enumMapDirection, string> NeighborMapNames { get; set; }
    }
    /// <summary>
    /// All members are static; the only static state is the Direction table, which no method here
    /// writes.
    /// </summary>
    public class MapEdgeMathUtil
    {
        /// <summary>
        /// 将1Km接图表中的所有可能存在的图幅地图名映射到二值图中
        /// </summary>
        /// <param name="basicMapInfos"></param>
        public static void DetectMapEdge(List<PrimaryScaleMapInfo> basicMapInfos)
        {
            //遍历Shapfille数据集中的所有能构成1Km正方形区域的1Km矩形框，求得不同方向上的最大和最小经纬度，方便后续通过加減运算在二值矩阵中定位每幅地图的位置
            //1 求这些矩形框框直接整体上的最大最小经度值（即横向最大和最小经度值）
            Int32 rangeMaxX = basicMapInfos.Max(t => t.MapCol);
            // These bounds fix the grid origin; on an empty list the LINQ Max and Min calls throw
            // InvalidOperationException, so at least one sheet is required.
            Int32 rangeMinX = basicMapInfos.Min(t => t.MapCol);
            //2 求这些矩形框框直接整体上的最大最小纬度值（即纵向最大和最小经度值）
            Int32 rangeMaxY = basicMapInfos.Max(t => t.MapRow);
            Int32 rangeMinY = basicMapInfos.Min(t => t.MapRow);

            // Held as double only for the offset arithmetic below; the values are whole numbers,
            // so the (int) casts there lose nothing.
            double minRangeX = rangeMinX;
            double minRangeY = rangeMinY;

            //将框值矩阵图像扩大一圈
            //确定二值图像的大小
            int sizeX = rangeMaxX - rangeMinX + 1;
            // Example: columns 5..7 and rows 10..11 give sizeX 3 and sizeY 2 before padding, and 5
            // and 4 after the border is added below.
            int sizeY = rangeMaxY - rangeMinY + 1;
            //创建二值图像
            int IMG_EDGEWIDTH = 1;//四个方向上的边缘宽度
            int IMG_EDGEWIDTHRIGHT = 1;//四个方向上的边缘宽度
            int IMG_EDGEWIDTHTOP = 1;//四个方向上的边缘宽度
            int IMG_EDGEWIDTHBOTTOM = 1;//四个方向上的边缘宽度
            // One empty cell on every side keeps every sheet cell off the grid edge, so the
            // tracers' neighbour reads at x±1 and y±1 stay inside the array and Dilate's skipped
            // border rows never hold a sheet cell.
            sizeX += (IMG_EDGEWIDTH + IMG_EDGEWIDTHRIGHT);
            sizeY += (IMG_EDGEWIDTHTOP + IMG_EDGEWIDTHBOTTOM);
            int totalSize = sizeX * sizeY;
            byte[] destBinary = new byte[totalSize];
            // Every cell starts as 255 (empty); sheet cells are set to 0 next, and 0 is the
            // foreground value the tracers look for.
            for (int i = 0; i < totalSize; i++)
                destBinary[i] = 0xFF;
            //destBinary 就是创建的二值矩阵，已全部初始化为Byte.MAX_VALUE(255)

            //将1km框矩阵图像的内部前景设置为0（背景为255）
            int pixelX = 0;
            int pixelY = 0;
            foreach (PrimaryScaleMapInfo mapInfo in basicMapInfos)
            {
                // Shifts each sheet so the smallest column and row land at 1: in the example,
                // column 6, row 11 becomes cell (2, 2) at index 2 * 5 + 2 = 12.
                pixelX = (int)(mapInfo.MapCol - minRangeX + IMG_EDGEWIDTH);
                pixelY = (int)(mapInfo.MapRow - minRangeY + IMG_EDGEWIDTHTOP);
                // The sheet's own MapCol/MapRow are replaced by the grid cell; the edge test below
                // and GetNeighborMap both compare these grid values.
                mapInfo.MapCol = pixelX;
                mapInfo.MapRow = pixelY;
                // Two sheets with the same position share one cell, so they end up marked as edge
                // or not together.
                destBinary[pixelY * sizeX + pixelX] = 0;
            }
            //开始遍历框矩阵边缘
            List<string> edgePoints = new List<string>();

            // The trace erases the grid as it goes, which only touches the local destBinary;
            // edgePoints fills with "x,y" strings of outline cells.
            TraceBoundaryAllDirection(destBinary, sizeX, sizeY, edgePoints);
            foreach (PrimaryScaleMapInfo mapInfo in basicMapInfos)
            {
                // Matches on the exact "x,y" text the tracer builds, so both must keep the same
                // format; this only ever sets MapEdge to true, so a sheet not found keeps whatever
                // value it already had.
                if(edgePoints.Contains(string.Format("{0},{1}",mapInfo.MapCol, mapInfo.MapRow))) mapInfo.MapEdge = true;
            }
        }


        /// <summary>
        ///  八邻域边界寻址
        /// </summary>
        /// <param name="binary"></param>
        /// <param name="sizeX"></param>
        /// <param name="sizeY"></param>
        /// <param name="edgePoints"></param>
        public static void TraceBoundaryAllDirection(byte[] binary, int sizeX, int sizeY, List<string> edgePoints)
        {
            //八个方向的偏移量
            int[,] offest = new int[8, 2] { { -1, 1 }, { 0, 1 }, { 1, 1 }, { 1, 0 }, { 1, -1 }, { 0, -1 }, { -1, -1 }, { -1, 0 } };
            // The offset table above lists the eight neighbours in order round the cell, so adding
            // 1 (mod 8) turns the search one neighbour further and subtracting 2 backs it up a
            // quarter turn; even indices are diagonal neighbours and odd ones straight neighbours.
            int xStart = 0, yStart = 0;//起始点坐标
            int xCurrent = 0, yCurrent = 0;//当前点坐标
            int xNext = 0, yNext = 0;//下一个像素点坐标
            int xBackground = 0, yBackground = 0;//背景点坐标
            int currentDir = 0;//当前方向
            int xTemp = 0;//背景方向
            int xSecond = -1, ySecond = -1;//first step taken out of the start point
            int forCount;
            for (int y = 0; y < sizeY; y++)
            {
                for (int x = 0; x < sizeX; x++)
                {
                    // Rows are scanned top to bottom and cells left to right; because each walked
                    // group is erased afterwards, a 0 found here is the first cell, in scan order,
                    // of a group not yet walked, so each 8-connected group is walked once.
                    if (binary[y * sizeX + x] == 0xFF) continue;
                    //得到扫描到的前景像素点
                    xStart = x;
                    yStart = y;
                    xCurrent = xStart;
                    yCurrent = yStart;
                    xSecond = -1;
                    ySecond = -1;
                    // Each walk starts searching at direction 0 with no first step recorded yet.
                    currentDir = 0;
                    // The trace ends when it is back at the start and its next step repeats the
                    // first step taken out of the start.
                    while (true)
                    {
                        xNext = xCurrent + offest[currentDir, 0];
                        yNext = yCurrent + offest[currentDir, 1];
                        forCount = 1;
                        // Turns one neighbour at a time until a foreground cell is found; since
                        // every foreground cell sits inside the border, these reads never leave
                        // the array.
                        while (binary[yNext * sizeX + xNext] == 0xFF)
                        {
                            currentDir += 1;
                            if (currentDir >= 8)
                                currentDir -= 8;
                            xNext = xCurrent + offest[currentDir, 0];
                            yNext = yCurrent + offest[currentDir, 1];
                            if (++forCount > 8)
                            {
                                // All eight neighbours are empty, so the cell is isolated and the
                                // walk stays in place; IsTraceClosed records this as the first
                                // step and ends the walk on the next pass.
                                xNext = xCurrent;
                                yNext = yCurrent;
                                break;
                            }
                        }

                        // On true the walk is back on its start cell, so after the break
                        // xCurrent/yCurrent hold the start, which ClearConnectedRegion uses as its
                        // seed.
                        if (IsTraceClosed(xCurrent, yCurrent, xStart, yStart, xNext, yNext, ref xSecond, ref ySecond))
                            break;

                        // Example: currentDir 2 checks neighbour 3, offset (1,0); if that cell is
                        // foreground it is added as an outline point as well.
                        if (currentDir % 2 == 0)
                        {
                            //如果当前方向为偶数，则当前象素的上一检测顺序象素即为背景点，其余情况下不存在背景点
                            //顺时针90度即为背景方向
                            xTemp = currentDir + 1;
                            if (xTemp >= 8)
                                xTemp -= 8;
                            xBackground = xCurrent + offest[xTemp, 0];
                            yBackground = yCurrent + offest[xTemp, 1];
                            //如果背景点是前景（0），则表示是边界点，否则不是边界点
                            if (binary[yBackground * sizeX + xBackground] == 0x00)
                            {
                                edgePoints.Add(string.Format("{0},{1}", xBackground, yBackground));
                            }
                        }
                        //将下一个点设为当前点
                        xCurrent = xNext;
                        // Moves to the found cell and records it; a cell passed more than once is
                        // added each time.
                        yCurrent = yNext;
                        //记录该已检测点为边界点
                        edgePoints.Add(string.Format("{0},{1}", xCurrent, yCurrent));
                        //逆时针旋转90度即为检测方向的上一个方向。
                        currentDir -= 2;
                        // Example: a step in direction 1 starts the next search at direction 7 (1
                        // - 2 + 8).
                        if (currentDir < 0) currentDir += 8;
                    }

                    //复位已标记过的地物
                    ClearConnectedRegion(binary, sizeX, sizeY, xCurrent, yCurrent, 8);
                }
            }
            edgePoints=edgePoints.Distinct().ToList();
        }

        /// <summary>
        /// Same walk as TraceBoundaryAllDirection without the extra check of the neighbour beside
        /// each even-direction step, so only cells the walk steps onto are recorded, repeats
        /// included.
        /// </summary>
        public static void TraceBoundaryEightDirection(byte[] binary, int sizeX, int sizeY, List<string> edgePoints)
        {
            //八个方向的偏移量
            int[,] offest = new int[8, 2] { { -1, 1 }, { 0, 1 }, { 1, 1 }, { 1, 0 }, { 1, -1 }, { 0, -1 }, { -1, -1 }, { -1, 0 } };
            int xStart = 0, yStart = 0;//起始点坐标
            int xCurrent = 0, yCurrent = 0;//当前点坐标
            int xNext = 0, yNext = 0;//下一个像素点坐标
            int currentDir = 0;//当前方向
            int xSecond = -1, ySecond = -1;//first step taken out of the start point
            int forCount;
            for (int y = 0; y < sizeY; y++)
            {
                for (int x = 0; x < sizeX; x++)
                {
                    if (binary[y * sizeX + x] == 0xFF) continue;
                    //得到扫描到的前景像素点
                    xStart = x;
                    yStart = y;
                    xCurrent = xStart;
                    yCurrent = yStart;
                    xSecond = -1;
                    ySecond = -1;
                    currentDir = 0;
                    // The trace ends when it is back at the start and its next step repeats the
                    // first step taken out of the start.
                    while (true)
                    {
                        xNext = xCurrent + offest[currentDir, 0];
                        yNext = yCurrent + offest[currentDir, 1];
                        forCount = 1;
                        while (binary[yNext * sizeX + xNext] == 0xFF)
                        {
                            currentDir += 1;
                            if (currentDir >= 8)
                                currentDir -= 8;
                            xNext = xCurrent + offest[currentDir, 0];
                            yNext = yCurrent + offest[currentDir, 1];
                            if (++forCount > 8)
                            {
                                xNext = xCurrent;
                                yNext = yCurrent;
                                break;
                            }
                        }

                        if (IsTraceClosed(xCurrent, yCurrent, xStart, yStart, xNext, yNext, ref xSecond, ref ySecond))
                            break;

                        //将下一个点设为当前点
                        xCurrent = xNext;
                        yCurrent = yNext;
                        //记录该已检测点为边界点
                        edgePoints.Add(string.Format("{0},{1}", xCurrent, yCurrent));
                        //逆时针旋转90度即为检测方向的上一个方向。
                        currentDir -= 2;
                        if (currentDir < 0) currentDir += 8;
                    }

                    //复位已标记过的地物
                    ClearConnectedRegion(binary, sizeX, sizeY, xCurrent, yCurrent, 8);
                }
            }
        }

        /// <summary>
        /// Four-neighbour variant: offsets 0..3 cover the straight neighbours only, the search
        /// turns one step (mod 4) and backs up one step after each move, and a cell with no
        /// straight foreground neighbour stays put and closes on the next pass. Erasing still uses
        /// 8-connectivity, so cells joined to the group only diagonally are cleared with it
        /// although the walk never steps onto them.
        /// </summary>
        public static void TraceBoundaryFourDirection(byte[] binary, int sizeX, int sizeY, List<string> edgePoints)
        {
            //四个方向的偏移量
            int[,] offest = new int[4,2] { { 0, 1 }, { 1, 0 }, { 0, -1 }, { -1, 0 } };
            int xStart = 0, yStart = 0;//起始点坐标
            int xCurrent = 0, yCurrent = 0;//当前点坐标
            int xNext = 0, yNext = 0;//下一个像素点坐标
            int currentDir = 0;//当前方向
            int xSecond = -1, ySecond = -1;//first step taken out of the start point
            int forCount;
            for (int y = 0; y < sizeY; y++)
            {
                for (int x = 0; x < sizeX; x++)
                {
                    if (binary[y * sizeX + x] == 0xFF) continue;
                    //得到扫描到的前景像素点
                    xStart = x;
                    yStart = y;
                    xCurrent = xStart;
                    yCurrent = yStart;
                    xSecond = -1;
                    ySecond = -1;
                    currentDir = 0;
                    // The trace ends when it is back at the start and its next step repeats the
                    // first step taken out of the start.
                    while (true)
                    {
                        xNext = xCurrent + offest[currentDir, 0];
                        yNext = yCurrent + offest[currentDir, 1];
                        forCount = 1;
                        while (binary[yNext * sizeX + xNext] == 0xFF)
                        {
                            //顺时针转
                            currentDir += 1;
                            if (currentDir >= 4)
                                currentDir -= 4;
                            xNext = xCurrent + offest[currentDir, 0];
                            yNext = yCurrent + offest[currentDir, 1];
                            if (++forCount > 4)
                            {
                                xNext = xCurrent;
                                yNext = yCurrent;
                                break;
                            }
                        }

                        if (IsTraceClosed(xCurrent, yCurrent, xStart, yStart, xNext, yNext, ref xSecond, ref ySecond))
                            break;

                        //将下一个点设为当前点
                        xCurrent = xNext;
                        yCurrent = yNext;
                        //记录该已检测点为边界点
                        edgePoints.Add(string.Format("{0},{1}", xCurrent, yCurrent));
                        //逆时针旋转90度即为检测方向的上一个方向。
                        currentDir--;
                        if (currentDir < 0) currentDir += 4;
                    }
                    
                    //复位已标记过的地物
                    ClearConnectedRegion(binary, sizeX, sizeY, xCurrent, yCurrent, 8);
                }
            }
        }

        /// <summary>
        /// At the start point, notes the first step taken out of it. Returns true when the trace is
        /// back at the start and its next step repeats that first step, so the boundary is closed.
        /// </summary>
        private static bool IsTraceClosed(int xCurrent, int yCurrent, int xStart, int yStart, int xNext, int yNext, ref int xSecond, ref int ySecond)
        {
            if (xCurrent != xStart || yCurrent != yStart)
                return false;
            // Example: start (1,1) with first step to (2,1); the walk closes the next time it
            // stands on (1,1) and would step to (2,1) again.
            if (xNext == xSecond && yNext == ySecond)
                return true;
            // Cells reached on the padded grid have coordinates of at least 0, so the -1 sentinel
            // never matches a real step, and the first pass at the start always records it.
            if (xSecond < 0)
            {
                xSecond = xNext;
                ySecond = yNext;
            }
            return false;
        }

        /// <summary>
        /// Pairs are (column offset, row offset): row -1 is Down, row +1 Up, column -1 Left, column
        /// +1 Right. Entries 0..3 are the opposites of entries 4..7 in order: LeftDown/RightUp,
        /// Down/Up, LeftUp/RightDown, Left/Right.
        /// </summary>
        static int[,] Direction = new int[8, 2] { { -1, -1 }, { 0, -1 }, { -1, 1 }, { -1, 0 }, { 1, 1 }, { 0, 1 }, { 1, -1 }, { 1, 0 } };
        /// <summary>
        /// Fills only the LeftDown, Down, LeftUp and Left entries; each is the opposite of one of
        /// the other four, so running this over every sheet reaches each touching pair from one
        /// side only.
        /// </summary>
        public static void GetHalfNeighborMap(PrimaryScaleMapInfo mapNameInfo, List<PrimaryScaleMapInfo> basicMapInfos)
        {
            GetNeighborMap(mapNameInfo, basicMapInfos, enumMapDirection.LeftDown, Direction[0, 0], Direction[0, 1]);
            GetNeighborMap(mapNameInfo, basicMapInfos, enumMapDirection.Down, Direction[1, 0], Direction[1, 1]);
            GetNeighborMap(mapNameInfo, basicMapInfos, enumMapDirection.LeftUp, Direction[2, 0], Direction[2, 1]);
            GetNeighborMap(mapNameInfo, basicMapInfos, enumMapDirection.Left, Direction[3, 0], Direction[3, 1]);
        }

        /// <summary>
        /// Fills all eight directions; because Dictionary.Add is used, calling this twice for the
        /// same sheet, or after GetHalfNeighborMap, throws ArgumentException on the repeated key.
        /// </summary>
        public static void GetAllNeighborMap(PrimaryScaleMapInfo mapNameInfo, List<PrimaryScaleMapInfo> basicMapInfos)
        {
            GetNeighborMap(mapNameInfo, basicMapInfos, enumMapDirection.LeftDown, Direction[0, 0], Direction[0, 1]);
            GetNeighborMap(mapNameInfo, basicMapInfos, enumMapDirection.Down, Direction[1, 0], Direction[1, 1]);
            GetNeighborMap(mapNameInfo, basicMapInfos, enumMapDirection.LeftUp, Direction[2, 0], Direction[2, 1]);
            GetNeighborMap(mapNameInfo, basicMapInfos, enumMapDirection.Left, Direction[3, 0], Direction[3, 1]);
            GetNeighborMap(mapNameInfo, basicMapInfos, enumMapDirection.RightUp, Direction[4, 0], Direction[4, 1]);
            GetNeighborMap(mapNameInfo, basicMapInfos, enumMapDirection.Up, Direction[5, 0], Direction[5, 1]);
            GetNeighborMap(mapNameInfo, basicMapInfos, enumMapDirection.RightDown, Direction[6, 0], Direction[6, 1]);
            GetNeighborMap(mapNameInfo, basicMapInfos, enumMapDirection.Right, Direction[7, 0], Direction[7, 1]);
        }

        /// <summary>
        /// 搜索指定方向上的图幅
        /// </summary>
        /// <param name="mapInfo"></param>
        /// <param name="basicMapInfos"></param>
        private static void GetNeighborMap(PrimaryScaleMapInfo mapInfo, List<PrimaryScaleMapInfo> basicMapInfos, enumMapDirection mapDirection, int directionCol, int directionRow)
        {
            // Example: a sheet at (4,7) looking LeftDown checks cell (3,6).
            int mapCol = mapInfo.MapCol + directionCol;
            int mapRow = mapInfo.MapRow + directionRow;
            // A linear search of the whole list for each lookup; if two sheets share the cell, the
            // first in list order wins.
            PrimaryScaleMapInfo neighborMap=basicMapInfos.Where(t=>t.MapCol==mapCol && t.MapRow==mapRow).FirstOrDefault();
            // An empty name marks a missing neighbour instead of leaving the direction out, so
            // every requested direction has a key.
            if (neighborMap != null) mapInfo.NeighborMapNames.Add(mapDirection, neighborMap.MapFullName);
            else mapInfo.NeighborMapNames.Add(mapDirection, string.Empty);
        }

        /// <summary>
        /// 消除一次八邻域边界寻址得到的地物
        /// </summary>
        /// <param name="binary"></param>
        /// <param name="sizeX"></param>
        /// <param name="sizeY"></param>
        /// <param name="xPos"></param>
        /// <param name="yPos"></param>
        /// <param name="connectionType"></param>
        public static void ClearConnectedRegion(byte[] binary, int sizeX, int sizeY, int xPos, int yPos, int connectionType)
        {
            //消除地物
            int[,] se = new int[,] { { 1, 1, 1 }, { 1, 1, 1 }, { 1, 1, 1 } };
            // Type 4 sets the mask corners to -1 so growth follows straight neighbours only; any
            // other value keeps the full 3x3 mask, which is 8-connectivity.
            if (connectionType == 4)
            {
                se[0, 0] = -1;
                se[0, 2] = -1;
                se[2, 0] = -1;
                se[2, 2] = -1;
            }
            byte valueErase = 0xFF;

            // srcGray keeps the foreground cells as they are on entry; ptSeed is then reset to all
            // 255 except the seed cell, so the loop below grows a region from that one cell.
            byte[] srcGray = (byte[])binary.Clone();
            byte[] ptSeed = (byte[])binary.Clone();
            byte[] bakGray;

            //构建一个种子
            int colsRows = sizeX * sizeY;
            for (int i = 0; i < colsRows; i++)
            {
                ptSeed[i] = Byte.MaxValue;
            }
            ptSeed[yPos * sizeX + xPos] = 0;
            bakGray = (byte[])ptSeed.Clone();

            // Each pass dilates the region by one ring, then drops cells that are empty in
            // srcGray; when a pass changes nothing, the region is the whole connected group
            // containing the seed. Example: a straight run of 10 cells seeded at one end takes 10
            // passes, the last one unchanged.
            while (true)
            {
                Dilate(bakGray, ptSeed, sizeX, sizeY, se);
                BinaryAnd(ptSeed, srcGray, sizeX, sizeY);

                if (BinaryContrast(ptSeed, bakGray, sizeX, sizeY))
                    break;

                // A copy, not the same array: Dilate first resets its target to 255, so if it read
                // from and wrote to one array the region would be lost.
                bakGray = (byte[])ptSeed.Clone();
            }
            //复位
            for (int y = 0; y < sizeY; y++)
            {
                for (int x = 0; x < sizeX; x++)
                {
                    // Only cells in the grown region are set to 255; other groups in binary are
                    // left as they are, so the caller's scan still finds them.
                    if (ptSeed[y * sizeX + x] == 0)
                        binary[y * sizeX + x] = valueErase;
                }
            }
        }
        /// <summary>
        /// 膨胀
        /// </summary>
        /// <param name="binary"></param>
        /// <param name="pTo"></param>
        /// <param name="sizeX"></param>
        /// <param name="sizeY"></param>
        /// <param name="se"></param>
        private static void Dilate(byte[] binary, byte[] pTo, int sizeX, int sizeY, int[,] se)
        {
            //对结构元素进行旋转
            //即上下，左右对调
            int temp = 0;
            // Rotates the mask 180 degrees in place: row 0 swaps with row 2 reversed and the
            // middle row is reversed. The masks built by ClearConnectedRegion are symmetric, so
            // the mask passed in is the same after every call.
            for (int m = 0; m < 2; m++)
            {
                for (int n = 0; n < 3 - m; n++)
                {
                    temp = se[m, n];
                    se[m, n] = se[2 - m, 2 - n];
                    se[2 - m, 2 - n] = temp;
                }
            }

            //复位目标图像
            int colsRows = sizeX * sizeY;
            // pTo is reset in full before reading, so it must not be the same array as binary.
            for (int i = 0; i < colsRows; i++)
            {
                pTo[i] = Byte.MaxValue;
            }
            //此处两头去掉一行，加快执行速度
            for (int y = 1; y < sizeY - 1; y++)
            {
                // Border rows and columns are never written here, so they stay 255 in pTo.
                for (int x = 1; x < sizeX - 1; x++)
                {
                    //j从第一个结构元素到最后一个
                    for (int j = 0; j < 3; j++)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            if (se[j, i] == -1)
                                continue;
                            if (se[j, i] == 1)//in mask
                            {
                                // A cell becomes 0 if any masked neighbour is 0 in the source; the
                                // break skips the rest of that mask row, and later rows can only
                                // set the same 0 again.
                                if (binary[(y - 1 + j) * sizeX + (x - 1 + i)] == 0x00)
                                {
                                    pTo[y * sizeX + x] = 0x00;
                                    break;
                                }
                            }
                            else
                            {
                                // A mask value other than 1 or -1 ends the whole dilation at once;
                                // the masks built in ClearConnectedRegion hold only 1 and -1.
                                return;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 二值按位与操作
        /// 白色加上真实背景色
        /// </summary>
        /// <param name="grayRet"></param>
        /// <param name="gray"></param>
        /// <param name="sizeX"></param>
        /// <param name="sizeY"></param>
        private static void BinaryAnd(byte[] grayRet, byte[] gray, int sizeX, int sizeY)
        {
            // Forces grayRet to 255 wherever gray is 255 and leaves every other cell as it was,
            // which for 0/255 images leaves 0 only where both inputs are 0.
            for (int y = 0; y < sizeY; y++)
            {
                for (int x = 0; x < sizeX; x++)
                {
                    //如果gray为真实背景，设grayRet一样
                    if (gray[y * sizeX + x] == Byte.MaxValue)
                    {
                        grayRet[y * sizeX + x] = Byte.MaxValue;
                        continue;
                    }
                }
            }
        }
        /// <summary>
        /// 判断两个图像是否对比相同
        /// </summary>
        /// <param name="srcBinary"></param>
        /// <param name="dstBinary"></param>
        /// <param name="sizeX"></param>
        /// <param name="sizeY"></param>
        /// <returns></returns>
        private static bool BinaryContrast(byte[] srcBinary, byte[] dstBinary, int sizeX, int sizeY)
        {
            // Returns false at the first differing cell and true only when all sizeX * sizeY cells
            // match; this is ClearConnectedRegion's stop test.
            for (int y = 0; y < sizeY; y++)
            {
                for (int x = 0; x < sizeX; x++)
                {
                    if (srcBinary[y * sizeX + x] != dstBinary[y * sizeX + x])
                        return false;
                }
            }
            return true;
        }
    }
}
