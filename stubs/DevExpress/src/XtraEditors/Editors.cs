// Stand-in for DevExpress WinForms (paid, not served): editors (text, memo, button, check, radio, image combo,
// marquee progress) built from Windows Forms controls; EditValue holds the value and follows the user's input.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Mask
{
    /// <summary>The text box inside a text editor.</summary>
    public class TextBoxMaskBox : TextBox
    {
        public TextBoxMaskBox(BaseEdit owner) { OwnerEdit = owner; }
        public BaseEdit OwnerEdit { get; }
    }
}

namespace DevExpress.XtraEditors
{
    public class BaseEdit : Control
    {
        private object _editValue;
        private BorderStyles _borderStyle;

        public BaseEdit() : this(new RepositoryItem()) { }
        protected BaseEdit(RepositoryItem properties)
        {
            PropertiesCore = properties;
            properties.OwnerEdit = this;
            properties.Changed += (s, e) => OnPropertiesChanged();
            properties.Appearance.Changed += (s, e) => properties.Appearance.ApplyTo(this);
        }

        protected RepositoryItem PropertiesCore { get; }
        protected override Size DefaultSize => new Size(100, 20);
        public RepositoryItem Properties => PropertiesCore;

        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;

        public virtual object EditValue
        {
            get => _editValue;
            set => SetEditValue(value, true);
        }

        public object OldEditValue { get; private set; }
        public bool IsModified { get; set; }
        public bool ReadOnly { get => Properties.ReadOnly; set => Properties.ReadOnly = value; }
        public BorderStyles BorderStyle { get => _borderStyle; set { _borderStyle = value; OnPropertiesChanged(); } }
        public AppearanceObject Appearance => Properties.Appearance;

        /// <summary>Stores the value; updateView shows it in the inner control.</summary>
        protected void SetEditValue(object value, bool updateView)
        {
            if (Equals(_editValue, value)) { if (updateView) UpdateView(); return; }
            var changing = new ChangingEventArgs(_editValue, value);
            EditValueChanging?.Invoke(this, changing);
            Properties.RaiseEditValueChanging(this, changing);
            if (changing.Cancel) { UpdateView(); return; }
            OldEditValue = _editValue;
            _editValue = changing.NewValue;
            IsModified = true;
            if (updateView) UpdateView();
            OnEditValueChanged();
        }

        protected virtual void OnEditValueChanged()
        {
            EditValueChanged?.Invoke(this, EventArgs.Empty);
            Properties.RaiseEditValueChanged(this);
        }

        /// <summary>Shows EditValue in the inner control.</summary>
        protected virtual void UpdateView() { }
        protected virtual void OnPropertiesChanged() { }
        public virtual void SelectAll() { }
        public virtual void ShowPopup() { }
        public virtual void ClosePopup() { }
        public void Reset() => EditValue = null;
        /// <summary>
        /// StyleController and MenuManager are only stored in this stub. In DevExpress a style
        /// controller sets the editor's look and a menu manager supplies its context menu.
        /// </summary>
        public object StyleController { get; set; }
        public object MenuManager { get; set; }

        /// <summary>An editor that uses the given settings (for bar items and grid cells).</summary>
        public static BaseEdit CreateEditor(RepositoryItem item)
        {
            switch (item)
            {
                case RepositoryItemSearchLookUpEdit s: return new SearchLookUpEdit(s);
                case RepositoryItemTreeListLookUpEdit t: return new TreeListLookUpEdit(t);
                case RepositoryItemLookUpEdit l: return new LookUpEdit(l);
                case RepositoryItemCheckedComboBoxEdit c: return new CheckedComboBoxEdit(c);
                case RepositoryItemComboBox c: return new ComboBoxEdit(c);
                case RepositoryItemProgressBar p: return new ProgressBarControl(p);
                case RepositoryItemCheckEdit c: return new CheckEdit(c);
                case RepositoryItemSpinEdit s: return new SpinEdit(s);
                case RepositoryItemImageComboBox i: return new ImageComboBoxEdit(i);
                case RepositoryItemButtonEdit b: return new ButtonEdit(b);
                case RepositoryItemMemoEdit m: return new MemoEdit(m);
                case RepositoryItemTextEdit t: return new TextEdit(t);
                default: return new TextEdit();
            }
        }
    }

}

