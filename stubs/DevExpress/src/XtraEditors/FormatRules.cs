// Stand-in for DevExpress WinForms (paid, not served): conditional formatting by expression (rows or nodes whose
// values satisfy the expression take the appearance); the grid's format rules.
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    public class FormatConditionRuleExpression
    {
        public string Expression { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public string PredefinedName { get; set; }
    }

    public enum FormatCondition { None, Equal, NotEqual, Between, NotBetween, Less, Greater, GreaterOrEqual, LessOrEqual, Expression }

    /// <summary>A value rule; with Condition Expression, rows whose values satisfy Expression take the appearance.</summary>
    public class FormatConditionRuleValue
    {
        public FormatCondition Condition { get; set; }
        public string Expression { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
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

    /// <summary>A grid view's format rule: the rule's appearance goes to the row (ApplyToRow) or to the column's cells.</summary>
    public class GridFormatRule
    {
        public string Name { get; set; }
        public bool ApplyToRow { get; set; }
        public bool Enabled { get; set; } = true;
        public Columns.GridColumn Column { get; set; }
        public Columns.GridColumn ColumnApplyTo { get; set; }
        public object Rule { get; set; }

        /// <summary>The rule's expression when it is an expression rule (else null).</summary>
        internal string Expression => Rule is DevExpress.XtraEditors.FormatConditionRuleExpression e ? e.Expression
            : Rule is DevExpress.XtraEditors.FormatConditionRuleValue v && v.Condition == DevExpress.XtraEditors.FormatCondition.Expression ? v.Expression : null;
        internal AppearanceObject Appearance => (Rule as DevExpress.XtraEditors.FormatConditionRuleExpression)?.Appearance ?? (Rule as DevExpress.XtraEditors.FormatConditionRuleValue)?.Appearance;
    }

    public class GridFormatRuleCollection : DXCollection<GridFormatRule> { }
}
