/*
 * Editor for a JSON template: the constructor loads the file into a memo using the encoding
 * PathExt detects, and Save writes the text back only if it parses as JSON, reporting success or
 * the error in a message box.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.UI;
using Newtonsoft.Json.Linq;

namespace DRAMELIO.Frame.Config
{
    /// <summary>
    /// JSON模板文件编辑
    /// </summary>
    public class UcEditTemplate : XtraUserControl
    {
        private readonly string _templatePath;
        private readonly MemoEdit memoContent = new MemoEdit { Name = "memoContent", Dock = DockStyle.Fill };
        private readonly SimpleButton btnSave = new SimpleButton { Name = "btnSave", Text = "保存", Dock = DockStyle.Right, Width = 80 };

        public UcEditTemplate(string templatePath)
        {
            _templatePath = templatePath;
            Size = new Size(800, 600);
            var panel = new PanelControl { Dock = DockStyle.Bottom, Height = 36, Padding = new Padding(4) };
            panel.Controls.Add(btnSave);
            Controls.Add(memoContent);
            // The bottom panel is added after the fill memo; WinForms docks the later-added
            // control first, so the panel takes its strip and the memo fills the rest.
            Controls.Add(panel);
            memoContent.Text = File.ReadAllText(templatePath, PathExt.GetFileEncoding(templatePath));
            btnSave.Click += BtnSave_Click;
        }

        #region 保存
        private void BtnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // 内容须为合法JSON才写回模板
                JToken.Parse(memoContent.Text);
                // Saving uses UTF-8 without a byte-order mark, whatever encoding the file was read
                // with.
                File.WriteAllText(_templatePath, memoContent.Text, new UTF8Encoding(false));
                XtraMessageBoxEx.Show("保存模板成功!");
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowError("保存模板失败，" + ex.Message, ex);
            }
        }
        #endregion
    }
}
