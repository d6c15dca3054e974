/*
 * Compares a data source's spatial reference with a template one and turns each mismatch into a
 * check record. CheckSRS dispatches on coordinate-system kind. Projected pairs go to CheckPCS,
 * which checks names, projection, central meridian, false offsets and linear unit, then passes the
 * geographic systems underneath to CheckGCS. CheckGCS in turn descends through prime meridian,
 * datum and spheroid. Numeric comparisons share one 1e-12 tolerance, and expected values come from
 * properties set beforehand. The CacheDataset overloads open a data source or a definition file
 * into a DatasetCache, reporting progress through WriteLog to the Log delegate.
 */
using System;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check.MapNameRef;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.Connection.Local;
using DRAMELIO.Data.ArcGIS;
using ESRI.ArcGIS.DataSourcesRaster;
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Check.SpatialRef
{
    #region 枚举类型

    /// <summary>
    /// Marked [Flags] with distinct bits, so both sources can be combined into 0x3 and tested one
    /// at a time with HasFlag.
    /// </summary>
    [Flags]
    public enum enumSRSDefSource
    {
        [Display(Name="模板文件")]
        TemplateFile = 0x1,
        [Display(Name="外部数据")]
        GlobalConfig = 0x2,
    }


    public enum enumCRSType
    {
        [Display(Name="地理坐标系")]
        GCRS = 1,
        [Display(Name="投影坐标系")]
        PCRS = 2,
    }

    /// <summary>
    /// ParseCentralMeridian reads these display names back through ToDisplayName when it rejects a
    /// projection type; values start at 1, so the default 0 matches no member.
    /// </summary>
    public enum enumProjectionType
    {
        [Display(Name="高斯克吕格3度投影")]
        GaussKruger_3 = 1,
        [Display(Name="高斯克吕格6度投影")]
        GaussKruger_6 = 2,
        [Display(Name="通用横轴墨卡托投影")]
        UTM = 3,
    }

    public enum enumPrjNameType
    {
        [Display(Name="以中央经线命名")]
        CM = 1,
        [Display(Name="以投影带号命名")]
        ZONE = 2,
    }

    #endregion

    /// <summary>
    /// Holds the expected spatial-reference settings as properties and exposes the comparison
    /// methods. Each Check method builds a new collection and adds records for its own failed
    /// comparisons, plus the results of the nested checks it calls.
    /// </summary>
    public class SRSCheckUtil
    {
        #region 属性


        /// <summary>
        /// When this is set and CM_OR_ZONE_ConfigFile is not blank, ParseCentralMeridian asks this
        /// tool for the meridian instead of deriving it from the data file name.
        /// </summary>
        public IProjectParametersParseTool ProjParameterParseTool
        {
            get;
            set;
        }

        /// <summary>
        /// 当前算子检查的数据源
        /// </summary>
        public ICheckDataSource CurrentCheckDataSoure { get; set; }

        /// <summary>
        /// 当前正在执行的检查规则
        /// </summary>
        public ICheckRule CurrentCheckRule { get; set; }

        public string SRSTemplateFile { get; set; }

        public string SRSDefDataFolder
        {
            get;
            set;
        }

        public string DataNameMappingFile { get; set; }

        public string DatasetNameMappingFile { get; set; }

        public enumCRSType CRSType { get; set; }

        /// <summary>
        /// Enables the tolerance and resolution checks in CheckSRS; they still run only while
        /// mCurrentDatasetIsFeatureDataset is false.
        /// </summary>
        public bool CheckFeatureDatasetXYRES_TOL { get; set; }

        /// <summary>
        /// Expected XY tolerance; CheckTolerence flags any difference from the data's own value
        /// larger than 1e-12.
        /// </summary>
        public double XYTolerence { get; set; }

        /// <summary>
        /// Expected XY resolution; CheckResolution compares it, with the same 1e-12 margin, against
        /// the data's resolution in standard units.
        /// </summary>
        public double XYResolution { get; set; }

        /// <summary>
        /// Selects the zone formula in CheckPCS and the map-name parsing mode in
        /// ParseCentralMeridian. Left at its default of 0 it matches no case, so zone numbers stay
        /// -1 and name-based parsing throws.
        /// </summary>
        public enumProjectionType ProjectionType { get; set; }

        /// <summary>
        /// Configuration file handed to ProjParameterParseTool; a blank or whitespace value makes
        /// ParseCentralMeridian fall back to the file-name route.
        /// </summary>
        public string CM_OR_ZONE_ConfigFile
        {
            get;
            set;
        }

        #endregion


        #region 公共方法



        /// <summary>
        /// Opens the data source under check, fills datasetCache with its datasets and returns
        /// true. Any exception along the way is logged, leaves datasetCache null and returns false,
        /// so callers must test the result before using the cache.
        /// </summary>
        protected bool CacheDataset(ICheckDataSource checkDataSource, out DatasetCache datasetCache)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                try
                {
                    //分析数据源的格式
                    enumDataSourceFormat dataFormat = checkDataSource.Format.ToUpper().ToEnumValue<enumDataSourceFormat>();
                    WriteLog(enumOperatorState.Start, enumMessageType.Information, string.Format("数据源格式为{0}", dataFormat),
                                22);
                    //获取相应格式的工作空间工厂
                    IWorkspaceFactory wsFactory = WorkspaceFactoryUtil.CreateFromFormat(dataFormat);
                    // ComReleaser releases the factory and workspace COM objects when the using
                    // block ends, on the success path and the failure path alike.
                    comReleaser.ManageLifetime(wsFactory);
                    //打开数据源

                    WriteLog(enumOperatorState.Start, enumMessageType.Information,
                             "数据源:" + checkDataSource.FullPath, 22);
                    // The workspace is opened on the full path of the data source itself, for
                    // raster and non-raster formats alike.
                    IWorkspace ws = wsFactory.OpenWorkspace(checkDataSource.FullPath);
                    comReleaser.ManageLifetime(ws);
                    //提取检查数据集



                    WriteLog(enumOperatorState.Start, enumMessageType.Information, "开始读取检查数据集", 23);

                    // Enum.HasFlag is true when every bit of dataFormat lies inside the combined
                    // mask, so TIFF, IMG and GRID sources take the single-raster branch.
                    if ((enumDataSourceFormat.TIFF | enumDataSourceFormat.IMG | enumDataSourceFormat.GRID).HasFlag(dataFormat))
                    {
                        datasetCache = new DatasetCache();
                        // If the workspace is not an IRasterWorkspace, the as-cast yields null and
                        // the call throws; the catch below turns that into a false return. The
                        // dataset is looked up by the file-name part of the path, e.g. data\a.tif
                        // gives a.tif. The raster dataset is not registered with the ComReleaser,
                        // so it lives on in the cache after the using block.
                        IRasterDataset rasterDataset = (ws as IRasterWorkspace).OpenRasterDataset(Path.GetFileName(checkDataSource.FullPath));
                        datasetCache.DatasetCollection.Add(rasterDataset as IDataset);
                    }
                    else
                    {
                        // Non-raster formats hand the whole workspace to the CacheDataset
                        // extension rather than opening a single dataset.
                        datasetCache = ws.CacheDataset();
                    }

                    WriteLog(enumOperatorState.Start, enumMessageType.Information,
                            string.Format("检查数据集读取完成,共{0}个", datasetCache.DatasetCollection.Count), 24);
                    //释放工作空间工厂
                    wsFactory.UnLock();

                    return true;
                }
                catch (Exception ee)
                {
                    // Failures from format parsing, opening or reading all end here; the error is
                    // logged, not rethrown.
                    WriteLog(enumOperatorState.Error, enumMessageType.Error, "获取检查数据集失败,检查终止;失败原因:" + ee.Message, 95);
                    datasetCache = null;
                    return false;
                }
            }
        }

        /// <summary>
        /// Opens a spatial-reference definition file and caches all its datasets. It has the same
        /// failure contract as the other overload: after logging, it returns false with a null
        /// cache.
        /// </summary>
        protected bool CacheDataset(string srsDefDataSourceFile, out DatasetCache datasetCache)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                try
                {
                    //分析空间参考描述数据的格式
                    string formatPattern = Path.GetExtension(srsDefDataSourceFile).Replace(".", "");

                    // The format comes from the file extension with its dot removed and then
                    // upper-cased, e.g. ref.mdb gives MDB before conversion to
                    // enumDataSourceFormat.
                    enumDataSourceFormat dataFormat = formatPattern.ToUpper().ToEnumValue<enumDataSourceFormat>();
                    WriteLog(enumOperatorState.Start, enumMessageType.Information, string.Format("空间参考定义数据源格式为{0}", dataFormat),
                                16);
                    //获取相应格式的工作空间工厂
                    IWorkspaceFactory wsFactory = WorkspaceFactoryUtil.CreateFromFormat(dataFormat);
                    comReleaser.ManageLifetime(wsFactory);
                    //打开空间参考描述数据源

                    WriteLog(enumOperatorState.Start, enumMessageType.Information,
                             "空间参考定义数据源:" + srsDefDataSourceFile, 17);
                    // Unlike the first overload there is no raster branch: the definition file is
                    // always opened as a workspace and cached whole.
                    IWorkspace ws = wsFactory.OpenWorkspace(srsDefDataSourceFile);
                    comReleaser.ManageLifetime(ws);
                    //提取空间参考描述数据集



                    WriteLog(enumOperatorState.Start, enumMessageType.Information, "开始读取空间参考定义数据集", 18);

                    datasetCache = ws.CacheDataset();
                    WriteLog(enumOperatorState.Start, enumMessageType.Information,
                            string.Format("空间参考定义数据集读取完成,共{0}个", datasetCache.DatasetCollection.Count), 19);
                    //释放工作空间工厂
                    wsFactory.UnLock();

                    return true;
                }
                catch (Exception ee)
                {
                    WriteLog(enumOperatorState.Error, enumMessageType.Error, "获取检查数据集失败,检查终止;失败原因:" + ee.Message, 95);
                    datasetCache = null;
                    return false;
                }
            }
        }

        /// <summary>
        /// 坐标系统检查
        /// </summary>
        public CheckRecordCollection CheckSRS(ICheckDataSource checkDataSource, ICheckRule checkRule, ISpatialReference checkDataSRS, ISpatialReference templateDataSRS)
        {
            // Returns every mismatch between the data's and the template's spatial reference. Only
            // a pair of the same kind is compared in detail. A pair of two unknown systems yields
            // no records beyond the optional tolerance and resolution ones.
            CheckRecordCollection checkRecords = new CheckRecordCollection();

            // Tolerance and resolution are checked here only when the option is on and the dataset
            // is not flagged as a feature dataset; both checks also return early for raster
            // datasets.
            if (!mCurrentDatasetIsFeatureDataset && CheckFeatureDatasetXYRES_TOL)
            {
                // The as-casts give null when checkDataSRS lacks the tolerance or resolution
                // interface, and the called method then throws on its first member access.
                checkRecords.Add(CheckTolerence(checkDataSource, checkRule, checkDataSRS as ISpatialReferenceTolerance));

                checkRecords.Add(CheckResolution(checkDataSource, checkRule, checkDataSRS as ISpatialReferenceResolution));
            }


            // Both sides must be the same kind to get a detailed comparison; a projected data
            // reference against a geographic template falls through to the type-mismatch record
            // below.
            if (checkDataSRS is IProjectedCoordinateSystem && templateDataSRS is IProjectedCoordinateSystem)
            {
                IProjectedCoordinateSystem checkDataPCS = checkDataSRS as IProjectedCoordinateSystem;
                IProjectedCoordinateSystem templateDataPCS = templateDataSRS as IProjectedCoordinateSystem;

                checkRecords.Add(CheckPCS(checkDataSource, checkRule, checkDataPCS, templateDataPCS));
            }
            else if (checkDataSRS is IGeographicCoordinateSystem && templateDataSRS is IGeographicCoordinateSystem)
            {
                IGeographicCoordinateSystem checkDataGCS = checkDataSRS as IGeographicCoordinateSystem;
                IGeographicCoordinateSystem templateDataGCS = templateDataSRS as IGeographicCoordinateSystem;

                checkRecords.Add(CheckGCS(checkDataSource, checkRule, checkDataGCS, templateDataGCS));
            }
            else if (checkDataSRS is IUnknownCoordinateSystem && templateDataSRS is IUnknownCoordinateSystem)
            {

            }
            else
            {
                // A side that matches none of the three interfaces, including a null reference,
                // keeps this label. For example, projected data against an undefined template
                // reports 投影坐标系统 versus 未定义坐标系统.
                string checkDataSoureCRSType = "未知坐标系统";
                string templateDataSoureCRSType = "未知坐标系统";

                if (checkDataSRS is IProjectedCoordinateSystem)
                {
                    checkDataSoureCRSType = "投影坐标系统";
                }
                else if (checkDataSRS is IGeographicCoordinateSystem)
                {
                    checkDataSoureCRSType = "地理坐标系统";
                }
                else if (checkDataSRS is IUnknownCoordinateSystem)
                {
                    checkDataSoureCRSType = "未定义坐标系统";
                }

                if (templateDataSRS is IProjectedCoordinateSystem)
                {
                    templateDataSoureCRSType = "投影坐标系统";
                }
                else if (templateDataSRS is IGeographicCoordinateSystem)
                {
                    templateDataSoureCRSType = "地理坐标系统";
                }
                else if (templateDataSRS is IUnknownCoordinateSystem)
                {
                    templateDataSoureCRSType = "未定义坐标系统";
                }


                string reminder = "数据空间参考类型为" + checkDataSoureCRSType + ",模板定义的空间参考类型为" +
                    templateDataSoureCRSType + ",不一致";
                // A kind mismatch produces exactly one error record and skips all detailed checks,
                // since the two sides share no members to compare.
                checkRecords.Add(CheckRecord.Create(checkDataSource,
                                              checkRule,
                                              enumRecordType.Error,
                                               enumFaultType.DataFault
                                              , reminder, 1, null));
            }

            return checkRecords;
        }

        /// <summary>
        /// 检查坐标容差
        /// </summary>
        public CheckRecordCollection CheckTolerence(ICheckDataSource checkDataSource, ICheckRule checkRule, ISpatialReferenceTolerance checkDataTolerence)
        {
            //校验XY容差值
            CheckRecordCollection checkRecords = new CheckRecordCollection();

            //如果当前数据集为栅格数据，容差检查直接跳过
            if (mCurrentDatasetIsRasterDataset) return checkRecords;

            // A NaN or too-small tolerance status gets its own message and skips the value
            // comparison; any other status goes on to the comparison with XYTolerence.
            if (checkDataTolerence.XYToleranceValid == esriSRToleranceEnum.esriSRToleranceIsNaN)
            {
                string reminder = "检查数据坐标容差值为空";
                checkRecords.Add(CheckRecord.Create(checkDataSource,
                                             checkRule,
                                             enumRecordType.Error, enumFaultType.DataFault
                                            , reminder, 1, null));
            }
            else if (checkDataTolerence.XYToleranceValid == esriSRToleranceEnum.esriSRToleranceIsTooSmall)
            {
                string reminder = "检查数据坐标容差值过小";
                checkRecords.Add(CheckRecord.Create(checkDataSource,
                                             checkRule,
                                             enumRecordType.Error, enumFaultType.DataFault
                                            , reminder, 1, null));
            }
            else if (Math.Abs(checkDataTolerence.XYTolerance - XYTolerence) > _NumericTolerence)
            {
                // With the 1e-12 margin the match is effectively exact: 0.001 against 0.0010000001
                // differs by 1e-10 and is reported.
                string reminder = string.Format("坐标容差值不一致,应为{0},错为{1}", XYTolerence, checkDataTolerence.XYTolerance);
                checkRecords.Add(CheckRecord.Create(checkDataSource,
                                              checkRule,
                                              enumRecordType.Error,  enumFaultType.DataFault
                                             , reminder, 1, null));
            }

            return checkRecords;
        }

        /// <summary>
        /// 检查空间参考精度
        /// </summary>
        public CheckRecordCollection CheckResolution(ICheckDataSource checkDataSource, ICheckRule checkRule, ISpatialReferenceResolution checkDataResolution)
        {
            //校验XY精度值
            CheckRecordCollection checkRecords = new CheckRecordCollection();

            //如果当前检查的数据集为栅格数据，跳过精度检查
            if (mCurrentDatasetIsRasterDataset) return checkRecords;

            // The true argument asks for the resolution in standard units, which is the value
            // compared with XYResolution.
            double resolutionDegree = checkDataResolution.get_XYResolution(true);

            if (Math.Abs(resolutionDegree - XYResolution) > _NumericTolerence)
            {
                string reminder = string.Format("坐标精度值不一致,应为{0},错为{1}", XYResolution, resolutionDegree);
                checkRecords.Add(CheckRecord.Create(checkDataSource,
                                             checkRule,
                                             enumRecordType.Error,  enumFaultType.DataFault
                                            , reminder, 1, null));
            }

            return checkRecords;

        }

        /// <summary>
        /// 校验投影坐标系统
        /// </summary>
        public CheckRecordCollection CheckPCS(ICheckDataSource checkDataSource, ICheckRule checkRule, IProjectedCoordinateSystem checkDataPCS, IProjectedCoordinateSystem templateDataPCS)
        {
            //校验投影坐标系统名称
            //中央经线
            //校验投影名称
            //东偏移量
            //北偏移量
            //投影坐标系XY单位
            //地理坐标系
            CheckRecordCollection checkRecords = new CheckRecordCollection();
            // The expected central meridian starts as the template's own value in degrees. It is
            // replaced only when the template name carries a %CM% or %ZN% placeholder.
            double CM = templateDataPCS.get_CentralMeridian(true);

            // A parse failure is caught below and recorded as a warning; only the name,
            // projection and meridian checks are skipped by the catch.
            try
            {
                // With either placeholder present, the expected meridian comes from
                // ParseCentralMeridian for this data source instead of from the template.
                if (templateDataPCS.Name.Contains("%CM%") || templateDataPCS.Name.Contains("%ZN%"))
                {
                    CM = ParseCentralMeridian(checkDataSource, templateDataPCS);
                }
                // The data's own central meridian, in degrees, used only by the meridian
                // comparison below.
                double centralMeridian = checkDataPCS.get_CentralMeridian(true);
                //如果配置模板的空间参考包含命名信息，且检查数据集提取的命名信息不为空，则提取检查数据集的命名信息，替换掉配置模板的命名信息，专门用于比较检查
                //如果配置模板的空间参考不包含命名信息，或者检查数据集提取到的命名信息为空，则会对默认存在的命名信息不进行校正，直接用于检查匹配
                string templatePCSName = templateDataPCS.Name.Contains("%CM%") ? templateDataPCS.Name.Replace("%CM%", CM.ToString()) : templateDataPCS.Name;
                // For UTM there is no zone formula here, so the value stays -1 and appears as such
                // in the expected name.
                int ZONE = -1;
                if (templateDataPCS.Name.Contains("%ZN%"))
                {
                    switch (this.ProjectionType)
                    {
                        case enumProjectionType.GaussKruger_3:

                            // Integer division after truncation: CM 117 gives 117 / 3 = 39.
                            ZONE = (int)(CM) / 3;
                            break;
                        case enumProjectionType.GaussKruger_6:

                            // The cast applies to CM + 3 before the integer division: CM 117 gives
                            // 120 / 6 = 20.
                            ZONE = (int)(CM + 3) / 6;
                            break;
                    }

                    templatePCSName = templateDataPCS.Name.Replace("%ZN%", ZONE.ToString());
                }





                // String.Equals is ordinal and case-sensitive, so names that differ only in case
                // are reported.
                if (!checkDataPCS.Name.Equals(templatePCSName))
                {
                    string reminder = "投影坐标系名称不一致,应为" + templatePCSName + ",错为" + checkDataPCS.Name;
                    checkRecords.Add(CheckRecord.Create(checkDataSource,
                                                  checkRule,
                                                  enumRecordType.Error, enumFaultType.DataFault
                                                 , reminder, 1, null));
                }

                // Projection names are compared exactly as stored, without any placeholder
                // substitution.
                if (!checkDataPCS.Projection.Name.Equals(templateDataPCS.Projection.Name))
                {
                    string reminder = "投影名称不一致,应为" + templateDataPCS.Projection.Name + ",错为" + checkDataPCS.Projection.Name;
                    checkRecords.Add(CheckRecord.Create(checkDataSource,
                                                 checkRule,
                                                 enumRecordType.Error, enumFaultType.DataFault
                                                , reminder, 1, null));
                }

                // For example, an expected 117 against a data meridian of 114 differs by 3, far
                // above 1e-12, and yields one error.
                if (Math.Abs(CM - centralMeridian) > _NumericTolerence)
                {
                    string reminder = string.Format("投影中央经线不一致,应为{0},错为{1}", CM, centralMeridian);
                    checkRecords.Add(CheckRecord.Create(checkDataSource,
                                                 checkRule,
                                                 enumRecordType.Error, enumFaultType.DataFault
                                                , reminder, 1, null));

                }

            }
            catch (ParseCentralMeridianException ee)
            {
                // The record is a warning rather than an error, with the exception's message as
                // its text. CM keeps the template's meridian for the easting check below.
                // Exceptions of other types are not caught here.
                checkRecords.Add(CheckRecord.Create(checkDataSource,
                                                 checkRule,
                                                 enumRecordType.Warning, enumFaultType.DataFault
                                                , ee.Message, 1, null));
            }



            //校验东偏移量,东偏移量中包含带号信息，因此需要手动计算带号进行替换，由于模板文件中的空间参考非准确空间参考，可能存在计算不准确的问题
            double falseEasting = templateDataPCS.FalseEasting;

            // A template false easting above 500001 is read as carrying a zone prefix, e.g.
            // 39500000. In that case the expected easting is rebuilt from the zone of CM; a plain
            // 500000 is compared as it stands.
            if (templateDataPCS.FalseEasting > 500001)//说明东偏移中包含带号信息，需要重新计算
            {
                int ZONE = -1;
                switch (this.ProjectionType)
                {
                    case enumProjectionType.GaussKruger_3:
                        // Adding 1e-12 before truncating lifts a meridian stored just below a
                        // whole degree. For example, 116.99999999999999 becomes about
                        // 117.000000000001, truncates to 117 and gives zone 39; without the nudge
                        // it would give 38.
                        ZONE = (int)(CM + _NumericTolerence) / 3;
                        break;
                    case enumProjectionType.GaussKruger_6:
                        ZONE = (int)(CM + 3 + _NumericTolerence) / 6;
                        break;
                }

                // Zone 39 gives 39 * 1000000 + 500000 = 39500000. For UTM or an unset projection
                // type, ZONE stays -1 and the expected value becomes -500000.
                falseEasting = ZONE * 1000000 + 500000;//重新计算，用于比较
            }

            if (Math.Abs(checkDataPCS.FalseEasting - falseEasting) > _NumericTolerence)
            {
                string reminder = "投影坐标东偏移量不一致,应为" + falseEasting.ToString("0.000000000000") + ",错为" + checkDataPCS.FalseEasting.ToString("0.000000000000");
                checkRecords.Add(CheckRecord.Create(checkDataSource,
                                                 checkRule,
                                                 enumRecordType.Error,  enumFaultType.DataFault
                                                , reminder, 1, null));
            }

            // False northing has no zone handling and is compared directly with the template
            // value.
            if (Math.Abs(checkDataPCS.FalseNorthing - templateDataPCS.FalseNorthing) > _NumericTolerence)
            {
                string reminder = string.Format("投影坐标北偏移量不一致,应为{0},错为{1}", templateDataPCS.FalseNorthing, checkDataPCS.FalseNorthing);
                checkRecords.Add(CheckRecord.Create(checkDataSource,
                                                checkRule,
                                                enumRecordType.Error,  enumFaultType.DataFault
                                                , reminder, 1, null));
            }




            // Linear units are compared by name and by meters-per-unit separately, so a unit with
            // a different name but the same size still produces a name error.
            ILinearUnit unitCheckData = checkDataPCS.CoordinateUnit;
            ILinearUnit unitTemplateData = templateDataPCS.CoordinateUnit;

            if (!unitCheckData.Name.Equals(unitTemplateData.Name))
            {
                string reminder = "线性单位名称不一致,应为" + unitTemplateData.Name + ",错为" + unitCheckData.Name;
                checkRecords.Add(CheckRecord.Create(checkDataSource,
                                               checkRule,
                                               enumRecordType.Error, enumFaultType.DataFault,
                                                reminder, 1, null));
            }

            if (Math.Abs(unitCheckData.MetersPerUnit - unitTemplateData.MetersPerUnit) > _NumericTolerence)
            {
                string reminder = string.Format("线性单位值不一致,应为{0},错为{1}", unitTemplateData.MetersPerUnit, unitCheckData.MetersPerUnit);
                checkRecords.Add(CheckRecord.Create(checkDataSource,
                                               checkRule,
                                               enumRecordType.Error,   enumFaultType.DataFault
                                                , reminder, 1, null));
            }

            // The geographic systems under both projections go through the full CheckGCS chain, so
            // datum and spheroid differences of a projected reference are reported here as well.
            IGeographicCoordinateSystem gcs_check = checkDataPCS.GeographicCoordinateSystem;
            IGeographicCoordinateSystem gcs_template = templateDataPCS.GeographicCoordinateSystem;

            checkRecords.Add(CheckGCS(checkDataSource, checkRule, gcs_check, gcs_template));
            return checkRecords;
        }

        /// <summary>
        /// 检查地理坐标系统
        /// </summary>
        public CheckRecordCollection CheckGCS(ICheckDataSource checkDataSource, ICheckRule checkRule, IGeographicCoordinateSystem checkDataGCS, IGeographicCoordinateSystem templateDataGCS)
        {
            //检查地理坐标系统名称
            //检查起始子午线
            //检查基准
            //检查角度单位
            CheckRecordCollection checkRecords = new CheckRecordCollection();

            // CheckSRS also calls this directly for geographic pairs. A name mismatch is recorded,
            // but the component checks below still run.
            if (!checkDataGCS.Name.Equals(templateDataGCS.Name))
            {
                string reminder = "地理坐标系名称不一致,应为" + templateDataGCS.Name + ",错为" + checkDataGCS.Name;
                checkRecords.Add(CheckRecord.Create(checkDataSource,
                                              checkRule,
                                              enumRecordType.Error,  enumFaultType.DataFault
                                              , reminder, 1, null));
            }

            // Prime meridian and datum are checked in their own methods, and their records are
            // added to this collection in that order.
            IPrimeMeridian primeMeridianCheckData = checkDataGCS.PrimeMeridian;
            IPrimeMeridian primeMeridianTemplateData = templateDataGCS.PrimeMeridian;
            checkRecords.Add(CheckPrimeMeridian(checkDataSource, checkRule, primeMeridianCheckData, primeMeridianTemplateData));

            IDatum datumCheckData = checkDataGCS.Datum;
            IDatum datumTemplateData = templateDataGCS.Datum;
            checkRecords.Add(CheckDatum(checkDataSource, checkRule, datumCheckData, datumTemplateData));

            IAngularUnit unitCheckData = checkDataGCS.CoordinateUnit;
            IAngularUnit unitTemplateData = templateDataGCS.CoordinateUnit;

            if (!unitCheckData.Name.Equals(unitTemplateData.Name))
            {
                string reminder = "地理坐标系单位角度名称不一致,应为" + unitTemplateData.Name + ",错为" + unitCheckData.Name;
                checkRecords.Add(CheckRecord.Create(checkDataSource,
                                               checkRule,
                                               enumRecordType.Error,  enumFaultType.DataFault
                                                , reminder, 1, null));
            }

            // Unit size is checked apart from the name, so units whose names agree but whose
            // radians-per-unit differ by more than 1e-12 still produce this record.
            if (Math.Abs(unitCheckData.RadiansPerUnit - unitTemplateData.RadiansPerUnit) > _NumericTolerence)
            {
                string reminder = string.Format("地理坐标系单位角度值不一致,应为{0},错为{1}", unitTemplateData.RadiansPerUnit, unitCheckData.RadiansPerUnit);
                checkRecords.Add(CheckRecord.Create(checkDataSource,
                                              checkRule,
                                              enumRecordType.Error,  enumFaultType.DataFault
                                               , reminder, 1, null));
            }
            return checkRecords;
        }

        /// <summary>
        /// 验证起始子午线
        /// </summary>
        public CheckRecordCollection CheckPrimeMeridian(ICheckDataSource checkDataSource, ICheckRule checkRule, IPrimeMeridian checkDataPrimeMeridian, IPrimeMeridian templateDataPrimeMeridian)
        {
            CheckRecordCollection checkRecords = new CheckRecordCollection();
            // Name and longitude are checked independently, so a prime meridian pair can yield
            // zero, one or two records.
            if (!checkDataPrimeMeridian.Name.Equals(templateDataPrimeMeridian.Name))
            {
                string reminder = "起始子午线名称不一致,应为为" + templateDataPrimeMeridian.Name + ",错为" + checkDataPrimeMeridian.Name;
                checkRecords.Add(CheckRecord.Create(checkDataSource,
                                             checkRule,
                                             enumRecordType.Error,  enumFaultType.DataFault
                                             , reminder, 1, null));
            }

            if (Math.Abs(checkDataPrimeMeridian.Longitude - templateDataPrimeMeridian.Longitude) > _NumericTolerence)
            {
                string reminder = string.Format("起始子午线值不一致,应为为{0},错为{1}", templateDataPrimeMeridian.Longitude, checkDataPrimeMeridian.Longitude);
                checkRecords.Add(CheckRecord.Create(checkDataSource,
                                     checkRule,
                                     enumRecordType.Error,  enumFaultType.DataFault
                                     , reminder, 1, null));
            }

            return checkRecords;
        }

        /// <summary>
        /// 检查基准
        /// </summary>
        public CheckRecordCollection CheckDatum(ICheckDataSource checkDataSource, ICheckRule checkRule, IDatum checkDataDatum, IDatum templateDataDatum)
        {
            CheckRecordCollection checkRecords = new CheckRecordCollection();
            // A datum name mismatch does not stop the spheroid comparison, which runs for every
            // datum pair.
            if (!checkDataDatum.Name.Equals(templateDataDatum.Name))
            {
                string reminder = "基准名称不一致,应为" + templateDataDatum.Name + ",错为" + checkDataDatum.Name;
                checkRecords.Add(CheckRecord.Create(checkDataSource,
                                             checkRule,
                                             enumRecordType.Error,  enumFaultType.DataFault
                                               , reminder, 1, null));

            }

            //检查椭球参数
            checkRecords.Add(CheckSpheroid(checkDataSource, checkRule, checkDataDatum.Spheroid, templateDataDatum.Spheroid));

            return checkRecords;
        }

        /// <summary>
        /// 检查椭球参数
        /// </summary>
        public CheckRecordCollection CheckSpheroid(ICheckDataSource checkDataSource, ICheckRule checkRule, ISpheroid checkDataSpheroid, ISpheroid templateDataSpheroid)
        {
            //检查椭球名称
            //检查长半轴
            //检查短半轴
            //检查扁率
            CheckRecordCollection checkRecords = new CheckRecordCollection();
            // Name, flattening, semi-minor axis and semi-major axis are each compared on their
            // own, giving up to four records. Axis lengths must agree to within 1e-12.
            if (!checkDataSpheroid.Name.Equals(templateDataSpheroid.Name))
            {
                string reminder = "椭球名称不一致,应为" + templateDataSpheroid.Name + ",错为" + checkDataSpheroid.Name;
                checkRecords.Add(CheckRecord.Create(checkDataSource,
                                             checkRule,
                                             enumRecordType.Error,  enumFaultType.DataFault
                                               , reminder, 1, null));
            }
            if (Math.Abs(checkDataSpheroid.Flattening - templateDataSpheroid.Flattening) > _NumericTolerence)
            {
                string reminder = string.Format("椭球扁率不一致,应为{0},错为{1}", templateDataSpheroid.Flattening, checkDataSpheroid.Flattening);
                checkRecords.Add(CheckRecord.Create(checkDataSource,
                                                 checkRule,
                                                 enumRecordType.Error, enumFaultType.DataFault
                                                   , reminder, 1, null));
            }
            if (Math.Abs(checkDataSpheroid.SemiMinorAxis - templateDataSpheroid.SemiMinorAxis) > _NumericTolerence)
            {
                string reminder = string.Format("椭球短半轴不一致,应为{0},错为{1}", templateDataSpheroid.SemiMinorAxis, checkDataSpheroid.SemiMinorAxis);
                checkRecords.Add(CheckRecord.Create(checkDataSource,
                                                checkRule,
                                                enumRecordType.Error, enumFaultType.DataFault
                                                  , reminder, 1, null));
            }

            if (Math.Abs(checkDataSpheroid.SemiMajorAxis - templateDataSpheroid.SemiMajorAxis) > _NumericTolerence)
            {
                string reminder = string.Format("椭球长半轴不一致,应为{0},错为{1}", templateDataSpheroid.SemiMajorAxis, checkDataSpheroid.SemiMajorAxis);
                checkRecords.Add(CheckRecord.Create(checkDataSource,
                                                checkRule,
                                                enumRecordType.Error,  enumFaultType.DataFault
                                                  , reminder, 1, null));
            }

            return checkRecords;
        }

        public virtual double ParseCentralMeridian(ICheckDataSource checkDataSource, IProjectedCoordinateSystem templateDataPCS)
        {
            // Without a parse tool, or with a blank config file, the meridian is derived from the
            // data file name without its extension; otherwise the tool is asked.
            if (this.ProjParameterParseTool == null || string.IsNullOrWhiteSpace(this.CM_OR_ZONE_ConfigFile))
            {
                string dataFileName = Path.GetFileNameWithoutExtension(checkDataSource.FullPath);

                string pseudoID;
                // A name that fails BasicMapName.MapNameValidate throws
                // ParseCentralMeridianException, which CheckPCS turns into a warning record.
                if (!BasicMapName.MapNameValidate(dataFileName, out pseudoID))
                {
                    throw new ParseCentralMeridianException("基础空间参考检查算子无法解析非标准命名数据" + dataFileName + "的中央经线,中央经线无法检查");
                }

                // The boolean passed to BasicMapName.GetCentralMeridian is true only for the
                // 3-degree case; the 6-degree and UTM cases both pass false.
                switch (this.ProjectionType)
                {
                    case enumProjectionType.GaussKruger_3:

                        return BasicMapName.GetCentralMeridian(dataFileName, true);
                    case enumProjectionType.GaussKruger_6:


                        return BasicMapName.GetCentralMeridian(dataFileName, false);
                    case enumProjectionType.UTM:


                        return BasicMapName.GetCentralMeridian(dataFileName, false);
                    // Any other value, including the unset default 0, throws with the projection
                    // type's display name in the message.
                    default:
                        throw new ParseCentralMeridianException("基础空间参考检查算子不支持解析" + this.ProjectionType.ToDisplayName() + "的中央经线,中央经线无法检查");

                }
            }
            else
            {
                return Convert.ToDouble(this.ProjParameterParseTool.ParseCentralMeridian(this.CM_OR_ZONE_ConfigFile, checkDataSource.Name));
            }
        }

        /// <summary>
        /// Optional sink for progress messages. Its arguments are, in order, data source, rule,
        /// state, message type, text and a progress value.
        /// </summary>
        public Action<ICheckDataSource, ICheckRule, enumOperatorState, enumMessageType, string, int> Log;

        /// <summary>
        /// Forwards to Log with whatever CurrentCheckDataSoure and CurrentCheckRule hold at the
        /// time; when Log is null the message is dropped.
        /// </summary>
        public void WriteLog(enumOperatorState operatorState, enumMessageType msgType, string msg, int progress)
        {
            if (Log != null)
            {
                Log(this.CurrentCheckDataSoure, this.CurrentCheckRule, operatorState, msgType, msg, progress);
            }
        }
        #endregion

        /// <summary>
        /// Shared margin for every numeric comparison; at 1e-12 it treats values as equal only when
        /// they agree to about twelve decimal places.
        /// </summary>
        private const double _NumericTolerence = 0.000000000001;

        /// <summary>
        /// While true, CheckTolerence and CheckResolution return empty collections without reading
        /// the spatial reference.
        /// </summary>
        private bool mCurrentDatasetIsRasterDataset = false;

        /// <summary>
        /// While true, CheckSRS skips the tolerance and resolution checks whatever
        /// CheckFeatureDatasetXYRES_TOL says.
        /// </summary>
        private bool mCurrentDatasetIsFeatureDataset = false;

    }
}
