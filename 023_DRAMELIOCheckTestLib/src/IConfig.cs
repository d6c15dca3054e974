namespace DRAMELIO.Check.TestLib
{
    /// <summary>
    /// 检查项配置接口
    /// </summary>
    public interface IConfig
    {
        /// <summary>
        /// 默认配置文件全名
        /// </summary>
        string DefaultConfigFileFullName { get; set; }

        /// <summary>
        /// 参数名称集合
        /// </summary>
        string[] Names { get; }

        /// <summary>
        /// 配置记录
        /// </summary>
        ConfigRecord this[string name] { get; }

        /// <summary>
        /// 是否存在该名称
        /// </summary>
        /// <param name="name">键值</param>
        bool Contains(string name);

        /// <summary>
        /// 读取配置
        /// </summary>
        void Read(string configFile);

        /// <summary>
        /// 添加配置
        /// </summary>
        void Write(string configFile);

        /// <summary>
        /// 添加参数
        /// </summary>
        void Add(ConfigRecord configRecord);

        /// <summary>
        /// 添加参数
        /// </summary>
        void Add(params string[] values);

        /// <summary>
        /// 移除参数
        /// </summary>
        void Remove(ConfigRecord configRecord);

        /// <summary>
        /// 清除所有参数
        /// </summary>
        void Clear();
    }

    /// <summary>
    /// 全局配置类型
    /// </summary>
    public enum enumGlobalConfigType
    {
        /// <summary>
        /// 值类型
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "值")]
        Value = 1,

        /// <summary>
        /// 文件类型
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "文件")]
        File = 1 << 1,

        /// <summary>
        /// 文件夹类型
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "文件夹")]
        Folder = 1 << 2,
    }
}
