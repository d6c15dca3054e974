/*
 * One field sheet row, linking a layer and field to a default-value rule by name.
 */
using System;

namespace DRAMELIO.Table.DefaultValueCheck.Entity
{
    public class FieldInfo
    {
        public string LayerName { get; set; }
        public string FieldName { get; set; }
        public string ValueType { get; set; }
        public string DefaultRule { get; set; }
    }
}
