/*
 * Provides ITable extensions for streaming query results and for picking out a table's
 * user-defined fields. QueryRow is a lazy iterator: its cursor is opened on the first MoveNext and
 * released when enumeration ends or the enumerator is disposed. The two field methods apply the
 * same filter. They keep only editable, non-required fields that FieldExt.IsCustom accepts, then
 * narrow the result with the optional include and exclude name lists. One returns the names and
 * the other returns the IField objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Data.ArcGIS.Extension;
using ESRI.ArcGIS.ADF;


namespace DRAMELIO.Data.ArcGIS
{
    /// <summary>
    /// 关于ITable的扩展
    /// </summary>
    public static class TableExt
    {
        /// <summary>
        /// 针对数据库要素类的扩展
        /// </summary>
        /// <param name="table"></param>
        /// <param name="queryFilter"></param>
        /// <param name="recycling">如果为ture则多次返回的都是同一个对象，建议使用false,</param>
        /// <returns></returns>
        public static IEnumerable<IRow> QueryRow(this ITable table, IQueryFilter queryFilter, bool recycling)
        {
            // Because this is an iterator, the null check and the search run only when the caller
            // starts enumerating, not when QueryRow is called. A null table gives an empty
            // sequence.
            if (table == null) yield break;
            // The releaser is disposed when the loop finishes, or when a foreach breaks early and
            // disposes the enumerator. The cursor therefore stays alive for as long as rows are
            // being consumed.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                //动态游标
                IRow row;
                ICursor cursor = null;

                try
                {
                    cursor = table.Search(queryFilter, recycling);
                    comReleaser.ManageLifetime(cursor);
                }
                catch
                {
                    // Any failure from Search is replaced by an exception whose message is only
                    // the where clause. The original exception is not attached as an inner
                    // exception.
                    throw new Exception(queryFilter.WhereClause);
                }
                row = cursor.NextRow();

                while (row!=null)
                {
                    // With recycling set to true, the cursor reuses one row object. Each yielded
                    // row must be read before the next MoveNext; buffering the sequence into a
                    // list would give repeated references to the same object.
                    yield return row;
                    row = cursor.NextRow();
                }

                cursor = null;
                row = null;
            }
            //手动释放内存
            GC.Collect();
        }

        /// <summary>
        /// 获取自定义字段名称
        /// </summary>
        /// <param name="table"></param>
        /// <param name="checkFieldNames">需要检查的字段名称</param>
        /// <param name="excludeFieldNames">不检查的字段名称</param>
        /// <returns></returns>
        public static IList<string> GetCustomFieldNames(this ESRI.ArcGIS.Geodatabase.ITable table, string[] checkFieldNames = null, string[] excludeFieldNames = null)
        {
            // Null lists become empty arrays so the branches below only need to test Length. Names
            // are matched with Contains, which uses case-sensitive string equality.
            if (checkFieldNames == null) checkFieldNames = new string[0];
            if (excludeFieldNames == null) excludeFieldNames = new string[0];
            IList<string> customFieldNames = new List<string>();
            for (int i = 0; i < table.Fields.FieldCount; i++)
            {
                IField field = table.Fields.Field[i];
                if (field.Editable && !field.Required && DRAMELIO.Data.ArcGIS.Extension.FieldExt.IsCustom(field))//如果字段可以编辑且不是必要属性且是自定义字段
                {
                    // There are four cases. With neither list, all custom fields are returned.
                    // With only the include list, listed names are kept. With only the exclude
                    // list, listed names are dropped. With both lists, the method behaves as
                    // include-only and ignores the exclude list; for example, include {A} with
                    // exclude {A} still returns A if A is custom.
                    if (checkFieldNames.Length == 0 && excludeFieldNames.Length == 0)
                    {
                        //两个都不检查，返回所有的自定义字段
                        customFieldNames.Add(field.Name);

                    }
                    else if (checkFieldNames.Length != 0 && excludeFieldNames.Length == 0)
                    {
                        //检查限定字段
                        if (checkFieldNames.Contains(field.Name)) customFieldNames.Add(field.Name);

                    }
                    else if (checkFieldNames.Length == 0 && excludeFieldNames.Length != 0)
                    {
                        //只排除字段
                        if (!excludeFieldNames.Contains(field.Name)) customFieldNames.Add(field.Name);

                    }
                    else if (checkFieldNames.Length != 0 && excludeFieldNames.Length != 0)
                    {
                        //只检查字段
                        if (checkFieldNames.Contains(field.Name)) customFieldNames.Add(field.Name);

                    }
                }
            }

            return customFieldNames;
        }

        /// <summary>
        /// 获取自定义字段
        /// </summary>
        /// <param name="table"></param>
        /// <param name="checkFieldNames">需要检查的字段名称</param>
        /// <param name="excludeFieldNames">不检查的字段名称</param>
        /// <returns></returns>
        public static IList<IField> GetCustomFields(this ITable table, string[] checkFieldNames = null, string[] excludeFieldNames = null)
        {
            // Uses the same null defaults and four-case filter as GetCustomFieldNames, so for
            // identical arguments both methods return matching entries in the table's field order.
            if (checkFieldNames == null) checkFieldNames = new string[0];
            if (excludeFieldNames == null) excludeFieldNames = new string[0];
            IList<IField> customFields = new List<IField>();
            for (int i = 0; i < table.Fields.FieldCount; i++)
            {
                IField field = table.Fields.Field[i];
                if (field.Editable && !field.Required && DRAMELIO.Data.ArcGIS.Extension.FieldExt.IsCustom(field))//如果字段可以编辑且不是必要属性且是自定义字段
                {
                    if (checkFieldNames.Length == 0 && excludeFieldNames.Length == 0)
                    {
                        //两个都不检查，返回所有的自定义字段
                        customFields.Add(field);

                    }
                    else if (checkFieldNames.Length != 0 && excludeFieldNames.Length == 0)
                    {
                        //检查限定字段
                        if (checkFieldNames.Contains(field.Name)) customFields.Add(field);

                    }
                    else if (checkFieldNames.Length == 0 && excludeFieldNames.Length != 0)
                    {
                        //只排除字段
                        if (!excludeFieldNames.Contains(field.Name)) customFields.Add(field);

                    }
                    else if (checkFieldNames.Length != 0 && excludeFieldNames.Length != 0)
                    {
                        //只检查字段
                        if (checkFieldNames.Contains(field.Name)) customFields.Add(field);
                        
                    }
                }
            }

            return customFields;
        }
    }
}
