/*
 * Modal property grid editor for a VerifyRuleCollection. It opens a fixed dialog hosting
 * UcCollectionAttrEditor loaded with the current rules, and adds one add-row menu entry per
 * discovered rule class. After the dialog closes, it returns a new collection built from the
 * control's list. Focus changes in the grid replace the description text with the Description
 * attribute on the focused rule's RuleType.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DRAMELIO.Tool.FileSystemCheck.CheckRule;
using DRAMELIO.Tool.FileSystemCheck.UcEditors;

namespace DRAMELIO.Tool.FileSystemCheck.Entity.VerifyRules
{
    public class VerifyRuleEditor : UITypeEditor
    {
        private List<Type> _verifyRules = new List<Type>();

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Discovery runs on first use and again whenever the previous run found no types;
            // otherwise the cached list is reused.
            if (_verifyRules == null || _verifyRules.Count < 1)
            {
                _verifyRules = VerifyRuleBase.GetAllExtendClass();
            }

            XtraForm frmMain = new XtraForm { AllowDrop = true, StartPosition = FormStartPosition.CenterParent, MaximizeBox = false, Text = "验证规则编辑", FormBorderStyle = FormBorderStyle.FixedDialog,Icon = Icon.ExtractAssociatedIcon(System.Windows.Forms.Application.ExecutablePath) };
            UcCollectionAttrEditor ucVerifyRuleEditor = new UcCollectionAttrEditor(false) { Dock = DockStyle.Fill };
            ucVerifyRuleEditor.GridViewFocusRowChangedEvent += GridViewFocusRowChangedEvent;
            ucVerifyRuleEditor.DefaultDescription = "文件（夹）名称验证规则，检查文件名称是否满足一定的规则。";
            //读取值
            if (value is VerifyRuleCollection extendCollectionValues)
            {

                // Only a VerifyRuleCollection value is loaded into the control.
                ucVerifyRuleEditor.EditValue(extendCollectionValues.ToList());
            }

            _verifyRules.ForEach(v =>
            {
                // This instance only supplies the menu label; each click creates a fresh one, so
                // added rows never share an object.
                VerifyRuleBase sttructureRule = (VerifyRuleBase)Activator.CreateInstance(v);
                ucVerifyRuleEditor.AddNewRowMenu(sttructureRule.RuleType, (control, view) =>
                {
                    // The click does nothing unless the grid is bound to a List<VerifyRuleBase>.
                    List<VerifyRuleBase> viewDataSource = control.DataSource as List<VerifyRuleBase>;
                    if (viewDataSource == null) return;
                    //----创建规则------
                    sttructureRule = (VerifyRuleBase)Activator.CreateInstance(v);
                    sttructureRule.Name = sttructureRule.RuleType;
                    //-------
                    int focusedRowHandle = view.FocusedRowHandle < 0 ? 0 : view.FocusedRowHandle + 1;
                    // Inserts below the focused row, or at the top when none is focused: focused
                    // row 2 inserts at 3, and a negative handle inserts at 0.
                    viewDataSource.Insert(focusedRowHandle, sttructureRule);
                    // Setting null first makes the grid rebind to the same list instance, which
                    // raises no change notification of its own after Insert.
                    control.DataSource = null;
                    control.DataSource = viewDataSource;
                    view.FocusedRowHandle = focusedRowHandle;
                });
            });
            frmMain.Size = ucVerifyRuleEditor.Size;
            frmMain.Controls.Add(ucVerifyRuleEditor);
            // The dialog result is not inspected; the list is read back however the window closes.
            frmMain.ShowDialog();


            // A new collection is returned rather than the incoming value.
            return new VerifyRuleCollection((List<VerifyRuleBase>)ucVerifyRuleEditor.EditValue(null));
        }


        /// <summary>
        /// 编辑项目状态更新事件
        /// </summary>
        /// <param name="gridView"></param>
        /// <param name="propertyDescriptionControl"></param>
        /// <param name="e"></param>
        private void GridViewFocusRowChangedEvent(GridView gridView, DevExpress.XtraVerticalGrid.PropertyDescriptionControl propertyDescriptionControl, FocusedRowChangedEventArgs e)
        {
            //设置显示描述信息
            List<VerifyRuleBase> dataSource = gridView.DataSource as List<VerifyRuleBase>;
            if (dataSource == null || e.FocusedRowHandle < 0) return;
            // The row handle is used directly as a list index, which depends on grid rows
            // following list order.
            VerifyRuleBase structureRule = dataSource[e.FocusedRowHandle];
            //文件匹配规则
            AttributeCollection attributes = TypeDescriptor.GetProperties(structureRule)[nameof(VerifyRuleBase.RuleType)].Attributes;
            // A rule class without its own Description on RuleType gets the empty default
            // description from the attribute collection.
            var descriptionAttribute = (DescriptionAttribute)attributes[typeof(DescriptionAttribute)];
            propertyDescriptionControl.DefaultDescription = descriptionAttribute.Description;
        }

    }
}
