using System;
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Table.AttributeConsistency.Enum
{
    /// <summary>
    /// 关联数据来源
    /// </summary>
    public enum EnumRelationSourceType
    {
        /// <summary>
        /// 检查数据
        /// </summary>
        [Display(Name = "检查数据")]
        CheckData = 1,
        /// <summary>
        /// 外部数据库
        /// </summary>
        [Display(Name = "外部数据库")]
        ExternalDatabase = 2,
    }
}
