/*
 * Builds in-memory DataTable templates for a statistics report on monitoring layers. Both builders
 * add the same eight columns, named from EnumColumnName members. Each then appends a fixed list of
 * rows giving a sequence number, a rate type, a description, the layer codes covered and a
 * standard value, with the count, sample total and ratio set to zero. CreateTable yields seven
 * rows. CreateTable22 yields eight: it regroups the monitoring layers and adds two rows for a
 * second set of verification layer codes.
 */
using System;
using System.Data;

namespace DRAMELIO.LM.Statistics
{
    /// <summary>
    /// 表格数据
    /// </summary>
    public static class DataInfo
    {
        /// <summary>
        /// 创建表格，并且指定列明
        /// </summary>
        /// <param name="tableName">表格名称</param>
        /// <returns></returns>
        public static DataTable CreateTable(string tableName)
        {
            // Each call returns a new table with its own rows, named with the caller's string
            // unchanged.
            DataTable table = new DataTable() { TableName = tableName };
            // Column names are the enum members' ToString() text, so every row assignment below
            // must use the same members; renaming a member renames the column and breaks any
            // lookup by the old string.
            table.Columns.Add(EnumColumnName.Num.ToString(), typeof(String));//序号
            table.Columns.Add(EnumColumnName.Type.ToString(), typeof(String));//类型
            table.Columns.Add(EnumColumnName.Describe.ToString(), typeof(String));//描述
            table.Columns.Add(EnumColumnName.Layer.ToString(), typeof(String));//图层
            // The last four columns are typed double so they can hold computed counts, totals and
            // ratios; the first four are text.
            table.Columns.Add(EnumColumnName.ErrorMissCount.ToString(), typeof(double));//错漏图斑个数
            table.Columns.Add(EnumColumnName.SpotSum.ToString(), typeof(double));//样本总数
            table.Columns.Add(EnumColumnName.ErrorRatio.ToString(), typeof(double));//漏判率
            table.Columns.Add(EnumColumnName.StandardValues.ToString(), typeof(double));//地方标准
            // Every row follows one pattern: NewRow gives a row with this table's schema, every
            // column is set, and Rows.Add appends it, so the rows keep the order they are added in
            // and Num matches that order.
            DataRow row1 = table.NewRow();
            row1[EnumColumnName.Num.ToString()] = "1";
            row1[EnumColumnName.Type.ToString()] = "漏提率";
            row1[EnumColumnName.Describe.ToString()] = "疑似新增建设图斑漏提率";
            row1[EnumColumnName.Layer.ToString()] = "xzjs";
            // The string "0" is converted to the column's double type when stored, so the count,
            // total and ratio read back as 0.0.
            row1[EnumColumnName.ErrorMissCount.ToString()] = "0";
            row1[EnumColumnName.SpotSum.ToString()] = "0";
            row1[EnumColumnName.ErrorRatio.ToString()] = "0";
            // The standard value is the only per-row number that is not zero. Rows 1, 2 and 4 use
            // 0.01; rows 3, 5, 6 and 7 use 0.05, 0.1, 0.95 and 0.98.
            row1[EnumColumnName.StandardValues.ToString()] = 0.01;
            table.Rows.Add(row1);

            DataRow row2 = table.NewRow();
            row2[EnumColumnName.Num.ToString()] = "2";
            row2[EnumColumnName.Type.ToString()] = "漏提率";
            row2[EnumColumnName.Describe.ToString()] = "耕地变化图斑层的漏提率";
            row2[EnumColumnName.Layer.ToString()] = "gdbh";
            row2[EnumColumnName.ErrorMissCount.ToString()] = "0";
            row2[EnumColumnName.SpotSum.ToString()] = "0";
            row2[EnumColumnName.ErrorRatio.ToString()] = "0";
            row2[EnumColumnName.StandardValues.ToString()] = 0.01;
            table.Rows.Add(row2);

            DataRow row3 = table.NewRow();
            row3[EnumColumnName.Num.ToString()] = "3";
            row3[EnumColumnName.Type.ToString()] = "漏提率";
            row3[EnumColumnName.Describe.ToString()] = "其他4类监测图斑层漏提率";
            // Several layer codes share one Layer cell, joined by the full-width mark 、 into a
            // single string; splitting it back into codes needs that character, not an ASCII
            // comma.
            row3[EnumColumnName.Layer.ToString()] = "jsbh、fgbh、wybh、wth";
            row3[EnumColumnName.ErrorMissCount.ToString()] = "0";
            row3[EnumColumnName.SpotSum.ToString()] = "0";
            row3[EnumColumnName.ErrorRatio.ToString()] = "0";
            row3[EnumColumnName.StandardValues.ToString()] = 0.05;
            table.Rows.Add(row3);

            DataRow row4 = table.NewRow();
            row4[EnumColumnName.Num.ToString()] = "4";
            row4[EnumColumnName.Type.ToString()] = "漏提率";
            row4[EnumColumnName.Describe.ToString()] = "大面积图斑漏提率";
            // Rows 4 to 7 list all six monitoring layer codes in one cell, while rows 1 to 3 split
            // them into xzjs, gdbh and the other four.
            row4[EnumColumnName.Layer.ToString()] = "xzjs、gdbh、jsbh、fgbh、wybh、wth";
            row4[EnumColumnName.ErrorMissCount.ToString()] = "0";
            row4[EnumColumnName.SpotSum.ToString()] = "0";
            row4[EnumColumnName.ErrorRatio.ToString()] = "0";
            row4[EnumColumnName.StandardValues.ToString()] = 0.01;
            table.Rows.Add(row4);

            DataRow row5 = table.NewRow();
            row5[EnumColumnName.Num.ToString()] = "5";
            // Type is free text and rows 1 to 4 share the same value, so rows are told apart by
            // Num or Describe, not by Type alone.
            row5[EnumColumnName.Type.ToString()] = "多提率";
            row5[EnumColumnName.Describe.ToString()] = "所有类型监测图斑的多提率";
            row5[EnumColumnName.Layer.ToString()] = "xzjs、gdbh、jsbh、fgbh、wybh、wth";
            row5[EnumColumnName.ErrorMissCount.ToString()] = "0";
            row5[EnumColumnName.SpotSum.ToString()] = "0";
            row5[EnumColumnName.ErrorRatio.ToString()] = "0";
            row5[EnumColumnName.StandardValues.ToString()] = 0.1;
            table.Rows.Add(row5);

            DataRow row6 = table.NewRow();
            row6[EnumColumnName.Num.ToString()] = "6";
            row6[EnumColumnName.Type.ToString()] = "正确率";
            row6[EnumColumnName.Describe.ToString()] = "所有类型监测图斑类型判断正确率";
            row6[EnumColumnName.Layer.ToString()] = "xzjs、gdbh、jsbh、fgbh、wybh、wth";
            row6[EnumColumnName.ErrorMissCount.ToString()] = "0";
            row6[EnumColumnName.SpotSum.ToString()] = "0";
            row6[EnumColumnName.ErrorRatio.ToString()] = "0";
            // Unlike the earlier rows, rows 6 and 7 hold standards near 1 (0.95 and 0.98) for
            // their correctness and accuracy types.
            row6[EnumColumnName.StandardValues.ToString()] = 0.95;
            table.Rows.Add(row6);

            DataRow row7 = table.NewRow();
            row7[EnumColumnName.Num.ToString()] = "7";
            row7[EnumColumnName.Type.ToString()] = "准确率";
            row7[EnumColumnName.Describe.ToString()] = "所有类型监测图斑勾绘及其他属性标注准确率";
            row7[EnumColumnName.Layer.ToString()] = "xzjs、gdbh、jsbh、fgbh、wybh、wth";
            row7[EnumColumnName.ErrorMissCount.ToString()] = "0";
            row7[EnumColumnName.SpotSum.ToString()] = "0";
            row7[EnumColumnName.ErrorRatio.ToString()] = "0";
            row7[EnumColumnName.StandardValues.ToString()] = 0.98;
            table.Rows.Add(row7);
            return table;
        }

