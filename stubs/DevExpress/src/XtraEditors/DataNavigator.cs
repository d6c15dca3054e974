// Stand-in for DevExpress WinForms (paid, not served): the record navigator bar: built-in and custom buttons and a
// text; a click raises ButtonClick.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    public enum NavigatorButtonType { Custom, First, PrevPage, Prev, Next, NextPage, Last, Append, Remove, Edit, EndEdit, CancelEdit }

    public class NavigatorButtonBase
    {
        private bool _visible = true, _enabled = true;
        internal event EventHandler Changed;
        public NavigatorButtonType ButtonType { get; protected set; }
        public string Hint { get; set; }
        public int ImageIndex { get; set; } = -1;
        public object Tag { get; set; }
        public bool Visible { get => _visible; set { _visible = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public bool Enabled { get => _enabled; set { _enabled = value; Changed?.Invoke(this, EventArgs.Empty); } }
    }

    public class NavigatorButton : NavigatorButtonBase
    {
        internal NavigatorButton(NavigatorButtonType type, string hint) { ButtonType = type; Hint = hint; }
    }

    public class NavigatorCustomButton : NavigatorButtonBase
    {
        public NavigatorCustomButton() { ButtonType = NavigatorButtonType.Custom; }
        public NavigatorCustomButton(int imageIndex, string hint) : this() { ImageIndex = imageIndex; Hint = hint; }
        public NavigatorCustomButton(int imageIndex, int tag, string hint) : this(imageIndex, hint) { Tag = tag; }
    }

    public class NavigatorCustomButtons : DXCollection<NavigatorCustomButton> { }

    public class DataNavigatorButtons
    {
        internal DataNavigatorButtons(NavigatorCustomButtons custom)
        {
            CustomButtons = custom;
            First = new NavigatorButton(NavigatorButtonType.First, "首条"); PrevPage = new NavigatorButton(NavigatorButtonType.PrevPage, "上页");
            Prev = new NavigatorButton(NavigatorButtonType.Prev, "上一条"); Next = new NavigatorButton(NavigatorButtonType.Next, "下一条");
            NextPage = new NavigatorButton(NavigatorButtonType.NextPage, "下页"); Last = new NavigatorButton(NavigatorButtonType.Last, "末条");
            Append = new NavigatorButton(NavigatorButtonType.Append, "新增"); Remove = new NavigatorButton(NavigatorButtonType.Remove, "删除"); Edit = new NavigatorButton(NavigatorButtonType.Edit, "编辑");
            EndEdit = new NavigatorButton(NavigatorButtonType.EndEdit, "完成"); CancelEdit = new NavigatorButton(NavigatorButtonType.CancelEdit, "取消");
        }
        public NavigatorButton First { get; } public NavigatorButton PrevPage { get; } public NavigatorButton Prev { get; } public NavigatorButton Next { get; }
        public NavigatorButton NextPage { get; } public NavigatorButton Last { get; } public NavigatorButton Append { get; } public NavigatorButton Remove { get; } public NavigatorButton Edit { get; }
        public NavigatorButton EndEdit { get; } public NavigatorButton CancelEdit { get; }
        public NavigatorCustomButtons CustomButtons { get; }
        internal IEnumerable<NavigatorButtonBase> All => new NavigatorButtonBase[] { First, PrevPage, Prev }.Concat(CustomButtons).Concat(new NavigatorButtonBase[] { Next, NextPage, Last, Append, Remove, Edit, EndEdit, CancelEdit });
    }

    public class NavigatorButtonClickEventArgs : EventArgs
    {
        public NavigatorButtonClickEventArgs(NavigatorButtonBase button) { Button = button; }
        public NavigatorButtonBase Button { get; }
        public bool Handled { get; set; }
    }

    public delegate void NavigatorButtonClickEventHandler(object sender, NavigatorButtonClickEventArgs e);

    public class DataNavigator : FlowLayoutPanel
    {
        private readonly Label _text = new Label { AutoSize = true, Margin = new Padding(6, 5, 6, 0) };
        private string _format = "Record {0} of {1}";
        private NavigatorButtonsTextLocation _textLocation;

        public DataNavigator()
        {
            WrapContents = false;
            Buttons = new DataNavigatorButtons(CustomButtons);
            CustomButtons.ItemAdded = b => b.Changed += (s, e) => Rebuild();
            CustomButtons.CollectionChanged += (s, e) => Rebuild();
            foreach (var b in Buttons.All.Where(b => b.ButtonType != NavigatorButtonType.Custom)) b.Changed += (s, e) => Rebuild();
            Rebuild();
        }

        public NavigatorCustomButtons CustomButtons { get; } = new NavigatorCustomButtons();
        public DataNavigatorButtons Buttons { get; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        /// <summary>
        /// ShowToolTips is only stored and no tool tips are shown here; a button's Hint becomes its
        /// caption instead. DevExpress shows each button's Hint as a tool tip when this is true.
        /// </summary>
        public bool ShowToolTips { get; set; }
        public object StyleController { get; set; }
        /// <summary>
        /// DataSource is only stored in this stub. No records are moved, so every button, built-in
        /// ones included, only raises ButtonClick. DevExpress's DataNavigator moves through the
        /// records of the bound source itself.
        /// </summary>
        public object DataSource { get; set; }
        public NavigatorButtonsTextLocation TextLocation { get => _textLocation; set { _textLocation = value; Rebuild(); } }
        /// <summary>
        /// The label always shows the format filled with 0 and 0 in this stub. DevExpress fills it
        /// with the current record's position and the record count.
        /// </summary>
        public string TextStringFormat { get => _format; set { _format = value ?? ""; _text.Text = _format.Contains("{") ? string.Format(_format, 0, 0) : _format; } }
        public event NavigatorButtonClickEventHandler ButtonClick;

        /// <summary>Raises ButtonClick as a click on the button would.</summary>
        public void PerformClick(NavigatorButtonBase button)
        {
            if (button == null || !button.Enabled) return;
            ButtonClick?.Invoke(this, new NavigatorButtonClickEventArgs(button));
        }

        private void Rebuild()
        {
            if (Buttons == null) return;
            if (!Appearance.BackColor.IsEmpty) BackColor = Appearance.BackColor;
            SuspendLayout();
            Controls.Clear();
            var buttons = Buttons.All.Where(b => b.Visible).ToList();
            int textAt = _textLocation == NavigatorButtonsTextLocation.Begin ? 0 : _textLocation == NavigatorButtonsTextLocation.Center ? buttons.Count / 2 : buttons.Count;
            for (int i = 0; i <= buttons.Count; i++)
            {
                if (i == textAt && _textLocation != NavigatorButtonsTextLocation.None) Controls.Add(_text);
                if (i == buttons.Count) break;
                var b = buttons[i];
                var c = new Button { Text = b.Hint, AutoSize = true, Enabled = b.Enabled, Margin = new Padding(1), Height = 22 };
                c.Click += (s, e) => PerformClick(b);
                Controls.Add(c);
            }
            ResumeLayout();
        }
    }
}
