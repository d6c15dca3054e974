/*
 * Shows one operator read-only. A text block lists its name, id, group, author, version, file and
 * remark. One grid lists its parameters and another lists its update log. All content is built
 * once in the constructor from the OperatorInfo passed in. Entries that have no file path get no
 * parameter rows.
 */
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DRAMELIO.Frame.Base.Entity;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Check.Tool;

namespace DRAMELIO.Frame.Scheme
{
    /// <summary>
    /// 算子信息：算子的基本信息、参数与更新日志
    /// </summary>
    public class UcOperator : XtraUserControl
    {
        private readonly MemoEdit txtInfo = new MemoEdit { Dock = DockStyle.Top, Height = 130, ReadOnly = true };
        private readonly GridControl gridParams = new GridControl { Dock = DockStyle.Fill };
        private readonly GridView gvParams = new GridView();
        private readonly GridControl gridLogs = new GridControl { Dock = DockStyle.Bottom, Height = 90 };
        private readonly GridView gvLogs = new GridView();

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="operatorInfo">算子信息</param>
        public UcOperator(OperatorInfo operatorInfo)
        {
            Size = new System.Drawing.Size(740, 310);
            gridParams.MainView = gvParams;
            gridLogs.MainView = gvLogs;
            // WinForms docks controls from the last added to the first, so txtInfo takes the top,
            // gridLogs takes the bottom, and gridParams, added first, fills what is left.
            Controls.Add(gridParams);
            Controls.Add(gridLogs);
            Controls.Add(txtInfo);
            txtInfo.Lines = new[]
            {
                "算子名称：" + operatorInfo.Name,
                "算子编号：" + operatorInfo.Id,
                "算子分组：" + operatorInfo.Category,
                "作者：" + operatorInfo.Author + "    版本：" + operatorInfo.Version,
                "文件：" + operatorInfo.FilePath,
                "说明：" + operatorInfo.Remark
            };
            // 参数信息按界面顺序列出，类别行（无文件）没有参数
            var paramInfos = string.IsNullOrWhiteSpace(operatorInfo.FilePath) ? null : operatorInfo.GetParamInfos();
            // Parameters are sorted by group and then by index within the group. The anonymous
            // type's property names become the grid columns. When there is no file path the data
            // source is null and the grid stays empty.
            gridParams.DataSource = paramInfos?.OrderBy(p => p.GroupIndex).ThenBy(p => p.Index)
                .Select(p => new { 参数 = p.Alias, 类型 = p.EnumControlType.GetDisplayName(), 默认值 = p.DefaultValue, 说明 = p.Description }).ToList();
            // A null LogInfos gives a null data source. Dates are shown without a time part, for
            // example 2021-03-05.
            gridLogs.DataSource = operatorInfo.LogInfos?.Select(l => new { 日期 = l.UpdateDate.ToString("yyyy-MM-dd"), 作者 = l.Author, 说明 = l.Description }).ToList();
        }
    }
}
