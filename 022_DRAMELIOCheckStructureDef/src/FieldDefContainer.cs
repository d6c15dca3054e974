/*
 * Holds the field definitions of all tables, loaded row by row from the field structure sheet of
 * an Excel workbook. Loading first fills TypeDefaultValue from the same workbook. A row whose
 * default-by-type flag is true takes its default value from that shared map instead of from its
 * own cell. Lookups go by table name and field name: the indexer finds one definition, Contains
 * tests presence with optional case folding, and TableNames lists the distinct tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DRAMELIO.Data.Office;
namespace DRAMELIO.Check.StructureDef
{
    public class FieldDefContainer : IEnumerable<FieldDef>
    {
        const string DEF_TABLENAME = "字段结构定义";
        const string COL_TABLENAME = "图层名称";
        const string COL_NAME = "字段名称";
        const string COL_ALIASNAME = "字段别名";
        const string COL_VALTYPE = "值类型";
        const string COL_LENGTH = "值长度";
        const string COL_DIGITS = "小数位数";
        const string COL_ALLOWNULL = "是否允许为空";
        const string COL_DEFAULTVAL_BYTYPE = "缺省值是否依类型";
        const string COL_DEFAULTVAL = "缺省值";
        const string COL_SORTINDEX = "字段序号";


        /// <summary>
        /// Builds a new array on each read. Tables keep the order in which they first appear and
        /// repeats are skipped; with no definitions the array is empty.
        /// </summary>
        public string[] TableNames
        {
            get
            {
                List<string> names = new List<string>();
                foreach (var item in this.mFieldDefs)
                {
                    if (names.Contains(item.TableName))
                        continue;
                    names.Add(item.TableName);
                }
                return names.ToArray();
            }
        }

        /// <summary>
        /// Searches the list linearly with case-sensitive names and returns the first match, or
        /// null when the pair is absent.
        /// </summary>
        public FieldDef this[string tableName, string fieldName]
        {
            get
            {
                foreach (var item in this)
                {
                    if (item.TableName.Equals(tableName) && item.Name.Equals(fieldName))
                        return item;
                }
                return null;
            }
        }





        List<FieldDef> mFieldDefs;

        public FieldDefContainer()
        {
            this.mFieldDefs = new List<FieldDef>();
        }

        public void LoadFromExcel(string excelFileFullName)
        {
            DataTable table = ExcelHelper.ImportExcel(excelFileFullName, DEF_TABLENAME, true);
            if (table == null)
                throw new Exception(excelFileFullName + "中不存在表字段结构定义");
            // This must run before the row loop so that GetDefaultValue can answer for rows with
            // the default-by-type flag set.
            TypeDefaultValue.LoadFromExcel(excelFileFullName);
            for (int i = 0; i < table.Rows.Count; i++)
            {
                // A failure in any row is rethrown as a new exception whose message carries the
                // original message and stack trace. Rows already read stay in the list.
                try
                {
                    DataRow row = table.Rows[i];
                    string tableName = row[COL_TABLENAME].ForceToString(true);

                    if (string.IsNullOrWhiteSpace(tableName))
                        throw new Exception(string.Format("{0}中第{1}行的{2}为空", DEF_TABLENAME, i + 1, COL_TABLENAME));
                    string fieldName = row[COL_NAME].ForceToString(true);
                    if (string.IsNullOrWhiteSpace(fieldName))
                        throw new Exception(string.Format("{0}中第{1}行的{2}为空", DEF_TABLENAME, i + 1, COL_NAME));
                    string fieldAliasName = row[COL_ALIASNAME].ForceToString(true);
                    //valueType
                    enumFieldValueType valueType = row[COL_VALTYPE].ForceToString(true).DiaplayNameToEnumValue<enumFieldValueType>();
                    //valueLength
                    int valueLen;
                    // Length and digits must parse as integers and the two flags as booleans
                    // through bool.TryParse, which only accepts the words true or false in any
                    // letter case. An empty cell fails too and stops the load.
                    if (!int.TryParse(row[COL_LENGTH].ForceToString(true), out valueLen))
                        throw new Exception(string.Format("字段结构定义表中第{0}行的{1}设置非法", i + 1, COL_LENGTH));
                    //digits
                    int digits;
                    if (!int.TryParse(row[COL_DIGITS].ForceToString(true), out digits))
                        throw new Exception(string.Format("字段结构定义表中第{0}行的{1}设置非法", i + 1, COL_DIGITS));
                    //allowNull
                    bool allowNull;
                    if (!bool.TryParse(row[COL_ALLOWNULL].ForceToString(true), out allowNull))
                        throw new Exception(string.Format("字段结构定义表中第{0}行的{1}设置非法", i + 1, COL_ALLOWNULL));
                    //defaultValFollowType
                    bool defaultValFollowType;
                    if (!bool.TryParse(row[COL_DEFAULTVAL_BYTYPE].ForceToString(true), out defaultValFollowType))
                        throw new Exception(string.Format("字段结构定义表中第{0}行的{1}设置非法", i + 1, COL_DEFAULTVAL_BYTYPE));

                    //defaultval
                    object defaultVal = row[COL_DEFAULTVAL];
                    // The raw default cell is stored unconverted. It is replaced just below when
                    // the default follows the type.
                    FieldDef fieldDef = new FieldDef(tableName, fieldName)
                    {
                        AliasName = fieldAliasName,
                        AllowNull = allowNull,
                        DefaultValueFollowType = defaultValFollowType,
                        DefaultValue = defaultVal,
                        Digits = digits,
                        ValueLength = valueLen,
                         ValueType = valueType
                    };
                    // With the flag set, the cell value is discarded and the per-type default is
                    // used instead, which is null if the type sheet has no row for this value
                    // type.
                    if (fieldDef.DefaultValueFollowType)
                        fieldDef.DefaultValue = TypeDefaultValue.GetDefaultValue(valueType);
                    mFieldDefs.Add(fieldDef);
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message + "/" + ex.StackTrace);
                }

            }



        }

        /// <summary>
        /// The table name always matches case-sensitively; ignoreCase folds only the field names.
        /// So Contains("T", "code", true) finds a field CODE in table T but not in table t.
        /// </summary>
        public bool Contains(string tableName, string name, bool ignoreCase)
        {
            foreach (var item in this.mFieldDefs.Where(r => r.TableName.Equals(tableName)))
            {
                var srcName = ignoreCase ? item.Name.ToUpper() : item.Name;
                var dstName = ignoreCase ? name.ToUpper() : name;
                if (srcName.Equals(dstName))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Adds without a duplicate check and leaves DefaultValueFollowType false.
        /// </summary>
        public void Add(string tableName, string name, string aliasName, bool allowNull, object defaultValue, int digits, int length, enumFieldValueType type)
        {
            FieldDef fieldDef = new FieldDef(tableName, name)
            {
                AliasName = aliasName,
                AllowNull = allowNull,
                DefaultValue = defaultValue,
                Digits = digits,
                ValueLength = length,
                ValueType = type
            };
            mFieldDefs.Add(fieldDef);
        }

        public IEnumerator<FieldDef> GetEnumerator()
        {
            return mFieldDefs.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return mFieldDefs.GetEnumerator();
        }
    }



}
