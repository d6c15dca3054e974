/*
 * Evaluates four text formulas into the bounds of an enlarged rectangle around a sheet. Each
 * formula names its target (Xmin, Xmax, Ymin or Ymax) and may refer to the matching bound of the
 * eight-value corner list, as well as to CellSize, Extension and ConstValue. GetFormulaExpress
 * swaps these names for numbers, and FormulaParse evaluates the resulting arithmetic. The result
 * uses the same corner order that CalculateExtentByMapName produces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace DRAMELIO.Check.MapNameRef
{
    /// <summary>
    /// 根据基础空间参考公式计算范围
    /// </summary>
    public static class  FormulaExtent
    {
        /// <summary>
        /// 获得公式范围的四个点
        /// </summary>
        /// <param name="formulaMinX">XMin的外扩公式</param>
        /// <param name="formulaMaxX">XMax的外扩公式</param>
        /// <param name="formulaMinY">YMin的外扩公式</param>
        /// <param name="formulaMaxY">YMax的外扩公式</param>
        /// <param name="cellSize">外扩单元格大小</param>
        /// <param name="extensionValue">外扩单元格数量</param>
        /// <param name="constValue">常量数值</param>
        /// <param name="points">图幅图廓点</param>
        /// <returns>公式范围的四个点</returns>
        public static List<double> GetFormulaExtentPoint(string formulaMinX, string formulaMaxX, string formulaMinY, string formulaMaxY, double cellSize,
                                                       double extensionValue, double constValue, List<double> points)
        {
            string exp = string.Empty;

            // One parser serves all four formulas, because ParseExpression clears its stacks at
            // the start of each call.
            FormulaParse fp = new FormulaParse();
            // Worked example: "Xmin = MinX - CellSize * Extension" with western longitude 114,
            // cellSize 0.01 and extensionValue 10 becomes "114 - 0.01 * 10", which evaluates to
            // 113.9.
            exp = GetFormulaExpress(formulaMinX, cellSize, extensionValue, constValue, points);
            double resMixX = fp.ParseExpression(exp);

            exp = GetFormulaExpress(formulaMaxX, cellSize, extensionValue, constValue, points);
            double resMaxX = fp.ParseExpression(exp);

            exp = GetFormulaExpress(formulaMinY, cellSize, extensionValue, constValue, points);
            double resMixY = fp.ParseExpression(exp);

            exp = GetFormulaExpress(formulaMaxY, cellSize, extensionValue, constValue, points);
            double resMaxY = fp.ParseExpression(exp);

            // Corners are stored as x, y pairs in the order lower-left, upper-left, upper-right,
            // lower-right. Each slot is filled from the parameter position, not from the formula's
            // own label.
            List<double> pts = new List<double>();
            pts.Add(resMixX);
            pts.Add(resMixY);

            pts.Add(resMixX);
            pts.Add(resMaxY);

            pts.Add(resMaxX);
            pts.Add(resMaxY);

            pts.Add(resMaxX);
            pts.Add(resMixY);

            return pts;
        }

        /// <summary>
        /// 得到计算表达式
        /// </summary>
        /// <param name="formula">公式</param>
        /// <param name="cellSize">外扩单元格大小</param>
        /// <param name="extensionValue">外扩单元格数量</param>
        /// <param name="constValue">常量数值</param>
        /// <param name="points">图幅图廓点</param>
        /// <returns>表达式</returns>
        private static string GetFormulaExpress(string formula, double cellSize, double extensionValue, double constValue, List<double> points)
        {
            #region 处理公式

            // The label decides which single bound is substituted. A formula labelled Xmin gets
            // MinX replaced and nothing else, so a reference to MaxX there stays as text and the
            // parser treats it as an undefined item.
            enumExtensionType type = GetExtensionType(formula);
            switch (type)
            {
                case enumExtensionType.Xmin:
                    // Removes every occurrence of the label, leaving "= expression". The labels
                    // are case-sensitive and distinct from the bound names, as in Xmin versus
                    // MinX.
                    formula = formula.Replace("Xmin","");
                    formula = GetMinX(formula, points);
                    break;
                case enumExtensionType.Xmax:
                    formula = formula.Replace("Xmax", "");
                    formula = GetMaxX(formula, points);
                    break;
                case enumExtensionType.Ymin:
                    formula = formula.Replace("Ymin", "");
                    formula = GetMinY(formula, points);
                    break;
                case enumExtensionType.Ymax:
                    formula = formula.Replace("Ymax", "");
                    formula = GetMaxY(formula, points);
                    break;
                // Without a label no bound is substituted; only CellSize, Extension and ConstValue
                // are replaced below.
                case enumExtensionType.Unknow:
                    break;
            }

            // Removing "=" leaves only the right-hand side for the parser.
            formula = formula.Replace("=", "");

            #endregion

            formula = GetCellSize(formula, cellSize);
            formula = GetExtensionValue(formula, extensionValue);
            formula = GetConstValue(formula, constValue);

            return formula;
        }

        /// <summary>
        /// 公式正则表达式判断-确定外扩类型是XMin, XMax, YMin, YMax
        /// </summary>
        /// <param name="formula">公式</param>
        /// <returns>外扩类型（XMin, XMax, YMin, YMax）</returns>
        private static enumExtensionType GetExtensionType(string formula)
        {
            // Matches the label as a whole word, tested in the order Xmin, Xmax, Ymin, Ymax; the
            // first label found decides.
            if (Regex.IsMatch(formula, @"\bXmin\b{1}"))
                return enumExtensionType.Xmin;
            else if (Regex.IsMatch(formula, @"\bXmax\b{1}"))
                return enumExtensionType.Xmax;
            else if (Regex.IsMatch(formula, @"\bYmin\b{1}"))
                return enumExtensionType.Ymin;
            else if (Regex.IsMatch(formula, @"\bYmax\b{1}"))
                return enumExtensionType.Ymax;
            return enumExtensionType.Unknow;
        }

        /// <summary>
        /// 指定X最小值
        /// </summary>
        /// <param name="formula">公式</param>
        /// <param name="points">矩形点数据</param>
        /// <returns>公式</returns>
        private static string GetMinX(string formula, List<double> points)
        {
            // x values sit at the even indexes 0, 2, 4 and 6 of the point list, so at least eight
            // values are needed. Taking the minimum over all four means the corner order does not
            // matter.
            double minx = Math.Min(Math.Min(points[0], points[2]), Math.Min(points[4], points[6]));
            formula = formula.Replace("MinX", minx.ToString());
            return formula;
        }

        /// <summary>
        /// 指定X最大值
        /// </summary>
        /// <param name="formula">公式</param>
        /// <param name="points">矩形点数据</param>
        /// <returns>公式</returns>
        private static string GetMaxX(string formula, List<double> points)
        {
            double maxx = Math.Max(Math.Max(points[0], points[2]), Math.Max(points[4], points[6]));
            formula = formula.Replace("MaxX", maxx.ToString());
            return formula;
        }

        /// <summary>
        /// 指定Y最小值
        /// </summary>
        /// <param name="formula">公式</param>
        /// <param name="points">矩形点数据</param>
        /// <returns>公式</returns>
        private static string GetMinY(string formula, List<double> points)
        {
            // y values sit at the odd indexes 1, 3, 5 and 7.
            double miny = Math.Min(Math.Min(points[1], points[3]), Math.Min(points[5], points[7]));
            formula = formula.Replace("MinY", miny.ToString());
            return formula;
        }

        /// <summary>
        /// 指定Y最大值
        /// </summary>
        /// <param name="formula">公式</param>
        /// <param name="points">矩形点数据</param>
        /// <returns>公式</returns>
        private static string GetMaxY(string formula, List<double> points)
        {
            double maxy = Math.Max(Math.Max(points[1], points[3]), Math.Max(points[5], points[7]));
            formula = formula.Replace("MaxY", maxy.ToString());
            return formula;
        }

        /// <summary>
        /// 指定单元格大小
        /// </summary>
        /// <param name="formula">公式</param>
        /// <param name="cellSize">单元格大小</param>
        /// <returns>公式</returns>
        private static string GetCellSize(string formula, double cellSize)
        {
            // Replaces every occurrence of the name.
            formula = formula.Replace("CellSize", cellSize.ToString());
            return formula;
        }

        /// <summary>
        /// 指定外扩值
        /// </summary>
        /// <param name="formula">公式</param>
        /// <param name="extensionValue">外扩值</param>
        /// <returns>公式</returns>
        private static string GetExtensionValue(string formula, double extensionValue)
        {
            formula = formula.Replace("Extension", extensionValue.ToString());
            return formula;
        }

        /// <summary>
        /// 指定常数值
        /// </summary>
        /// <param name="formula">公式</param>
        /// <param name="constValue">常数值</param>
        /// <returns>公式</returns>
        private static string GetConstValue(string formula, double constValue)
        {
            formula = formula.Replace("ConstValue", constValue.ToString());
            return formula;
        }
    }
}
