/*
 * Turns a large-scale sheet number of the form "Y-X" (a Y part, a dash, then an X part, each with
 * zero to three decimals) into either its four corner coordinates or the number of an adjacent
 * sheet. Both public paths first pass the name through MapNameValidate, which cuts it down to the
 * prefix matched by the first of four regex patterns. CalculateMapNameParam then splits that name
 * into numbers, looks up the sheet width and height for the scale and frame type, and picks a zoom
 * of 1 for integer names or 1000 for decimal ones. The extent path scales the numbers into
 * coordinates and adds the sheet size. The neighbor path shifts the numbers by one sheet in place
 * on the shared LargeMapNameParam object, then formats them back with the source name's decimal
 * count.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace DRAMELIO.Check.MapNameRef
{
    /// <summary>
    /// 1:2 000-1:500，图幅号计算制图范围
    /// </summary>
    public static class LargeMapName
    {
        #region 成员变量

        /// <summary>
        /// 1：500图幅编号规则
        /// </summary>
        private const string rule0 = @"^\d+\-\d+";
        /// <summary>
        /// 1：1 000图幅编号规则
        /// </summary>
        private const string rule1 = @"^\d+\.\d{1}\-\d+\.\d{1}";
        /// <summary>
        /// 1：2 000图幅编号规则
        /// </summary>
        private const string rule2 = @"^\d+\.\d{2}\-\d+\.\d{2}";
        /// <summary>
        /// 大于1：2 000图幅编号规则
        /// </summary>
        private const string rule3 = @"^\d+\.\d{3}\-\d+\.\d{3}";

        #endregion

        #region 成员方法

        /// <summary>
        /// 根据图幅号计算其制图范围
        /// </summary>
        /// <param name="mapName">图幅号</param>
        /// <param name="mapScale">分比率枚举</param>
        /// <param name="frameType">分幅类型</param>
        /// <param name="constValueX">指定横坐标常量 x1</param>
        /// <param name="constValueY">指定纵坐标常量 y2</param>
        /// <returns>图幅四个角点坐标（左下、左上、右上、右下）</returns>
        public static List<double> CalculateExtentByMapName(string mapName, enumMapScale mapScale, enumMapFrameType frameType, double constValueX, double constValueY)
        {
            // Validation must run first because it replaces mapName with the matched standard
            // prefix. Trailing text is dropped, e.g. "30.5-40.5A" becomes "30.5-40.5", so the
            // later Split sees exactly two numbers.
            if (!MapNameValidate(mapName, out mapName))
            {
                throw new Exception("图幅号不符合1:2 000-1:500正方形分幅或矩形分幅");
            }
            LargeMapNameParam mapNameParam = CalculateMapNameParam(mapName, mapScale, frameType, constValueX, constValueY);
            // Name numbers are scaled to coordinate units and shifted by the caller's constants.
            // For example, "30.5-40.5" has ZoomScale 1000, so with zero constants x1 = 40500 and
            // y1 = 30500.
            double x1 = mapNameParam.MapValueX * mapNameParam.ZoomScale + mapNameParam.ConstValueX;
            double y1 = mapNameParam.MapValueY * mapNameParam.ZoomScale + mapNameParam.ConstValueY;

            // The lower-left corner is the origin; the width (ScaleValueX) extends toward larger X
            // and the height (ScaleValueY) toward larger Y. For a 1:1000 square sheet (500 by
            // 500), the example gives (40500,30500), (40500,31000), (41000,31000), (41000,30500).
            double leftBottomX = x1;
            double leftBottomY = y1;
            double leftTopX = x1;
            double leftTopY = y1 + mapNameParam.ScaleValueY;
            double rightTopX = x1 + mapNameParam.ScaleValueX;
            double rightTopY = y1 + mapNameParam.ScaleValueY;
            double rightBottomX = x1 + mapNameParam.ScaleValueX;
            double rightBottomY = y1;
            // Corners are flattened into eight values as x,y pairs in the order lower-left,
            // upper-left, upper-right, lower-right.
            List<double> extent = new List<double>();
            extent.Add(leftBottomX);
            extent.Add(leftBottomY);
            extent.Add(leftTopX);
            extent.Add(leftTopY);
            extent.Add(rightTopX);
            extent.Add(rightTopY);
            extent.Add(rightBottomX);
            extent.Add(rightBottomY);
            return extent;
        }
        /// <summary>
        /// 计算图幅号的邻接图幅名称
        /// </summary>
        /// <param name="mapName">源图幅号</param>
        /// <param name="mapScale">分比率枚举</param>
        /// <param name="frameType">分幅类型</param>
        /// <param name="edgeDirection">移动方向</param>
        /// <returns>目标图幅名称</returns>
        public static string CalculateNeighborMapName(string mapName, enumMapScale mapScale, enumMapFrameType frameType, enumMapDirection edgeDirection)
        {
            // Delegates with both coordinate constants set to zero.
            return CalculateNeighborMapName(mapName, mapScale, 0, 0, frameType, edgeDirection);
        }
        /// <summary>
        /// 计算图幅号的邻接图幅名称
        /// </summary>
        /// <param name="mapName">源图幅号</param>
        /// <param name="mapScale">分比率枚举</param>
        /// <param name="constValueX">指定横坐标常量 x1</param>
        /// <param name="constValueY">指定纵坐标常量 y2</param>
        /// <param name="frameType">分幅类型</param>
        /// <param name="edgeDirection">移动方向</param>
        /// <returns>目标图幅名称</returns>
        public static string CalculateNeighborMapName(string mapName, enumMapScale mapScale, double constValueX, double constValueY, enumMapFrameType frameType, enumMapDirection edgeDirection)
        {
            if (!MapNameValidate(mapName, out mapName))
            {
                throw new Exception("图幅号不符合1:2 000-1:500正方形分幅或矩形分幅");
            }
            LargeMapNameParam mapNameParam = CalculateMapNameParam(mapName, mapScale, frameType, constValueX, constValueY);
            // The shift changes MapValueX and MapValueY in place on mapNameParam, so the values
            // read below belong to the neighbor, not the source.
            CalculateNeighborMapRowCol(edgeDirection, mapNameParam);
            string newMapName = string.Empty;
            // mapName is the standardized name here, and the same pattern order as in validation
            // decides how many decimals the new name keeps, so the neighbor name mirrors the
            // source format. The result is written "Y-X", Y first, matching how
            // CalculateMapNameParam split it.
            if (new Regex(rule0).IsMatch(mapName))
            {
                newMapName = mapNameParam.MapValueY.ToString("f" + 0) + "-" + mapNameParam.MapValueX.ToString("f" + 0);

            }
            else if (new Regex(rule1).IsMatch(mapName))
            {
                // For example, "30.5-40.5" at 1:1000 square moved east gets X = 40.5 + 0.5 = 41.0,
                // giving "30.5-41.0".
                newMapName = mapNameParam.MapValueY.ToString("f" + 1) + "-" + mapNameParam.MapValueX.ToString("f" + 1);
            }
            else if (new Regex(rule2).IsMatch(mapName))
            {
                newMapName = mapNameParam.MapValueY.ToString("f" + 2) + "-" + mapNameParam.MapValueX.ToString("f" + 2);
            }
            else if (new Regex(rule3).IsMatch(mapName))
            {
                newMapName = mapNameParam.MapValueY.ToString("f" + 3) + "-" + mapNameParam.MapValueX.ToString("f" + 3);
            }
            return newMapName;
        }
        /// <summary>
        /// 计算图幅号邻接图幅
        /// </summary>
        /// <param name="edgeDirection">邻近方向名称缩写</param>
        /// <param name="mapNameParam">图幅名称</param>
        /// <returns>目标图幅列值 value1 - 纵坐标 value2 - 横坐标</returns>
        private static void CalculateNeighborMapRowCol(enumMapDirection edgeDirection, LargeMapNameParam mapNameParam)
        {
            // Sheet sizes are in coordinate units, while decimal names hold thousandths of those
            // units (ZoomScale 1000), so the step is scaled by 0.001. A 500-unit sheet therefore
            // moves a decimal name by 0.5, while integer names (ZoomScale 1) move by the full
            // size.
            double zoom = mapNameParam.ZoomScale == 1 ? 1 : 0.001;
            // X grows eastward and Y northward, and diagonal directions shift both axes by one
            // sheet. The Left/Right/Up/Down aliases share the values of W/E/N/S and land in the
            // same cases; any other value leaves the numbers unchanged.
            switch (edgeDirection)
            {
                case enumMapDirection.E:
                    mapNameParam.MapValueX = mapNameParam.MapValueX + mapNameParam.ScaleValueX * zoom;//y坐标不变，x坐标向右偏移
                    break;
                case enumMapDirection.NE:
                    mapNameParam.MapValueX = mapNameParam.MapValueX + mapNameParam.ScaleValueX * zoom;
                    mapNameParam.MapValueY = mapNameParam.MapValueY + mapNameParam.ScaleValueY * zoom;
                    break;
                case enumMapDirection.N:
                    mapNameParam.MapValueY = mapNameParam.MapValueY + mapNameParam.ScaleValueY * zoom;//x坐标不变，y坐标向上偏移
                    break;
                case enumMapDirection.NW:
                    mapNameParam.MapValueX = mapNameParam.MapValueX - mapNameParam.ScaleValueX * zoom;
                    mapNameParam.MapValueY = mapNameParam.MapValueY + mapNameParam.ScaleValueY * zoom;
                    break;
                case enumMapDirection.W:
                    mapNameParam.MapValueX = mapNameParam.MapValueX - mapNameParam.ScaleValueX * zoom;//y坐标不变，x坐标向左偏移
                    break;
                case enumMapDirection.SW:
                    mapNameParam.MapValueX = mapNameParam.MapValueX - mapNameParam.ScaleValueX * zoom;
                    mapNameParam.MapValueY = mapNameParam.MapValueY - mapNameParam.ScaleValueY * zoom;
                    break;
                case enumMapDirection.S:
                    mapNameParam.MapValueY = mapNameParam.MapValueY - mapNameParam.ScaleValueY * zoom;//x坐标不变，y坐标向下偏移
                    break;
                case enumMapDirection.SE:
                    mapNameParam.MapValueX = mapNameParam.MapValueX + mapNameParam.ScaleValueX * zoom;
                    mapNameParam.MapValueY = mapNameParam.MapValueY - mapNameParam.ScaleValueY * zoom;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 计算图幅值、经纬度值、制图范围值，转换为方法
        /// </summary>
        /// <param name="mapName">图幅号</param>
        /// <param name="mapScale">分比率</param>
        /// <param name="frameType">分幅类型</param>
        /// <param name="constValueX">指定横坐标常量</param>
        /// <param name="constValueY">指定纵坐标常量</param>
        /// <returns></returns>
        public static LargeMapNameParam CalculateMapNameParam(string mapName, enumMapScale mapScale, enumMapFrameType frameType, double constValueX, double constValueY)
        {
            LargeMapNameParam mapNameParam = new LargeMapNameParam();

            // The part before the dash becomes Y and the part after becomes X. This expects the
            // standardized name from MapNameValidate; a name with no dash would have no second
            // element.
            string[] arr = mapName.Split(new char[] { '-' });
            mapNameParam.MapValueX = Convert.ToDouble(arr[1]);//横坐标
            mapNameParam.MapValueY = Convert.ToDouble(arr[0]);//纵坐标
            mapNameParam.ConstValueX = constValueX;
            mapNameParam.ConstValueY = constValueY;
            double scaleValueX, scaleValueY;
            GetMapFrameValue(mapScale, frameType, out scaleValueX, out scaleValueY);
            mapNameParam.ScaleValueX = scaleValueX;
            mapNameParam.ScaleValueY = scaleValueY;

            //图幅级数不一样，x1和 y1均相差1000倍 应当乘以缩放倍数
            if (new Regex(rule0).IsMatch(mapName))
            {
                mapNameParam.ZoomScale = 1;
            }
            else
            {
                mapNameParam.ZoomScale = 1000;
            }
            return mapNameParam;
        }
        /// <summary>
        /// 检查图幅号是否符合1:2 000-1:500分比率正方形分幅规范
        /// </summary>
        /// <param name="mapName">输入图幅号</param>
        /// <param name="standardMapName">输出标准图幅号</param>
        /// <returns>输出结果（true为符合 false为不符合）</returns>
        public static bool MapNameValidate(string mapName, out string standardMapName)
        {
            standardMapName = string.Empty;
            // IsNullOrWhiteSpace alone also covers null and empty input. Blank input fails before
            // any regex work, and the out value stays empty.
            if (string.IsNullOrEmpty(mapName) || string.IsNullOrWhiteSpace(mapName))
            {
                return false;
            }
            mapName = mapName.ToUpper();
            // Patterns are tried from fewest to most decimals, and each is anchored only at the
            // start, so the match is a prefix and trailing characters are discarded. A decimal
            // name cannot match an earlier pattern, because each pattern requires the dash right
            // after its exact decimal count; e.g. "30.25-40.25" fails rule1 at the second decimal
            // digit.
            Match match0 = Regex.Match(mapName, rule0);
            if (match0 != null && match0.Success && match0.Value != null)
            {
                standardMapName = match0.Value;
                return true;
            }
            Match match1 = Regex.Match(mapName, rule1);
            if (match1 != null && match1.Success && match1.Value != null)
            {
                standardMapName = match1.Value;
                return true;
            }
            Match match2 = Regex.Match(mapName, rule2);
            if (match2 != null && match2.Success && match2.Value != null)
            {
                standardMapName = match2.Value;
                return true;
            }
            Match match3 = Regex.Match(mapName, rule3);
            if (match3 != null && match3.Success && match3.Value != null)
            {
                standardMapName = match3.Value;
                return true;
            }
            // Reached when no pattern matches at the start, e.g. a name beginning with a letter;
            // the out value stays empty.
            return false;
        }
        /// <summary>
        /// 图廓类型及属性 取图幅范围
        /// </summary>
        /// <param name="mapScale">图幅比例尺枚举</param>
        /// <param name="frameType">图幅分幅类型</param>
        /// <param name="scaleValueX">图幅范围的X值</param>
        /// <param name="scaleValueY">图幅范围的Y值</param>
        private static void GetMapFrameValue(enumMapScale mapScale, enumMapFrameType frameType, out double scaleValueX, out double scaleValueY)
        {
            // The zero defaults remain for scales other than I, J and K, or for unmatched frame
            // types. That collapses the extent to a single point and makes the neighbor equal to
            // the source.
            scaleValueX = 0;
            scaleValueY = 0;
            switch (mapScale)
            {
                // At each scale, rectangle sheets are narrower in X than in Y (4:5). Each scale
                // halves the previous size, giving squares of 1000, 500 and 250.
                case enumMapScale.I://1：2 000
                    if (frameType == enumMapFrameType.Square)//正方形
                    {
                        scaleValueX = 1000;
                        scaleValueY = 1000;
                    }
                    if (frameType == enumMapFrameType.Rectangle)//矩形
                    {
                        scaleValueX = 800;
                        scaleValueY = 1000;
                    }
                    break;
                case enumMapScale.J://1：1 000
                    if (frameType == enumMapFrameType.Square)
                    {
                        scaleValueX = 500;
                        scaleValueY = 500;
                    }
                    if (frameType == enumMapFrameType.Rectangle)
                    {
                        scaleValueX = 400;
                        scaleValueY = 500;
                    }
                    break;
                case enumMapScale.K://1：500
                    if (frameType == enumMapFrameType.Square)
                    {
                        scaleValueX = 250;
                        scaleValueY = 250;
                    }
                    if (frameType == enumMapFrameType.Rectangle)
                    {
                        scaleValueX = 200;
                        scaleValueY = 250;
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
