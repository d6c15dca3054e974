namespace DRAMELIO.TS.HouseBuildingAndReference.Enum
{
    /// <summary>
    /// The members are numbered 1 and 2, so the default value 0 matches neither.
    /// </summary>
    public enum GetValueMethodEnum
    {
        /// <summary>
        /// 获取第一个字段，不为空则返回
        /// </summary>
        FristExist = 1,

        /// <summary>
        /// 遍历所有字段，有不为空的字段则返回
        /// </summary>
        AnyExist = 2
    }
}
