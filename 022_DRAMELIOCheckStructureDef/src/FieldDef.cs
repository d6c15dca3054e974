/*
 * Holds the expected structure of one field within a table and compares it with another
 * definition. EqualWith collects every difference into one message, so a single call reports all
 * mismatches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Check.StructureDef
{
    public class FieldDef
    {
        public string TableName { get; private set; }
        public string Name { get; private set; }
        public string AliasName { get; set; }
        public int ValueLength { get; set; }
        public int Digits { get; set; }
        public bool AllowNull { get; set; }
        public bool DefaultValueFollowType { get; set; }
        public object DefaultValue { get; set; }
        public enumFieldValueType ValueType { get; set; }
        /// <summary>
        /// Only the table and field names are fixed here. The other attributes are set afterwards
        /// through object initializers in FieldDefContainer.
        /// </summary>
        public FieldDef(string tableName, string name)
        {
            TableName = tableName;
            Name = name;
        }
        /// <summary>
        /// 比较两个字段定义是否一致
        /// </summary>
        /// <param name="other"></param>
        /// <param name="ignoreCase"></param>
        /// <param name="checkAliasName"></param>
        /// <param name="checkAllowNull"></param>
        /// <param name="checkDefautValue"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool EqualWith(FieldDef other, bool ignoreCase, bool checkAliasName, bool checkAllowNull, bool checkDefautValue,
            out  string msg)
        {
            // Length and value type are always compared; default value, null permission and alias
            // only when their flag is set. In the messages, other supplies the expected value and
            // this the value found.
            List<string> msgs = new List<string>();

            if (!this.ValueLength.Equals(other.ValueLength))
            {
                msgs.Add(string.Format("{0}, 字段长度定义不一致,应为{1},错为{2}", this.TableName, other.ValueLength, this.ValueLength));
            }
            if (!this.ValueType.Equals(other.ValueType))
            {
                msgs.Add(string.Format("{0}, 字段类型定义不一致,应为{1},错为{2}", this.TableName, other.ValueType, this.ValueType));
            }
            if (checkDefautValue)
            {
                if (!this.DefaultValue.StringEquals(other.DefaultValue))
                {
                    msgs.Add(this.TableName + ", 字段缺省值定义不一致,应为" + other.DefaultValue.ForceToString(true) + ",错为" + this.DefaultValue.ForceToString(true));
                }
            }
            if (checkAllowNull)
            {
                if (!this.AllowNull.Equals(other.AllowNull))
                {
                    msgs.Add(string.Format("{0}, 字段是否允许为空定义不一致,应为{1},错为{2}", this.TableName, other.AllowNull, this.AllowNull));
                }
            }

            if (checkAliasName)
            {
                // ignoreCase applies only to the alias comparison, where both aliases are
                // upper-cased before comparing.
                string thisAliasName = ignoreCase ? this.AliasName.ToUpper() : this.AliasName;
                string otherAliasName = ignoreCase ? other.AliasName.ToUpper() : other.AliasName;
                if (!thisAliasName.Equals(otherAliasName))
                {
                    msgs.Add(this.TableName + ",字段别名不一致,应为" + other.AliasName + ",错为" + this.AliasName);
                }
            }

            // Differences are joined with semicolons. An empty msg together with true means the
            // definitions agree on every checked attribute; for example, a differing length and
            // type give two parts joined by one semicolon.
            msg = msgs.Count > 0 ? string.Join(";", msgs) : "";
            return msgs.Count < 1;
        }
    }

}
