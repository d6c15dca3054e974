// Stand-in for DevExpress WinForms (paid, not served): input validation (DXValidationProvider and its rules); an invalid control shows the rule's error text.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraEditors.DXErrorProvider
{
    public enum ConditionOperator { IsNotBlank }

    public abstract class ValidationRuleBase
    {
        public string ErrorText { get; set; }
        public abstract bool Validate(Control control, object value);
    }

    public class ConditionValidationRule : ValidationRuleBase
    {
        public ConditionOperator ConditionOperator { get; set; }

        public override bool Validate(Control control, object value)
        {
            switch (ConditionOperator)
            {
                case ConditionOperator.IsNotBlank: return !string.IsNullOrWhiteSpace(value?.ToString());
                default: return true;
            }
        }
    }

    /// <summary>Checks controls against their rules (on the control's text) and marks the invalid ones.</summary>
    public class DXValidationProvider : Component, ISupportInitialize
    {
        private readonly Dictionary<Control, ValidationRuleBase> _rules = new Dictionary<Control, ValidationRuleBase>();
        private readonly ErrorProvider _errors = new ErrorProvider();

        public DXValidationProvider() { }
        public DXValidationProvider(IContainer container) : this() { container?.Add(this); }

        public void SetValidationRule(Control control, ValidationRuleBase rule)
        {
            if (rule == null) _rules.Remove(control); else _rules[control] = rule;
        }

        /// <summary>Validates every control that has a rule; true when all are valid.</summary>
        public bool Validate()
        {
            var valid = true;
            foreach (var control in _rules.Keys) valid &= Validate(control);
            return valid;
        }

        public bool Validate(Control control)
        {
            if (control == null || !_rules.TryGetValue(control, out var rule)) return true;
            var valid = rule.Validate(control, control.Text);
            _errors.SetError(control, valid ? "" : rule.ErrorText);
            return valid;
        }

        public void BeginInit() { }
        public void EndInit() { }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _errors.Dispose();
            base.Dispose(disposing);
        }
    }
}
