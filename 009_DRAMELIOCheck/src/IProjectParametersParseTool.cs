namespace DRAMELIO.Check
{
    using System;

    /// <summary>
    /// 工程参数解析工具接口
    /// </summary>
    public interface IProjectParametersParseTool
    {
        /// <summary>
        /// 由配置文件解析检查数据的中央经线
        /// </summary>
        String ParseCentralMeridian(String configFileFullName, String checkDataName);
    }
}
