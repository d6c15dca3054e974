/*
 * Edits the list of file-name matching rules in a grid and writes them back to a workbook sheet.
 * LoadData fills the grid with RuleParam rows and loads the enum definitions that back the
 * parameter drop-down. The grid handlers choose a combo or a text editor per row, append multiple
 * picks with '|', and reject parameters that name unknown enum entries. Add, delete, pick and cell
 * edits set ModifyValue, which only a successful save clears. Saving rebuilds a table from the
 * bound list, writes it to _configFile and passes the list to SaveCallbackEvent.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DRAMELIO.Frame.UI;
using DRAMELIO.Tool.FileSystemCheck.Entity;
using DRAMELIO.Tool.FileSystemCheck.Tools;
using DRAMELIO.Frame.Base.Extend;

namespace DRAMELIO.Tool.FileSystemCheck.UcEditors
{
    /// <summary>
    ///     自定义规则参数编辑
    /// </summary>
    public partial class UcRuleParameterEditor : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        ///     配置文件路径
        /// </summary>
        private readonly string _configFile;

        /// <summary>
        ///     文件名结构配置
        /// </summary>
        private readonly List<FileStructureConfig> _fileStructureConfigs;

        /// <summary>
        ///     编辑修改值保存
        /// </summary>
        public bool ModifyValue = false;

        /// <summary>
        ///     列表选择后追加枚举值
        /// </summary>
        private bool _appendPick;

        /// <summary>
        ///     枚举值定义
        /// </summary>
        private Dictionary<string, EnumValue> _enumValues;

        /// <summary>
        /// 保存回调
        /// </summary>
        public SaveCallback SaveCallbackEvent;

        public UcRuleParameterEditor(string configFile, List<FileStructureConfig> fileStructureConfigs)
        {
            InitializeComponent();
            _configFile = configFile;
            // The incoming list is copied into a new list, so adding to or removing from the
            // caller's list later does not change what the delete check scans.
            _fileStructureConfigs = new List<FileStructureConfig>(fileStructureConfigs);
            LoadData(configFile);
            // Grid and button handlers are attached only when Load fires, so before the control is
            // shown, edits and clicks have no effect.
            Load += UcRuleParameterEditor_Load;
        }

        private void UcRuleParameterEditor_Load(object sender, EventArgs e)
        {
            gridView1.CustomRowCellEdit += GridView1_CustomRowCellEdit;
            gridView1.ValidatingEditor += GridView1_ValidatingEditor;
            gridView1.CellValueChanged += GridView1_CellValueChanged;
            repositoryItemComboBox1.EditValueChanging += RepositoryItemComboBox1_EditValueChanging;
            repositoryItemComboBox1.SelectedIndexChanged += RepositoryItemComboBox1_SelectedIndexChanged;
            btnAddRule.ItemClick += BtnAddRule_ItemClick;
            btnDeleteRule.ItemClick += BtnDeleteRule_ItemClick;
            btnSave.ItemClick += BtnSave_ItemClick;
        }

        /// <summary>
        ///     自定义编辑控件呈现
        /// </summary>
        private void GridView1_CustomRowCellEdit(object sender, CustomRowCellEditEventArgs e)
        {
            // The editor is chosen from the focused row's CheckType, so nothing is done when no
            // row is focused.
            if (gridView1.GetRow(gridView1.FocusedRowHandle) == null)
                return;
            if (e.Column.FieldName.Equals("CheckParam"))
            {
                // The combo items are cleared and refilled on every request, so they always match
                // the enum set or key-value set for the current row's type; validation later reads
                // these same items.
                var checkType = (EnumMatchRuleParameter) gridView1.GetRowCellValue(gridView1.FocusedRowHandle,
                    gridView1
                        .Columns["CheckType"]);
                if (EnumMatchRuleParameter.EnumValue.Equals(checkType))
                {
                    e.RepositoryItem = repositoryItemComboBox1;
                    repositoryItemComboBox1.Items.Clear();
                    repositoryItemComboBox1.Items.AddRange(EnumValue.GetEnumName(_enumValues));
                }
                else if (EnumMatchRuleParameter.KayValue.Equals(checkType))
                {
                    e.RepositoryItem = repositoryItemComboBox1;
                    repositoryItemComboBox1.Items.Clear();
                    repositoryItemComboBox1.Items.AddRange(EnumValue.GetKeyValueName(_enumValues));
                }
                else
                {
                    // Every other check type, such as StaticText, gets a plain text editor.
                    e.RepositoryItem = new RepositoryItemTextEdit();
                    e.Column.ColumnEdit = new RepositoryItemTextEdit();
                }
            }
            else
            {
                e.RepositoryItem = e.RepositoryItem;
            }
        }

        /// <summary>
        ///     枚举值编辑 添加多个枚举值
        /// </summary>
        private void RepositoryItemComboBox1_EditValueChanging(object sender, ChangingEventArgs e)
        {
            if (!gridView1.FocusedColumn.FieldName.Equals("CheckParam"))
                return;
            // Appending happens only after a drop-down pick has set _appendPick; the flag is
            // cleared at once so that typed edits and later changes replace the value instead of
            // appending to it.
            if (!_appendPick)
                return;
            _appendPick = false;
            var checkType = (EnumMatchRuleParameter) gridView1.GetRowCellValue(gridView1.FocusedRowHandle,
                gridView1.Columns["CheckType"]);
            if (EnumMatchRuleParameter.EnumValue.Equals(checkType) || EnumMatchRuleParameter.KayValue.Equals(checkType))
            {
                // A pick is appended to the existing text with '|': old "A" plus a pick of "B"
                // gives "A|B", while an empty or blank old value gives just "B".
                e.NewValue = string.IsNullOrWhiteSpace($"{e.OldValue}")
                    ? e.NewValue
                    : $"{e.OldValue}|{e.NewValue}";
            }
        }

        /// <summary>
        ///     新内容枚举校验
        /// </summary>
        private void GridView1_ValidatingEditor(object sender, BaseContainerValidateEditorEventArgs e)
        {
            // A blank rule name is rejected, and the editor stays open with the error text.
            if (gridView1.FocusedColumn.FieldName.Equals("RuleName") && string.IsNullOrWhiteSpace(string.Format("{0}", e.Value)))
            {
                e.Valid = false;
                e.ErrorText = "参数配置错误，规则名称不能为空";
                return;
            }

            // Blank parameters and parameters for non-enum types are accepted without checking.
            if (!gridView1.FocusedColumn.FieldName.Equals("CheckParam") || string.IsNullOrWhiteSpace(string.Format("{0}", e.Value)))
                return;
            var checkType = (EnumMatchRuleParameter) gridView1.GetRowCellValue(gridView1.FocusedRowHandle,
                gridView1.Columns["CheckType"]);
            if (!EnumMatchRuleParameter.EnumValue.Equals(checkType) && !EnumMatchRuleParameter.KayValue.Equals(checkType))
                return;

            var comboItem = repositoryItemComboBox1.Items;
            var enums = string.Format("{0}",e.Value).Split('|');
            var property = new List<string>();
            foreach (string text in enums)
            {
                // A part is accepted if it appears in the combo items either unchanged or with a
                // full-width colon replaced by an ASCII colon, so key-value entries can be typed
                // with either colon.
                if (comboItem.Contains(text) | comboItem.Contains(text.Replace("：", ":")))
                    continue;
                property.Add(text);
            }

            // For "A|X", where only A is listed, the part X is collected and the error text ends
            // with "X"; several unknown parts are joined with "、".
            if (property.Count < 1)
                return;
            e.Valid = false;
            e.ErrorText = "参数配置错误，未包含枚举值：" + string.Join("、", property);
        }

        private void RepositoryItemComboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Marks the next value change as a pick to append, and counts it as a modification.
            _appendPick = true;
            ModifyValue = true;
        }

        /// <summary>
        ///     添加规则
        /// </summary>
        private void BtnAddRule_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            List<RuleParam> ruleParams = gridView1.DataSource as List<RuleParam>;
            // Adding works only when the grid is bound to a List<RuleParam>, as LoadData binds it.
            if (ruleParams == null)
                return;
            // New rows get a default name and the StaticText type, so they start with a plain text
            // parameter editor.
            ruleParams.Add(new RuleParam
                {RuleName = "匹配规则", CheckType = EnumMatchRuleParameter.StaticText});
            gridControl1.DataSource = ruleParams;
            gridControl1.RefreshDataSource();
            // Focus moves to the new last row, so that row can be edited at once.
            gridView1.FocusedRowHandle = ruleParams.Count - 1;
            ModifyValue = true;
        }

        /// <summary>
        ///     删除规则
        /// </summary>
        private void BtnDeleteRule_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            var ruleParams = gridView1.DataSource as List<RuleParam>;
            if (ruleParams == null)
                return;
            // The control is marked modified before the user confirms, so it stays marked even if
            // the deletion is cancelled.
            ModifyValue = true;
            var selectRows = gridView1.GetSelectedRows();
          var ids= new List<string>();
            foreach (var selectRow in selectRows)
            {
                var ruleTemp = gridView1.GetRow(selectRow) as RuleParam;
                if (ruleTemp == null)
                    continue;
                // A structure config counts as dependent when any of its matched parameters has
                // the same name as the rule and a RuleType equal to the display name of the rule's
                // CheckType.
                var temps = _fileStructureConfigs.FindAll(v =>
                    v.MatchedParameter
                        .ToList()
                        .FindIndex(mp =>
                            mp.Name.Equals(ruleTemp.RuleName) && mp.RuleType.Equals(ruleTemp.CheckType.DisplayName())) >
                    -1);
                if (temps.Count < 1)
                    continue;
                ids.AddRange(temps.ConvertAll(f=>f.Id));
            }
            // Ids are de-duplicated: if two selected rules are both used by config "3", the prompt
            // lists "3" only once.
            ids = ids.Distinct().ToList();

            // Rows are deleted without asking when no config uses them; otherwise the user must
            // confirm.
            if (ids.Count > 0 && !XtraMessageBoxEx.ShowQuestion("删除后将导致文件id为<color=red>" + string.Join("、",ids)+"</color>文件名匹配运行异常，是否继续删除？"))
                return;
            gridView1.DeleteSelectedRows();
        }

        /// <summary>
        ///     保存信息
        /// </summary>
        private void BtnSave_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // If the grid is not bound to a list, this cast throws, and the catch below
                // reports the error.
                var ruleParms = (List<RuleParam>) gridControl1.DataSource;
                var dataTable = new DataTable();
                dataTable.Columns.Add("规则名称");
                dataTable.Columns.Add("规则类型");
                dataTable.Columns.Add("参数");

                for (var i = 0; i < ruleParms.Count; i++)
                {
                    var dataRow = dataTable.NewRow();
                    dataRow[0] = ruleParms[i].RuleName;
                    // The type is stored by its display name, the same text the delete check
                    // compares against.
                    dataRow[1] = ruleParms[i].CheckType.DisplayName();
                    dataRow[2] = ruleParms[i].CheckParam;
                    dataTable.Rows.Add(dataRow);
                }

                ExcelTool.SaveDataToTable(_configFile, "规则参数", dataTable, false);
                // Subscribers receive the same list object that is bound to the grid.
                if (SaveCallbackEvent!= null)
                    SaveCallbackEvent(ruleParms);
                XtraMessageBoxEx.Show("文件名结构参数信息已保存");
                // The flag is reset only after the write and the callback have both succeeded; on
                // an exception it stays set.
                ModifyValue = false;
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowError("文件名结构参数信息保存异常", exception);
            }
        }


        /// <summary>
        ///     编辑修改 ModifyValue置为true
        /// </summary>
        private void GridView1_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            ModifyValue = true;
        }

        /// <summary>
        ///     加载数据
        /// </summary>
        /// <param name="filePath">要加载的文件路径，数据从UcEditConfig.ConfigFile读取</param>
        public void LoadData(string filePath = null)
        {
            // Both the rules and the enum values are read from UcEditConfig.ConfigFile, and the
            // result replaces the grid's data source.
            var ruleParams = RuleParam.ReadRuleParams(UcEditConfig.ConfigFile, null);
            _enumValues = EnumValue.ReadEnumValue(UcEditConfig.ConfigFile, "枚举值", null);
            gridControl1.DataSource = ruleParams;
        }

        /// <summary>
        ///     保存数据
        /// </summary>
        public void SaveData()
        {
            // Runs the full save path, including its message boxes; the handler never reads its
            // sender or event arguments, so passing nulls is acceptable.
            BtnSave_ItemClick(null, null);
        }

        /// <summary>
        /// Signature of the handler that SaveCallbackEvent invokes after each successful save.
        /// </summary>
        public delegate void SaveCallback(List<RuleParam> ruleParams);
    }
}
