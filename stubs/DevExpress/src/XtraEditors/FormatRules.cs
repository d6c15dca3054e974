// Stand-in for DevExpress WinForms (paid, not served): conditional formatting by expression (rows or nodes whose
// values satisfy the expression take the appearance).
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    public class FormatConditionRuleExpression
    {
        public string Expression { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public string PredefinedName { get; set; }
    }
}

namespace DevExpress.XtraGrid
{
    public enum FormatConditionEnum { None, Equal, NotEqual, Between, NotBetween, Less, Greater, GreaterOrEqual, LessOrEqual, Expression }

    public class StyleFormatCondition
    {
        public FormatConditionEnum Condition { get; set; }
        public string Expression { get; set; }
        public Columns.GridColumn Column { get; set; }
        public bool ApplyToRow { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public class StyleFormatConditionCollection : DXCollection<StyleFormatCondition> { }
}
