/*
 * Helpers that copy spreadsheet rows, write numbers into row cells, and add numbers into DataRow
 * columns, plus a filter description whose category number chooses how CreateWhere builds a where
 * clause from its field and values. Cells are created when missing, zeros are skipped unless asked
 * for, and every clause value is quoted with single quotes doubled.
 */
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using NPOI.HSSF.UserModel;
using NPOI.HPSF;
using NPOI.HSSF.Util;
using NPOI.XSSF.UserModel;
using System.Data;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.DataSourcesFile;

namespace DRAMELIO.TS.Tools
{
    public static class ExcelExt
    {
        public static void CopyRows(this ISheet sheet, int startIndex, int insertStartIndex, int count)
        {
            // Each offset is one CopyRow call, in ascending order; a count of 0 copies nothing.
            for (int i = 0; i < count; i++)
            {
                sheet.CopyRow(startIndex + i, insertStartIndex + i);
            }
        }

        public static void SetValue(this NPOI.SS.UserModel.IRow row, int columnIndex, double value, bool write0 = false)
        {
            // Zero is skipped unless write0 is true, so the cell keeps its prior content or stays
            // absent.
            if (!write0 && value == 0) return;

            ICell cell = row.GetCell(columnIndex);
            if (cell == null)
            {
                cell = row.CreateCell(columnIndex);
            }
            cell.SetCellValue(value);
        }

        public static void AddValue(this DataRow row, int columnIndex, double value)
        {
            double tempValue;
            // A DBNull or non-numeric entry formats to text that fails the parse, so the column is
            // replaced by value; "2.5" plus 1 gives 3.5.
            if (double.TryParse(string.Format("{0}", row[columnIndex]), out tempValue))
            {
                row[columnIndex] = tempValue + value;
            }
            else
                row[columnIndex] = value;
        }


    }

    public class FilterInfo
    {
        public string Name;
        public string FeatureField;
        public List<string> FeatureValues;
        public string TypeField;
        /// <summary>
        /// CreateWhere knows 0, 1 and 2; any other value makes it return null.
        /// </summary>
        public int TypeValueCategory;
        public List<string> TypeValues;

        public FilterInfo(string name, string featureField, List<string> featureVales, string typeField = "", int typeValueCategory = -1, List<string> typeValues = null)
        {
            Name = name;
            FeatureField = featureField;
            FeatureValues = featureVales;

            TypeField = typeField;
            TypeValueCategory = typeValueCategory;
            TypeValues = typeValues;
        }

        public string CreateWhere(string value = "")
        {

            string where = "";
            if (TypeValueCategory == 0)
            {
                // Category 0 matches the argument alone; A'B gives TypeField = 'A''B'.
                return TypeField + " = '" + Escape(value) + "'";
            }
            else if (TypeValueCategory == 1)
            {
                // Category 1 ignores the argument and ORs every entry; an empty list returns "".
                foreach (var item in TypeValues)
                {
                    where = where == "" ? TypeField + " = '" + Escape(item) + "'" : where + " OR " + TypeField + " = '" + Escape(item) + "'";
                }

                return where;
            }
            else if (TypeValueCategory == 2)
            {
                // Fields and values pair by position and are joined with AND; X/Y with 1/2 gives X
                // = '1' AND Y = '2', and fewer values than fields throws IndexOutOfRangeException.
                var fields = TypeField.Split('/');
                var fieldValues = value.Split('/');
                for (int i = 0; i < fields.Length; i++)
                {
                    where = where == "" ? fields[i] + " = '" + Escape(fieldValues[i]) + "'" : where + " AND " + fields[i] + " = '" + Escape(fieldValues[i]) + "'";
                }

                return where;
            }



            return null;
        }

        private static string Escape(string text)
        {
            // Null becomes empty, and doubled quotes keep the value inside its quoted literal.
            return text == null ? "" : text.Replace("'", "''");
        }
    }
}
