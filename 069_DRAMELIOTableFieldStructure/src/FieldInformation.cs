/*
 * Captures one field's name and alias, taken either from a geodatabase IField or from a FieldDef,
 * along with the field's position in the table, and normalizes the names for comparison. Each
 * constructor reads the static case flags once, so they must be set before instances are built;
 * changing them later leaves existing names unchanged.
 */
using System;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Check.StructureDef;

namespace DRAMELIO.Table.FieldStructure
{
    //字段
    public class FieldInformation
    {
        //字段名称是否需要区分大小写
        public static bool ConsiderNameCase { get; set; }
        //字段别称是否需要区分大小写
        public static bool ConsiderAliasNameCase { get; set; }
        //原始名称
        public string OriginalName { get; private set; }
        //原始别称
        public string OriginalAliasName { get; private set; }
        //获取名称的大写形式，用于比较比较
        public string Key { get { return Name.ToUpper(); } }
        //字段名称
        public string Name { get; private set; }
        //字段别称
        public string AliasName { get; private set; }
        //字段
        public IField Field { get; set; }
        //表中字段索引
        public int FieldIndex { get; set; }  
        //通过字段构造
        public FieldInformation(IField field, int index)
        {
            Field = field;
            FieldIndex = index;
            // With ConsiderNameCase false, a field named "Area" gets Name "AREA" while
            // OriginalName keeps "Area"; a null field yields empty strings for all four names.
            Name = Field == null ? "" : ConsiderNameCase ? Field.Name : Field.Name.ToUpper();
            OriginalName = Field == null ? "" : Field.Name;
            OriginalAliasName = Field == null ? "" : Field.AliasName;
            AliasName = Field == null ? "" : ConsiderAliasNameCase ? Field.AliasName : Field.AliasName.ToUpper();
        }
        //通过定义构造
        public FieldInformation(FieldDef fieldDef, int index)
        {
            // Field is not assigned here, so it stays null for instances built from a definition.
            FieldIndex = index;
            Name = fieldDef == null ? "" : ConsiderNameCase ? fieldDef.Name : fieldDef.Name.ToUpper();
            OriginalName = fieldDef == null ? "" : fieldDef.Name;
            OriginalAliasName = fieldDef == null ? "" : fieldDef.AliasName;
            AliasName = fieldDef == null ? "" : ConsiderAliasNameCase ? fieldDef.AliasName : fieldDef.AliasName.ToUpper();
        }
    }
}
