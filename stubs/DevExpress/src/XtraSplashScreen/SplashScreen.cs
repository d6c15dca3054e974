// Stand-in for DevExpress WinForms (paid, not served): splash and wait forms. SplashScreenManager shows one form of a
// given type (on the calling thread), passes it commands and captions, and closes it.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace DevExpress.XtraSplashScreen
{
    /// <summary>A start-up window; commands sent through SplashScreenManager arrive at ProcessCommand.</summary>
    public class SplashScreen : XtraForm
    {
        public SplashScreen()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
        }

        public virtual void ProcessCommand(Enum cmd, object arg) { }
    }

    public class SplashScreenManager : Component
    {
        private Form _form;

        public SplashScreenManager() { }
        /// <summary>
        /// useFadeIn and useFadeOut are ignored in this stub, so the form appears and goes away at
        /// once; DevExpress fades the form in and out when they are true.
        /// </summary>
        public SplashScreenManager(Form parentForm, Type splashFormType, bool useFadeIn, bool useFadeOut) { ParentForm = parentForm; SplashFormType = splashFormType; }

        public Form ParentForm { get; }
        public Type SplashFormType { get; }
        public int ClosingDelay { get; set; }

        /// <summary>The manager of the form shown by ShowForm, null when none is shown.</summary>
        public static SplashScreenManager Default { get; private set; }

        public bool IsSplashFormVisible => _form != null && !_form.IsDisposed && _form.Visible;

        public static void ShowForm(Type type) => ShowForm(null, type, true, true, false);
        public static void ShowForm(Form parentForm, Type type) => ShowForm(parentForm, type, true, true, false);
        public static void ShowForm(Form parentForm, Type type, bool useFadeIn, bool useFadeOut) => ShowForm(parentForm, type, useFadeIn, useFadeOut, false);

        public static void ShowForm(Form parentForm, Type type, bool useFadeIn, bool useFadeOut, bool throwExceptionIfAlreadyOpened)
        {
            if (Default != null)
            {
                if (throwExceptionIfAlreadyOpened) throw new InvalidOperationException("Splash form has already been opened.");
                return;
            }
            var manager = new SplashScreenManager(parentForm, type, useFadeIn, useFadeOut);
            manager.ShowWaitForm();
        }

        public void ShowWaitForm()
        {
            _form = (Form)Activator.CreateInstance(SplashFormType);
            _form.TopMost = true;
            Default = this;
            _form.Show(ParentForm);
            Application.DoEvents();
        }

        public static void CloseForm() => CloseForm(false);
        public static void CloseForm(bool throwExceptionIfAlreadyClosed) => CloseForm(throwExceptionIfAlreadyClosed, 0, null);

        /// <summary>
        /// closingDelay, like the ClosingDelay property, is ignored in this stub and the form
        /// closes at once; DevExpress waits that many milliseconds before it closes the form.
        /// </summary>
        public static void CloseForm(bool throwExceptionIfAlreadyClosed, int closingDelay, Form parentForm)
        {
            if (Default == null)
            {
                if (throwExceptionIfAlreadyClosed) throw new InvalidOperationException("Splash form is not opened.");
                return;
            }
            Default.CloseWaitForm();
            if (parentForm != null && !parentForm.IsDisposed) parentForm.Activate();
        }

        public void CloseWaitForm()
        {
            var f = _form;
            _form = null;
            if (Default == this) Default = null;
            if (f != null && !f.IsDisposed) { f.Close(); f.Dispose(); }
        }

        /// <summary>Hands a command to the shown form (SplashScreen.ProcessCommand or WaitForm.ProcessCommand).</summary>
        public void SendCommand(Enum cmd, object arg)
        {
            if (_form is SplashScreen s) s.ProcessCommand(cmd, arg);
            else if (_form is XtraWaitForm.WaitForm w) w.ProcessCommand(cmd, arg);
            Application.DoEvents();
        }

        public void SetWaitFormCaption(string caption) { (_form as XtraWaitForm.WaitForm)?.SetCaption(caption); Application.DoEvents(); }
        public void SetWaitFormDescription(string description) { (_form as XtraWaitForm.WaitForm)?.SetDescription(description); Application.DoEvents(); }
    }
}

namespace DevExpress.XtraWaitForm
{
    /// <summary>A "please wait" window with a caption and a description.</summary>
    public class WaitForm : XtraForm
    {
        public WaitForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
        }

        public virtual void SetCaption(string caption) => Text = caption;
        public virtual void SetDescription(string description) { }
        public virtual void ProcessCommand(Enum cmd, object arg) { }
    }

    /// <summary>A wait indicator with caption and description labels.</summary>
    public class ProgressPanel : Panel
    {
        private readonly Label _caption = new Label { Dock = DockStyle.Top, Height = 20, Font = new System.Drawing.Font(Control.DefaultFont, System.Drawing.FontStyle.Bold) };
        private readonly Label _description = new Label { Dock = DockStyle.Top, Height = 20 };
        public ProgressPanel() { Controls.Add(_description); Controls.Add(_caption); }
        public string Caption { get => _caption.Text; set => _caption.Text = value; }
        public string Description { get => _description.Text; set => _description.Text = value; }
        public bool ShowCaption { get => _caption.Visible; set => _caption.Visible = value; }
        public bool ShowDescription { get => _description.Visible; set => _description.Visible = value; }
    }
}
