namespace DRAMELIO.Check
{
    using System;

    /// <summary>
    /// 模板数据解析工具接口
    /// </summary>
    public interface ITemplateDataParseTool
    {
        /// <summary>
        /// 由模板数据名称解析模板文件全名
        /// </summary>
        String ParseFullName(String templateDataName);
    }
}
