/*
 * Holds polygon measurements as records of a centre point and an area, grouped per task region. A
 * collection is created with a region code and name, and every record added through either
 * AddFaultArea overload is stamped with those two values, so all records in one collection report
 * the same region. Records are kept in a list and enumerated in the order they were added.
 */
using System.Collections.Generic;

namespace DRAMELIO.NC.Evaluate
{
    /// <summary>
    /// 面积记录数据实体
    /// </summary>
    public class AreaRecord
    {
        /// <summary>
        /// 任务区编码
        /// </summary>
        public string TaskRegionCode { get; internal set; }
        /// <summary>
        /// 任务区名称
        /// </summary>
        public string TaskRegionName { get; internal set; }
        /// <summary>
        /// 数据类别（挂核/挂地/挂其他）
        /// </summary>
        public string Tag { get; internal set; }
        /// <summary>
        /// 错误区域面积
        /// </summary>
        public double Area { get; private set; }
        /// <summary>
        /// 错误区域中心点X坐标
        /// </summary>
        public double CenterX { get; private set; }
        /// <summary>
        /// 错误区域中心点Y坐标
        /// </summary>
        public double CenterY { get; private set; }
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="centerX"></param>
        /// <param name="centerY"></param>
        /// <param name="area"></param>
        public AreaRecord(double centerX, double centerY, double area) 
        {
            // Centre and area are fixed once set because their setters are private. Tag starts as
            // an empty string, not null. Region code and name stay null until a collection stamps
            // them.
            CenterX = centerX;
            CenterY = centerY;
            Area = area;
            Tag = "";
        }
    }
    /// <summary>
    /// 面积记录集合实体
    /// </summary>
    public class AreaRecordCollection : IEnumerable<AreaRecord> 
    {
        /// <summary>
        /// 错漏面积集合
        /// </summary>
        private List<AreaRecord> mFaultAreas;
        /// <summary>
        /// 任务区编码
        /// </summary>
        public string TaskRegionCode { get; private set; }

        /// <summary>
        /// 任务区名称
        /// </summary>
        public string TaskRegionName { get; private set; }

        internal AreaRecordCollection(string taskRegionCode, string taskRegionName) 
        {
            this.mFaultAreas = new List<AreaRecord>();
            TaskRegionCode = taskRegionCode;
            TaskRegionName = taskRegionName;
        }
        /// <summary>
        /// 添加新的错漏面积
        /// </summary>
        /// <param name="centerX"></param>
        /// <param name="centerY"></param>
        /// <param name="area"></param>
        internal void AddFaultArea(double centerX, double centerY, double area)
        {
            var areaRecord = new AreaRecord(centerX, centerY, area);
            // A record built here gets the collection's code and name at once, the same as one
            // passed to the other overload.
            areaRecord.TaskRegionCode = TaskRegionCode; areaRecord.TaskRegionName = TaskRegionName;
            mFaultAreas.Add(areaRecord);
        }
        /// <summary>
        /// 添加新的面积记录
        /// </summary>
        /// <param name="areaRecord"></param>
        internal void AddFaultArea(AreaRecord areaRecord)
        {
            // Any code and name the passed record already had are overwritten, so a record from
            // another region is relabelled with this collection's values.
            areaRecord.TaskRegionCode = TaskRegionCode; areaRecord.TaskRegionName = TaskRegionName;
            mFaultAreas.Add(areaRecord);
        }
        #region 接口实现
        /// <summary>
        /// Both enumerators hand out the list's own enumerator, so adding a record while
        /// enumerating makes the next MoveNext throw.
        /// </summary>
        public IEnumerator<AreaRecord> GetEnumerator()
        {
            return mFaultAreas.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return mFaultAreas.GetEnumerator();
        }
        #endregion
    }
}
