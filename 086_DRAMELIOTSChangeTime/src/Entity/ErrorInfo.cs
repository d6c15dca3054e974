/*
 * Records one problem found for a checked feature: its id, change type value, error kind and
 * message, plus optional lists of origin ids, changed attribute names and intersecting shapes. The
 * constructor turns missing lists into empty ones, so callers can add to them directly. An
 * extension method collects these records in a dictionary keyed by CheckId, with one list per
 * feature.
 */
using System.Collections.Generic;
using DRAMELIO.TS.ChangeTime.Enum;

namespace DRAMELIO.TS.ChangeTime.Entity
{
    /// <summary>
    /// 变化要素错误的类
    /// </summary>
    public class ErrorInfo
    {
        /// <summary>
        /// 要素的ID
        /// </summary>
        public string CheckId { get; set; }

        /// <summary>
        /// 原始数据的ID
        /// </summary>
        public List<string> OriginIds { get; set; }

        public List<IntersectShapeInfo> IntersectShapeInfos { get; set; }

        /// <summary>
        /// 属性字段变化的情况
        /// </summary>
        public List<string> AttributeDiff { get; set; }

        /// <summary>
        /// 变化类型的值
        /// </summary>
        public string ChangeTypeValue { get; set; }
        public EnumErrorType ErrorType { get; set; }
        public string ErrorMsg { get; set; }

        public ErrorInfo(string checkId, string changeTypeValue, EnumErrorType errorType, string errorMsg, List<string> originIds = null, List<string> attributeDiff = null, List<IntersectShapeInfo> intersectShapeInfos = null)
        {
            CheckId = checkId;
            ChangeTypeValue = changeTypeValue;
            ErrorType = errorType;
            ErrorMsg = errorMsg;
            // A null argument becomes a new empty list, so none of the three list properties
            // starts out null after construction.
            OriginIds = originIds ?? new List<string>();
            AttributeDiff = attributeDiff ?? new List<string>();
            IntersectShapeInfos = intersectShapeInfos ?? new List<IntersectShapeInfo>();
        }

    }

    public static class ErrorInfos
    {
        public static void AddErrorInfo(this Dictionary<string, List<ErrorInfo>> errorInfos, ErrorInfo errorInfo)
        {
            errorInfos = errorInfos ?? new Dictionary<string, List<ErrorInfo>>();
            // A second error for the same CheckId is appended to that id's existing list. Only the
            // first error for an id creates a new entry.
            if (errorInfos.ContainsKey(errorInfo.CheckId))
            {
                errorInfos[errorInfo.CheckId].Add(errorInfo);
            }
            else
                errorInfos.Add(errorInfo.CheckId, new List<ErrorInfo>() { errorInfo });
        }
    }

    public class IntersectShapeInfo
    {
        public string Id { get; set; }
        public string CheckId { get; set; }

        public double ShapeSizeByIntersect { get; set; }

        /// <summary>
        /// Stores the intersecting shape's id, the checked feature's id and a size value as given.
        /// No check is made on the values.
        /// </summary>
        public IntersectShapeInfo(string id, string checkId, double shapeSize)
        {
            Id = id;
            CheckId = checkId;
            ShapeSizeByIntersect = shapeSize;
        }
    }
}