namespace DevExpress.XtraEditors.Controls
{
    public class ChangingEventArgs : CancelEventArgs
    {
        public ChangingEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
        public object OldValue { get; }
        public object NewValue { get; set; }
    }

    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);
}

namespace DevExpress.XtraEditors
{

    public class TextEdit : BaseEdit
    {
        private bool _syncing;

        public TextEdit() : this(new RepositoryItemTextEdit()) { }
        protected internal TextEdit(RepositoryItemTextEdit properties) : base(properties)
        {
            MaskBox = new TextBoxMaskBox(this) { Dock = DockStyle.Fill };
            Controls.Add(MaskBox);
            MaskBox.TextChanged += (s, e) =>
            {
                if (_syncing) return;
                OnMaskTextChanged();
                OnTextChanged(EventArgs.Empty);
            };
            MaskBox.KeyDown += (s, e) => OnKeyDown(e);
            MaskBox.KeyPress += (s, e) =>
            {
                // A numeric mask takes digits, the sign and the decimal point only (a "d" mask: digits and sign).
                var mask = Properties.Mask;
                // Only typed characters are filtered here, so pasted or assigned text is not
                // checked against the mask. DevExpress's mask engine checks all input against the
                // mask.
                if (mask.MaskType == MaskType.Numeric && !char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '-'
                    && !(e.KeyChar == '.' && !(mask.EditMask ?? "").StartsWith("d", StringComparison.OrdinalIgnoreCase))) e.Handled = true;
                else OnKeyPress(e);
            };
            MaskBox.KeyUp += (s, e) => OnKeyUp(e);
            MaskBox.Leave += (s, e) => OnLeave(e);
            MaskBox.Enter += (s, e) => OnEnter(e);
            MaskBox.Click += (s, e) => OnClick(e);
            MaskBox.DoubleClick += (s, e) => OnDoubleClick(e);
        }

        public new RepositoryItemTextEdit Properties => (RepositoryItemTextEdit)PropertiesCore;
        public TextBoxMaskBox MaskBox { get; }
        public SuperToolTip SuperTip { get => _superTip; set { _superTip = value; EditorToolTip.Set(MaskBox, value?.ToString()); } }
        private SuperToolTip _superTip;
        protected override Size DefaultSize => new Size(100, 20);

        public override string Text
        {
            get => MaskBox.Text;
            set => EditValue = value;
        }

        /// <summary>The user changed the text: by default it becomes the value.</summary>
        protected virtual void OnMaskTextChanged() => SetEditValue(MaskBox.Text, false);

        /// <summary>The text shown for EditValue.</summary>
        protected virtual string GetViewText() => EditValue == null ? "" : Properties.DisplayFormat.GetDisplayText(EditValue);

        /// <summary>
        /// The shown text comes from DisplayFormat even while the editor has focus. DevExpress
        /// switches to EditFormat while the user is editing.
        /// </summary>
        protected override void UpdateView()
        {
            string text = GetViewText();
            if (MaskBox.Text == text) return;
            _syncing = true;
            try { MaskBox.Text = text; } finally { _syncing = false; }
            OnTextChanged(EventArgs.Empty);
        }

        protected override void OnPropertiesChanged()
        {
            base.OnPropertiesChanged();
            MaskBox.ReadOnly = Properties.ReadOnly;
            MaskBox.PasswordChar = Properties.PasswordChar;
            MaskBox.UseSystemPasswordChar = Properties.UseSystemPasswordChar;
            MaskBox.BorderStyle = BorderStyle == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
        }

