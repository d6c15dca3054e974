/*
 * Permissions as single-bit flags from 2 to 32; a grant of Write and Modify is 8 | 16 = 24.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Frame.Base.Enum {
    
    /// <summary>
    /// 权限类型
    /// </summary>
    [System.Flags]
    public enum EnumPermissionType {
        /// <summary>
        /// Bits start at 1 &lt;&lt; 1, so no member has the value 1, and 0 means no permission.
        /// </summary>
        [Display(Name = "管理方案", Description = "仅管理员权限可删除服务方案")]
        ManageScheme = 1 << 1,
        [Display(Name = "管理规则", Description = "")]
        ManageRule = 1 << 2,
        [Display(Name = "写入", Description = "新建方案、规则")]
        Write = 1 << 3,
        [Display(Name = "修改", Description = "修改方案、规则")]
        Modify = 1 << 4,
        [Display(Name = "管理员", Description = "仅管理员权限可操作")]
        OnlyPermission = 1 << 5
    }
}
