/*
 * Loads field-to-domain bindings from the domain definition sheet of an Excel workbook and serves
 * them per field. Each row names a table and a field and may name an enumerated, range or regex
 * domain. The first non-empty one of these, in that order, decides the domain name and type stored
 * in a FieldDomainDef. The indexers return every binding for a field, so one field may carry
 * several rows, for example with different filters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using DRAMELIO.Data.Office;
namespace DRAMELIO.Check.StructureDef
{
    public class FieldDomainDefContainer : IEnumerable<FieldDomainDef>
    {
        const string DEF_TABLENAME = "字段值域定义";
        const string COL_TABLENAME = "图层名";
        const string COL_FIELDNAME = "字段名称";
        const string COL_FILTER = "过滤条件";
        const string COL_ENUM_DOMAINNAME = "枚举值域";
        const string COL_RANGE_DOMAINNAME = "范围值域";
        const string COL_REGEX_DOMAINNAME = "正则表达式值域";
        const string COL_FAULT_DES = "错漏描述";
        List<FieldDomainDef> mFieldDomainDefs;
        public FieldDomainDefContainer()
        {
            this.mFieldDomainDefs = new List<FieldDomainDef>();
        }

        public int Count
        {
            get
            {
                return this.mFieldDomainDefs.Count;
            }
        }
        public void LoadFromExcel(string excelFileFullName)
        {
            DataTable table = null;
            // Import failures are rethrown with the workbook path, the message and the stack
            // trace. A missing sheet is reported separately below.
            try
            {
                table = ExcelHelper.ImportExcel(excelFileFullName, DEF_TABLENAME, true);
            }
            catch (Exception ex)
            {
                throw new Exception("读取" + excelFileFullName + "失败:" + ex.Message + ", 位置:" + ex.StackTrace);
            }
            if (table == null)
                throw new Exception(excelFileFullName + "中不存在表字段值域定义");
            // Rows are numbered from one in error messages. An invalid row stops the load and
            // leaves earlier rows in the list.
            for (int i = 0; i < table.Rows.Count; i++)
            {
                DataRow row = table.Rows[i];

                string tableName = row[COL_TABLENAME].ForceToString(true);
                if (string.IsNullOrWhiteSpace(tableName))
                    throw new Exception(string.Format("{0}中第{1}行的{2}为空", DEF_TABLENAME, i + 1, COL_TABLENAME));

                string fieldName =row[COL_FIELDNAME].ForceToString(true);
                if (string.IsNullOrWhiteSpace(fieldName))
                    throw new Exception(string.Format("{0}中第{1}行的{2}为空", DEF_TABLENAME, i + 1,COL_FIELDNAME));


                // The filter is optional and its text is not validated here.
                string filter =row[COL_FILTER] == null ? null: row[COL_FILTER].ForceToString(true);
                string enumDomainName = row[COL_ENUM_DOMAINNAME].ForceToString(true);
                string rangeDomainName = row[COL_RANGE_DOMAINNAME].ForceToString(true);
                string regexDomainName = row[COL_REGEX_DOMAINNAME].ForceToString(true);

                string faultDescription = row[COL_FAULT_DES].ForceToString(true);

                // A row must name at least one domain. When it names several, only the first by
                // the priority enum, range, regex is kept. Example: an empty enum cell, range R1
                // and regex X give domainName R1 with type Range.
                if (string.IsNullOrWhiteSpace(enumDomainName) && string.IsNullOrWhiteSpace(rangeDomainName)
                    && string.IsNullOrWhiteSpace(regexDomainName))
                {
                    throw new Exception(string.Format("{0}中第{1}行没有定义任何值域", DEF_TABLENAME, i + 1));
                }
                string domainName = enumDomainName;
                enumValueDomainType domainType = enumValueDomainType.Enum;
                if (!string.IsNullOrEmpty(enumDomainName))
                {
                    domainName =enumDomainName;
                    domainType = enumValueDomainType.Enum;
                }
                else if (!string.IsNullOrWhiteSpace(rangeDomainName))
                {
                    domainName = rangeDomainName;
                    domainType = enumValueDomainType.Range;
                }
                else if (!string.IsNullOrWhiteSpace(regexDomainName))
                {
                    domainName = regexDomainName;
                    domainType = enumValueDomainType.RegEx;
                }

                FieldDomainDef def = new FieldDomainDef(tableName, fieldName, domainName, domainType, filter, faultDescription);
                mFieldDomainDefs.Add(def);

            }
        }

        /// <summary>
        /// Both names match case-sensitively. The result is a deferred LINQ query over the list, so
        /// it is evaluated each time it is enumerated.
        /// </summary>
        public IEnumerable<FieldDomainDef> this[FieldDef fieldDef]
        {
            get
            {
                return this.mFieldDomainDefs.Where(v => v.TableName == fieldDef.TableName && v.FieldName == fieldDef.Name);
            }
        }


        public IEnumerable<FieldDomainDef> this[string tableName, string fieldName]
        {
            get
            {
                return this.mFieldDomainDefs.Where(v => v.TableName == tableName && v.FieldName == fieldName);
            }
        }


        public IEnumerator<FieldDomainDef> GetEnumerator()
        {
            return mFieldDomainDefs.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return mFieldDomainDefs.GetEnumerator();
        }
    }



}
