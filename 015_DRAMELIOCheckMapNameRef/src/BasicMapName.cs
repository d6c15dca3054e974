/*
 * Turns map sheet codes built on the 1:1,000,000 grid (row letter A–V, column 01–60, scale letter
 * B–K, sub-row and sub-column, optionally led by N or S) into corner coordinates, zone values and
 * neighbour codes. Public paths first run MapNameValidate, which keeps the first substring
 * matching one of four layouts, then CalculateMapNameParam splits that substring into a
 * BasicMapNameParam. CalculateExtentByMapName rewrites the static fields dr, SN, scaleLat,
 * scaleLon, d0, n and hf on each call, in the order hemisphere, InitLatidude, InitLongitude.
 * GetCentralMeridian and GetZone use the centre longitude of that extent. CalculateNeighborMapName
 * maps the sheet to a global row and column, shifts them one step and searches nearby sheets for
 * the match.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace DRAMELIO.Check.MapNameRef
{
    /// <summary>
    /// 基于1:100万图幅号测试基础空间引用
    /// </summary>
    public static class BasicMapName
    {
        #region 成员变量

        // 基准经差
        private static double baseLon = 6;
        // 基准纬差
        private static double baseLat = 4;

        // 基本比例尺的行列数
        private static List<int> rowcolnums = new List<int> { 2, 4, 12, 24, 48, 96, 192, 576, 1152, 2304 };

        // 当前比例尺纬线数
        private static double scaleLat = 0;
        // 当前比例尺经线数
        private static double scaleLon = 0;

        #region 高斯投影带相关

        //记录当前满足的条件
        private static double d0 = 31;
        /// <summary>
        /// Offset subtracted from row A before it is multiplied by 4°: 1 in the north, so row A = 1
        /// starts at the equator, and 0 in the south, where SN then mirrors the band. Like the
        /// other fields it is static, so each call to CalculateExtentByMapName overwrites the value
        /// left by the previous one.
        /// </summary>
        private static int dr = 1;
        /// <summary>
        /// Sign of the latitude band: +1 for N and -1 for S, applied to the row term in
        /// CalculateExtentByMapName.
        /// </summary>
        private static int SN = 1;

        //6度分带-31,3度分带-16,1.5度分带-8
        private static int n = 1;
        //距离3度/1.5度中线
        private static int hf = 0;

        #endregion

        #region 分幅规则

        //1、国际百万分之一分幅
        //(NA01,NA/SA01,SA) (1-60, 0-6) 行列号(1-60) 比例尺(B) 主体行（1-4） （1-12）（1000行列）
        private const string rule1 = @"(N|S)[A-V]\d{2}[B-K]\d{3}\d{3}(?!\d)";

        //2、国际五十万分之一分幅
        //(NA01,NA/SA01,SA) (1-60, 0-6) 行列号(1-60) 比例尺(C) 主体行（1-4） （1-12）（10000行列）
        private const string rule2 = @"(N|S)[A-V]\d{2}[B-K]\d{4}\d{4}";

        //3、百万分之一国家基本比例尺地图分幅
        //(NA01,NA/SA01,SA) (1-60, 0-6) 行列号(1-60) 比例尺(B) 主体行（1-4） （1-12）（1000行列）
        private const string rule3 = @"[A-V]\d{2}[B-K]\d{3}\d{3}(?!\d)";

        //4、五十万分之一国家基本比例尺地图分幅
        //(NA01,NA/SA01,SA) (1-60, 0-6) 行列号(1-60) 比例尺(C) 主体行（1-4） （1-12）（10000行列）
        private const string rule4 = @"[A-V]\d{2}[B-K]\d{4}\d{4}";

        #endregion

        #endregion

        #region 基于1:100万图幅号测试基础空间引用

        /// <summary>
        /// 根据图幅名称得到图幅数学基础范围
        /// </summary>
        /// <param name="mapName">图幅名称</param>
        /// <returns>
        /// 四角点坐标：
        /// x1,y1
        /// x2,y2
        /// x3,y3
        /// x4,y4
        /// </returns>
        public static List<double> CalculateExtentByMapName(string mapName)
        {
            mapName = mapName.ToUpper();

            // On success the out parameter overwrites mapName with only the matched code, so
            // surrounding text is dropped: "j50b001001.tif" becomes "J50B001001".
            // CalculateMapNameParam relies on this, because it reads fields at fixed offsets from
            // index 0.
            if (!MapNameValidate(mapName, out mapName))
                throw new Exception("图幅号不符合1:500 000-1:500经纬度分幅");

            BasicMapNameParam nameParam = CalculateMapNameParam(mapName);
            //赋值纬线方向的度量值
            if (nameParam.Direction == enumEarthDirection.N)
            {
                // North: the top edge of row A is (A-1)×4 + 4 = A×4°, so row J (10) tops out at
                // 40°.
                dr = 1;
                SN = 1;
            }
            else if (nameParam.Direction == enumEarthDirection.S)
            {
                // South: the top edge becomes -A×4 + 4, the side nearer the equator, so southern
                // row A (1) spans 0° down to -4°.
                dr = 0;
                SN = -1;
            }

            // scaleLat (4° divided by the sub-rows per 1:1,000,000 sheet) must be set before x1 is
            // computed, because x1 subtracts C sub-rows from the top edge.
            InitLatidude(nameParam.Scale);

            //确定一号角
            //主要纬线（已知）：南北分方向分别赋值，再减去余差
            double x1 = ((nameParam.A - dr) * 4) * SN + 4 - nameParam.C * scaleLat;

            // x1 above is the sheet's southern edge: the top of the 4° band minus C sub-rows. For
            // NJ50B001001 with scaleLat 2°, that is (10-1)×4 + 4 - 1×2 = 38, so the sheet spans
            // 38° to 40° and this centre latitude is 39. For SA01B001001, x1 = -4 + 4 - 2 = -2.
            // The centre, not an edge, picks the longitude band, so each sheet gets a single set
            // of zone values.
            double latidude = ((x1 + x1 + scaleLat) * 0.5);

            // InitLongitude sets d0, n, hf and scaleLon from this latitude. It must run before y1,
            // which reads all four.
            InitLongitude(latidude, nameParam.Scale);

            //3、6度赋值按照（31、1、0）（16、2、0）（8、4、－12）
            double y1 = ((nameParam.B - d0) * 6.0 * n) + hf + (nameParam.D - 1) * scaleLon;

            // y1 above is the western longitude. For NJ50B001001 at 39° (d0 31, n 1, hf 0,
            // scaleLon 3°) it is (50-31)×6 + 0 + 0×3 = 114. The list holds eight values as
            // longitude, latitude pairs in the order lower-left, upper-left, upper-right,
            // lower-right; here (114,38), (114,40), (117,40), (117,38).
            List<double> extent = new List<double>();
            // In the result x is longitude and y is latitude, the reverse of the local x1/y1
            // names, so each pair takes y1 first.
            double x1_result = y1;
            double y1_result = x1;

            double x2_result = y1;
            double y2_result = x1 + scaleLat;

            double x3_result = y1 + scaleLon;
            double y3_result = x1 + scaleLat;

            double x4_result = y1 + scaleLon;
            double y4_result = x1;

            extent.Add(x1_result);
            extent.Add(y1_result);

            extent.Add(x2_result);
            extent.Add(y2_result);

            extent.Add(x3_result);
            extent.Add(y3_result);

            extent.Add(x4_result);
            extent.Add(y4_result);

            return extent;
        }

        /// <summary>
        /// 基于1:100万图幅号测试图幅名称合规性
        /// </summary>
        /// <param name="mapName">输入待测试的图幅号</param>
        /// <param name="standardMapName">输出图幅号</param>
        /// <returns>图幅号匹配1-500万1/500 000-1/500都返回true，其他返回fasle</returns>
        public static bool MapNameValidate(string mapName, out string standardMapName)
        {
            // Stays empty when no rule matches.
            standardMapName = string.Empty;

            if (string.IsNullOrEmpty(mapName) || string.IsNullOrWhiteSpace(mapName))
                return false;

            mapName = mapName.ToUpper();

            // Rules are tried in order and the first match wins. rule1 and rule2 come before rule3
            // and rule4 so that an N or S prefix is kept; otherwise rule3 would match the code
            // from its second character and drop the hemisphere. The (?!\d) in rule1 and rule3
            // stops a 4-digit layout from being read as a 3-digit one: in NJ50B00010001 the six
            // digits after B are followed by another digit, so rule1 fails and rule2 matches.
            Match rM = Regex.Match(mapName, rule1);
            if (rM != null && rM.Success && rM.Value != null)
            {
                // The patterns are unanchored, so the match can start anywhere in the input, and
                // only the matched substring is handed back.
                standardMapName = rM.Value;
                return true;
            }

            // 13 characters: hemisphere, row, 2-digit column, scale, 4-digit sub-row, 4-digit
            // sub-column.
            Match rM2 = Regex.Match(mapName, rule2);
            if (rM2 != null && rM2.Success && rM2.Value != null)
            {
                standardMapName = rM2.Value;
                return true;
            }

            // No hemisphere letter here; CalculateMapNameParam reads these codes as north.
            Match rM3 = Regex.Match(mapName, rule3);
            if (rM3 != null && rM3.Success && rM3.Value != null)
            {
                standardMapName = rM3.Value;
                return true;
            }

            // 12-character form without a prefix, with 4-digit sub-row and sub-column.
            Match rM4 = Regex.Match(mapName, rule4);
            if (rM4 != null && rM4.Success && rM4.Value != null)
            {
                standardMapName = rM4.Value;
                return true;
            }

            

            return false;
        }

        /// <summary>
        /// 基于1:100万图幅号测试图幅中央子午线
        /// </summary>
        /// <param name="mapName">图幅号</param>
        /// <param name="projectZoneType">投影带类型：1表示3度带，0表示6度带</param>
        /// <returns>中央子午线</returns>
        public static double GetCentralMeridian(string mapName, bool projectZoneType)
        {
            var mapExtent = CalculateExtentByMapName(mapName);
            if (mapExtent == null)
                throw new Exception("图幅号不符合1:500 000-1:500经纬度分幅，无法计算中央经线");

            // Indexes 0 and 4 hold the western and eastern longitudes, so this is the centre
            // longitude of the sheet. NJ50B001001 gives (114 + 117) / 2 = 115.5, whose central
            // meridian is 117 for both 3-degree and 6-degree bands.
            double centralLongitude = (mapExtent[0] + mapExtent[4]) * 0.5;
            return GetCentralMeridian(centralLongitude, projectZoneType);
        }

        /// <summary>
        /// 基于1:100万图幅号测试基于经度的中央子午线
        /// </summary>
        /// <param name="longitude">经度</param>
        /// <param name="projectZoneType">投影带类型：1表示3度带，0表示6度带</param>
        /// <returns>中央子午线</returns>
        public static double GetCentralMeridian(double longitude, bool projectZoneType)
        {
            //3度带
            if (projectZoneType)
            {
                // Band k is centred on 3k and spans 3k-1.5 to 3k+1.5. For 118.6, (118.6-1.5)/3 =
                // 39.03 truncates to 39, plus 1 gives 40, so the result is 120. The 6-degree
                // branch below splits on sign because (int) truncates toward zero: 117 gives
                // (19+1)×6-3 = 117, and -117 gives (int)(-19.5) = -19, so -19×6-3 = -117.
                return ((int)((longitude - 1.5) / 3.0) + 1) * 3;
            }
            else
            {
                //6度带
                if (longitude >= 0)
                    return ((int)(longitude / 6.0) + 1) * 6 - 3;
                else
                    return (int)(longitude / 6.0) * 6 - 3;
            }
        }

        /// <summary>
        /// 基于1:100万图幅号测试基于图幅号的投影带号
        /// </summary>
        /// <param name="mapName">图幅号</param>
        /// <param name="projectZoneType">投影带类型：1表示3度带，0表示6度带</param>
        /// <returns>投影带号</returns>
        public static double GetZone(string mapName, bool projectZoneType)
        {
            var mapExtent = CalculateExtentByMapName(mapName);
            if (mapExtent == null)
                throw new Exception("图幅号不符合1:500 000-1:500经纬度分幅，无法计算投影带号");

            // Uses the same centre longitude as GetCentralMeridian; 115.5 gives zone 39 for
            // 3-degree bands and zone 50 for 6-degree bands.
            double centralLongitude = (mapExtent[0] + mapExtent[4]) * 0.5;
            return GetZone(centralLongitude, projectZoneType);
        }

        /// <summary>
        /// 基于1:100万图幅号测试基于经度的投影带号
        /// </summary>
        /// <param name="longitude">经度</param>
        /// <param name="projectZoneType">投影带类型：1表示3度带，0表示6度带</param>
        /// <returns>投影带号</returns>
        public static double GetZone(double longitude, bool projectZoneType)
        {
            //3度带
            if (projectZoneType)
            {
                // 3-degree zone k is the band centred on 3k, so 117 gives (int)(115.5/3) + 1 = 39.
                // In the 6-degree branch below, eastern longitudes add 31, which makes the zone
                // number equal the 1:1,000,000 column number (117 lies in zone and column 50).
                // Western ones use (lon+180)/6 + 1, so -117 gives 10 + 1 = 11.
                return (int)((longitude - 1.5) / 3.0) + 1;
            }
            else
            {
                //6度带
                if (longitude >= 0)
                    return (int)(longitude / 6.0) + 31;
                else
                    return (int)((longitude + 180) / 6.0) + 1;
            }
        }

        /// <summary>
        /// 计算相邻图幅号的方法
        /// </summary>
        /// <param name="mapName">原始图幅名称</param>
        /// <param name="edgeDirection">邻接边方向</param>
        /// <returns>相邻图幅号</returns>
        public static string CalculateNeighborMapName(string mapName, enumMapDirection edgeDirection)
        {
            mapName = mapName.ToUpper();
            // Validation replaces mapName with the matched code, so the layout tests below and the
            // output layout work on the same string.
            if (!MapNameValidate(mapName, out mapName))
                throw new Exception("图幅号不符合1:500 000-1:500经纬度分幅");

            BasicMapNameParam basicMapNameParam = CalculateMapNameParam(mapName);
            // Besides returning the neighbour, this call writes the global row and col into
            // basicMapNameParam itself.
            BasicMapNameParam basicMapNameNeighborParam = FindNeighborMapNameParam(edgeDirection, basicMapNameParam);

            string neighborMapName = string.Empty;
            // Inverse of the parse step: A + 64 turns 10 back into 'J'.
            string strA = Convert.ToChar(basicMapNameNeighborParam.A + 64).ToString();

            // The neighbour is written in the same layout as the input: with or without a prefix,
            // and with 3- or 4-digit sub-fields zero-padded. The prefix-free layouts write no
            // hemisphere letter, whatever Direction the neighbour has. For example, the east
            // neighbour of NJ50B001001 comes out as NJ50B001002.
            if (new Regex(rule1).IsMatch(mapName))
                neighborMapName = basicMapNameNeighborParam.Direction.ToString() + strA + basicMapNameNeighborParam.B.ToString("00") + basicMapNameNeighborParam.Scale.ToString() + basicMapNameNeighborParam.C.ToString("000") + basicMapNameNeighborParam.D.ToString("000");
            else if (new Regex(rule2).IsMatch(mapName))
                neighborMapName = basicMapNameNeighborParam.Direction.ToString() + strA + basicMapNameNeighborParam.B.ToString("00") + basicMapNameNeighborParam.Scale.ToString() + basicMapNameNeighborParam.C.ToString("0000") + basicMapNameNeighborParam.D.ToString("0000");
            else if (new Regex(rule3).IsMatch(mapName))
                neighborMapName = strA + basicMapNameNeighborParam.B.ToString("00") + basicMapNameNeighborParam.Scale.ToString() + basicMapNameNeighborParam.C.ToString("000") + basicMapNameNeighborParam.D.ToString("000");
            else if (new Regex(rule4).IsMatch(mapName))
                neighborMapName = strA + basicMapNameNeighborParam.B.ToString("00") + basicMapNameNeighborParam.Scale.ToString() + basicMapNameNeighborParam.C.ToString("0000") + basicMapNameNeighborParam.D.ToString("0000");

            return neighborMapName.ToUpper();
        }

        /// <summary>
        /// 按照邻接边方向，计算相邻图幅详细信息
        /// </summary>
        /// <param name="edgeDirection">图幅邻接边方向</param>
        /// <param name="mapNameParam">图幅信息</param>
        /// <returns>相邻图幅详细信息</returns>
        private static BasicMapNameParam FindNeighborMapNameParam(enumMapDirection edgeDirection, BasicMapNameParam mapNameParam)
        {
            int scaleNumber = GetScaleNumber(mapNameParam.Scale);
            if (mapNameParam.Direction == enumEarthDirection.N)
            {
                // The global row counts sub-rows up from the equator starting at 0, with C counted
                // down from the top of the 4° band: NJ50B001001 at scale B gives 9×2 + 2 - 1 = 19,
                // the band from 38° to 40°. The global col counts sub-columns east from column 01
                // starting at 0: 49×2 + 1 - 1 = 98.
                mapNameParam.row = (mapNameParam.A - 1) * scaleNumber + scaleNumber - mapNameParam.C;
                mapNameParam.col = (mapNameParam.B - 1) * scaleNumber + mapNameParam.D - 1;
            }
            if (mapNameParam.Direction == enumEarthDirection.S)
            {
                // Southern rows are negative and continue below the equator: SA01B001001 gives
                // (1-1)×2 - 1 = -1, C = 2 gives -2, and southern row B with C = 1 gives -3.
                mapNameParam.row = (1 - mapNameParam.A) * scaleNumber - mapNameParam.C;
                mapNameParam.col = (mapNameParam.B - 1) * scaleNumber + mapNameParam.D - 1;
            }

            //新图的行列号
            double row = 0;
            double col = 0;

            // Shifts row and col one step toward edgeDirection, wrapping col around the globe.
            CalculateNeighborMapRowCol(edgeDirection, mapNameParam, out row, out col);

            // Turns the shifted row and col back into sheet fields by searching the nearby
            // 1:1,000,000 sheets.
            BasicMapNameParam newmapNameParam = FindNeighborMapNameParam(mapNameParam, row, col);

            return newmapNameParam;
        }

        /// <summary>
        /// 计算相邻图幅图幅号信息
        /// </summary>
        /// <param name="mapNameParam">原始图幅号信息</param>
        /// <param name="row">行号</param>
        /// <param name="col">列号</param>
        /// <returns>相邻图幅号信息</returns>
        private static BasicMapNameParam FindNeighborMapNameParam(BasicMapNameParam mapNameParam, double row, double col)
        {
            int xA = mapNameParam.A;
            int xB = mapNameParam.B;
            enumMapScale xScale = mapNameParam.Scale;
            int scaleNumber = GetScaleNumber(mapNameParam.Scale);

            BasicMapNameParam newmapNameParam = new BasicMapNameParam();

            // Western, same and eastern 1:1,000,000 column numbers for the search. Columns 01 and
            // 60 wrap to each other.
            int XMinusY = 0;
            int XValue = 0;
            int XAddY = 0;

            if (xB > 1 && xB < 60)
            {
                XMinusY = xB - 1;
                XValue = xB;
                XAddY = xB + 1;
            }
            else if (xB == 1)
            {
                XMinusY = 60;
                XValue = xB;
                XAddY = xB + 1;
            }
            else if (xB == 60)
            {
                XMinusY = xB - 1;
                XValue = xB;
                XAddY = 1;
            }

            //查找北半球
            if (enumEarthDirection.N == mapNameParam.Direction)
            {
                // The search tries the 3x3 block of candidate 1:1,000,000 sheets around the
                // original and returns the first whose sub-sheet matches row and col. Rows run
                // from A to V (1 to 22), as MapNameValidate accepts.
                if (xA > 1 && xA <= 22)
                {
                    newmapNameParam = CalNorthMapNameRowCol(xA + 1, XMinusY, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;

                    newmapNameParam = CalNorthMapNameRowCol(xA, XMinusY, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;

                    newmapNameParam = CalNorthMapNameRowCol(xA - 1, XMinusY, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;

                    newmapNameParam = CalNorthMapNameRowCol(xA + 1, XValue, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;

                    newmapNameParam = CalNorthMapNameRowCol(xA, XValue, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;

                    newmapNameParam = CalNorthMapNameRowCol(xA - 1, XValue, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;

                    newmapNameParam = CalNorthMapNameRowCol(xA + 1, XAddY, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;

                    newmapNameParam = CalNorthMapNameRowCol(xA, XAddY, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;

                    newmapNameParam = CalNorthMapNameRowCol(xA - 1, XAddY, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;
                }
                else if (xA == 1)
                {
                    newmapNameParam = CalNorthMapNameRowCol(xA + 1, XMinusY, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;

                    newmapNameParam = CalNorthMapNameRowCol(xA, XMinusY, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;

                    // In northern row A the band below lies across the equator, so the southern
                    // row A sheet is tried in place of row 0.
                    newmapNameParam = CalSouthMapNameRowCol(xA, XMinusY, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;

                    newmapNameParam = CalNorthMapNameRowCol(xA + 1, XValue, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;

                    newmapNameParam = CalNorthMapNameRowCol(xA, XValue, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;

                    newmapNameParam = CalSouthMapNameRowCol(xA, XValue, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;

                    newmapNameParam = CalNorthMapNameRowCol(xA + 1, XAddY, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;

                    newmapNameParam = CalNorthMapNameRowCol(xA, XAddY, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;

                    newmapNameParam = CalSouthMapNameRowCol(xA, XAddY, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;
                }
            }

            //查找南半球图幅号
            if (enumEarthDirection.S == mapNameParam.Direction)
            {
                if (xA > 1 && xA <= 22)
                {
                    newmapNameParam = CalSouthMapNameRowCol(xA + 1, XMinusY, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;

                    newmapNameParam = CalSouthMapNameRowCol(xA, XMinusY, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;

                    newmapNameParam = CalSouthMapNameRowCol(xA - 1, XMinusY, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;

                    newmapNameParam = CalSouthMapNameRowCol(xA + 1, XValue, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;

                    newmapNameParam = CalSouthMapNameRowCol(xA, XValue, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;

                    newmapNameParam = CalSouthMapNameRowCol(xA - 1, XValue, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;

                    newmapNameParam = CalSouthMapNameRowCol(xA + 1, XAddY, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;

                    newmapNameParam = CalSouthMapNameRowCol(xA, XAddY, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;

                    newmapNameParam = CalSouthMapNameRowCol(xA - 1, XAddY, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;
                }
                else if (xA == 1)
                {
                    // In southern row A the band toward the equator is northern row A, and it is
                    // tried first; xA + 1 is the next band further south.
                    newmapNameParam = CalNorthMapNameRowCol(xA, XMinusY, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;

                    newmapNameParam = CalSouthMapNameRowCol(xA, XMinusY, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;

                    newmapNameParam = CalSouthMapNameRowCol(xA + 1, XMinusY, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;

                    newmapNameParam = CalNorthMapNameRowCol(xA, XValue, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;

                    newmapNameParam = CalSouthMapNameRowCol(xA, XValue, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;

                    newmapNameParam = CalSouthMapNameRowCol(xA + 1, XValue, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;

                    newmapNameParam = CalNorthMapNameRowCol(xA, XAddY, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;

                    newmapNameParam = CalSouthMapNameRowCol(xA, XAddY, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;

                    newmapNameParam = CalSouthMapNameRowCol(xA + 1, XAddY, scaleNumber, xScale, row, col);
                    if (newmapNameParam != null)
                        return newmapNameParam;
                }
            }

            // When every candidate search returns null, the null from the last call is what comes
            // back here.
            return newmapNameParam;
        }

        /// <summary>
        /// 计算北半球行列号
        /// </summary>
        /// <param name="mainRow">A</param>
        /// <param name="mainCol">B</param>
        /// <param name="scaleNumber">比例尺数</param>
        /// <param name="mapScale">比例尺</param>
        /// <param name="row">行号</param>
        /// <param name="col">列号</param>
        /// <returns></returns>
        private static BasicMapNameParam CalNorthMapNameRowCol(int mainRow, int mainCol, int scaleNumber, enumMapScale mapScale, double row, double col)
        {
            // Lists every sub-sheet of one 1:1,000,000 sheet, scaleNumber × scaleNumber entries: 4
            // at scale B and 5,308,416 at scale K. Each entry uses the same global row and col
            // formulas as FindNeighborMapNameParam.
            List<BasicMapNameParam> list = new List<BasicMapNameParam>();
            for (int c = 1; c <= scaleNumber; c++)
            {
                for (int d = 1; d <= scaleNumber; d++)
                {
                    list.Add(new BasicMapNameParam()
                    {
                        Direction = enumEarthDirection.N,
                        A = mainRow,
                        B = mainCol,
                        C = c,
                        D = d,
                        Scale = mapScale,
                        row = (mainRow - 1) * scaleNumber + scaleNumber - c,
                        col = (mainCol - 1) * scaleNumber + d - 1,
                    });
                }
            }

            // List.Find returns null when no sub-sheet sits at the requested row and col, which
            // tells the caller to try the next candidate.
            BasicMapNameParam newbasicmapNameParam = list.Find(x => x.row == row && x.col == col);
            list.Clear();
            list = null;
            return newbasicmapNameParam;
        }

        /// <summary>
        /// 计算南半球的行列号
        /// </summary>
        /// <param name="mainRow">A</param>
        /// <param name="mainCol">B</param>
        /// <param name="scaleNumber">比例尺数</param>
        /// <param name="mapScale">比例尺</param>
        /// <param name="row">行号</param>
        /// <param name="col">列号</param>
        /// <returns></returns>
        private static BasicMapNameParam CalSouthMapNameRowCol(int mainRow, int mainCol, int scaleNumber, enumMapScale mapScale, double row, double col)
        {
            // Same as CalNorthMapNameRowCol but with the southern row formula, which gives
            // negative rows.
            List<BasicMapNameParam> list = new List<BasicMapNameParam>();
            for (int c = 1; c <= scaleNumber; c++)
            {
                for (int d = 1; d <= scaleNumber; d++)
                {
                    list.Add(new BasicMapNameParam()
                    {
                        Direction = enumEarthDirection.S,
                        A = mainRow,
                        B = mainCol,
                        C = c,
                        D = d,
                        Scale = mapScale,
                        row = (1 - mainRow) * scaleNumber - c,
                        col = (mainCol - 1) * scaleNumber + d - 1,
                    });
                }
            }

            BasicMapNameParam newbasicmapNameParam = list.Find(x => x.row == row && x.col == col);
            list.Clear();
            list = null;
            return newbasicmapNameParam;
        }

        /// <summary>
        /// 计算相邻图幅的行列号
        /// </summary>
        /// <param name="edgeDirection">图邻接边方向</param>
        /// <param name="mapNameParam">图幅信息</param>
        /// <param name="row">相邻行号</param>
        /// <param name="col">相邻列号</param>
        private static void CalculateNeighborMapRowCol(enumMapDirection edgeDirection, BasicMapNameParam mapNameParam, out double row, out double col)
        {
            int scaleNumber = GetScaleNumber(mapNameParam.Scale);
            // Number of columns in one full turn of the globe, 60 sheets × scaleNumber: 120 at
            // scale B, so col runs from 0 to 119.
            int total = 60 * scaleNumber;
            row = 0;
            col = 0;
            switch (edgeDirection)
            {
                case enumMapDirection.E:
                    // East keeps the row; col 119 at scale B wraps to 0.
                    row = mapNameParam.row;
                    if (mapNameParam.col + 1 >= total)
                        col = 0;
                    else
                        col = mapNameParam.col + 1;
                    break;
                case enumMapDirection.NE:
                    // The diagonals combine the row step with the same column wrap used for east
                    // and west.
                    row = mapNameParam.row + 1;
                    if (mapNameParam.col + 1 >= total)
                        col = 0;
                    else
                        col = mapNameParam.col + 1;
                    break;
                // Rows do not wrap, so north of row V the neighbour is named with row W, past the
                // last row.
                case enumMapDirection.N:
                    row = mapNameParam.row + 1;
                    col = mapNameParam.col;
                    break;
                case enumMapDirection.NW:
                    row = mapNameParam.row + 1;
                    if (mapNameParam.col - 1 < 0)
                        col = total - 1;
                    else
                        col = mapNameParam.col - 1;
                    break;
                case enumMapDirection.W:
                    row = mapNameParam.row;
                    if (mapNameParam.col - 1 < 0)
                        col = total - 1;
                    else
                        col = mapNameParam.col - 1;
                    break;
                case enumMapDirection.SW:
                    row = mapNameParam.row - 1;
                    if (mapNameParam.col - 1 < 0)
                        col = total - 1;
                    else
                        col = mapNameParam.col - 1;
                    break;
                case enumMapDirection.S:
                    row = mapNameParam.row - 1;
                    col = mapNameParam.col;
                    break;
                case enumMapDirection.SE:

                    row = mapNameParam.row - 1;
                    if (mapNameParam.col + 1 >= total)
                        col = 0;
                    else
                        col = mapNameParam.col + 1;
                    break;
            }
        }

        /// <summary>
        /// 测试计算图幅参数
        /// </summary>
        /// <param name="mapName">图幅号</param>
        /// <returns>图幅参数信息</returns>
        public static BasicMapNameParam CalculateMapNameParam(string mapName)
        {
            // If no rule matches, every field keeps its default value.
            BasicMapNameParam mapNameParam = new BasicMapNameParam();

            // The substring offsets assume the code starts at index 0, as it does for the value
            // MapNameValidate outputs. The rule order is the same as in MapNameValidate.
            if (new Regex(rule1).IsMatch(mapName))
            {
                mapNameParam.Direction = EarthDirection(mapName.Substring(0, 1));
                // Converts the row letter to a number by its character code: 'A' (65) gives 1, 'J'
                // gives 10 and 'V' gives 22.
                mapNameParam.A = mapName.Substring(1, 1).ToCharArray()[0] - 64;
                mapNameParam.B = Convert.ToInt32(mapName.Substring(2, 2));
                // Parses the scale letter by name into enumMapScale.
                mapNameParam.Scale = MapScale(mapName.Substring(4, 1));
                mapNameParam.C = Convert.ToInt32(mapName.Substring(5, 3));
                mapNameParam.D = Convert.ToInt32(mapName.Substring(8, 3));
            }
            else if (new Regex(rule2).IsMatch(mapName))
            {
                mapNameParam.Direction = EarthDirection(mapName.Substring(0, 1));
                mapNameParam.A = mapName.Substring(1, 1).ToCharArray()[0] - 64;
                mapNameParam.B = Convert.ToInt32(mapName.Substring(2, 2));
                mapNameParam.Scale = MapScale(mapName.Substring(4, 1));
                mapNameParam.C = Convert.ToInt32(mapName.Substring(5, 4));
                // The D field here takes 4 digits, as rule2 matches.
                mapNameParam.D = Convert.ToInt32(mapName.Substring(9, 4));
            }
            else if (new Regex(rule3).IsMatch(mapName))
            {
                // Codes without a hemisphere letter are always read as north, and every offset is
                // one less than in the rule1 branch.
                mapNameParam.Direction = EarthDirection("N");
                mapNameParam.A = mapName.Substring(0, 1).ToCharArray()[0] - 64;
                mapNameParam.B = Convert.ToInt32(mapName.Substring(1, 2));
                mapNameParam.Scale = MapScale(mapName.Substring(3, 1));
                mapNameParam.C = Convert.ToInt32(mapName.Substring(4, 3));
                mapNameParam.D = Convert.ToInt32(mapName.Substring(7, 3));
            }
            else if (new Regex(rule4).IsMatch(mapName))
            {
                mapNameParam.Direction = EarthDirection("N");
                mapNameParam.A = mapName.Substring(0, 1).ToCharArray()[0] - 64;
                mapNameParam.B = Convert.ToInt32(mapName.Substring(1, 2));
                mapNameParam.Scale = MapScale(mapName.Substring(3, 1));
                mapNameParam.C = Convert.ToInt32(mapName.Substring(4, 4));
                mapNameParam.D = Convert.ToInt32(mapName.Substring(8, 4));
            }

            return mapNameParam;
        }

        /// <summary>
        /// 计算比例尺对应的数字
        /// </summary>
        /// <param name="scale">比例尺（1/1000000，1/500000，1/250000，1/100000，1/50000，1/25000，1/10000，1/50000，1/10000，1/5000）</param>
        /// <returns>比例尺数字</returns>
        public static int GetScaleNumber(enumMapScale scale)
        {
            // Stays 0 for any scale letter not listed below.
            int scaleNumber = 0;

            // Sub-sheets per side of one 1:1,000,000 sheet, taken from rowcolnums: B gives 2, C
            // gives 4, D gives 12, up to K with 2304.
            switch (scale)
            {
                case enumMapScale.B:
                    scaleNumber = rowcolnums[0];
                    break;
                case enumMapScale.C:
                    scaleNumber = rowcolnums[1];
                    break;
                case enumMapScale.D:
                    scaleNumber = rowcolnums[2];
                    break;
                case enumMapScale.E:
                    scaleNumber = rowcolnums[3];
                    break;
                case enumMapScale.F:
                    scaleNumber = rowcolnums[4];
                    break;
                case enumMapScale.G:
                    scaleNumber = rowcolnums[5];
                    break;
                case enumMapScale.H:
                    scaleNumber = rowcolnums[6];
                    break;
                case enumMapScale.I:
                    scaleNumber = rowcolnums[7];
                    break;
                case enumMapScale.J:
                    scaleNumber = rowcolnums[8];
                    break;
                case enumMapScale.K:
                    scaleNumber = rowcolnums[9];
                    break;
            }

            return scaleNumber;
        }

        /// <summary>
        /// 根据比例尺确定纬度
        /// </summary>
        /// <param name="scale">比例尺（1/1000000，1/500000，1/250000，1/100000，1/50000，1/25000，1/10000，1/50000，1/10000，1/5000）</param>
        private static void InitLatidude(enumMapScale scale)
        {
            // Sub-row height in degrees: 4 / 2 = 2° at scale B and 4 / 12 ≈ 0.333° at scale D.
            scaleLat = baseLat / GetScaleNumber(scale);
        }

        /// <summary>
        /// 根据比例尺/纬度确定经度（3度带，6度带，3度带）
        /// </summary>
        /// <param name="scale">比例尺（1/1000000，1/500000，1/250000，1/100000，1/50000，1/25000，1/10000，1/50000，1/10000，1/5000）</param>
        private static void InitLongitude(double latidude, enumMapScale scale)
        {
            // The band is chosen by the sheet's centre latitude. Below 60° in either hemisphere,
            // columns are 6° wide and counted from column 31 (d0), so column 50 starts at 114°.
            if (latidude > -60 && latidude < 60)
            {
                d0 = 31;
                n = 1;
                hf = 0;
            }
            else if ((latidude >= 60 && latidude < 76) || (latidude > -76 && latidude <= -60))
            {
                // From 60° to 76° north or south, n doubles the step per column to 12°, counted
                // from d0 16.
                d0 = 16;
                n = 2;
                hf = 0;
            }
            else if ((latidude >= 76 && latidude <= 88) || (latidude >= -88 && latidude <= -76))
            {
                // From 76° to 88°, n = 4 gives 24° steps from d0 8, and hf = -12 moves the start
                // 12° west. Latitudes beyond 88° match no branch, so the values from the previous
                // call remain.
                d0 = 8;
                n = 4;
                hf = -12;
            }

            // Sub-column width is n × 6 / scaleNumber: 3° at scale B below 60°, and 0.5° at scale
            // D.
            scaleLon = n * baseLon / GetScaleNumber(scale);
        }
        #endregion

        /// <summary>
        /// 获取地球方向
        /// </summary>
        /// <param name="mapName"></param>
        /// <returns></returns>
        public static enumEarthDirection GetEarthDirection(string mapName)
        {
            // Runs no validation here: the code must already start at index 0 in one of the four
            // layouts, and if none matches, the default Direction comes back.
            return CalculateMapNameParam(mapName).Direction;
        }

        /// <summary>
        /// 根据图幅号获取地球方向
        /// </summary>
        /// <param name="direction">方向字符</param>
        /// <returns>南/北</returns>
        private static enumEarthDirection EarthDirection(string direction)
        {
            // Enum.Parse throws ArgumentException if the letter is not a member name.
            return (enumEarthDirection)Enum.Parse(typeof(enumEarthDirection), direction);
        }

        /// <summary>
        /// 根据图幅号获取比例尺
        /// </summary>
        /// <param name="scale">比例尺数值</param>
        /// <returns>图幅比例尺</returns>
        private static enumMapScale MapScale(string scale)
        {
            // Parses the scale letter by name; the switch in GetScaleNumber covers members B
            // through K.
            return (enumMapScale)Enum.Parse(typeof(enumMapScale), scale);
        }
    }

    /// <summary>
    /// 图幅号参数配置类
    /// </summary>
    public class BasicMapNameParam
    {
        /// <summary>
        /// 图幅名称
        /// BF46结果如下 BF46G0010010
        /// 
        /// 实际按需求 BF46G001001 12位 或 BF46G001001001 13位
        /// </summary>
        public string MapFullName { get; set; }

        /// <summary>
        /// 南北球方向
        /// </summary>
        public enumEarthDirection Direction { get; set; }

        /// <summary>
        /// 纬线主体行
        /// </summary>
        public int A { get; set; }

        /// <summary>
        /// 经线详细行
        /// </summary>
        public int B { get; set; }

        /// <summary>
        /// 比例尺
        /// </summary>
        public enumMapScale Scale { get; set; }

        /// <summary>
        /// 纬线余差行
        /// </summary>
        public int C { get; set; }

        /// <summary>
        /// 经线余差行
        /// </summary>
        public int D { get; set; }

        /// <summary>
        /// 当前图幅的行列号
        /// </summary>
        public double row { get; set; }

        /// <summary>
        /// 当前图幅的行列号
        /// </summary>
        public double col { get; set; }
    }
}
