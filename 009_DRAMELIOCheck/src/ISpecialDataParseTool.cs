namespace DRAMELIO.Check
{
    using System;

    /// <summary>
    /// 专题资料解析工具接口
    /// </summary>
    public interface ISpecialDataParseTool
    {
        /// <summary>
        /// 由专题资料名称解析专题资料全路径
        /// </summary>
        String ParseFullName(String specialDataName);
    }
}
