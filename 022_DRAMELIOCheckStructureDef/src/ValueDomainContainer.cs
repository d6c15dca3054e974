/*
 * Holds value domains loaded from an Excel template, with one dictionary per kind (enumeration,
 * range, regular expression), each keyed by domain name. LoadFromExcel reads the three sheets in
 * turn and passes each parsed domain to AddDomain. AddDomain files a domain by its Type and
 * replaces any earlier one of the same name and kind. The name-and-type lookups throw for unknown
 * names or unsupported types. The name-only lookups search enumeration, then range, then
 * regular-expression domains, and return null or false when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DRAMELIO.Data.Office;

namespace DRAMELIO.Check.StructureDef
{
    public class ValueDomainContainer
    {
        /// <summary>
        /// These are the sheet and column headers the Excel template must use. DOMAIN_COL_DES is
        /// the domain-level description column shared by all three sheets, while
        /// ENUM_DOMAIN_COL_DES describes one enumeration value.
        /// </summary>
        private const string ENUM_DOMAIN_TABLENAME = "枚举值域";
        private const string ENUM_DOMAIN_COL_NAME = "值域名称";
        private const string ENUM_DOMAIN_COL_VAL = "值";
        private const string ENUM_DOMAIN_COL_DES = "值描述";

        private const string RANGE_DOMAIN_TABLENAME = "范围值域";
        private const string RANGE_DOMAIN_COL_NAME = "值域名称";
        private const string RANGE_DOMAIN_COL_MAX = "最大值";
        private const string RANGE_DOMAIN_COL_MIN = "最小值";

        private const string REGEX_DOMAIN_TABLENAME = "正则表达式值域";
        private const string REGEX_DOMAIN_COL_NAME = "值域名称";
        private const string REGEX_DOMAIN_VAL_NAME = "正则表达式";

        private const string DOMAIN_COL_DES = "描述";

        /// <summary>
        /// Each kind has its own dictionary, so one name can be defined once per kind and may
        /// therefore denote domains of different kinds.
        /// </summary>
        Dictionary<string, IValueDomain> mRangeValDomainDic;
        Dictionary<string, IValueDomain> mEnumValDomainDic;
        Dictionary<string, IValueDomain> mRegexValDomainDic;

        /// <summary>
        /// 索引器
        /// </summary>
        /// <param name="name">值域名称</param>
        /// <param name="type">值域类型</param>
        /// <returns>值域对象</returns>
        public IValueDomain this[string name,enumValueDomainType type]
        {
            // Unlike the name-only indexer, a missing name throws here instead of returning null,
            // and so does any type outside the three handled ones.
            get
            {
                if (type==enumValueDomainType.Enum)
                {
                    if (mEnumValDomainDic.ContainsKey(name))
                    {
                        return mEnumValDomainDic[name];
                    }
                    else
                    {
                        throw new Exception("模板中不存在名称为"+name+"的枚举型值域");
                    }
                }
                else if (type == enumValueDomainType.Range)
                {
                    if (mRangeValDomainDic.ContainsKey(name))
                    {
                        return mRangeValDomainDic[name];
                    }
                    else
                    {
                        throw new Exception("模板中不存在名称为" + name + "的范围型值域");
                    }
                }
                else if (type == enumValueDomainType.RegEx)
                {
                    if (mRegexValDomainDic.ContainsKey(name))
                    {
                        return mRegexValDomainDic[name];
                    }
                    else
                    {
                        throw new Exception("模板中不存在名称为" + name + "的正则表达式型值域");
                    }
                }
                else
                {
                    throw new Exception("不支持" + type.ForceToString(true) + "的值域类型");
                }
            }
        }

        public IValueDomain this[string name]
        {
            get
            {
                // The search order settles ties: a name defined as both an enumeration and a range
                // domain returns the enumeration one.
                if (Contains(name,enumValueDomainType.Enum))
                    return mEnumValDomainDic[name];
                else if (Contains(name, enumValueDomainType.Range))
                    return mRangeValDomainDic[name];
                else if (Contains(name, enumValueDomainType.RegEx))
                    return mRegexValDomainDic[name];
                else return null;
            }
        }

        /// <summary>
        /// All three dictionaries exist from construction, so lookups on a container that has never
        /// loaded anything report not found instead of failing.
        /// </summary>
        public ValueDomainContainer()
        {
            mRangeValDomainDic = new Dictionary<string, IValueDomain>();
            mEnumValDomainDic = new Dictionary<string, IValueDomain>();
            mRegexValDomainDic = new Dictionary<string, IValueDomain>();
        }

        /// <summary>
        /// 导入值域模板
        /// </summary>
        /// <param name="xlsxFileFullName">值域模板路径</param>
        public void LoadFromExcel(string xlsxFileFullName)
        {
            // The enumeration sheet may spread one domain over many rows, one row per allowed
            // value. Rows with the same name are merged into one EnumValueDomain.
            DataTable dt_enum = ExcelHelper.ImportExcel(xlsxFileFullName, ENUM_DOMAIN_TABLENAME, true);
            // 为了索引以及描述更新的方便，key采用的是枚举名而不是具体的值
            Dictionary<string, IValueDomain> valDomDic = new Dictionary<string, IValueDomain>();
            for (int i = 0; i < dt_enum.Rows.Count; i++)
            {
                DataRow row = dt_enum.Rows[i];
                object objName = row[ENUM_DOMAIN_COL_NAME];
                string name = objName == null ? "" : objName.ForceToString(true);
                // A missing or empty name aborts the whole load. Domains already passed to
                // AddDomain by earlier steps stay in the container.
                if (objName == null || String.IsNullOrEmpty(objName.ForceToString(true)))
                {
                    throw new Exception(String.Format("枚举型值域模板第{0}行的名称为空,无法读取", i));
                }
                object objDescription = row[DOMAIN_COL_DES];
                string description = objDescription == null ? "" : objDescription.ForceToString(true);
                // The first row for a name creates the domain and later rows reuse it. A non-blank
                // description on any row overwrites the earlier one. Example: rows (A, "x"), (A,
                // ""), (A, "y") leave A described as "y".
                IValueDomain valDom = valDomDic.ContainsKey(name) ? valDomDic[name] : new EnumValueDomain(name, description);
                if(!string.IsNullOrWhiteSpace(description))
                    valDom.Description = description;
                if(!valDomDic.ContainsKey(name))
                    valDomDic[name] = valDom;
                EnumValueDomain enumValDom = valDom as EnumValueDomain;
                object objValue = row[ENUM_DOMAIN_COL_VAL];
                string value = objValue == null ? "" : objValue.ForceToString(true);
                // Every row must carry a value. Values are appended in row order, each with its
                // own description from the value-description column.
                if (String.IsNullOrEmpty(value))
                {
                    throw new Exception(String.Format("枚举型值域模板第{0}行的值为空,无法读取", i));
                }            
                object objValDes = row[ENUM_DOMAIN_COL_DES];
                string valDescriptioin = objValDes == null ? "" : objValDes.ForceToString(true);
                EnumValue enumVal = new EnumValue()
                {
                    Value = value,
                    Description = valDescriptioin
                };
                enumValDom.Add(enumVal);
            }
            // Enumeration domains reach the container only after the whole sheet has parsed, so an
            // error in any enumeration row leaves no enumeration domain added by this call.
            foreach (IValueDomain v in valDomDic.Values)
                AddDomain(v);

            valDomDic.Clear();
            #region 读取范围型值域
            DataTable dt_range = ExcelHelper.ImportExcel(xlsxFileFullName, RANGE_DOMAIN_TABLENAME, true);
            List<string> nameList_range = new List<string>();
            for (int i = 0; i < dt_range.Rows.Count; i++)
            {
                DataRow row = dt_range.Rows[i];
                object objName = row[ENUM_DOMAIN_COL_NAME];
                string name = objName == null ? "" : objName.ForceToString(true);
                if (objName == null || String.IsNullOrEmpty(objName.ForceToString(true)))
                {
                    throw new Exception(String.Format("范围型值域模板第{0}行的名称为空,无法读取", i));
                }
                // Unlike on the enumeration sheet, a range name may appear only once. A repeat
                // aborts the load, and range rows before it have already been added.
                if (nameList_range.Contains(name))
                {
                    throw new Exception(String.Format("范围型值域模板第{0}行的名称为{1},名称重复,无法读取", i,name));
                }
                nameList_range.Add(name);
                object objMax = row[RANGE_DOMAIN_COL_MAX];
                string max = objMax.ForceToString(true);
                double xMax;
                // Bounds are parsed with Double.TryParse under the current culture, and a
                // non-numeric cell throws. The RangeValueDomain constructor then throws if min
                // exceeds max, for example min 100 with max 10.
                if (!Double.TryParse(max, out xMax))
                {
                    throw new Exception(String.Format("范围型值域模板第{0}行的最大值({1})不合法,无法读取", i,max));
                }
                object objMin = row[RANGE_DOMAIN_COL_MIN];
                string min = objMin.ForceToString(true);
                double xMin;
                if (!Double.TryParse(min, out xMin))
                {
                    throw new Exception(String.Format("范围型值域模板第{0}行的最小值({1})不合法,无法读取", i, min));
                }
                object objDescription = row[DOMAIN_COL_DES];
                string description = objDescription == null ? "" : objDescription.ForceToString(true);
                RangeValueDomain rangeValDom = new RangeValueDomain(name, xMin, xMax, description);
                if (!string.IsNullOrWhiteSpace(description))
                    rangeValDom.Description = description;
                AddDomain(rangeValDom);
            }
            nameList_range.Clear();

            #endregion

            #region 读取正则表达式型值
            DataTable dt_regexVal = ExcelHelper.ImportExcel(xlsxFileFullName, REGEX_DOMAIN_TABLENAME, true);
            List<string> nameList_regexVal = new List<string>();
            for (int i = 0; i < dt_regexVal.Rows.Count; i++)
            {
                DataRow row = dt_regexVal.Rows[i];
                object objName = row[ENUM_DOMAIN_COL_NAME];
                string name = objName == null ? "" : objName.ForceToString(true);
                if (objName == null || String.IsNullOrEmpty(objName.ForceToString(true)))
                {
                    throw new Exception(String.Format("正则表达式型值域模板第{0}行的名称为空,无法读取", i));
                }
                // Regular-expression names follow the same one-row-per-name rule as ranges. Each
                // valid row is added at once, so rows before a failing one remain in the
                // container.
                if (nameList_regexVal.Contains(name))
                {
                    throw new Exception(String.Format("正则表达式型值域模板第{0}行的名称为{1},名称重复,无法读取", i, name));
                }
                nameList_regexVal.Add(name);
                object objVal = row[REGEX_DOMAIN_VAL_NAME];
                string val = objVal == null ? "" : objVal.ForceToString(true);
                // An empty pattern cell aborts the load, just as an empty name does.
                if (objVal == null || String.IsNullOrEmpty(objVal.ForceToString(true)))
                {
                    throw new Exception(String.Format("正则表达式型值域模板第{0}行的值为空,无法读取", i));
                }
                object objDescription = row[DOMAIN_COL_DES];
                string description = objDescription == null ? "" : objDescription.ForceToString(true);
                
                RegexValueDomain regexDom = new RegexValueDomain(name, val, description);
                if (!string.IsNullOrWhiteSpace(description))
                    regexDom.Description = description;
                AddDomain(regexDom);
            }
            nameList_regexVal.Clear();

            #endregion
        }

        /// <summary>
        /// 添加值域
        /// </summary>
        /// <param name="valueDomain">值域</param>
        private void AddDomain(IValueDomain valueDomain)
        {
            // Indexer assignment replaces any domain of the same kind and name, so loading a
            // second template overwrites matching names and keeps the rest. A Type outside the
            // three handled values is dropped without error.
            if (valueDomain.Type == enumValueDomainType.Enum)
            {
                mEnumValDomainDic[valueDomain.Name] = valueDomain;
            }
            else if (valueDomain.Type == enumValueDomainType.Range)
            {
                mRangeValDomainDic[valueDomain.Name] = valueDomain;
            }
            else if (valueDomain.Type == enumValueDomainType.RegEx)
            {
                mRegexValDomainDic[valueDomain.Name] = valueDomain;
            }
        }

        /// <summary>
        /// 判断是否值域容器中存在指定类型的具有指定名称的值域
        /// </summary>
        /// <param name="name">值域名称</param>
        /// <param name="type">值域类型</param>
        /// <returns>是否存在</returns>
        public bool Contains(string name,enumValueDomainType type)
        {
            // A null name makes Dictionary.ContainsKey throw ArgumentNullException.
            if (type == enumValueDomainType.Enum)
            {
                return mEnumValDomainDic.ContainsKey(name);
            }
            else if (type == enumValueDomainType.Range)
            {
                return mRangeValDomainDic.ContainsKey(name);
            }
            else if (type == enumValueDomainType.RegEx)
            {
                return mRegexValDomainDic.ContainsKey(name);
            }
            else
                throw new Exception("不支持" + type.ForceToString(true) + "的值域类型");
        }

        /// <summary>
        /// Only the three supported types are queried, so for a non-null name this returns true or
        /// false and does not throw.
        /// </summary>
        public bool Contains(string name)
        {
            return Contains(name, enumValueDomainType.Enum) || Contains(name, enumValueDomainType.Range) || Contains(name, enumValueDomainType.RegEx);
        }
    }
}
