/*
 * Exports a precision evaluation to an Excel file built from a template, choosing the plane or
 * elevation template by the current precision type. It works on a copy of the table. It drops rows
 * whose error value (plane) or height difference (elevation) is null or empty. If no rows remain,
 * it stops without writing anything. Otherwise it gathers header values from the settings and
 * summary figures from the table's extended properties into a key-value map. It then hands the
 * template, target path, map and filtered table to ExcelHelper.
 */
using DevExpress.XtraBars.FluentDesignSystem;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.esriSystem;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Precision.Pages;
using DRAMELIO.Frame.Precision.Util;
using DRAMELIO.Frame.Utility.Helper;
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using System.Collections.Generic;
using ESRI.ArcGIS.Display;

namespace DRAMELIO.Frame.Precision
{
    public partial class FrmPrecision : FluentDesignForm
    {

        private void ExportExcel(DataTable dataTable, string fileName)
        {

            // Works on a copy so that removing rows below leaves the caller's table untouched.
            var table = dataTable.Copy();
            //模板文件所在地址
            var templatePath = _precisionType == EnumPrecisionType.Plane
                ? AppInfo.ConfigDir + "\\平面精度评价模板.xlsx"
                : AppInfo.ConfigDir + "\\高程精度评价模板.xlsx";

            // The filter catches both DBNull and empty-string cells, for example "X is null or X =
            // ''".
            var rows = _precisionType == EnumPrecisionType.Plane
                ? table.Select(AccuracyDataManager.ErrorValueColumn + " is null or " + AccuracyDataManager.ErrorValueColumn + " = ''")
                : table.Select(AccuracyDataManager.HeightDifferenceColumn + " is null or " + AccuracyDataManager.HeightDifferenceColumn + " = ''");

            // Select returns a separate array, so removing rows while looping over it does not
            // disturb the enumeration.
            foreach (DataRow row in rows)
            {
                table.Rows.Remove(row);
            }

            // With no usable rows the method returns silently: no file is created and the user
            // gets no message.
            if (table.Rows.Count < 1)
            {
                return;
            }

            // Interpolating a missing extended property yields an empty string rather than an
            // error. Both mean square error entries always get a ± prefix and an "m" suffix,
            // whatever the configured length unit. For example, an allowed error of 0.5 becomes
            // "±0.5m". CheckTime is formatted as yyyy-MM-dd.
            var singleDictionary = new Dictionary<string, string>()
            {
                { "VersionNum",
                    AccuracySettingManager.VersionNum },
                { "ProjectName",
                    AccuracySettingManager.ProjectName },
                { "Scale",
                    AccuracySettingManager.Scale },
                { "SheetNum",
                    AccuracySettingManager.DataName },
                { "CheckMethod",
                    AccuracySettingManager.CheckMethod },
                { "Unit",
                    AccuracySettingManager.LengthUnit },
                { "InstrumentName",
                    AccuracySettingManager.InstrumnetName },
                { "InstrumentNum",
                    AccuracySettingManager.InstrumentNum },
                { "EvaluationMethod",
                    AccuracySettingManager.EvaluationMethod.DisplayName() },
                { "GrossErrorRate",
                    $"{table.ExtendedProperties[AccuracyDataManager.GrossErrorRateName]}" },
                { "Score",
                    $"{table.ExtendedProperties[AccuracyDataManager.ScoreName]}" },
                { "ds1",
                    $"{table.ExtendedProperties[AccuracyDataManager.GrossErrorCount1Name]}" },
                 { "ds2",
                    $"{table.ExtendedProperties[AccuracyDataManager.GrossErrorCount2Name]}" },
                    { "ds3",
                    $"{table.ExtendedProperties[AccuracyDataManager.GrossErrorCount3Name]}" },
                {  "CheckPointCount",
                     $"{table.ExtendedProperties[AccuracyDataManager.CheckPointNumName]}" },
                { "GrossErrorCount",
                    $"{table.ExtendedProperties[AccuracyDataManager.GrossErrorCountName]}" },
                { "AllowMeanSquareError",
                    $"±{AccuracySettingManager.AllowMeanSquareError}m" },
                { "MeanSquareError",
                    $"±{table.ExtendedProperties[AccuracyDataManager.MeanSquareErrorName]}m" },
                { "CheckTime",
                    AccuracySettingManager.CheckTime.ToString("yyyy-MM-dd") },
                  {  "Checker",
                    AccuracySettingManager.Checker }
            };
            // The copy is renamed, so ExcelHelper always receives the table under the name
            // PointInfo, whatever the source table was called.
            table.TableName = "PointInfo";
            ExcelHelper.ExportExcel(templatePath, fileName, singleDictionary, table);
        }
    }
}
