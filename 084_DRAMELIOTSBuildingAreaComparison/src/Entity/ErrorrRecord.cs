/*
 * Holds everything reported for one check feature: its id list, the messages gathered across base
 * layers, and the location points found later in the check layer. OutputErrorRecordShapePoint
 * turns each message into one record at these points.
 */
using ESRI.ArcGIS.Geometry;
using System.Collections.Generic;

namespace DRAMELIO.TS.BuildingAreaComparison.Entity
{
    /// <summary>
    /// 错误记录
    /// </summary>
    ///<param name="checkedIds">数据A内容</param>
    ///<param name="messages">检查意见</param>
    public class ErrorrRecord {

        public ErrorrRecord(List<int> checkedIds, List<string> messages) {
            CheckedIds = checkedIds;
            Messages = messages;
        }

        public List<int> CheckedIds { get; set; } = new List<int>();
        public List<System.Windows.Point> CenterPoints { get; set; } = new List<System.Windows.Point>();
        public List<string> Messages { get; set; } = new List<string>();
    }
}
