/*
 * Decides whether a polygon or polyline passes a size filter, through boolean extension methods
 * that take a mode enum, a lower bound and an upper bound. Each method switches on the exact mode
 * value. None passes everything, the single-bound modes test one bound, and Both tests both
 * bounds. Non-positive bounds change which tests run. Area and width tests rely on the
 * AreaLargerThan and WidthLargerThan extensions, while polyline length is compared directly. The
 * width filter also returns an out list: the input polygon when it passes outright, the list
 * WidthLargerThan produces when the lower bound decides, or an empty list on rejection.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Data.ArcGIS;
using System.ComponentModel.DataAnnotations; 

namespace DRAMELIO.Check.GeometryFilter
{
    /// <summary>
    /// The filter switches match only the four base values. A combined value such as MinArea |
    /// MaxArea (6) matches no case and passes. The aliases below reuse base values, so they behave
    /// exactly like them.
    /// </summary>
    [Flags]
    public enum EnumPolygonAreaFilterMode
    {
        /// <summary>
        /// 不过滤
        /// </summary> 
        [Display(Name = "不过滤")]
        None = 1,
        /// <summary>
        /// 最小面积
        /// </summary>
        [Display(Name = "仅最小面积")]
        MinArea = 2,
        /// <summary>
        /// 最大面积
        /// </summary>
        [Display(Name = "仅最大面积")]
        MaxArea = 4,
        /// <summary>
        /// 两者都
        /// </summary>
        [Display(Name = "同时过滤")]
        Both = 8,

        // 算子中的其他写法
        [Display(Name = "同时过滤")]
        General = Both,
        [Display(Name = "仅最小面积")]
        Bigger = MinArea,
        [Display(Name = "仅最大面积")]
        Smaller = MaxArea
    }

    /// <summary>
    /// As with the area modes, the aliases share base values, and any combined value falls through
    /// to the passing default.
    /// </summary>
    [Flags]
    public enum EnumPolygonWidthFilterMode
    {
        /// <summary>
        /// 不过滤
        /// </summary>
        [Display(Name = "不过滤")]
        None = 1,
        /// <summary>
        /// 最小宽度
        /// </summary>
        [Display(Name = "仅最小宽度")]
        MinWidth = 2,
        /// <summary>
        /// 最大宽度
        /// </summary>        
        [Display(Name = "仅最大宽度")]
        MaxWidth = 4,
        /// <summary>
        /// 两者都
        /// </summary>
        [Display(Name = "同时过滤")]
        Both = 8,

        // 算子中的其他写法
        [Display(Name = "同时过滤")]
        General = Both,
        [Display(Name = "同时过滤")]
        WidthBetweenMinWidthAndMaxWidth = Both,
        [Display(Name = "仅最小宽度")]
        Bigger = MinWidth,
        [Display(Name = "仅最小宽度")]
        WidthLargerThanMinWidth = MinWidth,
        [Display(Name = "仅最大宽度")]
        Smaller = MaxWidth,
        [Display(Name = "仅最大宽度")]
        WidthSmallerThanMaxWidth = MaxWidth
    }

    /// <summary>
    /// Aliases map onto the base values, and combined values pass unfiltered by reaching the
    /// default return.
    /// </summary>
    [Flags]
    public enum EnumPolylineLengthFilterMode
    {
        /// <summary>
        /// 不过滤
        /// </summary>
        [Display(Name = "不过滤")]
        None = 1,
        /// <summary>
        /// 最小长度
        /// </summary>
        [Display(Name = "仅最小长度")]
        MinLength = 2,
        /// <summary>
        /// 最大长度
        /// </summary>
        [Display(Name = "仅最大长度")]
        MaxLength = 4,
        /// <summary>
        /// 两者都
        /// </summary>
        [Display(Name = "同时过滤")]
        Both = 8,

        // 算子中的其他写法
        [Display(Name = "仅最小长度")]
        GreaterThanMin = MinLength,
        [Display(Name = "仅最大长度")]
        LessThanMax = MaxLength,
        [Display(Name = "同时过滤")]
        MinToMax = Both
    }

    /// <summary>
    /// 几何过滤器
    /// </summary>
    public static class GeometryFilter
    {
        /// <summary>
        /// 图形过滤
        /// </summary>
        /// <param name="polygon">面要素</param>
        /// <param name="filterMode">过滤模式</param>
        /// <param name="minArea">最小面积</param>
        /// <param name="maxArea">最大面积</param>
        /// <returns></returns>
        public static bool FilterByArea(this IPolygon polygon, EnumPolygonAreaFilterMode filterMode, double minArea, double maxArea)
        {
            // Null or empty geometry raises an exception rather than returning false, so callers
            // must handle it or pre-check.
            if (polygon == null || polygon.IsEmpty)
                throw new Exception("过滤几何出错，几何不能为空");

            switch (filterMode)
            {
                // 关闭过滤
                case EnumPolygonAreaFilterMode.None:
                    return true; 
                // 仅最小面积过滤检查
                case EnumPolygonAreaFilterMode.MinArea:
                    // A negative lower bound switches the check off, but zero still runs it, so
                    // with minArea 0 the result is whatever AreaLargerThan(0) reports.
                    if (minArea < 0)
                        return true;
                    if (polygon.AreaLargerThan(minArea)) 
                        return true;
                    return false;
                // 仅最大面积过滤检查
                case EnumPolygonAreaFilterMode.MaxArea:
                    // A non-positive upper bound rejects every polygon instead of disabling the
                    // check.
                    if (maxArea <= 0) 
                        return false;
                    if (!polygon.AreaLargerThan(maxArea)) 
                        return true;
                    return false;
                // 大于最小面积且不大于最大面积则通过过滤检查
                case EnumPolygonAreaFilterMode.Both:
                    // An upper limit of zero sets none, so this mode then acts like MinArea.
                    if (maxArea <= 0)
                        goto case EnumPolygonAreaFilterMode.MinArea;
                    // Reaching here the upper bound is positive, and a non-positive lower bound
                    // leaves only the upper test. In the MinArea case, by contrast, a lower bound
                    // of zero is still tested.
                    if (maxArea > 0 && minArea <= 0)
                    {
                        if (!polygon.AreaLargerThan(maxArea))
                            return true;
                        return false;
                    }
                    // Equal or inverted bounds leave no valid range, so for example min 100 and
                    // max 100 reject everything.
                    if (minArea >= maxArea) 
                        return false;
                    // Example: min 10 and max 100 pass a polygon only when AreaLargerThan(10) is
                    // true and AreaLargerThan(100) is false.
                    if (polygon.AreaLargerThan(minArea) && !polygon.AreaLargerThan(maxArea)) 
                        return true;
                    return false; 
            }
            // Reached only by mode values matching no case, such as combined flags, which pass
            // unfiltered.
            return true;
        }

        /// <summary>
        /// 错误宽度筛选
        /// </summary>
        /// <param name="polygon">待筛选面</param>
        /// <param name="filterMode">过滤模式</param>
        /// <param name="minWidth">最小宽度</param>
        /// <param name="maxWidth">最大宽度</param>
        /// <param name="bufferedPolygons">线形块集</param>
        /// <returns></returns>
        public static bool FilterByWidth(this IPolygon polygon, EnumPolygonWidthFilterMode filterMode, double minWidth, double maxWidth, out List<IPolygon> bufferedPolygons)
        {
            // The list starts empty, so every rejecting path except the lower-bound ones returns
            // an empty list.
            bufferedPolygons = new List<IPolygon>();
            switch (filterMode)
            {
                // 关闭过滤
                case EnumPolygonWidthFilterMode.None:
                    // Polygons that skip the width test come back as a one-item list holding the
                    // input itself. No null or empty check is made here, unlike the area and
                    // length filters.
                    bufferedPolygons.Add(polygon);
                    return true; 
                // 仅最小宽度过滤检查
                case EnumPolygonWidthFilterMode.MinWidth:
                    if (minWidth < 0)
                    {
                        bufferedPolygons.Add(polygon);
                        return true;
                    }
                    // Both the result and the out list come from WidthLargerThan, so what the list
                    // holds on success or failure is decided there.
                    return polygon.WidthLargerThan(minWidth, out bufferedPolygons);
                // 仅最大宽度过滤检查
                case EnumPolygonWidthFilterMode.MaxWidth:
                    // A non-positive upper bound rejects everything and leaves the list empty.
                    if (maxWidth <= 0) return false;
                    if (polygon.WidthLargerThan(maxWidth)) return false;
                    bufferedPolygons.Add(polygon);
                    return true;
                // 最小与最大宽度同时过滤检查
                case EnumPolygonWidthFilterMode.Both:
                    // With no positive upper bound, this mode falls back to the lower-bound-only
                    // check.
                    if (maxWidth <= 0)
                        goto case EnumPolygonWidthFilterMode.MinWidth;
                    if (maxWidth > 0 && minWidth <= 0)
                    {
                        if (polygon.WidthLargerThan(maxWidth)) 
                            return false;
                        bufferedPolygons.Add(polygon);
                        return true;
                    }
                    // Equal or inverted bounds reject every polygon.
                    if (minWidth >= maxWidth) 
                        return false;
                    // The upper bound is tested first with the overload that takes no list, so a
                    // too-wide polygon is rejected before the lower-bound call fills
                    // bufferedPolygons.
                    if (polygon.WidthLargerThan(maxWidth)) 
                        return false;
                    return polygon.WidthLargerThan(minWidth, out bufferedPolygons);  
            }
            // Unmatched mode values pass and return the input as the only list item.
            bufferedPolygons.Add(polygon);
            return true;
        }

        /// <summary>
        /// 图形过滤
        /// </summary>
        /// <param name="polyline">线要素</param>
        /// <param name="filterMode">过滤模式</param>
        /// <param name="minLength">最小长度</param>
        /// <param name="maxLength">最大长度</param>
        /// <returns></returns>
        public static bool FilterByLength(this IPolyline polyline, EnumPolylineLengthFilterMode filterMode, double minLength, double maxLength)
        {
            // Same rejection of null or empty geometry as the area filter.
            if (polyline == null || polyline.IsEmpty)
                throw new Exception("过滤几何出错，几何不能为空"); 
            switch (filterMode)
            {
                // 关闭过滤
                case EnumPolylineLengthFilterMode.None:
                    return true;
                // 仅最小长度过滤检查
                case EnumPolylineLengthFilterMode.MinLength:
                    if (minLength < 0)
                        return true;
                    // Bounds here are exclusive, so a length equal to minLength fails.
                    if (polyline.Length > minLength)
                        return true; 
                    return false;
                // 仅最大长度过滤检查
                case EnumPolylineLengthFilterMode.MaxLength:
                    // A non-positive upper bound rejects every polyline.
                    if (maxLength <= 0) 
                        return false;
                    if (polyline.Length < maxLength)
                        return true; 
                    return false;
                // 大于最小长度且小于最大长度则通过过滤检查
                case EnumPolylineLengthFilterMode.Both:
                    // Unlike the area and width filters, Both with no positive bound rejects
                    // everything. A positive lower bound without a positive upper bound also
                    // rejects, rather than falling back to MinLength.
                    if (maxLength <= 0 && minLength <= 0)
                        return false;
                    if (maxLength > 0 && minLength <= 0)
                    {
                        if (polyline.Length < maxLength)
                            return true;
                        return false;
                    }
                    if (maxLength <= 0 && minLength > 0)
                        return false;
                    if (minLength >= maxLength)
                        return false;
                    // Example: min 5 and max 20 pass length 12 but fail lengths 5 and 20.
                    if (polyline.Length > minLength && polyline.Length < maxLength)
                        return true; 
                    return false;
            }
            // Combined or unmatched mode values pass unfiltered.
            return true;
        }
    }
}
