namespace DRAMELIO.TS.HouseBuildingAndReference.Enum
{
    /// <summary>
    /// 字段计算方法
    /// </summary>
    public enum FieldCalculateMethodEnum
    {
        /// <summary>
        /// 取任意点法
        /// </summary>
        ValueByAnySpotAndExistFirstField = 1,

        /// <summary>
        /// 取首点法
        /// </summary>
        ValueByFistSpotAndExistFirstField = 2,

        /// <summary>
        /// 计算地面面积
        /// </summary>
        GeodeArea = 4,

        /// <summary>
        /// 总和法
        /// </summary>
        SumByExistFirstField = 8,

        /// <summary>
        /// 加权平均层数
        /// </summary>
        AverageByExistFirstField = 16,

        /// <summary>
        /// 加权平均层数取整
        /// </summary>
        AverageFloorByExistFirstField = 32,

        /// <summary>
        /// 取最大层数法
        /// </summary>
        ValueMaxByExistFirstField = 48,

        /// <summary>
        /// 大于阈值时取最大值
        /// </summary>
        ValueMaxMoreThreshold = 64,

        /// <summary>
        /// PT数和面积按照加权平均求出的层数取整
        /// </summary>
        AverageFloorPtSizeByExistFirstField = 128,

        /// <summary>
        /// 有最大相交面积占比（构面线）
        /// </summary>
        MaxMorePrecentageByAtributeGroupExistFirstField = 256,
    }
}
