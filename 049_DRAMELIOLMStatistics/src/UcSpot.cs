/*
 * Runs the spot error-rate statistics panel. The user picks an error database and a vector
 * database through two button editors. Starting the statistics opens each feature class in the
 * error data, builds one StaticsEntity per layer code, and folds those entities into a seven-row
 * table of error counts, spot totals and ratios. Each table is kept in _staticsTables under a
 * unique key; the combo box lists those keys, and picking one rebinds the grid. The grid can be
 * exported to xlsx, and a template database can be copied out of the config directory. UI handlers
 * catch their own exceptions and show them in message boxes, while StaticsResult writes to the log
 * instead.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraPrinting;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.GeoData;
using DRAMELIO.Frame.Tools;
using DRAMELIO.Frame.UI;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;

namespace DRAMELIO.LM.Statistics
{
    public partial class UcSpot : XtraUserControl
    {
        /// <summary>
        /// Order matters here: InitializeComponent creates the controls, Init creates the result
        /// dictionary, and only then does BindEvent attach handlers. No handler can run against a
        /// null control or a null _staticsTables.
        /// </summary>
        public UcSpot()
        {
            InitializeComponent();
            Init();
            BindEvent();
        }

        #region Info

        /// <summary>
        /// Result tables keyed by the name GetDicKey produced, usually the feature class alias.
        /// BtnStart_ItemClick rebuilds this from scratch on every run, and
        /// CbSwitchTable_EditValueChanged reads it to choose what the grid shows.
        /// </summary>
        private Dictionary<string, DataTable> _staticsTables;//存放统计结果

        #endregion Info

        #region Init

        private void Init()
        {
            // Holds an empty map until the first run, so a combo change before any statistics
            // finds no key and leaves the grid alone.
            _staticsTables = new Dictionary<string, DataTable>();
        }

        private void BindEvent()
        {
            // Both button editors open the same single-select data dialog; each writes only to its
            // own bar item's EditValue.
            reposEd.ButtonClick += ReposEd_ButtonClick;//错漏数据库
            repositoryItemButtonEdit1.ButtonClick+= RepositoryItemButtonEdit1_ButtonClick;//矢量数据库
            btnStartStatics.ItemClick += BtnStart_ItemClick;//开始统计
            btnLoadTem.ItemClick += BtnLoadTem_ItemClick;//下载模板
            btnExport.ItemClick += BtnExport_ItemClick;//导出统计结果
            // Switching the combo value rebinds the grid to the matching stored table.
            cbSwitchTable.EditValueChanged += CbSwitchTable_EditValueChanged;
            // Rewrites only the standard-value cells; every other column uses its designer format.
            gridView1.CustomColumnDisplayText += GridView1_CustomColumnDisplayText;
            
        }

        #endregion Init

        #region Events

        /// <summary>
        /// Stores the first selected path as the error database, or an empty string when the dialog
        /// returns OK with nothing chosen. Cancelling leaves the previous path in place.
        /// </summary>
        private void ReposEd_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            try
            {
                // AllowMultiSelect is off, so at most one path is expected back. Only FileNames[0]
                // is read in any case.
                FrmSelectData frmSelectData = new FrmSelectData
                {
                    AllowMultiSelect = false
                };
                if (DialogResult.OK != frmSelectData.ShowDialog()) return;
                btnEditErrorMissData.EditValue = frmSelectData.FileNames.Count > 0
                    ? frmSelectData.FileNames[0]
                    : "";
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("错漏数据库选择异常，原因：" + ex.Message);
            }
        }

        /// <summary>
        /// Works like the error-database picker, but its path is passed to every StaticsEntity as
        /// the vector data source.
        /// </summary>
        private void RepositoryItemButtonEdit1_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            try
            {
                FrmSelectData frmSelectData = new FrmSelectData
                {
                    AllowMultiSelect = false
                };
                if (DialogResult.OK != frmSelectData.ShowDialog()) return;
                btnEditVectorData.EditValue = frmSelectData.FileNames.Count > 0
                    ? frmSelectData.FileNames[0]
                    : "";
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("矢量数据库选择异常，原因：" + ex.Message);
            }
        }

        //统计
        private void BtnStart_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // A fresh dictionary is created here, so tables from an earlier run are discarded
                // even if this run fails partway.
                _staticsTables = new Dictionary<string, DataTable>();//初始化

                // The combo is emptied before StartStatis so its items end up mirroring only the
                // keys produced by this run.
                repositoryItemComboBox1.Items.Clear();
                bool flag = StartStatis();

                foreach (var tableName in _staticsTables.Keys)
                {
                    // Blank keys are kept in the dictionary but are not offered in the combo, so
                    // such a table can still be auto-selected below.
                    if (string.IsNullOrWhiteSpace(tableName)) continue;
                    repositoryItemComboBox1.Items.Add(tableName);
                }

                if (_staticsTables.Count > 0)
                {
                    // Selects the first stored table. The handler is then called directly, so the
                    // grid is rebound whether or not this assignment raised EditValueChanged.
                    cbSwitchTable.EditValue = _staticsTables.First().Key;
                    CbSwitchTable_EditValueChanged(null, null);
                }

                // The completion message appears only when StartStatis returns true. Tables built
                // before an early false return are still listed and shown.
                if (flag) XtraMessageBoxEx.Show("图斑统计完成！");
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("图斑统计异常，原因：" + ex.Message);
            }
        }

        //模板下载
        private void BtnLoadTem_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                //模板路径确定
                if (!System.IO.File.Exists(AppInfo.ConfigDir + "2022遥感监测图斑错漏数据模板.mdb"))
                {
                    // The second argument to ShowError is passed through as true; the dialog stops
                    // here when the template file is absent from the config directory.
                    XtraMessageBoxEx.ShowError(
                        "模板下载失败，未找到模板文件[" + AppInfo.ConfigDir + "2022遥感监测图斑错漏数据模板.mdb]！",
                        true);
                    return;
                }

                //选择模板存储路径
                SaveFileDialog saveFileDialog = new SaveFileDialog
                {
                    Title = @"请选择保存位置",
                    FileName = "2022遥感监测图斑错漏数据模板.mdb",
                    Filter = @"个人地理数据库(*.mdb)|*.mdb",
                    RestoreDirectory = true
                };
                // Cancelling the save dialog ends the handler without copying anything.
                if (DialogResult.OK != saveFileDialog.ShowDialog()) return;

                //保存模板
                System.IO.File.Copy(AppInfo.ConfigDir + "2022遥感监测图斑错漏数据模板.mdb", saveFileDialog.FileName,
                    true);

                // Copy overwrites an existing file at the chosen path. On confirmation the
                // containing folder, not the database file, is opened in the shell.
                if (XtraMessageBoxEx.ShowQuestion("模板下载成功，是否查看？", "确定", "取消", null))
                {
                    Process.Start(System.IO.Path.GetDirectoryName(saveFileDialog.FileName));
                }
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("模板下载异常，原因：" + ex.Message);
            }
        }

        //导出统计结果
        private void BtnExport_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                // The export covers whichever table is currently bound to the grid, not every
                // stored table.
                SaveFileDialog saveFileDialog = new SaveFileDialog
                {
                    Title = @"请选择保存位置",
                    FileName = "统计结果.xlsx",
                    Filter = @"Excel(*.xlsx)|*.xlsx",
                    RestoreDirectory = true
                };
                if (DialogResult.OK != saveFileDialog.ShowDialog()) return;

                // TextExportMode.Text writes cells as their displayed text. The custom
                // standard-value strings such as "< 5%" and the percent formats therefore reach
                // the workbook as shown.
                XlsxExportOptions xlsxExportOptions =
                    new XlsxExportOptions(TextExportMode.Text, false);
                gridControl1.ExportToXlsx(saveFileDialog.FileName, xlsxExportOptions);

                if (XtraMessageBoxEx.ShowQuestion("统计结果导出成功，是否查看？", "确定", "取消", null))
                {
                    // Opens the exported workbook with its associated application after the user
                    // confirms.
                    Process.Start(saveFileDialog.FileName);
                }
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("统计结果导出异常，原因：" + ex.Message);
            }
        }

        //切换统计结果
        private void CbSwitchTable_EditValueChanged(object sender, EventArgs e)
        {
            try
            {
                // A null EditValue becomes an empty string, which is not a stored key, so the
                // method returns without touching the grid.
                string tableName = cbSwitchTable.EditValue?.ToString() ?? "";
                if (tableName == null || !_staticsTables.ContainsKey(tableName) ||
                    _staticsTables[tableName] == null) return;

                // Clearing the data source and refreshing before rebinding forces the view to drop
                // its old rows and columns state before the new table is attached.
                gridControl1.DataSource = null;
                gridView1.RefreshData();
                gridControl1.DataSource = _staticsTables[tableName];
                // The caption uses the table's own TableName, the alias passed to CreateTable. It
                // can differ from the combo key when GetDicKey appended a suffix.
                gridView1.ViewCaption = "2022年" + _staticsTables[tableName].TableName + "遥感监测变化图斑错漏率统计表";
                gridView1.RefreshData();
            }
            catch (Exception ex)
            {
                XtraMessageBoxEx.ShowFatal("统计结果切换异常，原因：" + ex.Message);
            }
        }

        //特殊列设置显示值
        private void GridView1_CustomColumnDisplayText(object sender,
            CustomColumnDisplayTextEventArgs e)
        {
            // Matches by the enum's name, which must equal the FieldName of the standard-value
            // column, "StandardValues".
            if (e.Column.FieldName != EnumColumnName.StandardValues.ToString()) return;

            // A value that fails to parse leaves result at 0, so the cell shows "< 0%" instead of
            // throwing.
            double.TryParse($"{e.Value}", out var result);

            // Source rows 0 to 4 show an upper bound and rows 5 and up show a lower bound. For
            // example, 0.05 in row 2 shows "< 5%", and 0.95 in row 6 shows "> 95%".
            e.DisplayText = e.ListSourceRowIndex > 4
                ? $"> {result * 100}%"
                : $"< {result * 100}%";
        }

        #endregion Events

        #region methed

        //开始统计
        private bool StartStatis()
        {
             //错漏数据检查
            string errorMissData = $"{btnEditErrorMissData.EditValue}";
            // A .gdb path must be an existing folder, and any other path must be an existing file.
            // Blank input fails before any data is opened, and StartStatis returns false.
            if (string.IsNullOrWhiteSpace(errorMissData) ||
                (".gdb".Equals(System.IO.Path.GetExtension(errorMissData)) &&
                 !System.IO.Directory.Exists(errorMissData)) ||
                (!".gdb".Equals(System.IO.Path.GetExtension(errorMissData)) &&
                 !System.IO.File.Exists(errorMissData)))
            {
                XtraMessageBoxEx.Show(@"矢量数据不存在！");
                return false;
            }

            //统计信息
            Dictionary<string, Dictionary<string, StaticsEntity>> staticsInfo =
                new Dictionary<string, Dictionary<string, StaticsEntity>>();
            // Thirteen distinct layer codes; GetAllStaticsInfo creates one StaticsEntity per code.
            // StaticsResult reads the entities by these exact strings, so renaming a code here
            // breaks the lookup there.
            List<string> staticsLayers = new List<string>
            {
                "xzjs", "gdbh", "jsbh", "fgbh", "wybh", "wth", "wz", "rc", "ls",
                "ss", "qy", "zf", "tg"
            };

            // Every feature class opened inside this block is registered with the ComReleaser.
            // Their COM references are released when the block ends, including on the early
            // returns.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // A shapefile is a single feature class, so it produces exactly one table. It is
                // the only case where an open failure throws instead of being skipped.
                if (".shp".Equals(System.IO.Path.GetExtension(errorMissData)))
                {
                    IFeatureClass errorMissFeatureClass = OpenData.OpenFeatureClass(errorMissData);
                    comReleaser.ManageLifetime(errorMissFeatureClass);

                    if (errorMissFeatureClass == null)
                        throw new Exception("错漏数据[" + errorMissData + "]打开异常");
                    //统计信息=>统计配置项决定
                    Dictionary<string, StaticsEntity> tempStaInfo = GetAllStaticsInfo(
                        errorMissFeatureClass, $"{btnEditVectorData.EditValue}",
                        staticsLayers);
                    // An empty map means the required fields were missing; the user has already
                    // been warned inside GetAllStaticsInfo.
                    if (tempStaInfo.Count < 1) return false;

                        //计算统计结果
                        DataTable dataTable = DataInfo.CreateTable(errorMissFeatureClass.AliasName);

                        // StaticsResult writes into the rows CreateTable supplied; the table must
                        // already hold at least seven rows.
                        StaticsResult(tempStaInfo, ref dataTable);
                        // GetDicKey makes the alias unique, so two classes with the same alias do
                        // not make Add throw.
                        _staticsTables.Add(GetDicKey(_staticsTables, errorMissFeatureClass.AliasName),
                            dataTable);
                    return true;
                }

                // For any other path, feature class names are listed from the workspace and each
                // one is opened by joining the path and name with a backslash.
                var shapeNameList = QueryData.GetFeatureNames(errorMissData);
                foreach (var tempName in shapeNameList)
                {
                    IFeatureClass errorMissFeatureClass =
                        OpenData.OpenFeatureClass(errorMissData + "\\" + tempName);
                    comReleaser.ManageLifetime(errorMissFeatureClass);
                    // A class that fails to open is skipped silently, unlike the shapefile case.
                    if (errorMissFeatureClass == null) continue;
                    
                    //统计信息=>统计配置项决定
                    Dictionary<string, StaticsEntity> tempStaInfo = GetAllStaticsInfo(
                        errorMissFeatureClass, $"{btnEditVectorData.EditValue}",
                        staticsLayers);
                    // A class missing the required fields stops the whole loop with false. Tables
                    // already added for earlier classes stay in _staticsTables.
                    if (tempStaInfo.Count < 1) return false;

                    //计算统计结果
                    DataTable dataTable = DataInfo.CreateTable(errorMissFeatureClass.AliasName);

                    // Each class gets its own freshly created table, so results never mix across
                    // classes.
                    StaticsResult(tempStaInfo, ref dataTable);
                    _staticsTables.Add(GetDicKey(_staticsTables, errorMissFeatureClass.AliasName),
                        dataTable);
                    // Each feature class that opens is processed in turn, so a workspace with
                    // several classes yields one table per class.
                    continue;
                }
            }

            // Reached after all classes were visited, even if none opened and no table was stored.
            return true;
        }

        //统计表中的key防重复
        private string GetDicKey(Dictionary<string, DataTable> dic, string key)
        {
            // A null dictionary or a key not yet present is returned unchanged.
            if (dic == null) return key;
            if (!dic.ContainsKey(key)) return key;

            // On a clash a random suffix from 0 to 99 is tried until a free key turns up. For
            // example, with "Layer" already taken, it might return "Layer_37".
            string tempKey = key;
            Random random = new Random();
            while (true)
            {
                tempKey = key + "_" + random.Next(100);
                if (!dic.ContainsKey(tempKey))
                {
                    break;
                }
            }

            return tempKey;
        }

        //datatable.Select()
        private DataRow[] DataTableSelect(DataTable dataTable, string where)
        {
            try
            {
                if (dataTable == null) return null;
                if (string.IsNullOrWhiteSpace(where)) return dataTable.Select("");

                return dataTable.Select(@where);
            }
            catch
            {
                return null;
            }
        }

        //图层信息统计
        private Dictionary<string, StaticsEntity> GetAllStaticsInfo(
            IFeatureClass errorMissFeatureClass, string vectorData,
            List<string> staticsLayers)
        {
            // The result stays empty when the feature class is null or lacks a field. The caller
            // treats an empty result as failure.
            Dictionary<string, StaticsEntity> staticsInfoTable =
                new Dictionary<string, StaticsEntity>();

            if (errorMissFeatureClass == null) return staticsInfoTable;

            //字段检查
            string layerNameFieldName = "LayerName"; //图层名字段
            string faultAreaTypeFieldName = "FaultAreaType"; //类型字段
            List<string> CheckLackFields = new List<string>();

            // FindField returns a negative index for an absent field; each absent name is
            // collected so one message can list both.
            int layerNameFieldIndex = errorMissFeatureClass.FindField("LayerName");
            if (layerNameFieldIndex < 0)
            {
                CheckLackFields.Add(layerNameFieldName);
            }

            int faultAreaTypeFieldIndex = errorMissFeatureClass.FindField("FaultAreaType");
            if (faultAreaTypeFieldIndex < 0)
            {
                CheckLackFields.Add(faultAreaTypeFieldName);
            }

            if (CheckLackFields.Count > 0)
            {
                // Missing names are joined with the Chinese enumeration comma. For example, a
                // class lacking both fields reports "LayerName、FaultAreaType".
                XtraMessageBoxEx.Show("图层[" + errorMissFeatureClass.AliasName + "]不存在字段[" +
                                      string.Join("、", CheckLackFields) + "]！");
                return staticsInfoTable;
            }

            // Each entity receives the feature class, its layer code, the vector path and both
            // field names; its counts come from that constructor. Dictionary.Add would throw on a
            // repeated code, so the codes in staticsLayers must stay distinct.
            foreach (var str in staticsLayers)
            {
                StaticsEntity staticsInfoEntity = new StaticsEntity(errorMissFeatureClass, str, vectorData,
                    layerNameFieldName, faultAreaTypeFieldName);
                staticsInfoTable.Add(str, staticsInfoEntity);
            }

            return staticsInfoTable;
        }

        //统计结果
        private void StaticsResult(Dictionary<string, StaticsEntity> staticsInfo,
            ref DataTable dataTable)
        {
            try
            {
                // A missing code gives a null entity. With null propagation, any sum that touches
                // a null becomes null, and the ?? 0 below turns it into 0.
                StaticsEntity xzjs = staticsInfo.ContainsKey("xzjs") ? staticsInfo["xzjs"] : null;
                StaticsEntity gdbh = staticsInfo.ContainsKey("gdbh") ? staticsInfo["gdbh"] : null;
                StaticsEntity jsbh = staticsInfo.ContainsKey("jsbh") ? staticsInfo["jsbh"] : null;
                StaticsEntity fgbh = staticsInfo.ContainsKey("fgbh") ? staticsInfo["fgbh"] : null;
                StaticsEntity wybh = staticsInfo.ContainsKey("wybh") ? staticsInfo["wybh"] : null;
                StaticsEntity wth = staticsInfo.ContainsKey("wth") ? staticsInfo["wth"] : null;
                StaticsEntity wz = staticsInfo.ContainsKey("wz") ? staticsInfo["wz"] : null;
                StaticsEntity rc = staticsInfo.ContainsKey("rc") ? staticsInfo["rc"] : null;
                StaticsEntity ls = staticsInfo.ContainsKey("ls") ? staticsInfo["ls"] : null;
                StaticsEntity ss = staticsInfo.ContainsKey("ss") ? staticsInfo["ss"] : null;
                StaticsEntity qy = staticsInfo.ContainsKey("qy") ? staticsInfo["qy"] : null;
                StaticsEntity zf = staticsInfo.ContainsKey("zf") ? staticsInfo["zf"] : null;
                StaticsEntity tg = staticsInfo.ContainsKey("tg") ? staticsInfo["tg"] : null;

                //行政界限 gdbh、jsbh、fgbh、wybh、wth、wz、rc、ls、ss、qy、zf、tg
                double numColumn1 = (xzjs?.MissingCount ?? 0);
                // Rows 0 and 1 share the denominator xzjs plus gdbh spot totals. For example, 3
                // missing out of 40 plus 60 spots gives 3, 100 and 0.03.
                double numColumn2 = (xzjs?.SpotSum + gdbh?.SpotSum) ?? 0;
                dataTable.Rows[0][EnumColumnName.ErrorMissCount.ToString()] = numColumn1;
                dataTable.Rows[0][EnumColumnName.SpotSum.ToString()] = numColumn2;
                dataTable.Rows[0][EnumColumnName.ErrorRatio.ToString()] =
                    numColumn2 == 0 ? 0 : (double)numColumn1 / (double)numColumn2;

                // Row 1 counts only the gdbh missing spots over the same combined total as row 0.
                numColumn1 = (gdbh?.MissingCount ?? 0);
                numColumn2 = (xzjs?.SpotSum + gdbh?.SpotSum) ?? 0;
                dataTable.Rows[1][EnumColumnName.ErrorMissCount.ToString()] = numColumn1;
                dataTable.Rows[1][EnumColumnName.SpotSum.ToString()] = numColumn2;
                dataTable.Rows[1][EnumColumnName.ErrorRatio.ToString()] =
                    numColumn2 == 0 ? 0 : (double)numColumn1 / (double)numColumn2;

                // Row 2 takes the largest missing count among four entities, not their sum, over
                // the sum of those four spot totals. For example, counts 2, 5, 1 and 0 with totals
                // summing to 250 give 5 and 0.02.
                numColumn1 = GetMaxVlue(new List<object>
                    {jsbh?.MissingCount, fgbh?.MissingCount, wybh?.MissingCount, wth?.MissingCount});
                numColumn2 = (jsbh?.SpotSum + fgbh?.SpotSum + wybh?.SpotSum +
                              wth?.SpotSum) ?? 0;
                dataTable.Rows[2][EnumColumnName.ErrorMissCount.ToString()] = numColumn1;
                dataTable.Rows[2][EnumColumnName.SpotSum.ToString()] = numColumn2;
                dataTable.Rows[2][EnumColumnName.ErrorRatio.ToString()] =
                    numColumn2 == 0 ? 0 : numColumn1 / (double)numColumn2;

                // Rows 3 to 6 share the six-entity spot total. Each row's count is the maximum of
                // one measure across those six entities.
                numColumn1 = GetMaxVlue(new List<object>
                {
                    xzjs?.AreaThen10MissCount, gdbh?.AreaThen10MissCount,
                    jsbh?.AreaThen10MissCount, fgbh?.AreaThen10MissCount,
                    wybh?.AreaThen10MissCount, wth?.AreaThen10MissCount
                });
                numColumn2 = (xzjs?.SpotSum + gdbh?.SpotSum + jsbh?.SpotSum +
                              fgbh?.SpotSum + wybh?.SpotSum + wth?.SpotSum) ?? 0;
                dataTable.Rows[3][EnumColumnName.ErrorMissCount.ToString()] = numColumn1;
                dataTable.Rows[3][EnumColumnName.SpotSum.ToString()] = numColumn2;
                dataTable.Rows[3][EnumColumnName.ErrorRatio.ToString()] =
                    numColumn2 == 0 ? 0 : numColumn1 / numColumn2;

                // Row 4 takes the largest redundant count across the six entities.
                numColumn1 = GetMaxVlue(new List<object>
                    {xzjs?.RedundantCount, gdbh?.RedundantCount, jsbh?.RedundantCount, fgbh?.RedundantCount, wybh?.RedundantCount, wth?.RedundantCount});
                numColumn2 = (xzjs?.SpotSum + gdbh?.SpotSum + jsbh?.SpotSum +
                              fgbh?.SpotSum + wybh?.SpotSum + wth?.SpotSum) ?? 0;
                dataTable.Rows[4][EnumColumnName.ErrorMissCount.ToString()] = numColumn1;
                dataTable.Rows[4][EnumColumnName.SpotSum.ToString()] = numColumn2;
                dataTable.Rows[4][EnumColumnName.ErrorRatio.ToString()] =
                    numColumn2 == 0 ? 0 : numColumn1 / numColumn2;

                // Rows 5 and 6 store one minus the ratio. For example, a maximum misjudge count of
                // 5 over 200 spots gives 0.975.
                numColumn1 = GetMaxVlue(new List<object>
                    {xzjs?.MisjudgeCount, gdbh?.MisjudgeCount, jsbh?.MisjudgeCount, fgbh?.MisjudgeCount, wybh?.MisjudgeCount, wth?.MisjudgeCount });
                numColumn2 = (xzjs?.SpotSum + gdbh?.SpotSum + jsbh?.SpotSum +
                              fgbh?.SpotSum + wybh?.SpotSum + wth?.SpotSum) ?? 0;
                dataTable.Rows[5][EnumColumnName.ErrorMissCount.ToString()] = numColumn1;
                dataTable.Rows[5][EnumColumnName.SpotSum.ToString()] = numColumn2;
                dataTable.Rows[5][EnumColumnName.ErrorRatio.ToString()] =
                    numColumn2 == 0 ? 0 : 1 - numColumn1 / numColumn2;

                // Row 6 uses the largest error count, with the same one-minus form as row 5.
                numColumn1 = GetMaxVlue(new List<object>
                {
                    xzjs?.ErrorCount, gdbh?.ErrorCount, jsbh?.ErrorCount, fgbh?.ErrorCount,
                    wybh?.ErrorCount, wth?.ErrorCount
                });
                numColumn2 = (xzjs?.SpotSum + gdbh?.SpotSum + jsbh?.SpotSum +
                              fgbh?.SpotSum + wybh?.SpotSum + wth?.SpotSum) ?? 0;
                dataTable.Rows[6][EnumColumnName.ErrorMissCount.ToString()] = numColumn1;
                dataTable.Rows[6][EnumColumnName.SpotSum.ToString()] = numColumn2;
                dataTable.Rows[6][EnumColumnName.ErrorRatio.ToString()] =
                    numColumn2 == 0 ? 0 : 1 - numColumn1 / numColumn2;
            }
            catch (Exception ex)
            {
                // Any failure, such as a table with fewer than seven rows, is logged with the
                // table name and not rethrown. Rows filled before the failure keep their values.
                LogHelper.Error($"{dataTable.TableName}图层信息统计异常，", ex, "Error");
            }
        }

        
        /// <summary>
        /// Returns -1 for an empty list. Otherwise it returns the largest entry that parses as a
        /// number, never below 0. Null entries format as empty strings, fail to parse and are
        /// skipped. For example, {3, null, 7, 2} gives 7, and {null, null} gives 0.
        /// </summary>
        private double GetMaxVlue(List<object> value)
        {
            if (value.Count < 1) return -1;
            if (value.Count == 1 && double.TryParse($"{value}", out var tempV)) return tempV;

            // Starting at 0 means all-negative or unparseable input yields 0, not a negative
            // maximum.
            double maxValue = 0;
            for (int i = 0; i < value.Count; i++)
            {
                if (!double.TryParse($"{value[i]}", out var tempValue)) continue;
                maxValue = Math.Max(maxValue, tempValue);
            }

            return maxValue;
        }
        
        //统计结果
        private void StaticsResult1(Dictionary<string, StaticsEntity> staticsInfo,
            ref DataTable dataTable)
        {
            try
            {
                StaticsEntity xzjs = staticsInfo.ContainsKey("xzjs") ? staticsInfo["xzjs"] : null;
                StaticsEntity gdbh = staticsInfo.ContainsKey("gdbh") ? staticsInfo["gdbh"] : null;
                StaticsEntity jsbh = staticsInfo.ContainsKey("jsbh") ? staticsInfo["jsbh"] : null;
                StaticsEntity fgbh = staticsInfo.ContainsKey("fgbh") ? staticsInfo["fgbh"] : null;
                StaticsEntity wybh = staticsInfo.ContainsKey("wybh") ? staticsInfo["wybh"] : null;
                StaticsEntity wth = staticsInfo.ContainsKey("wth") ? staticsInfo["wth"] : null;
                StaticsEntity wz = staticsInfo.ContainsKey("wz") ? staticsInfo["wz"] : null;
                StaticsEntity rc = staticsInfo.ContainsKey("rc") ? staticsInfo["rc"] : null;
                StaticsEntity ls = staticsInfo.ContainsKey("ls") ? staticsInfo["ls"] : null;
                StaticsEntity ss = staticsInfo.ContainsKey("ss") ? staticsInfo["ss"] : null;
                StaticsEntity qy = staticsInfo.ContainsKey("qy") ? staticsInfo["qy"] : null;
                StaticsEntity zf = staticsInfo.ContainsKey("zf") ? staticsInfo["zf"] : null;
                StaticsEntity tg = staticsInfo.ContainsKey("tg") ? staticsInfo["tg"] : null;

                int? countSum = xzjs?.MissingCount + gdbh?.MissingCount;
                int? spotSum = xzjs?.SpotSum + gdbh?.SpotSum;
                dataTable.Rows[0][EnumColumnName.ErrorMissCount.ToString()] = countSum;
                dataTable.Rows[0][EnumColumnName.SpotSum.ToString()] = spotSum;
                dataTable.Rows[0][EnumColumnName.ErrorRatio.ToString()] =
                    spotSum == 0 ? 0 : (double)countSum / spotSum;

                countSum = jsbh?.MissingCount + fgbh?.MissingCount + wybh?.MissingCount +
                           wth?.MissingCount;
                spotSum = jsbh?.SpotSum + fgbh?.SpotSum + wybh?.SpotSum + wth?.SpotSum;
                dataTable.Rows[1][EnumColumnName.ErrorMissCount.ToString()] = countSum;
                dataTable.Rows[1][EnumColumnName.SpotSum.ToString()] = spotSum;
                dataTable.Rows[1][EnumColumnName.ErrorRatio.ToString()] =
                    spotSum == 0 ? 0 : (double)countSum / spotSum;

                spotSum = xzjs?.SpotSum + gdbh?.SpotSum + jsbh?.SpotSum + fgbh?.SpotSum + wybh?.SpotSum +
                          wth?.SpotSum;

                countSum = xzjs?.RedundantCount + gdbh?.RedundantCount + jsbh?.RedundantCount +
                           fgbh?.RedundantCount + wybh?.RedundantCount + wth?.RedundantCount;
                dataTable.Rows[2][EnumColumnName.ErrorMissCount.ToString()] = countSum;
                dataTable.Rows[2][EnumColumnName.SpotSum.ToString()] = spotSum;
                dataTable.Rows[2][EnumColumnName.ErrorRatio.ToString()] =
                    spotSum == 0 ? 0 : (double)countSum / spotSum;

                countSum = xzjs?.MisjudgeCount + gdbh?.MisjudgeCount + jsbh?.MisjudgeCount +
                           fgbh?.MisjudgeCount + wybh?.MisjudgeCount + wth?.MisjudgeCount;
                dataTable.Rows[3][EnumColumnName.ErrorMissCount.ToString()] = countSum;
                dataTable.Rows[3][EnumColumnName.SpotSum.ToString()] = spotSum;
                dataTable.Rows[3][EnumColumnName.ErrorRatio.ToString()] =
                    spotSum == 0 ? 0 : (double)countSum / spotSum;

                countSum = xzjs?.ErrorCount + gdbh?.ErrorCount + jsbh?.ErrorCount + fgbh?.ErrorCount +
                           wybh?.ErrorCount + wth?.ErrorCount;
                dataTable.Rows[4][EnumColumnName.ErrorMissCount.ToString()] = countSum;
                dataTable.Rows[4][EnumColumnName.SpotSum.ToString()] = spotSum;
                dataTable.Rows[4][EnumColumnName.ErrorRatio.ToString()] =
                    spotSum == 0 ? 0 : (double)countSum / spotSum;

                countSum = xzjs?.AreaThen10MissCount + gdbh?.AreaThen10MissCount +
                           jsbh?.AreaThen10MissCount + fgbh?.AreaThen10MissCount +
                           wybh?.AreaThen10MissCount + wth?.AreaThen10MissCount;
                dataTable.Rows[5][EnumColumnName.ErrorMissCount.ToString()] = countSum;
                dataTable.Rows[5][EnumColumnName.SpotSum.ToString()] = spotSum;
                dataTable.Rows[5][EnumColumnName.ErrorRatio.ToString()] =
                    spotSum == 0 ? 0 : (double)countSum / spotSum;

                spotSum = wz?.SpotSum + rc?.SpotSum + ls?.SpotSum + ss?.SpotSum + qy?.SpotSum +
                          zf?.SpotSum + tg?.SpotSum;

                countSum = wz?.MisjudgeCount + rc?.MisjudgeCount + ls?.MisjudgeCount +
                           ss?.MisjudgeCount + qy?.MisjudgeCount + zf?.MisjudgeCount + tg?.MisjudgeCount;
                dataTable.Rows[6][EnumColumnName.ErrorMissCount.ToString()] = countSum;
                dataTable.Rows[6][EnumColumnName.SpotSum.ToString()] = spotSum;
                dataTable.Rows[6][EnumColumnName.ErrorRatio.ToString()] =
                    spotSum == 0 ? 0 : (double)countSum / spotSum;

                countSum = wz?.ErrorCount + rc?.ErrorCount + ls?.ErrorCount + ss?.ErrorCount +
                           qy?.ErrorCount + zf?.ErrorCount + tg?.ErrorCount;
                dataTable.Rows[7][EnumColumnName.ErrorMissCount.ToString()] = countSum;
                dataTable.Rows[7][EnumColumnName.SpotSum.ToString()] = spotSum;
                dataTable.Rows[7][EnumColumnName.ErrorRatio.ToString()] =
                    spotSum == 0 ? 0 : (double)countSum / spotSum;
            }
            catch (Exception ex)
            {
                LogHelper.Error($"{dataTable.TableName}图层信息统计异常，", ex, "Error");
            }
        }
        #endregion methed
    }
}
