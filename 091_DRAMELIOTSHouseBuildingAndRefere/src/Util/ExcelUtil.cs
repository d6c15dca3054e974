/*
 * Reads one worksheet of an Excel file through Aspose.Cells, treating the first row as column
 * headers and passing each later cell to readAction with its row index and header. The caller
 * picks the sheet by name through getTableName, and a blank name selects the first sheet. A
 * missing file, a missing sheet, or a sheet with fewer than two data rows or columns returns
 * without calling readAction.
 */
using Aspose.Cells;
using System;
using System.Collections.Generic;
using System.IO;

namespace DRAMELIO.TS.HouseBuildingAndReference.Util
{
	public static class ExcelUtil
	{
		public static void ReadExcelByRowIndex(string filePath, Func<WorksheetCollection, string> getTableName, Action<int, string, string> readAction, bool trim = true)
		{
			Workbook workbook = null;
			Worksheet sheet = null;
			Cells cells = null;
			
			
			try
			{
				if (!File.Exists(filePath))
				{
					return;
				}
				workbook = new Workbook(filePath);
				if (workbook == null)
					throw new Exception("文件[" + filePath + "]读取失败");
				string tableName = getTableName(workbook.Worksheets);
				sheet = string.IsNullOrWhiteSpace(tableName) ? workbook?.Worksheets[0] : workbook?.Worksheets[tableName];
				if (sheet == null)
				{
					return;
				}
				cells = sheet.Cells;
				int col = cells.MaxDataColumn;
				int row = cells.MaxDataRow;
				// A sheet with only a header row has MaxDataRow 0, so no data is read.
				if (col < 1 || row < 1)
					return;
				Dictionary<int, string> colList = new Dictionary<int, string>();
				for (int cIndex = 0; cIndex < col + 1; cIndex++)
				{
					// All spaces are removed from headers, so "Unit Price" is reported as
					// "UnitPrice".
					string cValue = cells[0, cIndex].StringValue.Replace(" ", "");//修正 对列名的验证
					colList.Add(cIndex, cValue);
				}

				#region 遍历Excel数据
				//将第一行的数据读取完成后，忽略
				//现在就必须判断合并单元格的情况
				for (int rIndex = 1; rIndex < row + 1; rIndex++)
				{
					for (int cIndex = 0; cIndex < col + 1; cIndex++)
					{
						//列名为空的列跳过
						if (string.IsNullOrWhiteSpace(colList[cIndex]))
							continue;
						// A merged cell takes its value from the top-left cell of its range, so
						// every row it covers reports the same value.
						string cellValue = cells[rIndex, cIndex].StringValue;// 单元格的数据值
						//判断单元格合并情况
						if (cells[rIndex, cIndex].IsMerged)
						{
							//取出合并后的value
							//GetMergedRange的返回值为Range，取其FirstRow、FirstColumn
							cellValue = cells[cells[rIndex, cIndex].GetMergedRange().FirstRow, cells[rIndex, cIndex].GetMergedRange().FirstColumn].StringValue;
						}
						//对单元格内容进行加工
						cellValue = trim ? cellValue.Replace(" ", "") : cellValue;//修正2020.03.10 使用配置控制是否移除所有空格
						// The first data row is passed as index 1, because the header row is index
						// 0.
						readAction(rIndex, colList[cIndex], cellValue);
					}
				}
				#endregion
				colList.Clear();
			}
			finally
			{
				workbook?.Dispose();
				sheet?.Dispose();
				cells?.Dispose();
			}
		}
	}
}
