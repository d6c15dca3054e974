/*
 * Finds where two rasters overlap and returns the shared strip's X/Y bounds in each raster's own
 * coordinates, together with its size in cells. CheckProjectedRaster first intersects the two
 * extents. If the Y ranges do not meet, it retries with each raster's false northing removed, and
 * if the X ranges do not meet it passes the work to CheckDifferentZoneRaster. That method orders
 * the rasters left and right by MinExtGeoX and calls CalculateHorizontalExtent, which finds the
 * overlap width by comparing the left raster's last column with the right raster's leading columns
 * pixel by pixel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAMELIO.Data.ArcGIS;
using ESRI.ArcGIS.Geometry;

namespace DRAMELIO.Check.MapEdgeMatch
{
    public class ProjectedMapIntersectUtil
    {
        /// <summary>
        /// 检查西侧影像的图像是否没有相交区域
        /// </summary>
        /// <param name="sourceRaster"></param>
        /// <param name="targetRaster"></param>
        /// <param name="sourceMinX"></param>
        /// <param name="sourceMaxX"></param>
        /// <param name="sourceMinY"></param>
        /// <param name="sourceMaxY"></param>
        /// <param name="targetMinX"></param>
        /// <param name="targetMaxX"></param>
        /// <param name="targetMinY"></param>
        /// <param name="targetMaxY"></param>
        /// <param name="blockSizeX"></param>
        /// <param name="blockSizeY"></param>
        public static void CheckProjectedRaster(RasterData sourceRaster, RasterData targetRaster, out double sourceMinX, out double sourceMaxX, out double sourceMinY, out double sourceMaxY, out double targetMinX, out double targetMaxX, out double targetMinY, out double targetMaxY, out int blockSizeX, out int blockSizeY)
        {
            // Every output starts at 0, so if neither Y test below finds an overlap, the bounds
            // and block sizes all stay 0.
            sourceMinX = 0; sourceMaxX = 0; sourceMinY = 0; sourceMaxY = 0; targetMinX = 0; targetMaxX = 0; targetMinY = 0; targetMaxY = 0; blockSizeX = 0; blockSizeY = 0;
            
            double tempMinY = Math.Max(sourceRaster.MinExtY, targetRaster.MinExtY);
            double tempMaxY = Math.Min(sourceRaster.MaxExtY, targetRaster.MaxExtY);

            double tempMinX = Math.Max(sourceRaster.MinExtX, targetRaster.MinExtX);
            double tempMaxX = Math.Min(sourceRaster.MaxExtX, targetRaster.MaxExtX);
            // Example: Y extents 100..200 and 150..300 intersect as 150..200; a minimum not below
            // the maximum means no shared rows.
            if (tempMinY < tempMaxY)//影像与影像之间存在交集区域
            {
                // Both rasters get the same X bounds here, and the block size comes from the
                // source raster's CalculateBlockSize.
                if (tempMinX < tempMaxX)
                {
                    sourceRaster.CalculateBlockSize(tempMinX, tempMaxX, tempMinY, tempMaxY, out blockSizeX,out blockSizeY);
                    sourceMinX = tempMinX; sourceMaxX = tempMaxX; targetMinX=tempMinX;targetMaxX=tempMaxX;
                }
                else
                {
                    // The Y ranges meet but the X ranges do not, so the overlap width is found
                    // from pixel content; false northings are passed as 0 because Y needs no shift
                    // on this path.
                    CheckDifferentZoneRaster(sourceRaster, targetRaster, tempMinY, tempMaxY,0.0,0.0, out sourceMinX, out sourceMaxX, out targetMinX, out targetMaxX, out blockSizeX, out blockSizeY);
                }


                sourceMinY = tempMinY; sourceMaxY = tempMaxY; targetMinY=tempMinY;targetMaxY=tempMaxY;
            }
            else //无相交区域，假偏移
            {
                // The as casts give null for a spatial reference that is not projected, and
                // reading FalseNorthing then throws NullReferenceException, so this path needs
                // both rasters in projected systems.
                ESRI.ArcGIS.Geometry.IProjectedCoordinateSystem sourcePCS = sourceRaster.SpatialReference as ESRI.ArcGIS.Geometry.IProjectedCoordinateSystem;
                ESRI.ArcGIS.Geometry.IProjectedCoordinateSystem targetPCS = targetRaster.SpatialReference as ESRI.ArcGIS.Geometry.IProjectedCoordinateSystem; 
                double sourceFalseNorthing = sourcePCS.FalseNorthing;
                double targetFalseNorthing = targetPCS.FalseNorthing;
                // Example: source Y 10,000,100..10,000,300 with false northing 10,000,000 and
                // target Y 150..250 with none become 100..300 and 150..250, which overlap at
                // 150..250. The X intersection reused below is the raw one from above.
                tempMinY = Math.Max(sourceRaster.MinExtY - sourceFalseNorthing,targetRaster.MinExtY-targetFalseNorthing);
                tempMaxY = Math.Min(sourceRaster.MaxExtY - sourceFalseNorthing,targetRaster.MaxExtY-targetFalseNorthing);
                if (tempMinY < tempMaxY)
                {
                    if (tempMinX < tempMaxX)
                    {
                        sourceRaster.CalculateBlockSize(tempMinX, tempMaxX, tempMinY, tempMaxY, out blockSizeX, out blockSizeY);
                        sourceMinX = tempMinX; sourceMaxX = tempMaxX; targetMinX = tempMinX; targetMaxX = tempMaxX;
                    }
                    else
                    {
                        CheckDifferentZoneRaster(sourceRaster, targetRaster, tempMinY, tempMaxY,sourceFalseNorthing,targetFalseNorthing, out sourceMinX, out sourceMaxX, out targetMinX, out targetMaxX, out blockSizeX, out blockSizeY);
                    }

                    // The shared Y range is turned back into each raster's own coordinates; in the
                    // example the source gets 10,000,150..10,000,250 and the target 150..250.
                    sourceMinY = tempMinY + sourceFalseNorthing; sourceMaxY = tempMaxY + sourceFalseNorthing; targetMinY = tempMinY + targetFalseNorthing; targetMaxY = tempMaxY + targetFalseNorthing;
                }
            }
        }

        /// <summary>
        /// 检查不同坐标系下的影像交集区域计算
        /// </summary>
        /// <param name="sourceRaster"></param>
        /// <param name="targetRaster"></param>
        /// <param name="minY"></param>
        /// <param name="maxY"></param>
        /// <param name="sourceFalseNorthing"></param>
        /// <param name="targetFalseNorthing"></param>
        /// <param name="sourceMinX"></param>
        /// <param name="sourceMaxX"></param>
        /// <param name="targetMinX"></param>
        /// <param name="targetMaxX"></param>
        /// <param name="blockSizeX"></param>
        /// <param name="blockSizeY"></param>
        private static void CheckDifferentZoneRaster(RasterData sourceRaster, RasterData targetRaster, double minY,double maxY, double sourceFalseNorthing,double targetFalseNorthing,
            out double sourceMinX, out double sourceMaxX, out double targetMinX, out double targetMaxX, out int blockSizeX, out int blockSizeY)
        {
           
            // The raster with the smaller MinExtGeoX is treated as the left one; the second call
            // swaps both the inputs and the out parameters, so source results still land in
            // sourceMinX/sourceMaxX.
            if (sourceRaster.MinExtGeoX <= targetRaster.MinExtGeoX)
            {
                CalculateHorizontalExtent(sourceRaster, targetRaster, minY,maxY,sourceFalseNorthing,targetFalseNorthing, out sourceMinX, out sourceMaxX, out targetMinX, out targetMaxX);
            }
            else
            {
                CalculateHorizontalExtent(targetRaster, sourceRaster, minY, maxY, targetFalseNorthing,sourceFalseNorthing, out targetMinX, out targetMaxX, out sourceMinX,out sourceMaxX);
            }

            // Sizes use the source raster's cell sizes and round to nearest: a 31-unit width with
            // cell size 2 gives (int)(15.5 + 0.5) = 16.
            blockSizeX = (int)((sourceMaxX - sourceMinX) / sourceRaster.CellSizeX + 0.5);
            blockSizeY = (int)((maxY - minY) / sourceRaster.CellSizeY + 0.5);  
        }

        /// <summary>
        /// 计算左右两图幅重叠区域的横向范围
        /// </summary>
        /// <param name="leftRaster"></param>
        /// <param name="rightRaster"></param>
        /// <param name="minY"></param>
        /// <param name="maxY"></param>
        /// <param name="leftFalseNorthing"></param>
        /// <param name="rightFalseNorthing"></param>
        /// <param name="leftMinX"></param>
        /// <param name="leftMaxX"></param>
        /// <param name="rightMinX"></param>
        /// <param name="rightMaxX"></param>
        private static void CalculateHorizontalExtent(RasterData leftRaster, RasterData rightRaster, double minY, double maxY,double leftFalseNorthing,double rightFalseNorthing,
            out double leftMinX, out double leftMaxX, out double rightMinX, out double rightMaxX
            )
        {
            //先定位左图的两图幅边界坐标范围值
            int sizeX = 1;
            int sizeY = (int)((maxY - minY) / leftRaster.CellSizeY + 0.5);
            int totalSize = sizeX * sizeY;

            //定位左图
            int leftColBegin=0;
            int leftRowBegin=0;
            // Reads one column, one cell in from the left raster's right edge, with as many rows
            // as the shared Y range holds; adding the false northing to maxY turns the shared top
            // back into the raster's own Y.
            leftRaster.MapToPixel(leftRaster.MaxExtX - leftRaster.CellSizeX, maxY+leftFalseNorthing, out leftColBegin, out leftRowBegin);
            double[] leftArray = leftRaster.ReadBlockPixels(leftColBegin, leftRowBegin, sizeX, sizeY, 0);
            //定位右图
            int rightColBegin=0;
            int rightRowBegin=0;
            // The right raster is read from its left edge at the same top; candidate columns run
            // up to 20% of its width, for example column 200 for a 1000-column image.
            rightRaster.MapToPixel(rightRaster.MinExtX, maxY+rightFalseNorthing, out rightColBegin, out rightRowBegin);
            //设定左右图幅候选框（保证即使图幅间偏移较大，也能够获取一定的列数）
            int rightColEnd = (int)(rightRaster.ImgSizeX * 0.2);

            //左图的2个边界列的完美匹配要求在影像总体列数中的占比B布尔值表示(该比例可通过匹配情况设置）
            int count2 = (int)(totalSize * 0.95);
            //记录最后满足候选框图各像素匹配个数都大于B的右图边界列号
            int count1 = 0;
            //记录是否在右图发现了严格匹配的列号
            bool flagPerfectMatch = false;

            //读取的右图块中一次读取的矩阵列数
            int rightTmpRasterCol = 200;

            //统计即使是可能交叉错开的图边界（完美匹配不正确时） 两图边界匹配相同应当尽量多
            List<int> pixelNums = new List<int>();

            // A column is a perfect match when at least 95% of its rows (truncated, so 95 of 100
            // and 95 of 101) differ from the left column by at most 5.
            int sameCount = 0;
            double colDiff = 0.0;

            // Right columns are read in blocks of at most 200, the last block shortened to end at
            // rightColEnd; if the start column is already at or past rightColEnd, nothing is read.
            while (rightColBegin < rightColEnd)
            {
                //最后一次不满足rightTmpRasterCol列时，设置当前读取的列大小
                if (rightColBegin + rightTmpRasterCol > rightColEnd)
                    rightTmpRasterCol = rightColEnd - rightColBegin;

                //读取rightColEnd的总体图像小快矩阵<待检测缓冲矩阵>
                double[] rightArray = rightRaster.ReadBlockPixels(rightColBegin, rightRowBegin, rightTmpRasterCol, sizeY, 0);
                //遍历矩阵的每列
                
                for (int col = 0; col < rightTmpRasterCol; col++)
                {
                    // The block is row-major with rightTmpRasterCol values per row, so row r of
                    // column col is at r * rightTmpRasterCol + col.
                    sameCount = 0;
                    //比较两个图幅边界的一列所有的点
                    for (int row = 0; row < sizeY; row++)
                    {
                        //相应行的像素点之差不大于5的认为同一个像素
                        colDiff = Math.Abs(leftArray[row] - rightArray[row * rightTmpRasterCol + col]);
                        if (colDiff <= 5) sameCount++;//阈值设置为5时，影像同名点差值大多分布在[-5,5](S2出控影像同名点分布正常）区间，但二者的建筑物轮廓线主线较粗会引起误差
                    }
                    pixelNums.Add(sameCount);
                    //相同的像素数量大于95%阈值
                    if (sameCount >= count2)
                    {
                        //记下右图的列坐标以及利用完美匹配标志
                        count1 = rightColBegin + col;
                        flagPerfectMatch = true;
                        // Setting rightColBegin to rightColEnd stops the outer loop once this
                        // block is done; the += below only moves it further past the end.
                        rightColBegin = rightColEnd;
                        break;
                    }
                }
                //释放右图的向量
                rightArray = null;
                //手动执行垃圾回收
                GC.Collect();

                rightColBegin += rightTmpRasterCol;
            }
            //释放左图的向量
            leftArray = null;

            //手动执行垃圾回收
            GC.Collect();

            if (!flagPerfectMatch)
            {
                // With no perfect match, count1 is the position in pixelNums of the first column
                // with the highest count, counted from the first column read; on an empty list
                // FindIndex returns -1 without calling the predicate, which gives zero-width
                // extents below.
                count1 = pixelNums.FindIndex(t=>t==pixelNums.Max());
            }

            // Both strips are count1 + 1 columns wide, measured inward from the shared edge:
            // count1 9 with cell size 0.5 gives a 5-unit strip ending at the left raster's MaxExtX
            // and one starting at the right raster's MinExtX.
            leftMinX = leftRaster.MaxExtX - (count1 + 1) * leftRaster.CellSizeX;
            leftMaxX = leftRaster.MaxExtX;
            rightMinX = rightRaster.MinExtX;
            rightMaxX = rightRaster.MinExtX + (count1 + 1) * rightRaster.CellSizeX;
        }
    }
}
