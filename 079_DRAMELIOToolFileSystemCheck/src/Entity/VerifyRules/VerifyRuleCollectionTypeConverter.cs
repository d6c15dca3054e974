/*
 * Supplies the one-line grid text for a VerifyRuleCollection: the rule types joined with ';', so
 * two rules of types A and B show as "A;B" and an empty collection shows as an empty string. Other
 * target types and values go to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;

namespace DRAMELIO.Tool.FileSystemCheck.Entity.VerifyRules
{
   public class VerifyRuleCollectionTypeConverter : TypeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
            Type destinationType)
        {
            if(destinationType!= typeof(string)) return base.ConvertTo(context, culture, value, destinationType);
            if (value is VerifyRuleCollection extendCollectionValues)
            {
                return string.Join(";", extendCollectionValues.ConvertAll(v => ((VerifyRuleBase)v).RuleType));
            }
            return base.ConvertTo(context, culture, value, destinationType);

        }
    }
}
