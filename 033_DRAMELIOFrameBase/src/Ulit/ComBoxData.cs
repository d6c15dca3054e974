using System;

namespace DRAMELIO.Frame.Base.Ulit
{
    /// <summary>
    /// 下拉框选项
    /// </summary>
    [Serializable]
    public class ComBoxData
    {
        /// <summary>
        /// 显示文本
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 选项值
        /// </summary>
        public object Value { get; set; }
    }
}
