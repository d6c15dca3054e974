// Stand-in for DevExpress WinForms (paid, not served): the wizard control. Pages are panels of which only the
// selected one shows, under a header with the page's caption and description; the Back/Next/Cancel/Finish buttons
// at the bottom raise PrevClick/NextClick/CancelClick/FinishClick and, unless the handler sets Handled, move to the
// previous or next page and raise SelectedPageChanging/SelectedPageChanged.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace DevExpress.XtraWizard
{
    public enum Direction { Forward, Backward }

    public class WizardPageChangedEventArgs : EventArgs
    {
        public WizardPageChangedEventArgs(BaseWizardPage prevPage, BaseWizardPage page, Direction direction) { PrevPage = prevPage; Page = page; Direction = direction; }
        public BaseWizardPage PrevPage { get; }
        public BaseWizardPage Page { get; }
        public Direction Direction { get; }
    }

    public class WizardPageChangingEventArgs : WizardPageChangedEventArgs
    {
        public WizardPageChangingEventArgs(BaseWizardPage prevPage, BaseWizardPage page, Direction direction) : base(prevPage, page, direction) { }
        public bool Cancel { get; set; }
    }

    public class WizardCommandButtonClickEventArgs : EventArgs
    {
        public WizardCommandButtonClickEventArgs(BaseWizardPage page) { Page = page; }
        public BaseWizardPage Page { get; }
        public bool Handled { get; set; }
    }

    public delegate void WizardPageChangedEventHandler(object sender, WizardPageChangedEventArgs e);
    public delegate void WizardPageChangingEventHandler(object sender, WizardPageChangingEventArgs e);
    public delegate void WizardCommandButtonClickEventHandler(object sender, WizardCommandButtonClickEventArgs e);

    /// <summary>A page of the wizard: a panel holding the page's controls.</summary>
    public class BaseWizardPage : Panel
    {
        private string _description = "";
        public BaseWizardPage() { Dock = DockStyle.Fill; Visible = false; }
        public string DescriptionText { get => _description; set { _description = value ?? ""; Owner?.ShowHeader(); } }
        public override string Text { get => base.Text; set { base.Text = value; Owner?.ShowHeader(); } }
        public WizardControl Owner { get; internal set; }
    }

    public class WizardPage : BaseWizardPage { }

    public class WelcomeWizardPage : BaseWizardPage
    {
        public string IntroductionText { get => DescriptionText; set => DescriptionText = value; }
    }

    public class CompletionWizardPage : BaseWizardPage
    {
        public string FinishText { get => DescriptionText; set => DescriptionText = value; }
    }

    public class WizardPageCollection : List<BaseWizardPage>
    {
        private readonly WizardControl _owner;
        internal WizardPageCollection(WizardControl owner) { _owner = owner; }
        public new void Add(BaseWizardPage page) { base.Add(page); _owner.Attach(page); }
        public void AddRange(BaseWizardPage[] pages) { foreach (var p in pages) Add(p); }
    }

    public class WizardControl : Control, ISupportInitialize
    {
        private readonly Panel _header = new Panel { Dock = DockStyle.Top, Height = 56 };
        private readonly Label _title = new Label { Dock = DockStyle.Top, Height = 24, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };
        private readonly Label _description = new Label { Dock = DockStyle.Fill };
        private readonly PictureBox _headerImage = new PictureBox { Dock = DockStyle.Right, Width = 56, SizeMode = PictureBoxSizeMode.Zoom };
        private readonly FlowLayoutPanel _buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
        private BaseWizardPage _selected;

        public WizardControl()
        {
            Pages = new WizardPageCollection(this);
            CancelButton = new SimpleButton { Name = "btnCancel", Text = "取消" };
            FinishButton = new SimpleButton { Name = "btnFinish", Text = "完成" };
            NextButton = new SimpleButton { Name = "btnNext", Text = "下一步 >" };
            PrevButton = new SimpleButton { Name = "btnPrev", Text = "< 上一步" };
            _buttons.Controls.AddRange(new Control[] { CancelButton, FinishButton, NextButton, PrevButton });
            _header.Controls.Add(_description);
            _header.Controls.Add(_title);
            _header.Controls.Add(_headerImage);
            Controls.Add(_header);
            Controls.Add(_buttons);
            PrevButton.Click += (s, e) => ClickPrev();
            NextButton.Click += (s, e) => ClickNext();
            CancelButton.Click += (s, e) => CancelClick?.Invoke(this, new CancelEventArgs());
            FinishButton.Click += (s, e) => FinishClick?.Invoke(this, new CancelEventArgs());
        }

        public WizardPageCollection Pages { get; }
        public SimpleButton PrevButton { get; }
        public SimpleButton NextButton { get; }
        public SimpleButton CancelButton { get; }
        public SimpleButton FinishButton { get; }
        public Image Image { get => _headerImage.Image; set => _headerImage.Image = value; }
        /// <summary>
        /// ImageLayout is only stored in this stub and never read, so the header picture is always
        /// zoomed; in DevExpress this value sets how the wizard's image is laid out.
        /// </summary>
        public ImageLayout ImageLayout { get; set; }
        public bool ShowHeaderImage { get => _headerImage.Visible; set => _headerImage.Visible = value; }

        public event WizardCommandButtonClickEventHandler NextClick;
        public event WizardCommandButtonClickEventHandler PrevClick;
        public event CancelEventHandler CancelClick;
        public event CancelEventHandler FinishClick;
        public event WizardPageChangingEventHandler SelectedPageChanging;
        public event WizardPageChangedEventHandler SelectedPageChanged;

        public BaseWizardPage SelectedPage
        {
            get => _selected;
            set => Select(value, Pages.IndexOf(value) >= Pages.IndexOf(_selected) ? Direction.Forward : Direction.Backward);
        }

        public int SelectedPageIndex => Pages.IndexOf(_selected);

        internal void Attach(BaseWizardPage page)
        {
            page.Owner = this;
            if (page.Parent != this) Controls.Add(page);
            page.BringToFront();
            if (_selected == null) { _selected = page; page.Visible = true; ShowHeader(); }
            else page.Visible = false;
        }

        /// <summary>Back: PrevClick, then the previous page unless handled.</summary>
        public void ClickPrev()
        {
            int i = SelectedPageIndex;
            if (i <= 0) return;
            var e = new WizardCommandButtonClickEventArgs(_selected);
            PrevClick?.Invoke(this, e);
            if (!e.Handled) Select(Pages[i - 1], Direction.Backward);
        }

        /// <summary>Next: NextClick, then the next page unless handled.</summary>
        public void ClickNext()
        {
            int i = SelectedPageIndex;
            if (i < 0 || i >= Pages.Count - 1) return;
            var e = new WizardCommandButtonClickEventArgs(_selected);
            NextClick?.Invoke(this, e);
            if (!e.Handled) Select(Pages[i + 1], Direction.Forward);
        }

        private void Select(BaseWizardPage page, Direction direction)
        {
            if (page == null || page == _selected || !Pages.Contains(page)) return;
            var prev = _selected;
            var changing = new WizardPageChangingEventArgs(prev, page, direction);
            SelectedPageChanging?.Invoke(this, changing);
            if (changing.Cancel) return;
            _selected = page;
            foreach (var p in Pages) p.Visible = p == page;
            ShowHeader();
            SelectedPageChanged?.Invoke(this, new WizardPageChangedEventArgs(prev, page, direction));
        }

        internal void ShowHeader()
        {
            if (_selected == null) return;
            _title.Text = _selected.Text;
            _description.Text = _selected.DescriptionText;
            int i = SelectedPageIndex;
            PrevButton.Enabled = i > 0;
            NextButton.Visible = i < Pages.Count - 1;
            FinishButton.Visible = i == Pages.Count - 1;
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
