/*
 * Provides the field identity used to line up values between the two datasets. Each
 * CompareFieldName holds one side's original name and index together with a CompareName shared by
 * both sides of the pair; equality and hashing use only CompareName. CompareFieldNameDictionary
 * keeps one map per side, keyed by CompareName, so an entry from one side can be exchanged for its
 * partner on the other.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;

namespace DRAMELIO.Check.AttributeCompare
{
    /// <summary>
    /// 字段名称结构体
    /// </summary>
    public class CompareFieldName
    {
        /// <summary>
        /// 字段原名
        /// </summary>
        public string OriginalName { get; set; }

        /// <summary>
        /// 字段索引
        /// </summary>
        public int OriginalIndex { get; set; }

        /// <summary>
        /// 字段比较名称(原检查字段名+@+原相关字段名)
        /// </summary>
        public string CompareName { get; set; }

        /// <summary>
        /// 比较字段对中是否有浮点型字段(按误差比较，不参与Hash)
        /// </summary>
        public bool IsFloat { get; set; }



        /// <summary>
        /// Original name, index and IsFloat are ignored, so a check-side and a relate-side entry
        /// for the same pair are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (this == obj) return true;
            else if (obj == null) return false;
            else if (obj is CompareFieldName)
            {
               return CompareName.Equals((obj as CompareFieldName).CompareName);
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Hashes the same string Equals compares, keeping the two methods consistent for
        /// dictionary use.
        /// </summary>
        public override int GetHashCode()
        {
            return CompareName.GetHashCode();
        }
    }

    /// <summary>
    /// Looks up the partner entry of a field pair by CompareName.
    /// </summary>
    public class CompareFieldNameDictionary
    {
        private Dictionary<string, CompareFieldName> checkCompareFieldNameDic;

        private Dictionary<string, CompareFieldName> relateCompareFieldNameDic;

        public CompareFieldNameDictionary()
        {
            checkCompareFieldNameDic = new Dictionary<string, CompareFieldName>();

            relateCompareFieldNameDic = new Dictionary<string, CompareFieldName>();
        }

        /// <summary>
        /// Builds a new pair of entries and stores them under checkFieldName@relateFieldName.
        /// Adding the same pair again replaces the earlier entries. IsFloat is left false on
        /// entries built here.
        /// </summary>
        public void AddFieldNamePair(string checkFieldName, int checkFieldIndex, string relateFieldName, int relateFieldIndex)
        {
            string compareName = checkFieldName + "@" + relateFieldName;

            CompareFieldName compareCheckFieldName = new CompareFieldName
            {
                CompareName = compareName,
                OriginalName = checkFieldName,
                OriginalIndex = checkFieldIndex
            };

            checkCompareFieldNameDic[compareName] = compareCheckFieldName;

            CompareFieldName compareRelateFieldName = new CompareFieldName
            {
                CompareName = compareName,
                OriginalName = relateFieldName,
                OriginalIndex = relateFieldIndex
            };

            relateCompareFieldNameDic[compareName] = compareRelateFieldName;
        }

        /// <summary>
        /// Overwrites CompareName on the two passed objects, so callers holding those instances see
        /// the new name.
        /// </summary>
        public void AddFieldNamePair(CompareFieldName checkFieldName, CompareFieldName relateFieldName)
        {
            string compareName = checkFieldName.OriginalName + "@" + relateFieldName.OriginalName;

            checkFieldName.CompareName = compareName;

            checkCompareFieldNameDic[compareName] = checkFieldName;

            relateFieldName.CompareName = compareName;

            relateCompareFieldNameDic[compareName] = relateFieldName;
        }

        /// <summary>
        /// Finds the check-side entry that shares the given entry's CompareName, returning false
        /// and null when no such pair was added.
        /// </summary>
        public bool TryGetCheckFieldName(CompareFieldName relateFieldName, out CompareFieldName checkFieldName)
        {
            if (checkCompareFieldNameDic.ContainsKey(relateFieldName.CompareName))
            {
                checkFieldName = checkCompareFieldNameDic[relateFieldName.CompareName];
                return true;
            }
            else
            {
                checkFieldName = null;
                return false;
            }
        }

        /// <summary>
        /// The relate-side counterpart of TryGetCheckFieldName, searched in the relate map.
        /// </summary>
        public bool TryGetTargetFieldName(CompareFieldName checkFieldName, out CompareFieldName relateFieldName)
        {
            if (relateCompareFieldNameDic.ContainsKey(checkFieldName.CompareName))
            {
                relateFieldName = relateCompareFieldNameDic[checkFieldName.CompareName];
                return true;
            }
            else
            {
                relateFieldName = null;
                return false;
            }
        }
    }
}
