/*
 * Implements a value domain that accepts a value when its text form matches a regular expression
 * pattern.
 */
using System;
using System.Text.RegularExpressions;

namespace DRAMELIO.Check.StructureDef
{
    public class RegexValueDomain : IValueDomain
    {
        public string Name { get;private set; }
        public string Description { get; set; }
        public string RegexPattern { get; private set; }
        public enumValueDomainType Type
        {
            get { return enumValueDomainType.RegEx; }
        }

        public RegexValueDomain(string name, string regexPattern, string description)
        {
            Name = name;
            RegexPattern = regexPattern;
            Description = description;
        }

        public bool ValueInDomain(object value)
        {
            // The value is first turned into text. Regex.IsMatch then finds a match anywhere in
            // that text, so only a pattern anchored with ^ and $ constrains the whole value; for
            // example, \d{2} accepts A12B.
            string input = value.ForceToString(true);
            return Regex.IsMatch(input, RegexPattern);
        }
    }
}
