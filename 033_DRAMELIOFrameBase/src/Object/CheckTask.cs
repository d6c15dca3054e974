/*
 * Maps one check task to the check_task table through SugarTable and SugarColumn attributes. The
 * persisted columns are the id primary key, name, author, scheme id, task type, edit time,
 * description, state, extend and remark. TaskType is an enum stored in an integer column. EditTime
 * is a DateTime declared with a text column type, and State is kept as free text rather than an
 * enum. Image, GroupIndex and GroupName are marked IsIgnore, so they stay on the object only and
 * are never written to the table. ToString is overridden to give a short one-line summary of the
 * task.
 */
using System;
using DRAMELIO.Frame.Base.Helper;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Map;
using System.Drawing;

namespace DRAMELIO.Frame.Base.Object
{
    /// <summary>
    /// 检查任务
    /// </summary>
    [SugarTable("check_task")]
    public class CheckTask
    {
        /// <summary>
        /// 编码
        /// </summary>
        [SugarColumn(ColumnName = "id", IsPrimaryKey = true, ColumnDataType = "text", Length = 32, IsNullable = false)]
        public string Id { get; set; }
        /// <summary>
        /// 任务名称
        /// </summary>
        [SugarColumn(ColumnName = "name", ColumnDataType = "text", Length = 80, IsNullable = true)]
        public string Name { get; set; }
        /// <summary>
        /// 创建者
        /// </summary>
        [SugarColumn(ColumnName = "author", ColumnDataType = "text", Length = 20, IsNullable = true)]
        public string Author { get; set; }

        /// <summary>
        /// 方案编号
        /// </summary>
        [SugarColumn(ColumnName = "scheme_id", ColumnDataType = "text", Length = 32, IsNullable = true)]
        public string SchemeId { get; set; }

        /// <summary>
        /// 任务类型
        /// </summary>
        [SugarColumn(ColumnName = "task_type", ColumnDataType = "integer", IsNullable = true)]
        public EnumProjectType TaskType { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [SugarColumn(ColumnName = "edit_time", ColumnDataType = "text", Length = 80, IsNullable = true)]
        public DateTime EditTime { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        [SugarColumn(ColumnName = "describe", ColumnDataType = "text", Length = 60, IsNullable = true)]
        public string Describe { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        [SugarColumn(ColumnName = "state", ColumnDataType = "text", Length = 10, IsNullable = true)]
        public string State { get; set; }
        /// <summary>
        /// 扩展字段
        /// </summary>
        [SugarColumn(ColumnName = "extend", ColumnDataType = "text", Length = 50, IsNullable = true)]
        public string Extend { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        [SugarColumn(ColumnName = "remark", ColumnDataType = "text", Length = 50, IsNullable = true)]
        public string Remark { get; set; }

        /// <summary>
        /// 图标
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public Image Image { get; set; }
        /// <summary>
        /// 分组照片序号
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string GroupIndex { get; set; }

        /// <summary>
        /// 分组名称
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string GroupName { get; set; }

       
        /// <summary>
        /// 重新ToString方便输出信息
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Joins the id, the name and the scheme id with commas, and labels the scheme part.
            // For example, Id "t1", Name "Road" and SchemeId "s9" give "t1,Road,方案编号=s9". Null
            // properties join as empty strings, so a task with only Id "t1" gives "t1,,方案编号=".
            return this.Id+","+ this.Name+",方案编号="+ this.SchemeId;
        }
    }
}
