/*
 * Compares attribute values of two adjacent features that meet at a sheet edge and builds messages
 * for the fields that differ. The list overload calls the single-field overload for each name and
 * joins the messages. The single-field overload tries, in order, reference equality, trimmed
 * string equality, the shared default-value rule, and then a numeric or text comparison chosen by
 * the first feature's field type. The two static fields hold settings shared by every call and
 * must be set before checking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Data.ArcGIS.Extension;

namespace DRAMELIO.Check.VectorEdgeMatch
{
    /// <summary>
    /// 属性匹配检查工具类
    /// </summary>
    public static class FieldValueMatchCheckTool
    {
        /// <summary>
        /// 默认值数组
        /// </summary>
        public static string[] DefaultValueArray;
        /// <summary>
        /// 不同默认值是否为相等
        /// </summary>
        public static bool DifferentDefaultValueIsEqual;

        /// <summary>
        /// 图层要素与其他相邻要素属性是否相等
        /// </summary>
        /// <param name="feature">图层要素</param>
        /// <param name="other">其他相邻要素</param>
        /// <param name="compareFieldNames">需要对比的字段名称的集合</param>
        /// <param name="msg">不接边提示信息</param>
        /// <returns>属性是否相等</returns>
        public static bool FieldValueEqualWith(this IFeature feature, IFeature other, IEnumerable<string> compareFieldNames, out string msg)
        {
            List<string> inEquals = new List<string>();
            foreach (string fieldName in compareFieldNames)
            {
                string errMsg;
                if (!feature.FieldValueEqualWith(other, fieldName, out errMsg))
                {
                    inEquals.Add(errMsg);
                }
            }
            // msg is built even when every field matches, leaving nothing after the colon. A field
            // rejected by the default-value rule adds an empty entry, because that path sets no
            // message.
            msg = string.Format("属性不接边({0},{1}):{2}", feature.OID, other.OID, string.Join(",", inEquals));
            return inEquals.Count < 1;
        }

        public static bool FieldValueEqualWith(this IFeature thisFeature, IFeature otherFeature, string fieldName, out string unequaledMsg)
        {
            unequaledMsg = "";

            // A field missing from either class is treated as a setup error and thrown, rather
            // than reported as a mismatch.
            int thisFieldIndex = thisFeature.Fields.FindField(fieldName);
            if (thisFieldIndex < 0)
            {
                IDataset thisDataset = thisFeature.Class as IDataset;
                throw new Exception(thisDataset.Workspace.PathName + "的" + thisDataset.Name + "中不存在字段" + fieldName);
            }
            int otherFieldIndex = otherFeature.Fields.FindField(fieldName);
            if (otherFieldIndex < 0)
            {
                IDataset otherDataset = otherFeature.Class as IDataset;
                throw new Exception(otherDataset.Workspace.PathName + "的" + otherDataset.Name + "中不存在字段" + fieldName);
            }

            object untrimedThisFieldValue = thisFeature.get_Value(thisFieldIndex), untrimedAntchFieldValue = otherFeature.get_Value(otherFieldIndex);
            // This compares object references, so it succeeds for two nulls or for the same
            // object; boxed values go on to the string test.
            if (untrimedThisFieldValue == untrimedAntchFieldValue) return true;

            // Null becomes an empty string and whitespace is trimmed, so " A " and "A" count as
            // equal.
            string thisFieldValue = untrimedThisFieldValue == null ? "" : untrimedThisFieldValue.ToString().Trim();
            string anthcFieldValue = untrimedAntchFieldValue == null ? "" : untrimedAntchFieldValue.ToString().Trim();

            if (thisFieldValue.Equals(anthcFieldValue)) return true;

            // The rule applies only when both values are defaults; if just one is, the normal
            // comparison below decides.
            if (DefaultValueArray != null && DefaultValueArray.Contains(thisFieldValue) && DefaultValueArray.Contains(anthcFieldValue))
            {
                if (DifferentDefaultValueIsEqual) return true;
                else return false;
            }
            else
            {
                IField thisField = thisFeature.Fields.get_Field(thisFieldIndex);
                // The type is taken from this feature's field only. If that field is numeric,
                // "3.0" against "3" parses to equal numbers.
                if (thisField.IsNumeric())
                {
                    double thisFieldValueNum, anchorFieldValueNum;
                    if (!Double.TryParse(thisFieldValue, out thisFieldValueNum))
                    {
                        IDataset thisDataset = thisFeature.Class as IDataset;
                        unequaledMsg = string.Format("{0}的{1}中,ID为{2}的{3}值不能转换为数值类型", thisDataset.Workspace.PathName, thisDataset.Name, thisFeature.OID, fieldName);
                        return false;
                    }

                    if (!Double.TryParse(anthcFieldValue, out anchorFieldValueNum))
                    {
                        IDataset otherDataset = otherFeature.Class as IDataset;
                        unequaledMsg = string.Format("{0}的{1}中,ID为{2}的{3}值不能转换为数值类型", otherDataset.Workspace.PathName, otherDataset.Name, otherFeature.OID, fieldName);
                        return false;
                    }
                    //误差1e-10
                    if (Math.Abs(thisFieldValueNum - anchorFieldValueNum) > 0.0000000001)
                    {
                        unequaledMsg = string.Format("检查数据{0}值为{1},相邻数据{2}值为{3}", fieldName, thisFieldValueNum, fieldName, anchorFieldValueNum);
                        return false;
                    }
                }
                else
                {
                    // By this point the trimmed strings already differ, so this branch always sets
                    // a message and returns false.
                    if (!thisFieldValue.Equals(anthcFieldValue))
                    {
                        unequaledMsg = "检查数据" + fieldName + "值为" + thisFieldValue + ",相邻数据" + fieldName + "值为" + anthcFieldValue;
                        return false;
                    }
                }
                // Only numeric values that agree within the 1e-10 tolerance reach this line.
                return true;
            }
        }
    }
}
