using System;
using System.Data;
using System.IO;

namespace DRAMELIO.Frame.Utility.Helper
{
    /// <summary>
    /// Fields are split on every comma with no quote handling, so a quoted comma splits a value in
    /// two.
    /// </summary>
    public class CsvHelper
    {
        /// <summary>
        /// 读取CSV
        /// </summary>
        /// <param name="filePath">csv文件路径</param>
        /// <param name="readFirst">将第一行作为标题行</param>
        /// <returns></returns>
        public static DataTable ReadCsv(string filePath, bool readFirst = true)
        {
            //创建一个DataTable记录csv中读取的数据
            DataTable csvDataTable = new DataTable();

            //使用指定的编码读取Csv文件
            System.Text.Encoding encoding = System.Text.Encoding.Default;

            // The file must exist. It is read with the system default encoding.
            using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            using (StreamReader streamReader = new StreamReader(fileStream, encoding))
            {
                //记录每次读取的一行记录
                string strLine = "";
                //是否为第一行
                bool firstLine = true;

                //逐行读取csv中的数据
                while ((strLine = streamReader.ReadLine()) != null)
                {
                    // With readFirst true, the first line only sets the column count, names become
                    // col0, col1 and so on, and its values are not added as a row. With false, its
                    // cells become column names, and a repeated name makes Add throw.
                    if (firstLine)
                    {
                        string[] colsCount = strLine.Split(',');
                        //数据起始行
                        firstLine = false;
                        for (int i = 0, length = colsCount.Length; i < length; i++)
                        {
                            //创建新的列，列名为“col”+该列是本行第几列
                            //例：col0
                            string strcolumn = readFirst ? "col" + i : colsCount[i];
                            //创建列对象
                            DataColumn column = new DataColumn(strcolumn);
                            //将这一列添加到csvDataTable中
                            csvDataTable.Columns.Add(column);
                        }
                    }
                    else
                    {
                        // A row wider than the table adds just one column. For example, 3 columns
                        // and 5 values add col3, fill four cells and drop the fifth. Shorter rows
                        // leave the remaining cells DBNull.
                        string[] aryLine = strLine.Split(',');
                        //如果获取的数据列数大于已知列数
                        if (aryLine.Length > csvDataTable.Columns.Count)
                        {
                            //将该列加上
                            csvDataTable.Columns.Add("col" + csvDataTable.Columns.Count);
                        }
                        //创建新行
                        DataRow dataRow = csvDataTable.NewRow();
                        for (int i = 0; i < csvDataTable.Columns.Count; i++)
                        {
                            //将数据加入行中
                            if (i < aryLine.Length)
                            {
                                dataRow[i] = aryLine[i];
                            }
                            else
                            {
                                break;
                            }

                        }
                        //将该行加入数据表
                        csvDataTable.Rows.Add(dataRow);
                    }
                }
                streamReader.Close();
                fileStream.Close();
            }
            // An empty file returns a table with no columns and no rows.
            return csvDataTable;
        }
    }
}
