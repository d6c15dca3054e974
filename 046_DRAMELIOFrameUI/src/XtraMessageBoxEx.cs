/*
 * Wraps XtraMessageBox for notices, warnings, errors and questions, building every box through
 * Args with HTML text enabled. Error and fatal variants write to LogHelper before the box appears,
 * unless isOnlyShow is set. Question variants create the XtraMessageBoxForm themselves so they can
 * relabel its buttons. Each button keeps a fixed DialogResult that callers test. HasPermission
 * checks the requested flags against AppInfo and shows a warning when they are missing.
 */
using System;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Log;

namespace DRAMELIO.Frame.UI
{
    /// <summary>
    /// 统一的消息提示框（提示、警告、错误、异常、询问），均经 XtraMessageBox 弹出；
    /// 错误与异常同时写入日志
    /// </summary>
    public static class XtraMessageBoxEx
    {
        #region 提示

        /// <summary>
        /// 提示信息
        /// </summary>
        public static void Show(string message)
        {
            XtraMessageBox.Show(Args(null, message, "提示", DialogResult.OK));
        }

        /// <summary>
        /// 警告信息
        /// </summary>
        public static void ShowWarning(string message)
        {
            XtraMessageBox.Show(Args(null, message, "警告", DialogResult.OK));
        }

        /// <summary>
        /// 错误信息
        /// </summary>
        /// <param name="message">错误信息</param>
        /// <param name="isOnlyShow">true：仅提示（调用方已记录或无需记录），false：同时写入错误日志</param>
        public static void ShowError(string message, bool isOnlyShow = false)
        {
            // The log entry is written before the modal box opens, so it is recorded even while
            // the user leaves the box open.
            if (!isOnlyShow) LogHelper.Error(message);
            XtraMessageBox.Show(Args(null, message, "错误", DialogResult.OK));
        }

        /// <summary>
        /// 错误信息，异常写入错误日志
        /// </summary>
        public static void ShowError(string message, Exception exception)
        {
            LogHelper.Error(message, exception);
            XtraMessageBox.Show(Args(null, message, "错误", DialogResult.OK));
        }

        /// <summary>
        /// 严重异常信息，写入异常日志
        /// </summary>
        public static void ShowFatal(string message, Exception exception = null)
        {
            // The exception text is appended on a new line only in the log; the box shows the
            // message alone.
            LogHelper.Fatal(exception == null ? message : message + Environment.NewLine + exception);
            XtraMessageBox.Show(Args(null, message, "异常", DialogResult.OK));
        }

        #endregion

        #region 询问

        /// <summary>
        /// 询问（确定/取消），确定返回true
        /// </summary>
        public static bool ShowQuestion(string message, string okText = "确定", string cancelText = "取消", IWin32Window owner = null)
        {
            // Only OK counts as consent; Cancel or any other result gives false.
            return ShowButtons(owner, message, new[] { DialogResult.OK, DialogResult.Cancel }, okText, cancelText) == DialogResult.OK;
        }

        /// <summary>
        /// 三项询问：第一项返回OK，第二项返回Ignore，第三项返回Cancel
        /// </summary>
        public static DialogResult ShowQuestion3(string message, string okText = "是", string ignoreText = "忽略", string cancelText = "取消")
        {
            // Ignore serves only as a separate result code for the middle button, and its label
            // comes from ignoreText.
            return ShowButtons(null, message, new[] { DialogResult.OK, DialogResult.Ignore, DialogResult.Cancel }, okText, ignoreText, cancelText);
        }

        /// <summary>
        /// 询问并另给一个选项：确定返回OK，选项返回Ignore，取消返回Cancel
        /// </summary>
        public static DialogResult ShowQuestionSelect1(string message, string selectText, IWin32Window owner = null)
        {
            return ShowButtons(owner, message, new[] { DialogResult.OK, DialogResult.Ignore, DialogResult.Cancel }, "确定", selectText, "取消");
        }

        /// <summary>
        /// 询问并另给两个选项：确定返回OK，选项一返回Ignore，选项二返回Abort，取消返回Cancel
        /// </summary>
        public static DialogResult ShowQuestionSelect2(string message, string selectText1, string selectText2, IWin32Window owner = null)
        {
            // Order matters because texts[i] labels buttons[i]: selectText1 goes on Ignore and
            // selectText2 on Abort.
            return ShowButtons(owner, message, new[] { DialogResult.OK, DialogResult.Ignore, DialogResult.Abort, DialogResult.Cancel }, "确定", selectText1, selectText2, "取消");
        }

        #endregion

        #region 权限

        /// <summary>
        /// 当前用户是否具有该权限，无权限时给出提示
        /// </summary>
        public static bool HasPermission(EnumPermissionType permissionType)
        {
            // Bit-flag test that needs every requested bit: user flags 0b0110 pass for 0b0100 but
            // fail for 0b0101.
            if ((AppInfo.PermissionType & permissionType) == permissionType) return true;
            ShowWarning("当前用户没有[" + permissionType.GetDisplayName() + "]权限！");
            return false;
        }

        #endregion

        #region 私有方法

        private static XtraMessageBoxArgs Args(IWin32Window owner, string message, string caption, params DialogResult[] buttons)
        {
            // HTML text is enabled for every box, so markup in a message is interpreted rather
            // than shown literally.
            return new XtraMessageBoxArgs(owner, message, caption, buttons, null, 0) { AllowHtmlText = DefaultBoolean.True };
        }

        /// <summary>
        /// 弹出询问框，按钮依次显示给定文字
        /// </summary>
        private static DialogResult ShowButtons(IWin32Window owner, string message, DialogResult[] buttons, params string[] texts)
        {
            // Question boxes always use the caption 询问, and the form is disposed when the dialog
            // returns.
            using (var form = new XtraMessageBoxForm(Args(owner, message, "询问", buttons)))
            {
                // Buttons are found by the name "button" plus the DialogResult name, such as
                // buttonOK or buttonIgnore. A button with no match keeps its default label, and
                // texts must have at least as many items as buttons, or the indexing throws.
                for (var i = 0; i < buttons.Length; i++)
                    foreach (var button in form.Controls.Find("button" + buttons[i], true))
                        button.Text = texts[i];
                // With an owner the dialog is modal to that window; otherwise it is shown without
                // one.
                return owner != null ? form.ShowDialog(owner) : form.ShowDialog();
            }
        }

        #endregion
    }
}
