/*
 * Fills the first sheet of an elevation check template and saves it as a new workbook. The
 * constructor loads the template and keeps the summary statistics and three per-point lists.
 * GenerateExcel then replaces the $ placeholders with those values and adds one table row per
 * field check height, starting at zero-based row 8. The three lists are read at the same index, so
 * ModelHInfos and DifferenceInfos must hold at least as many items as CheckHInfos.
 */
using Aspose.Cells;
using System;
using System.Collections.Generic;

namespace DRAMELIO.RT.Report
{
    public class MakeElevationExcel
    {
        /// <summary>
        /// 项目编号
        /// </summary>
        public string ProjectNumber { get; set; }

        /// <summary>
        /// 项目名称
        /// </summary>
        public string ProjectName { get; set; }

        /// <summary>
        /// 检测方式
        /// </summary>
        public string CheckType { get; set; }

        /// <summary>
        /// 中误差单位
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// 检测点数量
        /// </summary>
        public int CheckPointNum { get; set; }

        /// <summary>
        /// 粗差个数
        /// </summary>
        public int ErrorPointNum { get; set; }

        /// <summary>
        /// 粗差率
        /// </summary>
        public double ErrorPointRate { get; set; }

        /// <summary>
        /// 标准差
        /// </summary>
        public double StandardDeviation { get; set; }

        /// <summary>
        /// 中误差
        /// </summary>
        public double MiddleError { get; set; }

        /// <summary>
        /// 野外检测高程
        /// </summary>
        public List<double> CheckHInfos { get; set; }

        /// <summary>
        /// 模型高程
        /// </summary>
        public List<double> ModelHInfos { get; set; }

        /// <summary>
        /// 差值
        /// </summary>
        public List<double> DifferenceInfos { get; set; }

        public Workbook Workbook { get; set; }

        public Worksheet Worksheet { get; set; }

        public MakeElevationExcel(string excelPath,
            string projectNumber, string projectName, string checkType, string unit,
            int checkPointNum, int errorPointNum, double errorPointRate,
            double standardDeviation, double middleError,
            List<double> checkHInfos, List<double> modelHInfos, List<double> differenceInfos)
        {
            // The template is held in memory and GenerateExcel saves to savePath, so the file at
            // excelPath is only overwritten when savePath names the same file.
            Workbook = new Workbook(excelPath);
            Worksheet = Workbook.Worksheets[0];
            ProjectNumber = projectNumber;
            ProjectName = projectName;
            CheckType = checkType;
            Unit = unit;
            CheckPointNum = checkPointNum;
            ErrorPointNum = errorPointNum;
            ErrorPointRate = errorPointRate;
            StandardDeviation = standardDeviation;
            MiddleError = middleError;
            CheckHInfos = checkHInfos;
            ModelHInfos = modelHInfos;
            DifferenceInfos = differenceInfos;
        }
        public void GenerateExcel(string savePath)
        {
            // 替换字符和数值
            Worksheet.Replace("$项目编号", ProjectNumber);
            Worksheet.Replace("$项目名称", ProjectName);
            Worksheet.Replace("$检测方式", CheckType);
            Worksheet.Replace("$单位", Unit);
            Worksheet.Replace("$检测点", CheckPointNum.ToString() );
            Worksheet.Replace("$粗差数量", ErrorPointNum.ToString());
            // The rate gets two decimals, the middle error three, and the standard deviation
            // default formatting; for example, 0.4567 appears as 0.46, 0.457 and 0.4567
            // respectively.
            Worksheet.Replace("$粗差率", ErrorPointRate.ToString("f2"));
            Worksheet.Replace("$标准差", StandardDeviation.ToString());
            Worksheet.Replace("$中误差", MiddleError.ToString("f3"));

            // 循环插入行
            var cells = Worksheet.Cells;
            for (int i = 0; i < CheckHInfos.Count; i++)
            {
                // Every point except the last inserts a row above the template row and copies the
                // pushed-down template into it, so the template row stays last and takes the final
                // point. With three points, i=0 inserts at 8 and copies 9 into it, i=1 does the
                // same at 9 from 10, and i=2 writes straight into row 10.
                if (i< CheckHInfos.Count-1)
                {
                    cells.InsertRow(8 + i);
                    cells.CopyRow(cells, 9 + i, 8 + i);
                }
                // Column 0 gets a one-based serial number; an empty CheckHInfos writes nothing and
                // leaves the template row unchanged.
                cells[8 + i, 0].PutValue(i + 1);
                cells[8 + i, 1].PutValue(CheckHInfos[i]);
                cells[8 + i, 2].PutValue(ModelHInfos[i]);
                cells[8 + i, 3].PutValue(DifferenceInfos[i]);
            }
            Workbook.Save(savePath);
        }
    }
}
