/*
 * Builds a plane coordinate check workbook from a template. The constructor loads the file, takes
 * its first sheet and stores the header strings and five parallel per-point lists. GenerateExcel
 * fills the placeholders, fixed header cells and one table row per field X coordinate, then saves
 * to savePath. All five lists are read at the same index, so each must be at least as long as
 * CheckXInfos.
 */
using Aspose.Cells;
using System;
using System.Collections.Generic;

namespace DRAMELIO.RT.Report
{
    public class MakeExcel
    {
        /// <summary>
        /// 项目编号
        /// </summary>
        public string ProjectNumber { get; set; }

        public string TaskName { get; set; }

        public  string DataName { get; set; }

        /// <summary>
        /// 检测方式
        /// </summary>
        public string CheckType { get; set; }

        /// <summary>
        /// 公司名称
        /// </summary>
        public string CompanyName { get; set; }

        public Workbook Workbook { get; set; }

        public Worksheet Worksheet { get; set; }

        /// <summary>
        /// 野外检测X,Y坐标
        /// </summary>
        public List<double> CheckXInfos { get; set; }
        public List<double> CheckYInfos { get; set; }

        /// <summary>
        /// 模型坐标
        /// </summary>
        public List<double> ModelXInfos { get; set; }
        public List<double> ModelYInfos { get; set; }

        /// <summary>
        /// 平面坐标
        /// </summary>
        public List<double> PlaneInfos { get; set; }

        /// <summary>
        /// 中误差
        /// </summary>
        public string Tolrence { get; set; }

        public MakeExcel(string excelPath,
            List<double> checkXInfos, List<double> checkYInfos,
            List<double> modelXInfos, List<double> modelYInfos, List<double> planeInfos,
            string projectNumber, string taskName, string dataName, string checkType, string companyName,
            string tolrence)
        {
            Workbook = new Workbook(excelPath);
            Worksheet = Workbook.Worksheets[0];
            ProjectNumber = projectNumber;
            TaskName = taskName;
            DataName = dataName;
            CheckType = checkType;
            CompanyName = companyName;
            CheckXInfos = checkXInfos;
            CheckYInfos = checkYInfos;
            ModelXInfos = modelXInfos;
            ModelYInfos = modelYInfos;
            PlaneInfos = planeInfos;
            // A null, empty or blank tolerance becomes "0", so the footer reads ±0m rather than a
            // bare ±m.
            Tolrence = string.IsNullOrWhiteSpace(tolrence) ? "0" : tolrence;
        }

        public void GenerateExcel(string savePath)
        {
            // 替换字符和数值
            Worksheet.Replace("$项目编号", ProjectNumber);
            Worksheet.Replace("$检测方式", CheckType);
            Worksheet.Replace("$生产单位", CompanyName);
            var cells = Worksheet.Cells;
            cells[3, 1].PutValue(TaskName);
            cells[3, 5].PutValue(DataName);
            // The footer is written at row 11 before any rows are inserted, so each inserted data
            // row pushes it down with the rest of the sheet below the table.
            cells[11, 0].PutValue("中误差：±" + Tolrence+"m");
            // 循环插入行
            for (int i = 0; i < CheckXInfos.Count; i++)
            {
                // Every point except the last inserts a copy of the template row above it, and the
                // template row itself takes the last point; two points fill rows 8 and 9.
                if (i < CheckXInfos.Count - 1)
                {
                    cells.InsertRow(8 + i);
                    cells.CopyRow(cells, 9 + i, 8 + i);
                }
                cells[8 + i, 0].PutValue(i + 1);
                cells[8 + i, 1].PutValue(CheckXInfos[i]);
                cells[8 + i, 2].PutValue(CheckYInfos[i]);
                cells[8 + i, 3].PutValue(ModelXInfos[i]);
                cells[8 + i, 4].PutValue(ModelYInfos[i]);
                // Columns 5 and 6 are not written, so they keep whatever the copied template row
                // holds; column 7 gets the plane value.
                cells[8 + i, 7].PutValue(PlaneInfos[i]);
            }
            Workbook.Save(savePath);
        }
    }
}