        public override void SelectAll() => MaskBox.SelectAll();
        public void Select(int start, int length) => MaskBox.Select(start, length);
        public int SelectionStart { get => MaskBox.SelectionStart; set => MaskBox.SelectionStart = value; }
        public string SelectedText { get => MaskBox.SelectedText; set => MaskBox.SelectedText = value; }
    }

    public class MemoEdit : TextEdit
    {
        public MemoEdit() : this(new RepositoryItemMemoEdit()) { }
        internal MemoEdit(RepositoryItemMemoEdit properties) : base(properties)
        {
            MaskBox.Multiline = true;
            MaskBox.ScrollBars = ScrollBars.Both;
            MaskBox.WordWrap = true;
        }

        public new RepositoryItemMemoEdit Properties => (RepositoryItemMemoEdit)PropertiesCore;
        public string[] Lines { get => MaskBox.Lines; set => MaskBox.Lines = value; }
        public void ScrollToCaret() => MaskBox.ScrollToCaret();

        protected override void OnPropertiesChanged()
        {
            base.OnPropertiesChanged();
            MaskBox.WordWrap = Properties.WordWrap;
            MaskBox.ScrollBars = Properties.WordWrap ? ScrollBars.Vertical : ScrollBars.Both;
        }
    }

    /// <summary>Text editor with buttons on its right; a button click raises ButtonClick.</summary>
    public class ButtonEdit : TextEdit
    {
        private readonly FlowLayoutPanel _buttons = new FlowLayoutPanel { Dock = DockStyle.Right, AutoSize = true, WrapContents = false, Margin = Padding.Empty, Padding = Padding.Empty };

        public ButtonEdit() : this(new RepositoryItemButtonEdit()) { }
        protected internal ButtonEdit(RepositoryItemButtonEdit properties) : base(properties)
        {
            Controls.Add(_buttons);
            _buttons.BringToFront();
            MaskBox.BringToFront();
            OnPropertiesChanged();
        }

        public new RepositoryItemButtonEdit Properties => (RepositoryItemButtonEdit)PropertiesCore;
        public event ButtonPressedEventHandler ButtonClick;
        public event ButtonPressedEventHandler ButtonPressed;

        /// <summary>Raises ButtonClick for the button as if the user pressed it.</summary>
        public void PerformClick(EditorButton button)
        {
            if (button == null || !button.Enabled || !Enabled) return;
            var e = new ButtonPressedEventArgs(button);
            // Both events fire on the click here, one right after the other. In DevExpress,
            // ButtonPressed fires when the mouse button goes down and ButtonClick after it is
            // released.
            ButtonPressed?.Invoke(this, e);
            ButtonClick?.Invoke(this, e);
            Properties.RaiseButtonClick(this, e);
            OnButtonClick(e);
        }

        protected virtual void OnButtonClick(ButtonPressedEventArgs e) { }

        /// <summary>Buttons shown when Properties.Buttons is empty: a button editor made in code has its ellipsis button.</summary>
        protected virtual IList<EditorButton> DefaultButtons { get; } = new[] { new EditorButton() };

        protected override void OnPropertiesChanged()
        {
            base.OnPropertiesChanged();
            MaskBox.ReadOnly = Properties.ReadOnly || Properties.TextEditStyle != TextEditStyles.Standard;
            MaskBox.Visible = Properties.TextEditStyle != TextEditStyles.HideTextEditor;
            _buttons.Controls.Clear();
            foreach (var b in Properties.Buttons.Count > 0 ? Properties.Buttons : DefaultButtons)
            {
                if (!b.Visible) continue;
                var btn = new Label { Text = b.DisplayText, Image = b.ImageOptions.GetImage(), Enabled = b.Enabled, Margin = Padding.Empty, BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle,
                    Width = b.Width > 0 ? b.Width : 24, Height = Math.Max(18, Height), TextAlign = ContentAlignment.MiddleCenter, BackColor = SystemColors.Control };
                btn.Click += (s, e) => PerformClick(b);
                _buttons.Controls.Add(btn);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            foreach (Control c in _buttons.Controls) c.Height = Height;
        }
    }

