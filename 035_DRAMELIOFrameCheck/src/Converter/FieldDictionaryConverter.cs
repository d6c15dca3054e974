/*
 * Converts between a text form of table-to-field lists and a FieldNameDictionaryValue.
 * ConvertFromString splits the text on semicolons into entries, each entry on a colon into a table
 * and a field list, and that list on commas. ConvertToString joins tables and fields back with the
 * same separators.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DRAMELIO.Check;

namespace DRAMELIO.Frame.Check.Converter
{
    public class DataMap
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }

    public class FieldCollectionConverter: IFieldNameDictionaryValueConverter, ICustomValueConverter<FieldNameDictionaryValue>
    {
        public FieldNameDictionaryValue ConvertFromString(string value, ITypeDescriptorContext context)
        {
            var result = new FieldNameDictionaryValue(true, true);
            if (string.IsNullOrWhiteSpace(value))
                return result;

            var tablesArr = value.Split(";".ToCharArray());

            foreach (var tables in tablesArr)
            {
                var tablesAndFieldArr = tables.Split(":".ToCharArray());
                // Entries without exactly one colon are skipped: "A:x:y" splits into three parts
                // and is dropped, as is a bare "A".
                if (!(tablesAndFieldArr.Length == 2))
                {
                    continue;
                }

                var table = tablesAndFieldArr[0];
                string field = tablesAndFieldArr[1];

                // "A:x,y" adds x and y under A, while "A:" adds one empty field name, because
                // splitting an empty string gives one empty element.
                var fields = field.Split(",".ToCharArray());

                foreach (var t in fields)
                {
                    result.Add(table, t);
                }
            }

            return result;
        }

        public string ConvertToString(FieldNameDictionaryValue value, ITypeDescriptorContext context)
        {
            var list = new List<string>();
            foreach (var key in value.TableNames)
            {
                // Example: table A holding x and y plus table B holding z gives "A:x,y;B:z".
                var fieldStr = string.Join(",", value[key]);
                list.Add(key + ":" + fieldStr);
            }
            return string.Join(";", list);
        }
    }
}
