// Stand-in for DevExpress WinForms (paid, not served): editor settings ("repository items"); an editor shows and
// follows its Properties, and grid columns use them to pick the cell editor.
using System;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : Component, ISupportInitialize
    {
        private bool _readOnly; private bool _enabled = true;
        internal event EventHandler Changed;

        public BaseEdit OwnerEdit { get; internal set; }
        public bool ReadOnly { get => _readOnly; set { _readOnly = value; OnChanged(); } }
        public bool Enabled { get => _enabled; set { _enabled = value; OnChanged(); } }
        public bool AutoHeight { get; set; } = true;
        public string NullText { get; set; } = "";
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppearanceObject AppearanceReadOnly { get; } = new AppearanceObject();
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public BorderStyles BorderStyle { get; set; }
        public ImageOptions ContextImageOptions { get; } = new ImageOptions();
        public string Name { get; set; }

        public event EventHandler EditValueChanged;
        internal void RaiseEditValueChanged(object sender) => EditValueChanged?.Invoke(sender, EventArgs.Empty);
        public event DevExpress.XtraEditors.Controls.ChangingEventHandler EditValueChanging;
        internal void RaiseEditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e) => EditValueChanging?.Invoke(sender, e);

        /// <summary>Text shown for a value (used by grid cells).</summary>
        public virtual string GetDisplayText(object value) => DisplayFormat.GetDisplayText(value);

        protected void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);
        /// <summary>
        /// BeginInit does nothing in this stub, unlike DevExpress, where it holds back change
        /// notifications until EndInit; here each property setter still raises Changed during
        /// initialization, and EndInit raises it once more.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() => OnChanged();
        public virtual void BeginUpdate() { }
        public virtual void EndUpdate() => OnChanged();
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        private char _passwordChar;
        public char PasswordChar { get => _passwordChar; set { _passwordChar = value; OnChanged(); } }
        public bool UseSystemPasswordChar { get; set; }
        public int MaxLength { get; set; }
        public DevExpress.XtraEditors.Mask.MaskProperties Mask { get; } = new DevExpress.XtraEditors.Mask.MaskProperties();
        public CharacterCasing CharacterCasing { get; set; }
    }

    public enum CharacterCasing { Normal, Upper, Lower }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        private TextEditStyles _style;
        public RepositoryItemButtonEdit() { Buttons.CollectionChanged += (s, e) => OnChanged(); Buttons.ItemAdded = b => b.Changed += (s, e) => OnChanged(); }
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public TextEditStyles TextEditStyle { get => _style; set { _style = value; OnChanged(); } }
        public BorderStyles ButtonsStyle { get; set; }
        public event ButtonPressedEventHandler ButtonClick;
        public event ButtonPressedEventHandler ButtonPressed;
        /// <summary>
        /// In this stub both events fire together, ButtonPressed first; in DevExpress,
        /// ButtonPressed fires when the button is pressed and ButtonClick fires only once it is
        /// clicked.
        /// </summary>
        internal void RaiseButtonClick(object sender, ButtonPressedEventArgs e) { ButtonPressed?.Invoke(sender, e); ButtonClick?.Invoke(sender, e); }
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        public bool WordWrap { get; set; } = true;
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private string _caption = "Check";
        public string Caption { get => _caption; set { _caption = value; OnChanged(); } }
        public object ValueChecked { get; set; } = true;
        public HorzAlignment GlyphAlignment { get; set; }
        public event EventHandler CheckedChanged;
        internal void RaiseCheckedChanged(object sender) => CheckedChanged?.Invoke(sender, EventArgs.Empty);
        public bool AllowGrayed { get; set; }
        public override string GetDisplayText(object value) => Equals(value, ValueChecked) ? "Checked" : "Unchecked";
    }

    public class RepositoryItemRadioGroup : RepositoryItem
    {
        public RepositoryItemRadioGroup() { Items.CollectionChanged += (s, e) => OnChanged(); }
        public RadioGroupItemCollection Items { get; } = new RadioGroupItemCollection();
        public int Columns { get; set; }
        public HorzAlignment GlyphAlignment { get; set; }
        public int ColumnIndent { get; set; }
        public RadioItemHorzAlignment ItemHorzAlignment { get; set; }
        public RadioGroupItemsLayout ItemsLayout { get; set; }
        public AppearanceObject AppearanceDisabled { get; } = new AppearanceObject();
        public AppearanceObject AppearanceFocused { get; } = new AppearanceObject();
    }

    public class RepositoryItemComboBox : RepositoryItemPopupBase
    {
        public RepositoryItemComboBox() { Items.CollectionChanged += (s, e) => OnChanged(); }
        public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();
        public bool ImmediatePopup { get; set; }
        public AppearanceObject AppearanceDisabled { get; } = new AppearanceObject();
        public AppearanceObject AppearanceFocused { get; } = new AppearanceObject();
        public AppearanceObject AppearanceDropDown { get; } = new AppearanceObject();
        public AppearanceObject AppearanceItemSelected { get; } = new AppearanceObject();
        public event EventHandler SelectedIndexChanged;
        public event EventHandler SelectedValueChanged;
        internal void RaiseSelectedIndexChanged(object sender)
        {
            SelectedIndexChanged?.Invoke(sender, EventArgs.Empty);
            SelectedValueChanged?.Invoke(sender, EventArgs.Empty);
        }
    }

    public class RepositoryItemImageComboBox : RepositoryItemButtonEdit
    {
        public RepositoryItemImageComboBox() { Items.CollectionChanged += (s, e) => OnChanged(); }
        public ImageComboBoxItemCollection Items { get; } = new ImageComboBoxItemCollection();
        public object SmallImages { get; set; }
        public HorzAlignment GlyphAlignment { get; set; }
        public DefaultBoolean AllowGlyphSkinning { get; set; }
        public int DropDownRows { get; set; } = 7;
        public override string GetDisplayText(object value) => Items.GetItem(value)?.Description ?? base.GetDisplayText(value);
    }

    public class RepositoryItemMarqueeProgressBar : RepositoryItem
    {
        public DevExpress.Utils.Drawing.ProgressAnimationMode ProgressAnimationMode { get; set; }
        public int MarqueeAnimationSpeed { get; set; } = 100;
        public bool Stopped { get; set; }
    }
}