        /// <summary>
        /// Builds the same eight-column schema as CreateTable with eight rows. The xzjs and gdbh
        /// miss rows are merged. The correctness and accuracy rows become misjudgement and error
        /// rates with standards 0.05 and 0.02. The large-spot miss rate moves to row 6, and rows 7
        /// and 8 add seven verification layer codes.
        /// </summary>
        public static DataTable CreateTable22(string tableName)
        {
            DataTable table = new DataTable() { TableName = tableName };
            table.Columns.Add(EnumColumnName.Num.ToString(), typeof(String));//序号
            table.Columns.Add(EnumColumnName.Type.ToString(), typeof(String));//类型
            table.Columns.Add(EnumColumnName.Describe.ToString(), typeof(String));//描述
            // The column name still comes from EnumColumnName.Layer, so both tables share
            // identical column names and types.
            table.Columns.Add(EnumColumnName.Layer.ToString(), typeof(String));//图斑层
            table.Columns.Add(EnumColumnName.ErrorMissCount.ToString(), typeof(double));//错漏图斑个数
            table.Columns.Add(EnumColumnName.SpotSum.ToString(), typeof(double));//样本总数
            table.Columns.Add(EnumColumnName.ErrorRatio.ToString(), typeof(double));//漏判率
            table.Columns.Add(EnumColumnName.StandardValues.ToString(), typeof(double));//地方标准
            DataRow row1 = table.NewRow();
            row1[EnumColumnName.Num.ToString()] = "1";
            row1[EnumColumnName.Type.ToString()] = "漏提率";
            row1[EnumColumnName.Describe.ToString()] = "疑似新增建设、耕地变化等2类监测图斑漏提率";
            // One row now covers both xzjs and gdbh, where CreateTable gave each its own row with
            // the same 0.01 standard.
            row1[EnumColumnName.Layer.ToString()] = "xzjs、gdbh";
            row1[EnumColumnName.ErrorMissCount.ToString()] = "0";
            row1[EnumColumnName.SpotSum.ToString()] = "0";
            row1[EnumColumnName.ErrorRatio.ToString()] = "0";
            row1[EnumColumnName.StandardValues.ToString()] = 0.01;
            table.Rows.Add(row1);

            DataRow row2 = table.NewRow();
            row2[EnumColumnName.Num.ToString()] = "2";
            // Type here is a different word from row 1's, so selecting rows by Type text separates
            // this row from rows 1 and 6.
            row2[EnumColumnName.Type.ToString()] = "遗漏率";
            row2[EnumColumnName.Describe.ToString()] = "其他4类（类型三至六）监测图斑的漏提率";
            row2[EnumColumnName.Layer.ToString()] = "jsbh、fgbh、wybh、wth";
            row2[EnumColumnName.ErrorMissCount.ToString()] = "0";
            row2[EnumColumnName.SpotSum.ToString()] = "0";
            row2[EnumColumnName.ErrorRatio.ToString()] = "0";
            row2[EnumColumnName.StandardValues.ToString()] = 0.05;
            table.Rows.Add(row2);

            DataRow row3 = table.NewRow();
            row3[EnumColumnName.Num.ToString()] = "3";
            row3[EnumColumnName.Type.ToString()] = "多提率";
            row3[EnumColumnName.Describe.ToString()] = "6类（类型一至六类）监测图斑的多提率";
            row3[EnumColumnName.Layer.ToString()] = "xzjs、gdbh、jsbh、fgbh、wybh、wth";
            row3[EnumColumnName.ErrorMissCount.ToString()] = "0";
            row3[EnumColumnName.SpotSum.ToString()] = "0";
            row3[EnumColumnName.ErrorRatio.ToString()] = "0";
            row3[EnumColumnName.StandardValues.ToString()] = 0.1;
            table.Rows.Add(row3);

            DataRow row4 = table.NewRow();
            row4[EnumColumnName.Num.ToString()] = "4";
            row4[EnumColumnName.Type.ToString()] = "错判率";
            row4[EnumColumnName.Describe.ToString()] = "6类监测图斑（类型一至六类）的类型错判率";
            row4[EnumColumnName.Layer.ToString()] = "xzjs、gdbh、jsbh、fgbh、wybh、wth";
            row4[EnumColumnName.ErrorMissCount.ToString()] = "0";
            row4[EnumColumnName.SpotSum.ToString()] = "0";
            row4[EnumColumnName.ErrorRatio.ToString()] = "0";
            row4[EnumColumnName.StandardValues.ToString()] = 0.05;
            table.Rows.Add(row4);

            DataRow row5 = table.NewRow();
            row5[EnumColumnName.Num.ToString()] = "5";
            row5[EnumColumnName.Type.ToString()] = "差错率";
            row5[EnumColumnName.Describe.ToString()] = "6类监测图斑（类型一至六类）的勾绘及其他属性标注等差错率";
            row5[EnumColumnName.Layer.ToString()] = "xzjs、gdbh、jsbh、fgbh、wybh、wth";
            row5[EnumColumnName.ErrorMissCount.ToString()] = "0";
            row5[EnumColumnName.SpotSum.ToString()] = "0";
            row5[EnumColumnName.ErrorRatio.ToString()] = "0";
            row5[EnumColumnName.StandardValues.ToString()] = 0.02;
            table.Rows.Add(row5);

            DataRow row6 = table.NewRow();
            row6[EnumColumnName.Num.ToString()] = "6";
            row6[EnumColumnName.Type.ToString()] = "漏提率";
            // The description sets the large-spot limit at more than 10 mu, matching the 10 mu
            // threshold StaticsEntity uses when counting large missed records.
            row6[EnumColumnName.Describe.ToString()] = "6类监测图斑（类型一至六类）中大于10亩的大图斑的漏提率";
            row6[EnumColumnName.Layer.ToString()] = "xzjs、gdbh、jsbh、fgbh、wybh、wth";
            row6[EnumColumnName.ErrorMissCount.ToString()] = "0";
            row6[EnumColumnName.SpotSum.ToString()] = "0";
            row6[EnumColumnName.ErrorRatio.ToString()] = "0";
            row6[EnumColumnName.StandardValues.ToString()] = 0.01;
            table.Rows.Add(row6);

            DataRow row7 = table.NewRow();
            row7[EnumColumnName.Num.ToString()] = "7";
            row7[EnumColumnName.Type.ToString()] = "错判率";
            row7[EnumColumnName.Describe.ToString()] = "7类核实图斑（类型七至十三）的类型错判率";
            // Rows 7 and 8 use a second set of seven layer codes, not the six monitoring codes,
            // joined with the same 、 mark.
            row7[EnumColumnName.Layer.ToString()] = "wz、rc、ls、ss、qy、zf、tg";
            row7[EnumColumnName.ErrorMissCount.ToString()] = "0";
            row7[EnumColumnName.SpotSum.ToString()] = "0";
            row7[EnumColumnName.ErrorRatio.ToString()] = "0";
            row7[EnumColumnName.StandardValues.ToString()] = 0.05;
            table.Rows.Add(row7);

            DataRow row8 = table.NewRow();
            row8[EnumColumnName.Num.ToString()] = "8";
            row8[EnumColumnName.Type.ToString()] = "差错率";
            row8[EnumColumnName.Describe.ToString()] = "7类核实图斑（类型七至十三）的类型差错率";
            row8[EnumColumnName.Layer.ToString()] = "wz、rc、ls、ss、qy、zf、tg";
            row8[EnumColumnName.ErrorMissCount.ToString()] = "0";
            row8[EnumColumnName.SpotSum.ToString()] = "0";
            row8[EnumColumnName.ErrorRatio.ToString()] = "0";
            row8[EnumColumnName.StandardValues.ToString()] = 0.02;
            table.Rows.Add(row8);
            // Eight rows are returned with Num 1 to 8. Num is stored as text, so sorting by it
            // stays in numeric order only while there are fewer than ten rows.
            return table;
        }
    }
}
