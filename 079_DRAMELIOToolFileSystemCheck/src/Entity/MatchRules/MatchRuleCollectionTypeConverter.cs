/*
 * Formats a rule collection as property-grid text by joining the rule names with semicolons, so
 * rules named A and B show as "A;B". Other values and target types fall back to the base
 * converter, and no drop-down list is offered.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace DRAMELIO.Tool.FileSystemCheck.Entity.MatchRules
{
    public class MatchRuleCollectionTypeConverter:TypeConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return false;
        }
        
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType != typeof(string))
                return base.ConvertTo(context, culture, value, destinationType);

            if (value is MatchRuleCollection matchRuleCollection)
            {
                return string.Join(";", matchRuleCollection.ConvertAll<string>((v) => ((MatchRuleBase) v).Name));
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
