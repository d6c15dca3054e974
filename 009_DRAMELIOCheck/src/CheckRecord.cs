/*
 * Immutable check result record: the constructor is private and every property has a private
 * setter, so the values are fixed once one of the two Create overloads builds the object. The
 * second overload only turns its check level into a fault count and calls the first. The first
 * copies the ids out of the data source and rule, and runs the geometry through the shared static
 * converter when one has been set.
 */
namespace DRAMELIO.Check
{
    using System;

    /// <summary>
    /// 检查记录，由Create创建
    /// </summary>
    public class CheckRecord : ICheckRecord
    {
        /// <summary>
        /// 定位几何转换器，由ExecuteEnvironment.SetLocationGeometryConverter设置
        /// </summary>
        public static ILocationGeometryConverter _LocationGeometryConverter { get; set; }

        #region 属性
        public ICheckDataSource CheckDataSource { get; private set; }

        public ICheckRule CheckRule { get; private set; }

        /// <summary>
        /// Taken from CheckDataSource.Id at creation and null when no source was given; it is a
        /// copy and does not follow later changes to the source.
        /// </summary>
        public String CheckDataId { get; private set; }

        public String CheckRuleId { get; private set; }

        public enumRecordType RecordType { get; private set; }

        public enumFaultType FaultType { get; private set; }

        public String FaultDescription { get; private set; }

        public Int32 FaultCount { get; private set; }

        public Object LocationGeometry { get; private set; }
        #endregion

        private CheckRecord()
        {
        }

        /// <summary>
        /// 创建检查记录；定位几何在设置了定位转换器时立即转换(如IGeometry转为WKB)，
        /// 因此记录不再依赖原几何对象
        /// </summary>
        /// <param name="checkDataSource">检查数据源</param>
        /// <param name="checkRule">检查规则</param>
        /// <param name="recordType">记录类型</param>
        /// <param name="faultType">错漏类型</param>
        /// <param name="desciption">错漏描述</param>
        /// <param name="faultCount">错漏数量</param>
        /// <param name="geometry">定位几何</param>
        /// <returns>检查记录</returns>
        public static CheckRecord Create(ICheckDataSource checkDataSource, ICheckRule checkRule, enumRecordType recordType,
            enumFaultType faultType = enumFaultType.UnDefine, String desciption = null, Int32 faultCount = 1, Object geometry = null)
        {
            // The static converter is read at this moment, so records created before it is set
            // keep the raw geometry object; a null geometry stays null either way.
            return new CheckRecord
            {
                CheckDataSource = checkDataSource,
                CheckRule = checkRule,
                CheckDataId = checkDataSource == null ? null : checkDataSource.Id,
                CheckRuleId = checkRule == null ? null : checkRule.Id,
                RecordType = recordType,
                FaultType = faultType,
                FaultDescription = desciption,
                FaultCount = faultCount,
                LocationGeometry = (geometry != null && _LocationGeometryConverter != null) ? _LocationGeometryConverter.ConvertTo(geometry) : geometry
            };
        }

        /// <summary>
        /// 创建检查记录，错漏数量按检查级别计
        /// </summary>
        public static CheckRecord Create(ICheckDataSource checkDataSource, ICheckRule checkRule, enumRecordType recordType,
            enumFaultType faultType, String desciption, enumCheckLevel checkLevel, Object geometry = null)
        {
            // The level's numeric value becomes the count, so enumCheckLevel.items (1) gives
            // FaultCount 1.
            return Create(checkDataSource, checkRule, recordType, faultType, desciption, (Int32)checkLevel, geometry);
        }
    }
}
