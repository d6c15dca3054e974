/*
 * Declares two plain parameter holders for a value check. FieldRelation pairs a standard field
 * name with a check field name and an operator string. ValueCheckParam gathers feature classes
 * with their WhereCause strings, field-name arrays, tolerances, match options and path strings,
 * with no validation of any of them.
 */
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check;
using System.Collections.Generic;

namespace DRAMELIO.Check.ValueOrLocationContrast
{
    /// <summary>
    /// 字段对照类
    /// </summary>
    public class FieldRelation
    {
        public string StdFieldName;
        public string ChkFieldName;
        public string RelationOperator;
    }

    /// <summary>
    /// 属性值参数类
    /// </summary>
    public class ValueCheckParam
    {
        public IFeatureClass ChkFeatureClass = null;
        public string ChkWhereCause = string.Empty;

        public IFeatureClass StdFeatureClass = null;
        public string StdWhereCause = string.Empty;

        //存在一种情况：入库多个节点共享一个标准要素，需要做空间过滤
        public IGeometry StdFilterGeometry = null;

        public IFeatureClass ExtentFeatureClass = null;
        public string ExtentWhereCause = string.Empty;

        /// <summary>
        /// Nothing here ties the two arrays together, so any pairing by index is left to the code
        /// that reads them.
        /// </summary>
        public string[] ChkFiledNameArray = null;
        public string[] StdFieldNameArray = null;

        //本次赋值要素类拥有质检库的字段名
        public List<string> ExsistFieldNames=null;
        //原有的值
        public double r_DistTolerance = 0;
        /// <summary>
        /// Sits beside r_DistTolerance, which the comment above marks as the original value, and
        /// both start at zero.
        /// </summary>
        public double DistTolerance = 0;
        public double RateTolerance = 0;
        public double MinErrGeometryValue = 0;
        /// <summary>
        /// Matching defaults to Precise, with RoadMatch and IsCompareOld on and multiMatch off.
        /// </summary>
        public enumCompareType MatchMethod = enumCompareType.Precise;
        public bool RoadMatch = true;
        public bool IsCompareOld = true;
        public string OldDataPath = null;
        public string OldPara = null;
        public string ChkDataPath = null;
        public string OldFileName = null;
        //不同数据同时赋值，使用合并的方式赋值
        public string MergeFields = null;

        //存在多对多匹配
        public bool multiMatch = false;

        /// <summary>
        /// Starts null rather than empty, so iterating it before it is assigned throws.
        /// </summary>
        public List<FieldRelation> FieldRelations = null;

    }
}
