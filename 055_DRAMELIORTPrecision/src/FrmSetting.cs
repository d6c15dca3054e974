/*
 * Edits report-information dictionary entries, with one text box per name in ItemNames. On load,
 * each box shows the Content of the entry whose Name matches, or an empty string. On OK, each
 * trimmed value either updates the matching entry or is inserted as a new entry under Category
 * with a fresh id. The dialog returns OK only when the whole loop finishes; an exception shows an
 * error and leaves the form open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.UI;

namespace DRAMELIO.RT.Precision
{
    /// <summary>
    /// 精度报告设置：编辑导出精度检测记录表时填入的项目信息（字典项）
    /// </summary>
    public partial class FrmSetting : XtraForm
    {
        /// <summary>
        /// 报告信息字典项名称（导出平面、高程精度检测记录表时按名称读取）
        /// </summary>
        public static readonly string[] ItemNames = { "项目编号", "检测方式", "生产单位", "单位" };

        /// <summary>
        /// 报告信息字典项类别
        /// </summary>
        public const string Category = "精度报告";

        public FrmSetting()
        {
            // This must run first, because it creates _edits and btnOk, which the next line and
            // both handlers use.
            InitializeComponent();
            this.Load += FrmSetting_Load;
            this.btnOk.Click += BtnOk_Click;
        }

        #region 事件

        private void FrmSetting_Load(object sender, EventArgs e)
        {
            // Entries are matched by Name only, in any category. If names repeat, Find takes the
            // first match.
            var dictionaries = new DictionaryManager().GetList();
            for (int i = 0; i < ItemNames.Length; i++)
                _edits[i].EditValue = dictionaries.Find(s => s.Name == ItemNames[i])?.Content ?? "";
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            try
            {
                var manager = new DictionaryManager();
                var dictionaries = manager.GetList();
                for (int i = 0; i < ItemNames.Length; i++)
                {
                    // String interpolation turns a null EditValue into an empty string before
                    // Trim.
                    var content = $"{_edits[i].EditValue}".Trim();
                    var dictionary = dictionaries.Find(s => s.Name == ItemNames[i]);
                    // A missing entry is created rather than skipped, so the first save fills in
                    // every name.
                    if (dictionary == null)
                    {
                        // The "N" format gives 32 hex digits with no hyphens.
                        manager.Insert(new CheckDictionary { Id = Guid.NewGuid().ToString("N"), Category = Category, Name = ItemNames[i], Content = content });
                    }
                    else
                    {
                        dictionary.Content = content;
                        manager.Update(dictionary);
                    }
                }
                // Setting DialogResult closes a modal form; this line is reached only after every
                // item has been written.
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception exception)
            {
                XtraMessageBoxEx.ShowError("保存精度报告设置失败", exception);
            }
        }

        #endregion
    }
}
