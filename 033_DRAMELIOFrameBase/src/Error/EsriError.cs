namespace DRAMELIO.Frame.Base.Error
{
    /// <summary>
    /// ESRI错误信息（错误代码表中的一项）
    /// </summary>
    public class EsriError
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="name">错误名称（如 FDO_E_TABLE_NOT_FOUND）</param>
        /// <param name="description">错误说明</param>
        public EsriError(string name, string description)
        {
            Name = name;
            Description = description;
        }

        /// <summary>
        /// 错误名称
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// 错误说明
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// 输出“说明 (名称)”
        /// </summary>
        public override string ToString()
        {
            return Description + " (" + Name + ")";
        }
    }
}
