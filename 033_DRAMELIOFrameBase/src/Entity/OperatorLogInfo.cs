using System;

namespace DRAMELIO.Frame.Base.Entity
{
    /// <summary>
    /// 算子更新日志（来自算子的Version特性）
    /// </summary>
    [Serializable]
    public class OperatorLogInfo
    {
        /// <summary>
        /// 作者
        /// </summary>
        public string Author { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateDate { get; set; }

        /// <summary>
        /// 更新说明
        /// </summary>
        public string Description { get; set; }
    }
}
