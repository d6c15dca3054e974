/*
 * One default-value sheet row: rule name, semicolon-separated illegal values, an optional where
 * filter, and a message prefix and suffix.
 */
namespace DRAMELIO.Table.DefaultValueCheck.Entity
{
    public class DefaultInfo
    {
        public string RuleName { get; set; }
        public string CorrectValue { get; set; }
        public string ErrorValue { get; set; }
        public string Filter { get; set; }
        public string BeforeMsg { get; set; }
        public string AfterMsg { get; set; }
    }
}
