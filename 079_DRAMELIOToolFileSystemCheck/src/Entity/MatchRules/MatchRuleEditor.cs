/*
 * Opens a modal dialog for editing an ordered list of name-matching rules. EditValue reads the
 * configured rule parameters, refreshes the incoming rules against them, wires the row-change and
 * move handlers, and adds a new-row menu entry for each concrete rule type found by reflection.
 * _matchRuleBasesAll holds the configured rules for the current session, and the change handler
 * checks names and parameters against it, so it must be filled before the dialog shows. After the
 * dialog closes, the edited list is read back from the editor control and wrapped in a new
 * collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.UI;
using DRAMELIO.Tool.FileSystemCheck.UcEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraVerticalGrid.Events;

namespace DRAMELIO.Tool.FileSystemCheck.Entity.MatchRules
{
    /// <summary>
    /// 检验规则编辑器，用于修改名称命名匹配规则
    /// </summary>
    public class MatchRuleEditor : UITypeEditor
    {
        /// <summary>
        /// Rebuilt on each EditValue call from the configuration, so the change handler's lookups
        /// see only that snapshot.
        /// </summary>
        private List<MatchRuleBase> _matchRuleBasesAll = new List<MatchRuleBase>();
        private static List<string> _ruleNames = new List<string>();
        public MatchRuleEditor()
        {
            
        }

        /// <summary>
        /// 设置为特殊编辑器编辑
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            List<RuleParam> ruleParams = RuleParam.ReadRuleParams(UcEditConfig.ConfigFile);
            _matchRuleBasesAll         = MatchRuleBase.FromRuleParamList(ruleParams);


            var form = new XtraForm
            {
                AllowDrop = true,
                StartPosition = FormStartPosition.CenterParent,
                MaximizeBox = false,
                Text = "匹配规则编辑",
                FormBorderStyle = FormBorderStyle.Sizable,
                Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath),
            };
            var ucMatchRuleEditor = new UcCollectionAttrEditor(true)
            {
                Dock = DockStyle.Fill,
            };
            ucMatchRuleEditor.DefaultDescription = "文件（夹）名称命名匹配规则，可以由常量值、枚举值、正则表达、正则表达不定长等多个部分组成（不能为空）。";
            
            // A rule whose name matches a configured parameter is replaced by a plain
            // MatchRuleBase with the configured type and parameter, so old copies pick up the
            // current configuration. Unmatched rules, such as static text, are kept unchanged. If
            // value is not a rule collection, the editor starts empty.
            if (value is MatchRuleCollection matchRuleCollection)
            {
                MatchRuleCollection matchRuleCollectionTemp = new MatchRuleCollection();
                foreach (MatchRuleBase temp in matchRuleCollection.ToList())
                {
                    RuleParam ruleParam = ruleParams.Find(v=>v.RuleName.Equals(temp.Name));
                    if (ruleParam == null)
                    {
                        matchRuleCollectionTemp.Add(temp);
                        continue;
                    }

                    matchRuleCollectionTemp.Add(new MatchRuleBase(ruleParam.RuleName, ruleParam.CheckType.DisplayName(),
                        ruleParam.CheckParam));
                }
                ucMatchRuleEditor.EditValue(matchRuleCollectionTemp.ToList());
            }
           
            ucMatchRuleEditor.AttributeChangedEvent += UcMatchRuleEditor_AttributeChangedEvent;
            ucMatchRuleEditor.MoveDownRowEvent      += MoveDownRowEvent;
            ucMatchRuleEditor.MoveUpRowEvent        += MoveUpRowEvent;


            // 增加新增列功能
            List<Type> matchRuleExtends = MatchRuleBase.GetAllExtendClass();
            matchRuleExtends.ForEach((v) =>
            {
            MatchRuleBase matchRuleBase = (MatchRuleBase) Activator.CreateInstance(v);
            // The throwaway instance only supplies the menu label; the handler creates a fresh
            // instance on every click, so rows never share one object.
            ucMatchRuleEditor.AddNewRowMenu(matchRuleBase.RuleType, (gridControl, view) =>
            {
            List<MatchRuleBase> matchRuleBases = view.DataSource as List<MatchRuleBase>;
            if (matchRuleBases == null) return;
            matchRuleBase = (MatchRuleBase) Activator.CreateInstance(v);
            // Static text takes its own type label as its name. Other types take the name and
            // parameter of the first configured parameter of the same type, or fall back to their
            // type label and an empty parameter when none exists.
            if (matchRuleBase is MatchRuleStaticText)
            {
                matchRuleBase.Name = matchRuleBase.RuleType;;
            }
            else
            {
                List<RuleParam> ruleTypeParams =
                    ruleParams.FindAll(r => matchRuleBase.RuleType.Equals(r.CheckType.DisplayName())).ToList();
                matchRuleBase.Name = ruleTypeParams.Count < 1 ? matchRuleBase.RuleType : ruleTypeParams[0].RuleName;
                matchRuleBase.RuleParameter = ruleTypeParams.Count < 1 ? "" : ruleTypeParams[0].CheckParam;

                _ruleNames.Add(matchRuleBase.Name);
            }

            // Inserts after the focused row, or at the top when nothing is focused; with row 2
            // focused, the new rule lands at index 3 and takes focus.
            int insertIndex = view.FocusedRowHandle < 0 ? 0 : view.FocusedRowHandle + 1;
            matchRuleBases.Insert(insertIndex, matchRuleBase);
            // Clearing the data source first forces the grid to rebind the same list instance, so
            // the inserted row appears.
            gridControl.DataSource = null;
            gridControl.DataSource = matchRuleBases;
            view.FocusedRowHandle  = insertIndex;
            });
            });
            form.Size = ucMatchRuleEditor.Size;
            form.Controls.Add(ucMatchRuleEditor);
            form.ShowDialog();

            // The dialog result is not checked, so the editor's list is returned however the form
            // was closed.
            return new MatchRuleCollection((List<MatchRuleBase>) ucMatchRuleEditor.EditValue());
        }

        /// <summary>
        /// Keeps the focused row consistent after a property edit. Choosing a configured name
        /// copies that rule's name, type and parameter into the row, and editing a static-text
        /// parameter copies it into the name. For enum and key-value rules, the parameter must
        /// equal one configured for the same type; otherwise an error is shown and the value
        /// reverts.
        /// </summary>
        private void UcMatchRuleEditor_AttributeChangedEvent(GridView gridView,
            DevExpress.XtraVerticalGrid.PropertyGridControl propertyGridControl, CellValueChangedEventArgs cellValueArgs)
        {
            if (cellValueArgs.Row.Properties.FieldName.Equals("name", StringComparison.OrdinalIgnoreCase))
            {
                MatchRuleBase matchRuleBase =
                    _matchRuleBasesAll.Find(v => v.Name.Equals($"{cellValueArgs.Value}"));
                foreach (GridColumn gridColumn in gridView.Columns)
                {
                    if ("Name".Equals(gridColumn.FieldName, StringComparison.OrdinalIgnoreCase))
                    {
                        gridView.SetRowCellValue(gridView.FocusedRowHandle, gridColumn, matchRuleBase.Name);
                    }
                    else if ("RuleType".Equals(gridColumn.FieldName, StringComparison.OrdinalIgnoreCase))
                    {
                        gridView.SetRowCellValue(gridView.FocusedRowHandle, gridColumn, matchRuleBase.RuleType);
                    }
                    else if ("RuleParameter".Equals(gridColumn.FieldName, StringComparison.OrdinalIgnoreCase))
                    {
                        gridView.SetRowCellValue(gridView.FocusedRowHandle, gridColumn, matchRuleBase.RuleParameter);
                    }
                }

                gridView.RefreshData();
            }

            if (cellValueArgs.Row.Properties.FieldName.Equals("RuleParameter", StringComparison.OrdinalIgnoreCase))
            {
                object obj = gridView.GetRow(gridView.FocusedRowHandle);
                if (!(obj is MatchRuleBase matchRuleBase)) return;
                if (EnumMatchRuleParameter.StaticText.GetDisplayName().Equals(matchRuleBase.RuleType))
                {
                    gridView.SetRowCellValue(gridView.FocusedRowHandle, gridView.Columns["Name"],
                        matchRuleBase.RuleParameter);
                }

                // Only enum and key-value parameters are validated; regex parameters stay free
                // text.
                if (!(matchRuleBase.RuleType == EnumMatchRuleParameter.EnumValue.GetDisplayName() ||
                      matchRuleBase.RuleType == EnumMatchRuleParameter.KayValue.GetDisplayName())) return;
                MatchRuleBase matchRuleBase1 = _matchRuleBasesAll.Find(v =>
                    v.RuleParameter.Equals($"{cellValueArgs.Value}") &&
                    v.RuleType.Equals(matchRuleBase.RuleType));
                if (matchRuleBase1 == null)
                {
                    XtraMessageBoxEx.ShowError($"参数“{cellValueArgs.Value}”无效", true);
                    // The revert value is the configured parameter of the rule with the row's
                    // name, or an empty string when no configured rule has that name.
                    matchRuleBase1 =
                        _matchRuleBasesAll.Find(v => v.Name.Equals(matchRuleBase.Name));
                    gridView.SetRowCellValue(gridView.FocusedRowHandle, gridView.Columns["RuleParameter"],
                        matchRuleBase1?.RuleParameter ?? "");
                    gridView.RefreshData();
                    propertyGridControl.Refresh();
                }
            }
        }

        /// <summary>
        /// Swaps the focused row with the one below and moves focus with it: with three rows and
        /// row 1 focused, rows 1 and 2 trade places and focus goes to 2. No focus, or focus on the
        /// last row, leaves the list unchanged, and null comes back if the grid is not bound to a
        /// rule list.
        /// </summary>
        private object MoveDownRowEvent(GridView gridView)
        {
            List<MatchRuleBase> matchRuleBases = gridView.DataSource as List<MatchRuleBase>;
            if(matchRuleBases == null) return null;

            int fsFocusedRowHandle = gridView.FocusedRowHandle;

            if (fsFocusedRowHandle < 0 || fsFocusedRowHandle >= matchRuleBases.Count - 1) return matchRuleBases;

            MatchRuleBase matchRuleBaseTemp = matchRuleBases[fsFocusedRowHandle + 1];
            matchRuleBases[fsFocusedRowHandle + 1] = matchRuleBases[fsFocusedRowHandle];
            matchRuleBases[fsFocusedRowHandle] = matchRuleBaseTemp;
            gridView.FocusedRowHandle = fsFocusedRowHandle + 1;
            return matchRuleBases;
        }

        /// <summary>
        /// Mirror of MoveDownRowEvent; the first row or no focus leaves the list unchanged.
        /// </summary>
        private object MoveUpRowEvent(GridView gridView)
        {
            List<MatchRuleBase> matchRuleBases = gridView.DataSource as List<MatchRuleBase>;
            if(matchRuleBases == null) return null;
            int fsFocusedRowHandle = gridView.FocusedRowHandle;

            if (fsFocusedRowHandle <= 0) return matchRuleBases;

            MatchRuleBase matchRuleBaseTemp = matchRuleBases[fsFocusedRowHandle - 1];
            matchRuleBases[fsFocusedRowHandle - 1] = matchRuleBases[fsFocusedRowHandle];
            matchRuleBases[fsFocusedRowHandle] = matchRuleBaseTemp;
            gridView.FocusedRowHandle = fsFocusedRowHandle - 1;
            return matchRuleBases;
        }
    }
}
