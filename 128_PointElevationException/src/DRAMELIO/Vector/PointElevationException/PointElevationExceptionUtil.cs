/*
 * Checks whether an elevation point's Z value agrees with the contour lines around it. The
 * constructor builds a spatial index over the contours that match a where clause and converts the
 * search radius into layer units. Each call to StartCheckPoint then buffers the point, collects
 * the contours inside that buffer, and picks the nearest contour plus the nearest higher, lower
 * and equal-elevation contours, measured from the nearest contour's foot point. The side of a
 * contour on which each of these lies decides whether the elevation must fall above or below the
 * nearest contour. The matching range test then sets IsRight and, on failure, appends a message to
 * resultInfos. A separate group of methods splits a buffer into four pieces and interpolates an
 * elevation from the nearest contour in each by inverse distance weighting.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Linq;


namespace DRAMELIO.Vector.PointElevationException
{
    /// <summary>
    /// Keeps the index, the settings and the per-point search results in instance fields, so one
    /// instance works through points one call at a time.
    /// </summary>
    public class PointElevationExceptionUtil
    {
        /// <summary>
        /// One contour found around the checked point: Point is the foot point on that contour, Fid
        /// its object ID and Elevation its parsed elevation value. Direction is the side of the
        /// nearest contour's direction that the point lies on: for the nearest contour this is the
        /// elevation point, for the others it is their own foot point.
        /// </summary>
        private class PxlPoint
        {
            public IPoint Point { get; set; }      
            /// <summary>
            /// 高程点到Point的距离
            /// </summary>
            public double DisToCpoint { get; set; }
            /// <summary>
            /// Point到等高线的垂距
            /// </summary>
            public double DisToLint { get; set; }
            public enumDirection Direction { get; set; }
            public int Fid { get; set; }
            public double Elevation { get; set; }
        }
        #region 初始化环境
        /// <summary>
        /// Point under test and its Z value; both are set at the start of StartCheckPoint and read
        /// by every range check and message.
        /// </summary>
        private IPoint G_point = null;
        public double G_Elev { get; set; }

        /// <summary>
        /// Spatial index over the filtered contours; it stays null when no feature class is given,
        /// which makes InitialPxlPoints return 错误.
        /// </summary>
        private IIndexQuery2 ContourIndexQuery = null;
        private IFeatureClass ContourFeatureClass = null;
        /// <summary>
        /// Search radius already converted to the layer's units by GetSearchRadius.
        /// </summary>
        private double SearchRadius = 0;
        /// <summary>
        /// When true, the range tests include their end points and messages use square brackets;
        /// otherwise the ends are excluded and round brackets are used.
        /// </summary>
        private bool ElevationEqual = false;
        private string FieldName = string.Empty;

        /// <summary>
        /// Outcome of the latest check; StartCheckPoint does not reset it, so a path that runs no
        /// range test leaves the previous value in place.
        /// </summary>
        private enumCheckResult CheckResultType = enumCheckResult.正确;


        /// <summary>
        /// Messages for failed points; this class only appends to it, one entry per failed range
        /// test, so it grows across calls.
        /// </summary>
        public List<ResultInfo> resultInfos = new List<ResultInfo>();
        //风火轮符号
        private  string errtagleft = "(";
        private  string errtagright = ")";

        /// <summary>
        /// Results of InitialPxlPoints for the current point: the nearest contour and the nearest
        /// higher, lower and equal-elevation contours. All four are set to null at the start of a
        /// search, and the last three stay null when no contour of that kind is found.
        /// </summary>
        private PxlPoint NearestPoint = null;
        private PxlPoint MaxPoint = null;
        private PxlPoint MinPoint = null;
        private PxlPoint EqualPoint = null;
       
        /// <summary>
        /// The where clause limits which contours go into the index. The bracket pair chosen below
        /// matches the inclusive or exclusive range test in isright.
        /// </summary>
        public PointElevationExceptionUtil(IFeatureClass featureClass, string queryWherecause, double searchRadius,string fieldName, bool elevationEqual)
        {
            if (featureClass != null)
            {
                IQueryFilter queryFilter = new QueryFilterClass();  
                queryFilter.WhereClause = queryWherecause;
                ContourFeatureClass = featureClass;
                ContourIndexQuery = BuildIndex(featureClass, queryFilter);
            }
            else
            {
                ContourIndexQuery = null;
            }
           
            SearchRadius = GetSearchRadius(featureClass, searchRadius);
           
            FieldName = fieldName;
            ElevationEqual = elevationEqual;

            if (ElevationEqual)
            {
                errtagleft = "[";
                errtagright = "]";
            }
            else
            {
                errtagleft = "(";
                errtagright = ")";
            }
        }

        /// <summary>
        /// 计算实际空间搜索半径
        /// </summary>
        /// <param name="featureClass"></param>
        /// <param name="searchRadius"></param>
        /// <returns></returns>
        protected double GetSearchRadius(IFeatureClass featureClass,double searchRadius)
        {

            const double sphericalDegreeMeter = 1.0E-05;  //球坐标系的1度=1E-05米
            double searchRadiusTemp = 0;  //实际空间搜索半径

            // Geographic data scales the given radius by 1E-05, so 50 becomes 0.0005; projected
            // data keeps it unchanged.
            IGeoDataset geodataset = (IGeoDataset)featureClass;
            IEnvelope envelope = geodataset.Extent;

            //判断图层所用坐标系
            if (envelope.SpatialReference is IGeographicCoordinateSystem)
            {
                searchRadiusTemp = searchRadius * sphericalDegreeMeter;  //搜索半径（因为等高线为球坐标系）
            }
            else if (envelope.SpatialReference is IProjectedCoordinateSystem)
            {
                searchRadiusTemp = searchRadius;   //搜索半径（因为等高线为平坐标系）
            }
            else
            {

                #region 未定义坐标系
                // With no known coordinate system, an extent whose XMin and XMax are both at most
                // 360, for example 113 to 115, gets the scaled radius; a larger X such as 500000
                // keeps the radius as given.
                if (envelope.XMin <= 360 && envelope.XMax <= 360)  //如果 x,y坐标都小 说明该图层是球坐标系
                {
                    searchRadiusTemp = searchRadius * sphericalDegreeMeter;
                }
                else
                {
                    searchRadiusTemp = searchRadius;
                }
                #endregion
            }

            return searchRadiusTemp;
        }


        /// <summary>
        /// 要素类构建空间索引
        /// </summary>
        /// <param name="featureClass"></param>
        /// <param name="queryFilter"></param>
        /// <returns></returns>
        protected IIndexQuery2 BuildIndex(IFeatureClass featureClass, IQueryFilter queryFilter)
        {
            const double sphericalDegreeMeter = 1.0E-02;  //球坐标系的1度=0.01米
            const double projectCoordinateMeter = 1.0E+02;  //平坐标系的1米=100

            // The index covers the features returned by the filtered cursor when a filter is
            // given; otherwise only the feature class is set on it.
            IFeatureIndex2 featureIndex = new FeatureIndexClass();
            featureIndex.FeatureClass = featureClass;

            IFeatureCursor pFCursor = null;
            if (queryFilter != null)
            {
                // Non-recycling cursor, released once indexing is done.
                pFCursor = featureClass.Search(queryFilter, false);
                featureIndex.FeatureCursor = pFCursor;

            }
            IGeoDataset geodataset = (IGeoDataset)featureClass;
            IEnvelope envelope = geodataset.Extent;

            try
            {
                #region 创建索引
                // Margin added around the extent before indexing: 0.01 for degree data, 100 for
                // projected data.
                double scaleFactor = -1;

                //判断图层所用坐标系
                if (envelope.SpatialReference is IGeographicCoordinateSystem)
                {
                    scaleFactor = sphericalDegreeMeter;  // 0.01;
                }
                else if (envelope.SpatialReference is IProjectedCoordinateSystem)
                {
                    scaleFactor = projectCoordinateMeter;  //100;
                }
                else
                {
                    #region 未定义坐标系
                    // With no coordinate system and an extent under 360, the degree margin is
                    // used.
                    if (envelope.XMin >= 360 && envelope.XMax >= 360)//如果 x,y坐标都大 说明该图层是投影坐标系
                    {
                        scaleFactor = projectCoordinateMeter;  //100;
                    }
                    else
                    {
                        scaleFactor = sphericalDegreeMeter;  // 0.01;
                    }

                    #endregion
                }

                //计算索引的范围
                envelope.XMin = envelope.XMin - scaleFactor;
                // Together with the line above, this widens the extent by the margin on every
                // side; for projected data an XMin of 1000 becomes 900 and an XMax of 5000 becomes
                // 5100.
                envelope.XMax = envelope.XMax + scaleFactor;
                envelope.YMin = envelope.YMin - scaleFactor;
                envelope.YMax = envelope.YMax + scaleFactor;
                // Builds the index over the widened envelope, passing no cancel tracker.
                featureIndex.Index(null, envelope);

                if (pFCursor != null)
                {
                    ComReleaser.ReleaseCOMObject(pFCursor);
                }
                GC.Collect();
                GC.WaitForPendingFinalizers();

                #endregion
            }
            catch
            {
                // Every exception raised inside the block is replaced by this single message.
                throw new Exception("创建索引失败");
            }
            // Returned as IIndexQuery2 so that callers can ask which indexed features intersect a
            // geometry.
            return featureIndex as IIndexQuery2;
        }

        #endregion

        #region 检查环境

        /// <summary>
        /// Result of the most recent StartCheckPoint call; it holds 正确 before any check has run.
        /// </summary>
        public enumCheckResult IsRight { get { return CheckResultType; } }
        #endregion

        /// <summary>
        /// Sentinel start distance: a candidate is kept only if it is closer than 999999 units, and
        /// a DisToCpoint still equal to it afterwards means no contour of that kind was found.
        /// </summary>
        private const int FixedValue = 999999;

        #region 找最近
        /// <summary>
        /// 初始找最近的，最大的，最小的
        /// </summary>
        /// <param name="elevationPoint">高程点</param>
        /// <param name="elevationPointBuffer">指定搜索区域，应为高程点的缓冲区</param>
        /// <param name="elevationFieldNanme">通过要素索引获得的等高线高程字段名称</param>
        /// <returns></returns>
        private enumCheckStatus InitialPxlPoints(IPoint elevationPoint, IPolygon elevationPointBuffer, string elevationFieldNanme)
        {
            // Without an index nothing can be searched; StartCheckPoint maps this status to 异常.
            if (ContourIndexQuery == null)
            {
                return enumCheckStatus.错误;
            }

            //清除数据，防止多次校验？？？  否则第二次还会是之前的数据
            NearestPoint = null;
            MaxPoint = null;
            MinPoint = null;
            EqualPoint = null;

            object oids;
            // Gets the object IDs of indexed contours whose geometry meets the buffer. No hit
            // gives 不通过, which StartCheckPoint turns into 无效.
            ContourIndexQuery.IntersectedFeatures(elevationPointBuffer, out oids);
            Array Oids = oids as Array;
            if (Oids == null || Oids.Length <= 0)
            {
                return enumCheckStatus.不通过;
            }

            //最近的
            NearestPoint = new PxlPoint();
            // First pass: each candidate is measured against the elevation point itself. Because
            // the test is strict less-than, the first of two equally near contours in the returned
            // ID order wins.
            NearestPoint.DisToCpoint = FixedValue;

            foreach (var oid in Oids)
            {
                IFeature feature = ContourFeatureClass.GetFeature((int)oid);
                int iElev = feature.Fields.FindField(elevationFieldNanme);
                double felev = 0;
                if (iElev >= 0)
                {
                    // A value that cannot be parsed as a number, or a missing elevation field,
                    // aborts the whole check with an exception instead of skipping that contour.
                    if (!double.TryParse(feature.get_Value(iElev).ToString(), out felev))
                    {
                        throw new Exception("高程值无法转换为有效的数字");
                    }
                }
                else
                {
                    throw new Exception("等高线要素集中未找到高程字段：" + elevationFieldNanme);
                }

                ICurve curve = feature.ShapeCopy as ICurve;
                (curve as IPolyline).SimplifyNetwork();
                if (curve == null)
                {
                    throw new Exception("无效等高线");
                }

                IPoint pt = new PointClass();
                double distFromStart = 0;
                double dist = 0;
                bool rightSide = false;
                // dist is the shortest distance from the elevation point to the unextended curve,
                // pt is the foot point on it, and rightSide tells on which side of the curve's
                // direction the point lies.
                curve.QueryPointAndDistance(esriSegmentExtension.esriNoExtension, elevationPoint, false, pt, ref distFromStart, ref dist, ref rightSide);
                if (dist < NearestPoint.DisToCpoint)
                {
                    NearestPoint.Elevation = felev;
                    NearestPoint.Point = pt;
                    NearestPoint.DisToCpoint = dist;
                    NearestPoint.Fid = feature.OID;
                    if (rightSide)
                    {
                        NearestPoint.Direction = enumDirection.右;
                    }
                    else
                    {
                        NearestPoint.Direction = enumDirection.左;
                    }
                }

                ComReleaser.ReleaseCOMObject(feature);
                GC.Collect();
            }

            //最大最小
            MaxPoint = new PxlPoint() { DisToCpoint = FixedValue };
            MinPoint = new PxlPoint() { DisToCpoint = FixedValue };
            EqualPoint = new PxlPoint() { DisToCpoint = FixedValue };
            foreach (var oid in Oids)
            {
                // Skips the nearest contour itself so it cannot be its own neighbour; other
                // contours at the same elevation go to EqualPoint.
                if (NearestPoint.Fid == (int)oid)
                {
                    continue;
                }
                IFeature feature = ContourFeatureClass.GetFeature((int)oid);
                int iElev = feature.Fields.FindField(elevationFieldNanme);
                double felev = 0;
                if (iElev >= 0)
                {
                    if (!double.TryParse(feature.get_Value(iElev).ToString(), out felev))
                    {
                        throw new Exception("高程值无法转换为有效的数字");
                    }
                }
                else
                {
                    throw new Exception("等高线要素集中未找到高程字段：" + elevationFieldNanme);
                }

                ICurve curve = feature.ShapeCopy as ICurve;
                (curve as IPolyline).SimplifyNetwork();
                if (curve == null)
                {
                    throw new Exception("无效等高线");
                }
                IPoint pt = new PointClass();
                double distFromStart = 0;
                double dist = 0;
                bool rightSide = false;
                curve.QueryPointAndDistance(esriSegmentExtension.esriNoExtension, NearestPoint.Point, false, pt, ref distFromStart, ref dist, ref rightSide);
                // Example: with the nearest contour at 100, a 110 contour 8 units away and a 120
                // contour 3 units away are both higher candidates, and the 120 one is kept because
                // it is closer.
                if (felev > NearestPoint.Elevation)
                {
                    if (dist < MaxPoint.DisToCpoint)
                    {
                        MaxPoint.Elevation = felev;
                        MaxPoint.Point = pt;
                        MaxPoint.DisToCpoint = dist;
                        MaxPoint.Fid = feature.OID;
                    }
                }
                else if (felev < NearestPoint.Elevation)
                {
                    if (dist < MinPoint.DisToCpoint)
                    {
                        MinPoint.Elevation = felev;
                        MinPoint.Point = pt;
                        MinPoint.DisToCpoint = dist;
                        MinPoint.Fid = feature.OID;
                    }
                }
                else if (felev == NearestPoint.Elevation)
                {
                    if (dist < EqualPoint.DisToCpoint)
                    {
                        EqualPoint.Elevation = felev;
                        EqualPoint.Point = pt;
                        EqualPoint.DisToCpoint = dist;
                        EqualPoint.Fid = feature.OID;
                    }
                }

                ComReleaser.ReleaseCOMObject(feature);
                GC.Collect();
            }

            IPoint cpoint = new PointClass();
            double distAlong = 0;
            double distFromCurve = 0;
            bool rightSideA = false;
            // Side of the elevation point relative to the nearest contour; every later Direction
            // comparison uses this as the reference side.
            IFeature Nearfeature = ContourFeatureClass.GetFeature(NearestPoint.Fid);
            ICurve Nearcurve = Nearfeature.ShapeCopy as ICurve;
            Nearcurve.QueryPointAndDistance(esriSegmentExtension.esriNoExtension, elevationPoint, false, cpoint, ref distAlong, ref distFromCurve, ref rightSideA);
            if (rightSideA)
            {
                NearestPoint.Direction = enumDirection.右;
            }
            else
            {
                NearestPoint.Direction = enumDirection.左;
            }

            //重新生成最大最小（可优化）
            if (MaxPoint.DisToCpoint == FixedValue)
            {
                MaxPoint = null;
            }
            else
            {
                Nearcurve.QueryPointAndDistance(esriSegmentExtension.esriNoExtension, MaxPoint.Point, false, cpoint, ref distAlong, ref distFromCurve, ref rightSideA);
                MaxPoint.DisToLint = distFromCurve;
                if (rightSideA)
                {
                    MaxPoint.Direction = enumDirection.右;
                }
                else
                {
                    MaxPoint.Direction = enumDirection.左;
                }
            }

            if (MinPoint.DisToCpoint == FixedValue)
            {
                MinPoint = null;
            }
            else
            {
                Nearcurve.QueryPointAndDistance(esriSegmentExtension.esriNoExtension, MinPoint.Point, false, cpoint, ref distAlong, ref distFromCurve, ref rightSideA);
                MinPoint.DisToLint = distFromCurve;
                if (rightSideA)
                {
                    MinPoint.Direction = enumDirection.右;
                }
                else
                {
                    MinPoint.Direction = enumDirection.左;
                }
            }
            if (EqualPoint.DisToCpoint == FixedValue)
            {
                EqualPoint = null;
            }
            else
            {
                Nearcurve.QueryPointAndDistance(esriSegmentExtension.esriNoExtension, EqualPoint.Point, false, cpoint, ref distAlong, ref distFromCurve, ref rightSideA);
                EqualPoint.DisToLint = distFromCurve;
                if (rightSideA)
                {
                    EqualPoint.Direction = enumDirection.右;
                }
                else
                {
                    EqualPoint.Direction = enumDirection.左;
                }
            }

            return CheckInitial();

        }

        /// <summary>
        /// 以指定半径的缓冲区找最近最大最小点
        /// </summary>
        /// <param name="point"></param>
        /// <param name="searchRadius"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        private enumCheckStatus LoopInitial(IPoint point, double searchRadius, string fieldName)
        {
            // Buffers the point by the converted radius to form the search area passed to
            // InitialPxlPoints.
            ITopologicalOperator tmpTop = point as ITopologicalOperator;
            IPolygon buffer = tmpTop.Buffer(searchRadius) as IPolygon;
            // Generalization tolerance is one hundredth of the radius, for example 0.5 for a
            // radius of 50.
            buffer.Generalize(searchRadius / 100);  //保持Buffer线平滑
            enumCheckStatus iRtn = InitialPxlPoints(point, buffer, fieldName);

            return iRtn;
        }

        /// <summary>
        /// Both neighbours give 通过, only a higher one gives MAX通过, only a lower one gives MIN通过; no
        /// nearest contour, or neither neighbour, gives 不通过. An equal-elevation contour alone does
        /// not count.
        /// </summary>
        private enumCheckStatus CheckInitial()
        {
            if (NearestPoint == null)
            {
                return enumCheckStatus.不通过;
            }
            else if (MaxPoint == null & MinPoint == null)
            {
                return enumCheckStatus.不通过;
            }
            else if (MaxPoint != null & MinPoint != null)
            {
                return enumCheckStatus.通过;
            }
            else if (MaxPoint != null & MinPoint == null)
            {
                return enumCheckStatus.MAX通过;
            }
            else if (MaxPoint == null & MinPoint != null)
            {
                return enumCheckStatus.MIN通过;
            }
            else
                return enumCheckStatus.错误;

        }
        #endregion

        #region 校验

        /// <summary>
        /// Checks one point. Its Z value is the elevation being tested, and a failing range test
        /// adds one message for it.
        /// </summary>
        public void StartCheckPoint(IPoint point)
        {
            G_point = point;
            G_Elev = G_point.Z;

            enumCheckStatus resultVal = LoopInitial(point, SearchRadius, FieldName);

            switch (resultVal)
            {
                case enumCheckStatus.通过:
                    // Max and min lie on the same side of the nearest contour, so distance or the
                    // equal-elevation contour must decide which way the point goes.
                    if (MaxPoint.Direction == MinPoint.Direction)
                    {
                        if (EqualPoint == null)
                        {

                            SameDireMiniDistance();
                        }
                        else
                        {
                            EqaPointCheck();
                            EqaPointCheckMaxMin();
                        }
                    }
                    else
                    {
                        // Max and min lie on opposite sides. Sides here are only 左 or 右, so
                        // exactly one of them shares the point's side and exactly one of the
                        // checks below runs. Example: point and max both on 右 means upcheck tests
                        // whether Z lies between the nearest and the max elevations.
                        if (MaxPoint.Direction == NearestPoint.Direction)
                        {
                            upcheck();
                        }
                        if (MinPoint.Direction == NearestPoint.Direction)
                        {
                            downcheck();
                        }
                    }
                    break;
                case enumCheckStatus.MAX通过:
                    // Only a higher neighbour: without an equal contour, the max contour's side
                    // alone decides the direction; with one, the sides relative to the equal
                    // contour decide it.
                    if (EqualPoint == null)
                    {
                        CheckMax();
                    }
                    else
                    {
                        EqaPointCheck();
                        EqaPointCheckMax();
                    }
                    break;
                case enumCheckStatus.MIN通过:
                    // Only a lower neighbour, handled like the higher-only case with the min
                    // contour.
                    if (EqualPoint == null)
                    {
                        CheckMin();
                    }
                    else
                    {
                        EqaPointCheck();
                        EqaPointCheckMin();
                    }
                    break;
                case enumCheckStatus.不通过:
                    // No contours in the buffer, or a nearest contour with no higher or lower
                    // neighbour, marks the point 无效 without adding a message.
                    CheckResultType = enumCheckResult.无效;
                    break;
                case enumCheckStatus.错误:
                    // A missing index marks the point 异常.
                    CheckResultType = enumCheckResult.异常;
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// 只把有最大值
        /// </summary>
        private void CheckMax()
        {
            // Point on the max contour's side: Z must lie between the nearest and max elevations.
            // Otherwise the point is taken to lie below the nearest contour, and the lower bound
            // is mirrored from the max contour.
            if (MaxPoint.Direction == NearestPoint.Direction)
            {
                upcheck();
            }
            else
            {
                DownCheckByMax();
            }
        }
        /// <summary>
        /// 只把有最小值
        /// </summary>
        private void CheckMin()
        {
            // Point on the min contour's side: Z must lie between the min and nearest elevations.
            // Otherwise the point is taken to lie above the nearest contour, and the upper bound
            // is mirrored from the min contour.
            if (MinPoint.Direction == NearestPoint.Direction)
            {
                downcheck();
            }
            else
            {
                UpCheckByMin();
            }
        }


        /// <summary>
        /// Sides relative to the equal-elevation contour, filled by EqaPointCheck. They start as 中,
        /// and maxdire or mindire keep their earlier value when the matching neighbour is null.
        /// </summary>
        private enumDirection maxdire = enumDirection.中;
        private enumDirection mindire = enumDirection.中;
        private enumDirection nearestdire = enumDirection.中;
        /// <summary>
        /// 有三个值  最近的 最大 最小 等值点 都有
        /// </summary>
        private void EqaPointCheckMaxMin()
        {
            // Max and min lie on opposite sides of the equal contour. If the nearest contour is on
            // the min side, a point on the equal contour's side of the nearest contour is checked
            // downward, otherwise upward; if it is on the max side, that mapping is reversed.
            if (maxdire != mindire)
            {
                if (nearestdire == mindire)
                {
                    if (EqualPoint.Direction == NearestPoint.Direction)
                    {
                        downcheck();
                    }
                    else
                    {
                        upcheck();
                    }
                }
                else
                {
                    if (EqualPoint.Direction == NearestPoint.Direction)
                    {
                        upcheck();
                    }
                    else
                    {
                        downcheck();
                    }
                }
            }
            else
            {
                // Max and min lie on the same side of the equal contour, so the decision falls
                // back to comparing distances.
                SameDireMiniDistance();

            }
        }

        /// <summary>
        /// 只有等值和最大值
        /// </summary>
        private void EqaPointCheckMax()
        {
            // Max lies across the equal contour from the nearest contour: a point facing the equal
            // contour is checked downward with the mirrored bound, otherwise upward against the
            // max.
            if (maxdire != nearestdire )
            {

                if (EqualPoint.Direction == NearestPoint.Direction)
                {
                    DownCheckByMax();
                }
                else
                {
                    upcheck();
                }
            }
            else
            {
                // Sides are only 左 or 右 here, so these four branches reduce to: upcheck when the
                // max contour is on the point's side of the nearest contour, DownCheckByMax
                // otherwise.
                if (EqualPoint.Direction == NearestPoint.Direction)
                {
                    if (MaxPoint.Direction == EqualPoint.Direction)
                    {
                        upcheck();
                    }
                    else
                    {
                        DownCheckByMax();
                    }
                }
                else
                {
                    if (MaxPoint.Direction == EqualPoint.Direction)
                    {
                        DownCheckByMax();
                    }
                    else
                    {
                        upcheck();
                    }
                }
            }
        }


        /// <summary>
        /// CheckEqaPointMin等值-》最小
        /// </summary>
        private void EqaPointCheckMin()
        {
            // Min lies across the equal contour from the nearest contour: a point facing the equal
            // contour is checked upward with the mirrored bound, otherwise downward against the
            // min.
            if (mindire != nearestdire)
            {
                if (EqualPoint.Direction == NearestPoint.Direction)
                {
                    UpCheckByMin();
                }
                else
                {
                    downcheck();
                }
            }
            else
            {
                // As in EqaPointCheckMax, these branches reduce to: downcheck when the min contour
                // is on the point's side of the nearest contour, UpCheckByMin otherwise.
                if (EqualPoint.Direction == NearestPoint.Direction)
                {
                    if (MinPoint.Direction == EqualPoint.Direction)
                    {
                        downcheck();
                    }
                    else
                    {
                        UpCheckByMin();
                    }
                }
                else
                {
                    if (MinPoint.Direction == EqualPoint.Direction)
                    {
                        UpCheckByMin();
                    }
                    else
                    {
                        downcheck();
                    }
                }
            }

        }

        /// <summary>
        /// Projects the min, max and nearest foot points onto the equal-elevation contour and
        /// records the side of each. It must run before the EqaPointCheckMaxMin, EqaPointCheckMax
        /// and EqaPointCheckMin deciders, which read these three fields.
        /// </summary>
        private void EqaPointCheck()
        {
            IPoint cpoint = new PointClass();
            double distAlong = 0;
            double distFromCurve = 0;
            bool rightSideA = false;
            IFeature Equafeature = ContourFeatureClass.GetFeature(EqualPoint.Fid);
            ICurve Equacurve = Equafeature.ShapeCopy as ICurve;
            if (MinPoint != null)
            {
                Equacurve.QueryPointAndDistance(esriSegmentExtension.esriNoExtension, MinPoint.Point, false, cpoint, ref distAlong, ref distFromCurve, ref rightSideA);
                if (rightSideA)
                {
                    mindire = enumDirection.右;
                }
                else
                {
                    mindire = enumDirection.左;
                }
            }

            if (MaxPoint != null)
            {
                Equacurve.QueryPointAndDistance(esriSegmentExtension.esriNoExtension, MaxPoint.Point, false, cpoint, ref distAlong, ref distFromCurve, ref rightSideA);
                if (rightSideA)
                {
                    maxdire = enumDirection.右;
                }
                else
                {
                    maxdire = enumDirection.左;
                }
            }
            Equacurve.QueryPointAndDistance(esriSegmentExtension.esriNoExtension, NearestPoint.Point, false, cpoint, ref distAlong, ref distFromCurve, ref rightSideA);
            if (rightSideA)
            {
                nearestdire = enumDirection.右;
            }
            else
            {
                nearestdire = enumDirection.左;
            }




        }

        /// <summary>
        /// 校验获得的三个等高线在最近点同侧时的情况
        /// </summary>
        private void SameDireMiniDistance()
        {
            // When MaxPoint and MinPoint share a Direction, as on the call from StartCheckPoint,
            // the distance order selects one pair of tests and the point's side selects one test
            // within it. Example: max 9 and min 4 units from the foot point, with the point on the
            // other side, gives upcheck; with the point on their side, downcheck. Equal distances
            // run no test.
            if (MaxPoint.DisToCpoint > MinPoint.DisToCpoint && NearestPoint.Direction != MaxPoint.Direction)
            {
                upcheck();
            }
            if (MaxPoint.DisToCpoint < MinPoint.DisToCpoint && NearestPoint.Direction != MaxPoint.Direction)
            {
                downcheck();
            }
            if (MaxPoint.DisToCpoint > MinPoint.DisToCpoint && NearestPoint.Direction == MinPoint.Direction)
            {
                downcheck();
            }
            if (MaxPoint.DisToCpoint < MinPoint.DisToCpoint && NearestPoint.Direction == MaxPoint.Direction)
            {
                upcheck();
            }
        }

        #region 最大最小点异侧   以最近点为主体    G不能大于2*nearestPoint-    minPoint小于近点
        private void UpCheckByMin()
        {
            // Only a lower neighbour is usable, but the point lies above the nearest contour, so
            // the upper bound is mirrored: with nearest 100 and min 90, Z must lie between 100 and
            // 2*100-90=110.
            if (isright(G_Elev, 2 * NearestPoint.Elevation - MinPoint.Elevation, NearestPoint.Elevation))
            {
                CheckResultType = enumCheckResult.正确;
            }
            else
            {
                CheckResultType = enumCheckResult.错误;
                resultInfos.Add(new ResultInfo{point = G_point, info =String.Format( "高程点与等高线矛盾(上)：高程{0}不在{1}{2},{3}{4}范围内",G_Elev,errtagleft,NearestPoint.Elevation,2*NearestPoint.Elevation-MinPoint.Elevation,errtagright )});
                          
            }               
        }

        /// <summary>
        ///最大点大于G 异侧
        /// </summary>
        private void DownCheckByMax()
        {
            // Mirrored lower bound: with nearest 100 and max 110, Z must lie between 2*100-110=90
            // and 100.
            if (isright(G_Elev, NearestPoint.Elevation, 2 * NearestPoint.Elevation - MaxPoint.Elevation))
            {
                CheckResultType = enumCheckResult.正确;
            }
            else
            {
                CheckResultType = enumCheckResult.错误;
                resultInfos.Add(new ResultInfo { point = G_point, info = String.Format("高程点与等高线矛盾(下)：高程{0}不在{1}{2},{3}{4}范围内", G_Elev, errtagleft, 2*NearestPoint.Elevation-MaxPoint.Elevation, NearestPoint.Elevation,errtagright) });
            }
        }

        
        #endregion

        #region 最近点异侧
        /// <summary>
        /// 同侧
        /// </summary>
        private void downcheck()
        {
            // Z must lie between the min contour's elevation and the nearest contour's; with 90
            // and 100, 95 passes, while 90 or 100 pass only when ElevationEqual is set.
            if (isright(G_Elev, NearestPoint.Elevation, MinPoint.Elevation))
            {
                CheckResultType = enumCheckResult.正确;
            }
            else
            {
                CheckResultType = enumCheckResult.错误;
                resultInfos.Add(new ResultInfo { point = G_point, info = String.Format("高程点与等高线矛盾（下）：高程{0}不在{1}{2},{3}{4}范围内", G_Elev, errtagleft, MinPoint.Elevation, NearestPoint.Elevation,errtagright) });
            }
        }

        private void upcheck()
        {
            // Z must lie between the nearest contour's elevation and the max contour's; a failure
            // records 错误 and a message showing that range.
            if (isright(G_Elev, MaxPoint.Elevation, NearestPoint.Elevation))
            {
                CheckResultType = enumCheckResult.正确;
            }
            else
            {
                CheckResultType = enumCheckResult.错误;
                resultInfos.Add(new ResultInfo{point = G_point, info = String.Format("高程点与等高线矛盾（上）：高程{0}不在{1}{2},{3}{4}范围内", G_Elev, errtagleft, NearestPoint.Elevation, MaxPoint.Elevation,errtagright)});
            }
        }

        /// <summary>
        /// Tests mine &lt; e &lt; maxe, or mine &lt;= e &lt;= maxe when ElevationEqual is set;
        /// callers pass the upper bound second. If maxe is below mine, no value passes.
        /// </summary>
        public bool isright(double e, double maxe, double mine)
        {

            if (ElevationEqual)
            {
                if (e>= mine & e <= maxe)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (e > mine & e < maxe)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        #endregion

        #endregion



        #region 插值方法（先不出）

        /// <summary>
        /// 获得十字方向四个象限的polygon
        /// </summary>
        /// <param name="cpoint"></param>
        /// <param name="r">十字方向的矩形的边长</param>
        /// <returns></returns>
        private IList<Quadrant> GetQuadrant(IPoint cpoint, double r)
        {

            // Builds four pieces of a circle of radius r around cpoint and tags them type 1 to 4
            // in the order the cuts produce them, each carrying cpoint as its centre.
            IList<Quadrant> Qrtlist = new List<Quadrant>();
            //十字方向的四个邻近点
            IPoint D_point = new PointClass();
            IPoint U_point = new PointClass();
            IPoint R_point = new PointClass();
            IPoint L_point = new PointClass();

            // The cross lines reach 1.1*r from the centre, for example 11 units for an r of 10, so
            // each one fully crosses the buffer before cutting it.
            U_point.X = cpoint.X;
            U_point.Y = cpoint.Y + r * 1.1;

            D_point.X = cpoint.X;
            D_point.Y = cpoint.Y - r * 1.1;

            L_point.X = cpoint.X - r * 1.1;
            L_point.Y = cpoint.Y;

            R_point.X = cpoint.X + r * 1.1;
            R_point.Y = cpoint.Y;


            ILine horiLine, vertLine;

            ISegmentCollection horiLines = new PolylineClass();

            ISegmentCollection vertLines = new PolylineClass();

            horiLine = new LineClass();
            horiLine.PutCoords(L_point, R_point);

            vertLine = new LineClass();
            vertLine.PutCoords(D_point, U_point);
            horiLines.AddSegment(horiLine);
            vertLines.AddSegment(vertLine);

            ITopologicalOperator para1 = cpoint as ITopologicalOperator;
            IPolygon buffer = para1.Buffer(r) as IPolygon;
            ITopologicalOperator tmpTop = buffer as ITopologicalOperator;
            IGeometry leftGeo, rightGeo, rightupGeo, rightdownGeo, downGeo, upGeo;
            // The buffer is cut by the horizontal line, then each half by the vertical line,
            // giving the four pieces.
            tmpTop.Cut(horiLines as IPolyline, out leftGeo, out rightGeo);
            tmpTop = leftGeo as ITopologicalOperator;
            tmpTop.Cut(vertLines as IPolyline, out upGeo, out downGeo);
            tmpTop = rightGeo as ITopologicalOperator;
            tmpTop.Cut(vertLines as IPolyline, out rightupGeo, out rightdownGeo);


            Quadrant quad1 = new Quadrant { QuadrantPolygon = downGeo as IPolygon, type = 1, CenterPoint = cpoint };
            Quadrant quad2 = new Quadrant { QuadrantPolygon = upGeo as IPolygon, type = 2, CenterPoint = cpoint };
            Quadrant quad3 = new Quadrant { QuadrantPolygon = rightupGeo as IPolygon, type = 3, CenterPoint = cpoint };
            Quadrant quad4 = new Quadrant { QuadrantPolygon = rightdownGeo as IPolygon, type = 4, CenterPoint = cpoint };

            Qrtlist.Add(quad1);
            Qrtlist.Add(quad2);
            Qrtlist.Add(quad3);
            Qrtlist.Add(quad4);
            return Qrtlist;
        }

        /// <summary>
        /// 根据象限获得每个象限上最近的线上的点,已过滤磁三条矩形四个角的线，因为这个角可能就是轨迹点
        /// </summary>
        /// <param name="Qrtlist"></param>
        /// <returns></returns>
        private void FilterNearestPoint(IList<Quadrant> Qrtlist, string ElevFieldNanme)
        {
            // Returns without changing any quadrant when no feature class was given.
            if (ContourFeatureClass == null)
            {
                return;
            }

            foreach (var item in Qrtlist)
            {

                object oids;
                ContourIndexQuery.IntersectedFeatures(item.QuadrantPolygon, out oids);
                Array Oids = oids as Array;
                if (Oids == null || Oids.Length <= 0)
                {
                    continue;
                }
                // Closest distance so far in this quadrant, restarted at the sentinel for each
                // quadrant. A quadrant with no contours keeps its NearestPoint as it was.
                double d = FixedValue;
                foreach (var oid in Oids)
                {
                    IFeature feature = ContourFeatureClass.GetFeature((int)oid);
                    int iElev = feature.Fields.FindField(ElevFieldNanme);
                    double felev = 0;
                    if (iElev >= 0)
                    {
                        if (!double.TryParse(feature.get_Value(iElev).ToString(), out felev))
                        {
                            throw new Exception("高程值无法转换为有效的数字");
                        }
                    }
                    else
                    {
                        throw new Exception("等高线要素集中未找到高程字段：" + ElevFieldNanme);
                    }

                    ITopologicalOperator tempp = feature.ShapeCopy as ITopologicalOperator;
                    // Only the part of the contour inside the quadrant is measured, so the foot
                    // point found lies in that quadrant.
                    ICurve tmpcurve = tempp.Intersect(item.QuadrantPolygon, esriGeometryDimension.esriGeometry1Dimension) as ICurve;
                    if (tmpcurve == null)
                    {
                        throw new Exception("无效等高线");
                    }
                    if (item.CenterPoint == null)
                    {
                        throw new Exception("无效中心点");
                    }

                    IPoint tmpPoint = new PointClass();
                    double distAlong = 0;
                    double dist = 0;
                    bool rightSide = false;
                    tmpcurve.QueryPointAndDistance(esriSegmentExtension.esriNoExtension, item.CenterPoint, false, tmpPoint, ref distAlong, ref dist, ref rightSide);
                    if (dist < d)
                    {
                        d = dist;
                        // The contour elevation is stored as the foot point's Z, so the
                        // interpolation reads elevations from the points themselves.
                        tmpPoint.Z = felev;
                        item.NearestPoint = tmpPoint;
                        item.NearDist = dist;
                    }
                }
            }
        }


        /// <summary>
        /// 是否存在可用的四个参考高程点
        /// </summary>
        /// <param name="Qrtlist"></param>
        /// <returns></returns>
        private bool JudgeVailable(IList<Quadrant> Qrtlist)
        {
            // Returns false as soon as any quadrant lacks a nearest point; an empty list gives
            // true.
            foreach (var item in Qrtlist)
            {
                IPoint point = item.NearestPoint;
                if (point == null)
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// 系数=距离的倒数比上所有距离倒数和,三个象限求取高程值。  插值法
        /// </summary>
        /// <param name="Qrtlist"></param>
        /// <returns></returns>
        private bool GetEleValue(IList<Quadrant> Qrtlist, out double elev)
        {
            IPoint upPoint = new PointClass();
            IPoint rightUpPoint = new PointClass();
            IPoint rightDownPoint = new PointClass();
            IPoint downPoint = new PointClass();
            double upDist = 0;
            double rightupDist = 0;
            double rightdownDist = 0;
            double downDist = 0;

            foreach (var item in Qrtlist)
            {

                // Type 1 fills rightUpPoint, 2 fills rightDownPoint, 3 fills downPoint and 4 fills
                // upPoint.
                switch (item.type)
                {
                    case 1:
                        rightUpPoint = item.NearestPoint;
                        rightupDist = item.NearDist;
                        break;
                    case 2:
                        rightDownPoint = item.NearestPoint;
                        rightdownDist = item.NearDist;
                        break;
                    case 3:
                        downPoint = item.NearestPoint;
                        downDist = item.NearDist;
                        break;
                    case 4:
                        upPoint = item.NearestPoint;
                        upDist = item.NearDist;
                        break;
                }
            }


            // Triangle of the rightUp, up and rightDown points; when it contains the checked point
            // those three are interpolated, otherwise the up, down and rightDown points are used.
            IPointCollection ClosedPolyline = new PolygonClass();
            ClosedPolyline.AddPoint(rightUpPoint);
            ClosedPolyline.AddPoint(upPoint);
            ClosedPolyline.AddPoint(rightDownPoint);
            IRelationalOperator re = ClosedPolyline as IRelationalOperator;

            if (re.Contains(G_point))
            {

                return getelev(rightUpPoint.Z, rightupDist, upPoint.Z, upDist, rightDownPoint.Z, rightdownDist, out elev);
            }
            else
            {
                return getelev(upPoint.Z, upDist, downPoint.Z, downDist, rightDownPoint.Z, rightdownDist, out elev);
            }
        }


        /// <summary>
        /// Inverse distance weighting: elevations 100, 110 and 120 at distances 1, 2 and 4 get
        /// weights 1, 0.5 and 0.25, giving (100+55+30)/1.75 ≈ 105.71.
        /// </summary>
        private bool getelev(double e1, double d1, double e2, double d2, double e3, double d3, out double elev)
        {
            // Three equal elevations give no spread to test against, so elev becomes -9999 and the
            // result is false.
            if (e1 == e2 && e2 == e3)
            {
                elev = -9999;
                return false;
            }
            elev = (e1 / d1 + e2 / d2 + e3 / d3) / (1 / d1 + 1 / d2 + 1 / d3);

            IList<double> list = new List<double>() { e1, e2, e3 };
            // elev is always set on this path, but the result is true only when the checked
            // point's Z lies strictly between the lowest and highest of the three elevations.
            if (G_point.Z < list.Max() && G_point.Z > list.Min())
            {
                return true;

            }
            return false;
        }
        #endregion
    }


}
