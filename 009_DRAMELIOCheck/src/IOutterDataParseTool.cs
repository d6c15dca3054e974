namespace DRAMELIO.Check
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 外部数据解析工具接口
    /// </summary>
    public interface IOutterDataParseTool
    {
        /// <summary>
        /// 更新当前检查数据源，用于相对路径解析
        /// </summary>
        void UpdateCurrentCheckDataSource(ICheckDataSource currentCheckDataSource);

        /// <summary>
        /// 依据名称映射文件在根目录下查找外部数据文件
        /// </summary>
        /// <param name="rootFolder">根目录</param>
        /// <param name="dataNameMappingFile">名称映射文件</param>
        /// <param name="key">查找关键词</param>
        /// <param name="formats">格式，以'|'分隔，如"*.gdb|*.mdb"</param>
        List<String> GetOutterMappingFiles(String rootFolder, String dataNameMappingFile, String key, String formats);

        /// <summary>
        /// 依据名称映射文件获取映射名称
        /// </summary>
        List<String> GetOutterMappingName(String nameMappingFile, String name);
    }
}
