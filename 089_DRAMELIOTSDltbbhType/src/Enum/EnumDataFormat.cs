namespace DRAMELIO.TS.DltbbhType.Enum
{
    /// <summary>
    /// 数据格式枚举
    /// </summary>
    public enum EnumDataFormat
    {
        /// <summary>
        /// Storage format of the survey data being read or written.
        /// </summary>
        GDB,
        MDB
    }
}
