using System;
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Check.GP.Enum
{
    /// <summary>
    /// 选择类型枚举
    /// </summary>
    public enum EnumSelectionType
    {
          /// <summary>
          /// 新建选择集
          /// </summary>
          [Display(Name ="NEW_SELECTION", Description = "新建选择集")]
          New_Selection = 1,

          /// <summary>
          /// 添加到已有选择集
          /// </summary>
          [Display(Name = "ADD_TO_SELECTION", Description = "添加到已有选择集")]
          Add_To_Selection = 2,

          /// <summary>
          /// 从现有选择内容中移除
          /// </summary>
          [Display(Name = "REMOVE_FROM_SELECTION", Description = "从现有选择内容中移除")]
          Remove_From_Selection = 4,

          /// <summary>
          /// 和已有选择集求交集
          /// </summary>
          [Display(Name = "SUBSET_SELECTION", Description = "和已有选择集求交集")]
          Subset_Selection = 8,

          /// <summary>
          /// 将所选的所有记录从选择内容中移除，将未选取的所有记录添加到选择内容中（取反）。
          /// </summary>
          [Display(Name = "SWITCH_SELECTION", Description = "将所选的所有记录从选择内容中移除，将未选取的所有记录添加到选择内容中（取反）。")]
          Switch_Selection = 16
    }
}
