/*
 * Decides whether two ArcObjects geometries (points, polylines, polygons) occupy the same location
 * within a distance tolerance and, for lines and areas, a rate threshold. SpatialLocationTool is
 * the entry point: its line and area methods first screen the pair with a cheap disjoint or
 * distance test. Then, depending on the value of the ref rate argument, they either delegate to a
 * strict or loose SpatialRelationalTool predicate or compute an overlap ratio from buffers and
 * intersections. The rate argument is both input and output: callers pass a threshold and may get
 * back the measured ratio, 1 or 0. Several paths simplify or re-reference the caller's geometries
 * in place, and temporary COM geometries are released before a forced garbage collection.
 * enumCompareType lists the two comparison modes with Chinese-named aliases.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using ESRI.ArcGIS.Geometry;
using System.Runtime.InteropServices;
using DRAMELIO.Check;

namespace DRAMELIO.Check.ValueOrLocationContrast
{
    /// <summary>
    /// Results come either from m_RelTool's predicates or from ratios measured here. That helper is
    /// the only instance state, so one instance serves any number of calls.
    /// </summary>
    public class SpatialLocationTool
    {
        /// <summary>
        /// Helper that performs the actual relational tests. It is created in the constructor and
        /// used by every SameLocation method.
        /// </summary>
        private SpatialRelationalTool m_RelTool = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public SpatialLocationTool()
        {
            if (m_RelTool == null)
            {
                m_RelTool = new SpatialRelationalTool();
            }
        }

        /// <summary>
        /// 点与点(在容差范围内视为微观上的位置相同)
        /// </summary>
        /// <param name="pPnt1">输入点</param>
        /// <param name="pPnt2">目标点</param>
        /// <param name="pDistTolerance">容差_米</param>
        public bool SameLocationPxP(IPoint pPnt1, IPoint pPnt2, double pDistTolerance, ref double pRateTolerance)
        {
            // The incoming rate is ignored and overwritten with 1 on a match and 0 otherwise, so
            // point pairs are all-or-nothing. A match is distance <= tolerance, so a tolerance of
            // 0 requires exact coincidence.
            if (m_RelTool.PointOnPoint(pPnt1, pPnt2, pDistTolerance))
            {
                pRateTolerance = 1;
                return true;
            }
            else
            {
                pRateTolerance = 0;
                return false;
            }
        }

        /// <summary>
        /// 点与线(在容差范围内视为微观上的位置相同)
        /// </summary>
        /// <param name="pPnt">输入点</param>
        /// <param name="pLine">目标线</param>
        /// <param name="pDistTolerance">容差_米</param>
        public bool SameLocationPxL(IPoint pPnt, IPolyline pLine, double pDistTolerance, ref double pRateTolerance)
        {
            // Same all-or-nothing scheme as the point pair: a point within the tolerance of any
            // part of the line counts as a match.
            if (m_RelTool.PointOnLine(pPnt, pLine, pDistTolerance))
            {
                pRateTolerance = 1;
                return true;
            }
            else
            {
                pRateTolerance = 0;
                return false;
            }
        }

        /// <summary>
        /// 点与面(在容差范围内视为微观上的位置相同)
        /// </summary>
        /// <param name="pPnt">输入点</param>
        /// <param name="pArea">目标面</param>
        /// <param name="pDistTolerance">容差_米</param>
        public bool SameLocationPxA(IPoint pPnt, IPolygon pArea, double pDistTolerance, ref double pRateTolerance)
        {
            // With a positive tolerance the point must lie strictly nearer than that distance to
            // the polygon, which includes points inside it. With zero tolerance the polygon must
            // contain the point.
            if (m_RelTool.PointInArea(pPnt, pArea, pDistTolerance))
            {
                pRateTolerance = 1;
                return true;
            }
            else
            {
                pRateTolerance = 0;
                return false;
            }
        }

        /// <summary>
        /// 线与线
        /// </summary>
        /// <param name="pJudgeLine">判断线</param>
        /// <param name="pTargetLine">目标线</param>
        /// <param name="pDistTolerance">距离容差</param>
        /// <param name="pRateTolerance">比例阈值</param>
        /// <returns>相同(true)/不同(false)</returns>
        public bool SameLocationLxL(IPolyline pJudgeLine, IPolyline pTargetLine, double pDistTolerance, ref double pRateTolerance)
        {
            // Cheap screen first: if the lines are already too far apart, no buffer work is done
            // and the caller reads back a ratio of 0.
            if (!ProbSameLocation(pJudgeLine, pTargetLine, pDistTolerance))
            {
                pRateTolerance = 0;
                return false;
            }

            // A threshold of 1 or more asks for full containment within the tolerance. The rate
            // argument is left unchanged on this branch.
            if (pRateTolerance >= 1)
            {
                return m_RelTool.LineOnLine(pJudgeLine, pTargetLine, pDistTolerance);
            }

            // A fractional threshold asks what share of the judge line's length lies within the
            // tolerance of the target line.
            if (pRateTolerance > 0 && pRateTolerance < 1)
            {
                // Both calls can only raise the tolerance, so it ends as the largest of the input
                // and the two references' minimum steps.
                ControlPrecision(pJudgeLine.SpatialReference, ref pDistTolerance);
                ControlPrecision(pTargetLine.SpatialReference, ref pDistTolerance);

                ITopologicalOperator2 pTopo = (ITopologicalOperator2)pTargetLine;
                // Clearing the flag makes Simplify actually run. This alters the caller's target
                // line in place.
                pTopo.IsKnownSimple = false;
                pTopo.Simplify(); //先要打断线，否则可能会有M值，导致缓冲失败。                

                //缓冲区
                IGeometry pBuffer = pTopo.Buffer(pDistTolerance);
                IRelationalOperator pRelOp = pBuffer as IRelationalOperator;
                //生成的缓冲区被使用线完全包围，则认为测试线肯定与使用线相似
                if (pRelOp.Contains(pJudgeLine))
                {
                    pRateTolerance = 1;
                    return true;
                }

                ITopologicalOperator2 pTopo2 = pBuffer as ITopologicalOperator2;
                pTopo2.IsKnownSimple = false;
                pTopo2.Simplify();

                //缓冲区和测试线相交的几何，用这个几何的长度比测试线总长，以确定相似百分比
                IGeometry pIntersect = pTopo2.Intersect(pJudgeLine, esriGeometryDimension.esriGeometry1Dimension);

                double totValue = CalGeometryValue(pJudgeLine);
                double insValue = CalGeometryValue(pIntersect);
                // Example: a 100 m judge line with 80 m inside the buffer gives 0.8, and with a
                // threshold of 0.75 the call returns true. A zero-length judge line gives 0/0 =
                // NaN, which compares false.
                double ratio = insValue / totValue;
                try
                {
                    // The comparison uses the caller's threshold. Only afterwards does the finally
                    // block overwrite pRateTolerance with the measured ratio, which is how callers
                    // read the ratio back.
                    return ratio > pRateTolerance;
                }
                catch
                {
                    return false;
                }
                finally
                {
                    // Runs after the return value is fixed, so the buffer and the intersection are
                    // released on this path whatever the outcome, and a full collection follows
                    // each fractional comparison.
                    pRateTolerance = ratio;
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(pBuffer);
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(pIntersect);
                    GC.Collect();
                }
            }

            // A threshold of 0 or below only asks whether the lines lie within the tolerance of
            // each other.
            if (pRateTolerance <= 0)
                return m_RelTool.LineRelLine(pJudgeLine, pTargetLine, pDistTolerance);

            // Only a NaN threshold reaches this line, because every other double falls into one of
            // the three ranges above.
            throw new Exception("比例阈值为无效值, 比例阈值为:" + pRateTolerance.ToString());
        }

        /// <summary>
        /// 线面比较(在容差及比例阈值范围内视为微观位置相同)
        /// </summary>
        /// <param name="pJudgeLine">线</param>
        /// <param name="pTargetArea">面</param>
        /// <param name="pDistTolerance">距离容差_米</param>
        /// <param name="pRateTolerance">比例阈值(0是视为不考虑,大于0则视值考虑,在容差范围外)</param>
        /// <returns>相同(true)/不同(false)</returns>
        public bool SameLocationLxA(IPolyline pJudgeLine, IPolygon pTargetArea, double pDistTolerance, ref double pRateTolerance)
        {
            // Because the target is a polygon, this screen ignores the tolerance and only requires
            // the line to touch or overlap the area.
            if (!ProbSameLocation(pJudgeLine, pTargetArea, pDistTolerance))
            {
                pRateTolerance = 0;
                return false;
            }

            // Full threshold: the line must lie in the area, with each outside piece no longer
            // than the tolerance.
            if (pRateTolerance >= 1)
                return m_RelTool.LineInArea(pJudgeLine, pTargetArea, pDistTolerance);

            if (pRateTolerance > 0 && pRateTolerance < 1)
            {
                // As for line pairs, the tolerance is raised to at least one coordinate step of
                // either reference.
                ControlPrecision(pJudgeLine.SpatialReference, ref pDistTolerance);
                ControlPrecision(pTargetArea.SpatialReference, ref pDistTolerance);

                // Unlike the line pair, here the judge line is buffered, and Simplify alters that
                // caller geometry in place.
                ITopologicalOperator2 pTopo = pJudgeLine as ITopologicalOperator2;
                pTopo.IsKnownSimple = false;
                pTopo.Simplify();
                
                //测试线缓冲区
                IGeometry pBuffer = pTopo.Buffer(pDistTolerance);

                ITopologicalOperator2 pTopo2 = pBuffer as ITopologicalOperator2;
                pTopo2.IsKnownSimple = false;
                pTopo2.Simplify();
                //缓冲区和测试区交集
                IGeometry pIntersect = pTopo2.Intersect(pTargetArea, esriGeometryDimension.esriGeometry2Dimension);

                double insValue = CalGeometryValue(pIntersect);
                double pingValue = CalGeometryValue(pBuffer);
                double areaValue = CalGeometryValue(pTargetArea);
                // The base is the smaller of the buffer area and the target area, so a small
                // polygon wholly covered by a wide buffer can still reach 1. Example: buffer 200
                // m², polygon 150 m², overlap 120 m² gives 120/150 = 0.8.
                double baseValue = pingValue < areaValue ? pingValue : areaValue;
                try
                {
                    //交集面积和测试线缓冲区(可能会大于测试线缓冲区, 此时使用测试线缓冲区)
                    return insValue / baseValue > pRateTolerance;
                }
                catch
                {
                    return false;
                }
                finally
                {
                    // The measured ratio replaces the threshold after the comparison. A zero base
                    // yields NaN or infinity here rather than an exception.
                    pRateTolerance = insValue / baseValue;
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(pIntersect);
                    GC.Collect();
                }
            }

            // At or below 0, only the distance from the line to the polygon is checked against the
            // tolerance.
            if (pRateTolerance <= 0)
                return m_RelTool.LineRelArea(pJudgeLine, pTargetArea, pDistTolerance);

            // Reached only for a NaN threshold.
            throw new Exception("比例阈值为无效值, 比例阈值为:" + pRateTolerance.ToString());
        }

        /// <summary>
        /// 面与面比较(在容差及比例阈值范围内视为微观位置相同)
        /// </summary>
        /// <param name="pJudgeArea">测试面要素</param>
        /// <param name="pTargetArea">目标面要素</param>
        /// <param name="pAreaTolerance">面积容差</param>
        /// <param name="pRateTolerance">比例阈值</param>
        /// <returns>相同(true)/不同(false)</returns>
        public bool SameLocationAxA(IPolygon pJudgeArea, IPolygon pTargetArea, double pAreaTolerance, ref double pRateTolerance)
        {
            // Passes 0 as the tolerance, but for polygons the screen only tests that the areas are
            // not disjoint anyway.
            if (!ProbSameLocation(pJudgeArea, pTargetArea, 0))
            {
                pRateTolerance = 0;
                return false;
            }

            // Full threshold: the judge area must lie in the target, with leftover outside parts
            // allowed up to pAreaTolerance in area.
            if (pRateTolerance >= 1)
                return m_RelTool.AreaInArea(pJudgeArea, pTargetArea, pAreaTolerance);

            if (pRateTolerance > 0 && pRateTolerance < 1)
            {
                ITopologicalOperator2 pTopo = pJudgeArea as ITopologicalOperator2;

                // If Simplify throws, the geometry is marked simple and the intersection proceeds
                // on it unchanged.
                try
                {
                    pTopo.IsKnownSimple = false;
                    pTopo.Simplify();
                }
                catch
                {
                    pTopo.IsKnownSimple = true;
                }

                //交集
                IGeometry pIntersect = pTopo.Intersect(pTargetArea, esriGeometryDimension.esriGeometry2Dimension);

                double insValue = CalGeometryValue(pIntersect);
                // The ratio is overlap over the judge area alone, so it is not symmetric: a small
                // judge polygon inside a large target gives 1. Example: judge area 50 with overlap
                // 40 gives 0.8.
                double pingValue = CalGeometryValue(pJudgeArea);
                try
                {
                    return insValue / pingValue > pRateTolerance;
                }
                catch
                {
                    return false;
                }
                finally
                {
                    // As with the other pairs, the caller reads the measured ratio back. No buffer
                    // is made here, so only the intersection is released.
                    pRateTolerance = insValue / pingValue;
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(pIntersect);
                    GC.Collect();
                }
            }


            // At or below 0, the area tolerance is passed on as the distance limit between the two
            // polygons.
            if (pRateTolerance <= 0)
                return m_RelTool.AreaRelArea(pJudgeArea, pTargetArea, pAreaTolerance);

            // Reached only for a NaN threshold.
            throw new Exception("比例阈值为无效值, 比例阈值为:" + pRateTolerance.ToString());
        }

        /// <summary>
        /// 判断是否在可能位置相同
        /// </summary>
        /// <param name="pGeometry1">几何体1</param>
        /// <param name="pGeometry2">几何体2</param>
        /// <param name="pDistTolerance">距离容差</param>
        /// <returns>可能相同(true)/不同(false)</returns>
        private bool ProbSameLocation(IGeometry pGeometry1, IGeometry pGeometry2, double pDistTolerance)
        {
            // Serves as the gate for the line and area comparisons before costlier work; point
            // comparisons do not call it. Returns true when the pair might match.
            try
            {
                // When either geometry is a polygon, the tolerance plays no part: any touch or
                // overlap passes.
                if (pGeometry1.GeometryType == esriGeometryType.esriGeometryPolygon ||
                    pGeometry2.GeometryType == esriGeometryType.esriGeometryPolygon)
                {
                    IRelationalOperator pRelOp = pGeometry1 as IRelationalOperator;
                    return !pRelOp.Disjoint(pGeometry2);
                }
                else
                {
                    // Otherwise the shortest distance between the two geometries decides.
                    IProximityOperator pProxOp = pGeometry1 as IProximityOperator;
                    double dist = pProxOp.ReturnDistance(pGeometry2);

                    if (pGeometry2.GeometryType == esriGeometryType.esriGeometryPolygon)//线与面，缓冲容差已经在关系判断中加入，线与面容差不再判断
                    {
                        return dist == 0;
                    }
                    else
                    {
                        // Example: with a tolerance of 5, distances 0 and 4.9 pass and 5 fails.
                        // With a tolerance of 0, only touching geometries pass.
                        return (dist < pDistTolerance || dist == 0);//容差只增不减，否则与缓冲一致的线会无法判断
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Only an error whose message holds this HRESULT text is retried. The retry gives
                // pGeometry1 the second geometry's spatial reference, snaps it to that grid,
                // reruns the test and then restores the original reference.
                if (ex.Message.Contains("0x80040215"))
                {
                    ISpatialReference pSpatialRef = pGeometry1.SpatialReference;
                    pGeometry1.SpatialReference = pGeometry2.SpatialReference; //容差从大地坐标系转投影坐标系，可能会更接近平面距离。
                    // Snapping alters pGeometry1's own coordinates; only its reference is restored
                    // afterwards.
                    pGeometry1.SnapToSpatialReference();
                    bool result = ProbSameLocation(pGeometry1, pGeometry2, pDistTolerance);
                    pGeometry1.SpatialReference = pSpatialRef;
                    return result;
                }
                else
                {
                    // Any other failure is rethrown as a plain Exception carrying only the
                    // message, so the original exception type and stack are not kept.
                    throw (new Exception(ex.Message));
                }
            }
        }

        /// <summary>
        /// 精度控制,容差不小于1/单位
        /// </summary>
        /// <param name="pSpatialRef">空间参考系统</param>
        /// <param name="pDistTolerance">容差(传入传出参数)</param>
        internal void ControlPrecision(ISpatialReference pSpatialRef, ref double pDistTolerance)
        {
            double falseX = 0;
            double falseY = 0;
            double unit = 0;
            // The third output is the XY units per map unit, so 1/unit is the size of one
            // coordinate step. Example: units of 1000 give a floor of 0.001, so a tolerance of
            // 0.0005 is raised to 0.001 while 0.5 stays.
            pSpatialRef.GetFalseOriginAndUnits(out falseX, out falseY, out unit);
            if (pDistTolerance < 1 / unit) pDistTolerance = 1 / unit;
        }

        /// <summary>
        /// 计算几何体的长度或者面积(几何体维度需要为1或2)
        /// </summary>
        /// <param name="pGeometry">几何体</param>
        /// <returns>长度或面积</returns>
        private double CalGeometryValue(IGeometry pGeometry)
        {
            // A missing intersection counts as 0, so a null result gives a ratio of 0 rather than
            // an error.
            if (pGeometry == null)
                return 0;

            switch (pGeometry.GeometryType)
            {
                // Two-dimensional types return area, one-dimensional types return length and point
                // types return 0. Callers keep both operands of a ratio the same dimension.
                case esriGeometryType.esriGeometryPolygon:
                    return ((IArea)pGeometry).Area;
                case esriGeometryType.esriGeometryEnvelope:
                    return ((IArea)pGeometry).Area;
                case esriGeometryType.esriGeometryMultiPatch:
                    return ((IArea)pGeometry).Area;
                case esriGeometryType.esriGeometryRing:
                    IRing pRing = pGeometry as IRing;
                    // An interior ring is reversed before measuring so its area is taken with
                    // exterior orientation. This flips the ring object passed in.
                    if (!pRing.IsExterior) pRing.ReverseOrientation();
                    return ((IArea)pRing).Area;
                case esriGeometryType.esriGeometryPolyline:
                    return ((IPolyline)pGeometry).Length;
                case esriGeometryType.esriGeometryLine:
                    return ((ILine)pGeometry).Length;
                case esriGeometryType.esriGeometryPath:
                    return ((IPath)pGeometry).Length;
                case esriGeometryType.esriGeometryBezier3Curve:
                    return ((IBezierCurve)pGeometry).Length;
                case esriGeometryType.esriGeometryCircularArc:
                    return ((ICircularArc)pGeometry).Length;
                case esriGeometryType.esriGeometryEllipticArc:
                    return ((IEllipticArc)pGeometry).Length;
                case esriGeometryType.esriGeometryMultipoint:
                    return 0;
                case esriGeometryType.esriGeometryNull:
                    return 0;
                case esriGeometryType.esriGeometryPoint:
                    return 0;
                case esriGeometryType.esriGeometryBag:
                    // A bag sums its parts recursively, mixing areas and lengths if it holds both.
                    // Example: a 10 m line and a 4 m² polygon give 14.
                    IGeometryCollection pColl = pGeometry as IGeometryCollection;
                    double iPart = 0;
                    for (int i = 0; i < pColl.GeometryCount; i++)
                    {
                        iPart += CalGeometryValue(pColl.get_Geometry(i));
                    }
                    return iPart;
                // Unlisted types count as 0.
                default:
                    return 0;
            }
        }
    }

    /// <summary>
    /// 空间关系工具
    /// </summary>
    public class SpatialRelationalTool
    {
        #region 空间关系判断

        /// <summary>
        /// 空间关系(点之间)
        /// </summary>
        /// <param name="pJudgePnt">判断值</param>
        /// <param name="pTargetPnt">目标值</param>
        /// <param name="pDistTolerance">距离容差</param>
        /// <returns></returns>
        public bool PointOnPoint(IPoint pJudgePnt, IPoint pTargetPnt, double pDistTolerance = 0)
        {
            // Distance-only test. The default tolerance of 0 means the points must coincide.
            IProximityOperator pPro = pJudgePnt as IProximityOperator;
            return pPro.ReturnDistance(pTargetPnt) <= pDistTolerance;
        }

        /// <summary>
        /// 空间关系(点与线)
        /// </summary>
        /// <param name="pJudgePnt">判断值</param>
        /// <param name="pTargetLine">目标值</param>
        /// <param name="pDistTolerance">距离容差</param>
        /// <returns></returns>
        public bool PointOnLine(IPoint pJudgePnt, IPolyline pTargetLine, double pDistTolerance = 0)
        {
            // Inclusive distance from the point to the nearest part of the line.
            IProximityOperator pPro = pJudgePnt as IProximityOperator;
            return pPro.ReturnDistance(pTargetLine) <= pDistTolerance;
        }

        /// <summary>
        /// 空间关系(点在多边形内,) 内部 or 顶点在边界上 or 边界与子边界相交点
        /// </summary>
        /// <param name="pJudgePnt">判断值</param>
        /// <param name="pTargetArea">目标值</param>
        /// <param name="pDistTolerance">距离容差</param>
        /// <returns></returns>
        public bool PointInArea(IPoint pJudgePnt, IPolygon pTargetArea, double pDistTolerance = 0)
        {
            // A positive tolerance switches to a distance test, strict here unlike the point and
            // line tests, so a point exactly at the tolerance fails.
            if (pDistTolerance > 0)
            {
                IProximityOperator pPro = pJudgePnt as IProximityOperator;
                return pPro.ReturnDistance(pTargetArea) < pDistTolerance;
            }

            // Without a tolerance, containment by the polygon decides.
            IRelationalOperator pRel = pTargetArea as IRelationalOperator;

            return pRel.Contains(pJudgePnt);
        }

        /// <summary>
        /// 空间关系(点在多边形边界上,) 边界上的点
        /// 注意,没有面之外边界内也判断为在边界上,需要先判断再调用该方法
        /// </summary>
        /// <param name="pJudgePnt">判断值</param>
        /// <param name="pTargetArea">目标值</param>
        /// <param name="pDistTolerance">距离容差</param>
        /// <returns></returns>
        public bool PointOnBoundary(IPoint pJudgePnt, IPolygon pTargetArea, double pDistTolerance = 0)
        {
            // With a tolerance, this accepts points whose distance from the polygon equals the
            // tolerance within 1e-8, that is, points on the outline of the polygon grown by that
            // distance. Example: a tolerance of 5 accepts a point 5 m outside, but not one 4.9 m
            // outside or one inside.
            if (pDistTolerance > 0)
            {
                IProximityOperator pPro = pJudgePnt as IProximityOperator;
                return Math.Abs(pPro.ReturnDistance(pTargetArea) - pDistTolerance) < 0.00000001;
            }

            // Without a tolerance, Touches decides, which accepts a point lying on the boundary.
            IRelationalOperator pRel = pTargetArea as IRelationalOperator;
            return pRel.Touches(pJudgePnt);
        }

        /// <summary>
        /// 空间关系(点在多边形外)
        /// </summary>
        /// <param name="pJudgePnt">判断值</param>
        /// <param name="pTargetArea">目标值</param>
        /// <param name="pDistTolerance">距离容差</param>
        /// <returns></returns>
        public bool PointDidjointArea(IPoint pJudgePnt, IPolygon pTargetArea, double pDistTolerance = 0)
        {
            // Strictly farther than the tolerance counts as outside; without a tolerance, Disjoint
            // decides.
            if (pDistTolerance > 0)
            {
                IProximityOperator pPro = pJudgePnt as IProximityOperator;
                return pPro.ReturnDistance(pTargetArea) > pDistTolerance;
            }

            IRelationalOperator pRel = pTargetArea as IRelationalOperator;
            return pRel.Disjoint(pJudgePnt);
        }

        /// <summary>
        /// 空间关系(线之间)
        /// </summary>
        /// <param name="pJudgeLine">判定值</param>
        /// <param name="pTargetLine">目标值</param>
        /// <param name="pDistTolerance">距离容差</param>
        /// <returns></returns>
        public bool LineRelLine(IPolyline pJudgeLine, IPolyline pTargetLine, double pDistTolerance = 0)
        {
            // Inclusive distance test between the two lines.
            IProximityOperator pPro = pJudgeLine as IProximityOperator;
            return pPro.ReturnDistance(pTargetLine) <= pDistTolerance;
        }

        /// <summary>
        /// 空间关系(线与线交叉)
        /// 判别：判别线的几个点位不在目标线上，且目标线的几何要素必然与判别线相交
        /// </summary>
        /// <param name="pJudgeLine">判定值</param>
        /// <param name="pTargetLine">目标值</param>
        /// <param name="pDistTolerance">距离容差</param>
        /// <returns></returns>
        public bool LineCrossLine(IPolyline pJudgeLine, IPolyline pTargetLine, double pDistTolerance = 0)
        {
            // Disjoint lines count as crossing only when nearer than the tolerance, so with a
            // tolerance of 0 they never do. Lines that meet must satisfy Crosses.
            IRelationalOperator pRel = pTargetLine as IRelationalOperator;
            if (pRel.Disjoint(pJudgeLine))
            {
                IProximityOperator pPro = pJudgeLine as IProximityOperator;
                return pPro.ReturnDistance(pTargetLine) < pDistTolerance;
            }

            return pRel.Crosses(pJudgeLine);
        }

        /// <summary>
        /// 空间关系(某线在另一条线上)
        /// </summary>
        /// <param name="pJudgeLine">判定值</param>
        /// <param name="pTargetLine">目标值</param>
        /// <param name="pDistTolerance">距离容差</param>
        /// <returns></returns>
        public bool LineOnLine(IPolyline pJudgeLine, IPolyline pTargetLine, double pDistTolerance = 0)
        {
            // Exact containment is tried first. The buffer fallback runs only when that fails and
            // a positive tolerance was given.
            IRelationalOperator pRel = pTargetLine as IRelationalOperator;

            bool tmpBool = pRel.Contains(pJudgeLine);
            if (!tmpBool && pDistTolerance > 0)
            {
                ITopologicalOperator2 pTopo = pTargetLine as ITopologicalOperator2;
                pTopo.IsKnownSimple = false;
                // Simplify alters the caller's target line in place before buffering.
                pTopo.Simplify();

                // Raises the tolerance to at least one coordinate step of the target's reference,
                // then buffers the target by it.
                ControlPrecision(pTargetLine.SpatialReference, ref pDistTolerance);
                IGeometry buffGeometry = pTopo.Buffer(pDistTolerance);

                IRelationalOperator pBuffRel = buffGeometry as IRelationalOperator;

                try
                {
                    return pBuffRel.Contains(pJudgeLine);
                }
                finally
                {
                    // The temporary buffer is released even though the result is returned from
                    // inside the try.
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(buffGeometry);
                }
            }
            return tmpBool;
        }

        /// <summary>
        /// 空间关系(线是多边形的边界)
        /// </summary>
        /// <param name="pJudgeLine">判定值</param>
        /// <param name="pTargetArea">目标值</param>
        /// <param name="pDistTolerance">距离容差</param>
        /// <returns></returns>
        public bool LineOnBoundary(IPolyline pJudgeLine, IPolygon pTargetArea, double pDistTolerance = 0)
        {
            ITopologicalOperator2 pTopo = pTargetArea as ITopologicalOperator2;
            pTopo.IsKnownSimple = false;
            pTopo.Simplify();

            // The simplified polygon's boundary is taken as a polyline, so the check becomes
            // line-on-line against the outline.
            IPolyline tmpLine = pTopo.Boundary as IPolyline;

            return this.LineOnLine(pJudgeLine, tmpLine, pDistTolerance);
        }

        /// <summary>
        /// 空间关系(线 完全 是多边形的边界)
        /// </summary>
        /// <param name="pJudgeLine">判定值</param>
        /// <param name="pTargetArea">目标值</param>
        /// <param name="pDistTolerance">距离容差</param>
        /// <returns></returns>
        public bool LineIsBoundary(IPolyline pJudgeLine, IPolygon pTargetArea, double pDistTolerance = 0)
        {
            ITopologicalOperator2 pTopo = pTargetArea as ITopologicalOperator2;
            pTopo.IsKnownSimple = false;
            pTopo.Simplify();

            IPolyline tmpLine = pTopo.Boundary as IPolyline;

            // Containment both ways within the tolerance means the line and the outline cover each
            // other, not merely that the line lies on part of it.
            return this.LineOnLine(pJudgeLine, tmpLine, pDistTolerance) && this.LineOnLine(tmpLine, pJudgeLine, pDistTolerance);
        }

        /// <summary>
        /// 空间关系(线是在多边形内)
        /// </summary>
        /// <param name="pJudgeLine">判定值</param>
        /// <param name="pTargetArea">目标值</param>
        /// <param name="pDistTolerance">距离容差</param>
        /// <returns></returns>
        public bool LineInArea(IPolyline pJudgeLine, IPolygon pTargetArea, double pDistTolerance = 0)
        {
            IRelationalOperator pRel = pTargetArea as IRelationalOperator;

            bool tmpBool = pRel.Contains(pJudgeLine);
            if (!tmpBool && pDistTolerance > 0)
            {
                // Simplify alters the caller's judge line in place before the difference is taken.
                ITopologicalOperator2 pTopo = pJudgeLine as ITopologicalOperator2;
                pTopo.IsKnownSimple = false;
                pTopo.Simplify();

                // Pieces of the judge line that lie outside the polygon.
                IGeometry differGeo = pTopo.Difference(pTargetArea);

                IGeometryCollection pColl = differGeo as IGeometryCollection;

                try
                {
                    // Each piece is measured separately against the tolerance, not their sum.
                    // Example: with a tolerance of 2, outside pieces of 1.5 and 0.5 give true,
                    // while one piece of 2.5 gives false.
                    for (int i = 0; i < pColl.GeometryCount; i++)
                    {
                        if (pColl.get_Geometry(i).GeometryType == esriGeometryType.esriGeometryPath)//返还的可能有线有点
                        {
                            if (((IPath)pColl.get_Geometry(i)).Length > pDistTolerance)
                                return false;
                        }
                    }
                    return true;
                }
                finally
                {
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(differGeo);
                }
            }
            return tmpBool;
        }

        /// <summary>
        /// 空间关系(线在多边形附近)
        /// </summary>
        /// <param name="pJudgeLine">判定值</param>
        /// <param name="pTargetArea">目标值</param>
        /// <param name="pDistTolerance">距离容差</param>
        /// <returns></returns>
        public bool LineRelArea(IPolyline pJudgeLine, IPolygon pTargetArea, double pDistTolerance = 0)
        {
            // Inclusive distance test from the line to the polygon.
            IProximityOperator pProx = pJudgeLine as IProximityOperator;
            return pProx.ReturnDistance(pTargetArea) <= pDistTolerance;
        }

        /// <summary>
        /// 空间关系(面之间)
        /// </summary>
        /// <param name="pJudgeArea">判定值</param>
        /// <param name="pTargetArea">目标值</param>
        /// <param name="pDistTolerance">距离容差</param>
        /// <returns></returns>
        public bool AreaRelArea(IPolygon pJudgeArea, IPolygon pTargetArea, double pDistTolerance = 0)
        {
            // Inclusive distance test. SameLocationAxA calls it with its area tolerance as the
            // limit.
            IProximityOperator pProx = pJudgeArea as IProximityOperator;
            return pProx.ReturnDistance(pTargetArea) <= pDistTolerance;
        }

        /// <summary>
        /// 空间关系(面与面交叉)
        /// 判别：判别边不与目标边相交，且目标边必然与判别边相交
        /// </summary>
        /// <param name="pJudgeArea">判定值</param>
        /// <param name="pTargetArea">目标值</param>
        /// <param name="pDistTolerance">距离容差</param>
        /// <returns></returns>
        public bool AreaCrossArea(IPolygon pJudgeArea, IPolygon pTargetArea, double pDistTolerance = 0)
        {
            // Separated polygons pass only when nearer than the tolerance. Touching or overlapping
            // ones must satisfy Overlaps, so containment of one in the other does not count.
            IRelationalOperator pRel = pTargetArea as IRelationalOperator;
            if (pRel.Disjoint(pJudgeArea))
            {
                IProximityOperator pProx = pJudgeArea as IProximityOperator;
                return pProx.ReturnDistance(pTargetArea) < pDistTolerance;
            }
            else
            {
                return pRel.Overlaps(pJudgeArea);
            }
        }

        /// <summary>
        /// 空间关系(面在另一个面里),目标值不合理时都返回 false
        /// </summary>
        /// <param name="pJudgeArea">判定值</param>
        /// <param name="pTargetArea">目标值</param>
        /// <param name="pAreaTolerance">面积容差</param>
        /// <returns></returns>
        public bool AreaInArea(IPolygon pJudgeArea, IPolygon pTargetArea, double pAreaTolerance = 0)
        {
            IRelationalOperator pRel = pTargetArea as IRelationalOperator;

            // Exact containment comes first. The tolerance fallback measures what is left of the
            // judge polygon outside the target.
            bool tmpBool = pRel.Contains(pJudgeArea);
            if (!tmpBool && pAreaTolerance > 0)
            {
                ITopologicalOperator2 pTopo = pJudgeArea as ITopologicalOperator2;
                IGeometry differGeo = pTopo.Difference(pTargetArea);

                try
                {
                    // A difference that is not a polygon counts as inside.
                    if (differGeo.GeometryType == esriGeometryType.esriGeometryPolygon)
                    {
                        try
                        {
                            return this.OverMinArea(differGeo as IPolygon, pAreaTolerance);
                        }
                        catch
                        {
                            // If the per-ring check throws, the average outside area per part is
                            // compared instead. Example: 6 m² in 3 parts averages 2, which passes
                            // a tolerance of 2.5.
                            return (differGeo as IArea).Area /
                                (differGeo as IGeometryCollection).GeometryCount < pAreaTolerance;
                        }
                    }
                    return true;
                }
                finally
                {
                    try
                    {
                        ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(differGeo);
                    }
                    finally
                    {
                        // Collection runs even if releasing the difference throws.
                        GC.Collect();
                    }
                }
            }
            return tmpBool;
        }

        /// <summary>
        /// 判定每个多环地物是否符合面积要求
        /// </summary>
        /// <param name="pArea">被判定面</param>
        /// <param name="pAreaTolerance">面积容差</param>
        /// <returns>符合要求(true)/不符合要求(false)</returns>
        private bool OverMinArea(IPolygon pArea, double pAreaTolerance = 0)
        {
            // Each exterior ring is checked with its own holes subtracted.
            IPolygon4 pGeoColl = pArea as IPolygon4;
            IGeometryBag pBag = pGeoColl.ExteriorRingBag;
            IEnumGeometry pEnm = pBag as IEnumGeometry;
            pEnm.Reset();

            IRing pRing = pEnm.Next() as IRing;
            // The loop returns false at the first outer ring whose area minus its holes is above
            // the tolerance, so every outer ring's net area must be at most the tolerance for the
            // result to be true.
            while (pRing != null)
            {
                //外环面积
                double val1 = (pRing as IArea).Area;
                double sunVal = 0;
                //外环上的内环也算,有的内环只有一个点,所以有些面积小的内环获取不到
                IGeometryBag pBag2 = pGeoColl.get_InteriorRingBag(pRing);
                IEnumGeometry pEnm2 = pBag2 as IEnumGeometry;
                pEnm2.Reset();

                IRing pRing2 = pEnm2.Next() as IRing;
                while (pRing2 != null)
                {
                    // Holes are reversed to measure them with exterior orientation, then reversed
                    // back so the caller's polygon keeps its ring orientation.
                    pRing2.ReverseOrientation();
                    sunVal += (pRing2 as IArea).Area;
                    pRing2.ReverseOrientation();
                    pRing2 = pEnm2.Next() as IRing;
                }

                //所有部件最小面积比差值小,则返回
                if (val1 - sunVal > pAreaTolerance)
                    return false;

                pRing = pEnm.Next() as IRing;
            }
            return true;
        }
        #endregion

        #region 区域分析

        /// <summary>
        /// 精度控制,容差不小于1/单位
        /// </summary>
        /// <param name="pSpatialRef">空间参考系统</param>
        /// <param name="pDistTolerance">容差(传入传出参数)</param>
        internal void ControlPrecision(ISpatialReference pSpatialRef, ref double pDistTolerance)
        {
            double falseX = 0;
            double falseY = 0;
            double unit = 0;
            pSpatialRef.GetFalseOriginAndUnits(out falseX, out falseY, out unit);
            // Same floor as SpatialLocationTool.ControlPrecision: the tolerance never drops below
            // one coordinate step of the reference.
            if (pDistTolerance < 1 / unit) pDistTolerance = 1 / unit;
        }
        #endregion
    }

    /// <summary>
    /// 比较类型
    /// </summary>
    public enum enumCompareType
    {
        /// <summary>
        /// 精确比较
        /// </summary>
        [Display(Name = "精确")]
        Precise = 1,
        /// <summary>
        /// 模糊比较
        /// </summary>
        [Display(Name = "模糊")]
        Vague = 2,
        /// <summary>
        /// These aliases share the values of Precise and Vague, so parsing either name gives the
        /// same value, while ToString on such a value may yield either name.
        /// </summary>
        [Display(Name = "精确")]
        精确 = Precise,
        [Display(Name = "模糊")]
        模糊 = Vague
    }
}
