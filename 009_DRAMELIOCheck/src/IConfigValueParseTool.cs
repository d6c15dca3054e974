namespace DRAMELIO.Check
{
    using System;

    /// <summary>
    /// 配置值解析工具接口
    /// </summary>
    public interface IConfigValueParseTool
    {
        /// <summary>
        /// 由配置名称解析配置值
        /// </summary>
        String ParseValue(String configName);

        /// <summary>
        /// 更新当前检查数据源
        /// </summary>
        void UpdateCurrentCheckDataSource(ICheckDataSource currentCheckDataSource);
    }
}