    /// <summary>Check box editor; EditValue is the checked state (true/false, null when indeterminate).</summary>
    public class CheckEdit : BaseEdit
    {
        private readonly CheckBox _box = new CheckBox { Dock = DockStyle.Fill, AutoSize = false };
        private bool _syncing;

        public CheckEdit() : this(new RepositoryItemCheckEdit()) { }
        internal CheckEdit(RepositoryItemCheckEdit properties) : base(properties)
        {
            Controls.Add(_box);
            _box.Text = Properties.Caption;
            _box.CheckStateChanged += (s, e) =>
            {
                if (_syncing) return;
                SetEditValue(_box.CheckState == CheckState.Indeterminate ? null : (object)(_box.CheckState == CheckState.Checked), false);
            };
            SetEditValue(false, true);
        }

        public new RepositoryItemCheckEdit Properties => (RepositoryItemCheckEdit)PropertiesCore;
        public event EventHandler CheckedChanged;
        public event EventHandler CheckStateChanged;
        protected override Size DefaultSize => new Size(75, 19);

        /// <summary>
        /// Checked and CheckState write true, false or null into EditValue here, and
        /// Properties.ValueChecked is only compared against in the getter. DevExpress stores
        /// ValueChecked, ValueUnchecked or ValueGrayed in EditValue instead.
        /// </summary>
        public bool Checked { get => CheckState == CheckState.Checked; set => CheckState = value ? CheckState.Checked : CheckState.Unchecked; }

        public CheckState CheckState
        {
            get => EditValue == null ? CheckState.Indeterminate : Equals(EditValue, true) || Equals(EditValue, Properties.ValueChecked) ? CheckState.Checked : CheckState.Unchecked;
            set => EditValue = value == CheckState.Indeterminate ? null : (object)(value == CheckState.Checked);
        }

        public override string Text { get => Properties.Caption; set => Properties.Caption = value; }

        protected override void UpdateView()
        {
            _syncing = true;
            try { _box.ThreeState = Properties.AllowGrayed || EditValue == null; _box.CheckState = CheckState; }
            finally { _syncing = false; }
        }

        protected override void OnEditValueChanged()
        {
            UpdateView();
            base.OnEditValueChanged();
            CheckStateChanged?.Invoke(this, EventArgs.Empty);
            CheckedChanged?.Invoke(this, EventArgs.Empty);
            Properties.RaiseCheckedChanged(this);
        }

        protected override void OnPropertiesChanged()
        {
            base.OnPropertiesChanged();
            _box.Text = Properties.Caption;
            _box.AutoCheck = !Properties.ReadOnly;
        }
    }

    /// <summary>Radio buttons for Properties.Items; SelectedIndex and EditValue follow the checked one.</summary>
    public class RadioGroup : BaseEdit
    {
        private readonly FlowLayoutPanel _panel = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = true };
        private int _selectedIndex = -1;
        private bool _syncing;

        public RadioGroup() : base(new RepositoryItemRadioGroup()) { Controls.Add(_panel); }

        public new RepositoryItemRadioGroup Properties => (RepositoryItemRadioGroup)PropertiesCore;
        public event EventHandler SelectedIndexChanged;

        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                if (value < -1 || value >= Properties.Items.Count) value = -1;
                if (_selectedIndex == value) return;
                _selectedIndex = value;
                SetEditValue(value >= 0 ? Properties.Items[value].Value : null, true);
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public override object EditValue
        {
            get => base.EditValue;
            set
            {
                int i = Properties.Items.GetItemIndexByValue(value);
                if (i >= 0 && i != _selectedIndex) { SelectedIndex = i; return; }
                base.EditValue = value;
            }
        }

        protected override void UpdateView()
        {
            _syncing = true;
            try { for (int i = 0; i < _panel.Controls.Count; i++) ((RadioButton)_panel.Controls[i]).Checked = i == _selectedIndex; }
            finally { _syncing = false; }
        }

        protected override void OnPropertiesChanged()
        {
            base.OnPropertiesChanged();
            _panel.Controls.Clear();
            for (int i = 0; i < Properties.Items.Count; i++)
            {
                int index = i;
                var rb = new RadioButton { Text = Properties.Items[i].Description, AutoSize = true, Enabled = Properties.Items[i].Enabled && !Properties.ReadOnly, Margin = new Padding(3, 3, Math.Max(3, Properties.ColumnIndent), 3) };
                rb.CheckedChanged += (s, e) => { if (!_syncing && rb.Checked) SelectedIndex = index; };
                _panel.Controls.Add(rb);
            }
            if (_selectedIndex >= Properties.Items.Count) _selectedIndex = -1;
            UpdateView();
        }
    }

    /// <summary>Drop-down list of Properties.Items (description, value); EditValue is the selected item's value.</summary>
    public class ImageComboBoxEdit : BaseEdit
    {
        private readonly ComboBox _combo = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
        private bool _syncing;

        public ImageComboBoxEdit() : this(new RepositoryItemImageComboBox()) { }
        internal ImageComboBoxEdit(RepositoryItemImageComboBox properties) : base(properties)
        {
            Controls.Add(_combo);
            _combo.SelectedIndexChanged += (s, e) => { if (!_syncing) SelectedIndex = _combo.SelectedIndex; };
        }

        public new RepositoryItemImageComboBox Properties => (RepositoryItemImageComboBox)PropertiesCore;
        public event EventHandler SelectedIndexChanged;
        public event EventHandler SelectedValueChanged;
        protected override Size DefaultSize => new Size(100, 20);

        public int SelectedIndex
        {
            get => Properties.Items.FindIndex(i => Equals(i.Value, EditValue));
            set
            {
                if (value < -1 || value >= Properties.Items.Count) value = -1;
                if (value == SelectedIndex && EditValue != null) return;
                EditValue = value >= 0 ? Properties.Items[value].Value : null;
            }
        }

        public object SelectedItem
        {
            get { int i = SelectedIndex; return i >= 0 ? Properties.Items[i] : null; }
            set => SelectedIndex = Properties.Items.IndexOf(value as ImageComboBoxItem);
        }

        public override string Text { get => (SelectedItem as ImageComboBoxItem)?.Description ?? ""; set => SelectedIndex = Properties.Items.FindIndex(i => i.Description == value); }

        protected override void OnEditValueChanged()
        {
            base.OnEditValueChanged();
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            SelectedValueChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void UpdateView()
        {
            _syncing = true;
            try { _combo.SelectedIndex = SelectedIndex; } finally { _syncing = false; }
        }

        protected override void OnPropertiesChanged()
        {
            base.OnPropertiesChanged();
            _syncing = true;
            try
            {
                _combo.Items.Clear();
                // Only the descriptions are listed, and item images are not drawn in this stub.
                // DevExpress shows each item's image next to its description.
                foreach (var i in Properties.Items) _combo.Items.Add(i.Description ?? Convert.ToString(i.Value));
                _combo.Enabled = !Properties.ReadOnly;
            }
            finally { _syncing = false; }
            UpdateView();
        }
    }

    /// <summary>A progress bar that keeps moving (the marquee style).</summary>
    public class MarqueeProgressBarControl : BaseEdit
    {
        private readonly ProgressBar _bar = new ProgressBar { Dock = DockStyle.Fill, Style = ProgressBarStyle.Marquee, MarqueeAnimationSpeed = 100 };
        public MarqueeProgressBarControl() : base(new RepositoryItemMarqueeProgressBar()) { Controls.Add(_bar); }
        public new RepositoryItemMarqueeProgressBar Properties => (RepositoryItemMarqueeProgressBar)PropertiesCore;
        protected override void OnPropertiesChanged()
        {
            base.OnPropertiesChanged();
            _bar.MarqueeAnimationSpeed = Properties.Stopped ? 0 : Properties.MarqueeAnimationSpeed;
        }
    }
}
