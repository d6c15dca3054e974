/*
 * Compares the spatial reference of each geo dataset in a data source with an expected spatial
 * reference and records every difference as a check record. Execute loops over the rules and first
 * validates the parameters. It then takes the expected reference either from one template file
 * shared by all datasets or, per dataset, from a geodatabase chosen through two name-mapping
 * files, and caches the data source's datasets through one of the two CacheDataset overloads.
 * CheckSRS dispatches by coordinate system kind: CheckPCS calls CheckGCS, which descends into the
 * prime meridian, datum and spheroid checks. The raster flag and locationPoint are fields read by
 * those checks, so the flag must be set for a dataset before CheckSRS runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check;
using DRAMELIO.Check.MapNameRef;
using DRAMELIO.Check.SpatialRef;
using DRAMELIO.Data.ArcGIS;

namespace DRAMELIO.Common.SpatialReference
{
    /// <summary>
    /// Operator metadata for the host framework (identifier, code, description and category). The
    /// work happens in the overridden Execute, which handles one data source against a collection
    /// of rules.
    /// </summary>
    [Operator("作者甲", "空间参考检查", "1E233DD7-9517-4487-80BF-BA52454D7D4B", "F01",
        "依据给定的空间参考模板文件,检查空间参考的名称、容差、精度、投影信息、大地基准信息", Category = "空间参考")]
    [Version("作者甲", "20220506", "新增数据空间参考检查,包括名称、容差、精度、投影信息、大地基准信息检查")]
    [Version("作者乙", "20230823", "模板文件参数验证添加，检查意见描述修改。")]
    [Version("作者丙", "20230911", "增加错误定位，定位到图层的中心。（空图层没有定位）")]
    [Version("作者丙", "20230912", "增加检查自定义坐标系统。")]
    public class SpatialReferenceOp : CheckOperator
    {
        /// <summary>
        /// Absolute epsilon used for every numeric comparison in this class. It also nudges central
        /// meridians upward before truncation when deriving a zone number.
        /// </summary>
        private const double _NumericTolerence = 1E-12;
        /// <summary>
        /// Set in Execute for each dataset just before CheckSRS. CheckTolerence and CheckResolution
        /// return an empty collection while it is true, so rasters get no tolerance or resolution
        /// records.
        /// </summary>
        bool mCurrentDatasetIsRasterDataset = false;
        /// <summary>
        /// CheckSRS compares tolerance and resolution only while this is false and
        /// CheckFeatureDatasetXYRES_TOL is true.
        /// </summary>
        bool mCurrentDatasetIsFeatureDataset = false;

        /// <summary>
        /// Location geometry handed to each record created by the Check* methods; it starts as
        /// null.
        /// </summary>
        IPoint locationPoint = null;

        /// <summary>
        /// Opens the data source's workspace and fills datasetCache with its datasets. It returns
        /// false with a null cache on any exception, so callers must test the return value before
        /// touching the cache.
        /// </summary>
        protected bool CacheDataset(ICheckDataSource checkDataSource,
            out DatasetCache datasetCache)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                try
                {
                    // The Format string is upper-cased before the enum lookup, so the case of the
                    // stored format does not matter.
                    enumDataSourceFormat datasFormatEnum = checkDataSource.Format.ToUpper().ToEnumValue<enumDataSourceFormat>();
                    Log(enumOperatorState.Running, enumMessageType.TipInfo, $"数据源格式为{datasFormatEnum}。", 22);
                    IWorkspaceFactory datasWorkspaceFactory = WorkspaceFactoryUtil.CreateFromFormat(datasFormatEnum);
                    // The factory and workspace are handed to ComReleaser and released when the
                    // using block ends. The cached dataset objects are returned to the caller and
                    // outlive that block.
                    comReleaser.ManageLifetime(datasWorkspaceFactory);
                    Log(enumOperatorState.Running, enumMessageType.TipInfo, "数据源:" + checkDataSource.FullPath + "。", 22);
                    IWorkspace datasWorkspace =
                        datasWorkspaceFactory.OpenWorkspace(checkDataSource.FullPath);
                    comReleaser.ManageLifetime(datasWorkspace);
                    Log(enumOperatorState.Running, enumMessageType.TipInfo, "开始读取检查数据集...", 23);
                    // Treats the source as a single raster file when its format value is contained
                    // in the combined TIFF|GRID mask. Every other format goes through the
                    // workspace's CacheDataset extension.
                    if ((enumDataSourceFormat.TIFF | enumDataSourceFormat.GRID).HasFlag(datasFormatEnum))
                    {
                        datasetCache = new DatasetCache();
                        // The raster is opened by its file name, including extension, inside the
                        // workspace opened on the full path. The cache then holds exactly one
                        // dataset.
                        IRasterDataset rasterDataset = (datasWorkspace as IRasterWorkspace).OpenRasterDataset(Path.GetFileName(checkDataSource.FullPath));
                        datasetCache.DatasetCollection.Add(rasterDataset as IDataset);
                    }
                    else
                    {
                        datasetCache = datasWorkspace.CacheDataset();
                    }
                    Log(enumOperatorState.Running, enumMessageType.TipInfo,
                        $"检查数据集读取完成，共{datasetCache.DatasetCollection.Count}个。", 24);
                    // The factory is unlocked while it is still alive, before the using block
                    // releases it.
                    datasWorkspaceFactory.UnLock();
                    return true;
                }
                catch (Exception ex)
                {
                    // Failures are logged as fatal with progress 95 and reported only through the
                    // false return. No check record is added here, so callers decide whether to
                    // add one.
                    Log(enumOperatorState.FatalError, enumMessageType.ErrorInfo,
                        "获取检查数据集失败，检查终止。失败原因:" + ex.Message + "。", 95);
                    datasetCache = null;
                    return false;
                }
            }
        }

        /// <summary>
        /// Opens a spatial reference definition source, such as a .gdb or .mdb path, and caches all
        /// its datasets for later lookup by name. Unlike the other overload, it has no
        /// single-raster branch.
        /// </summary>
        protected bool CacheDataset(string srsDefDataSourceFile,
            out DatasetCache datasetCache)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                try
                {
                    // The format comes from the extension: "a.gdb" gives "gdb", then "GDB" after
                    // ToUpper, which is parsed into the enum.
                    string datasFormatStr = Path.GetExtension(srsDefDataSourceFile).Replace(".", "");
                    enumDataSourceFormat datasFormatEnum = datasFormatStr.ToUpper()
                        .ToEnumValue<enumDataSourceFormat>();
                    Log(enumOperatorState.Running, DRAMELIO.Check.enumMessageType.TipInfo,
                        $"空间参考定义数据源格式为{datasFormatEnum}。", 16);
                    IWorkspaceFactory datasWorkspaceFactory =
                        WorkspaceFactoryUtil.CreateFromFormat(datasFormatEnum);
                    comReleaser.ManageLifetime(datasWorkspaceFactory);
                    Log(enumOperatorState.Running, DRAMELIO.Check.enumMessageType.TipInfo,
                        $"空间参考定义数据源：{srsDefDataSourceFile}。", 17);
                    IWorkspace datasWorkspace =
                        datasWorkspaceFactory.OpenWorkspace(srsDefDataSourceFile);
                    comReleaser.ManageLifetime(datasWorkspace);
                    Log(enumOperatorState.Running, DRAMELIO.Check.enumMessageType.TipInfo,
                        "开始读取空间参考定义数据集...", 18);
                    datasetCache = datasWorkspace.CacheDataset();
                    Log(enumOperatorState.Running, DRAMELIO.Check.enumMessageType.TipInfo,
                        $"空间参考定义数据集读取完成，共{datasetCache.DatasetCollection.Count}个。", 19);
                    datasWorkspaceFactory.UnLock();
                    return true;
                }
                catch (Exception ex)
                {
                    Log(enumOperatorState.FatalError, enumMessageType.ErrorInfo,
                        "获取检查数据集失败，检查终止。失败原因：" + ex.Message + "。", 95);
                    datasetCache = null;
                    return false;
                }
            }
        }

        /// <summary>
        /// Runs all comparisons for one dataset and merges their records. The custom CRS and
        /// tolerance/resolution checks run first, followed by exactly one kind-specific branch:
        /// projected, geographic, both unknown, or a mismatch record.
        /// </summary>
        public CheckRecordCollection CheckSRS(ICheckDataSource checkDataSource, ICheckRule checkRule,
            ISpatialReference checkDataSRS, ISpatialReference templateDataSRS)
        {
            CheckRecordCollection crc = new CheckRecordCollection();
            // Runs only when the rule enabled IsCheckCustomCrs; it inspects the checked reference
            // alone, not the template.
            if (IsCheckCustomCrs)
            {
                crc.Add(CheckCustomCrs(checkDataSource, checkRule, checkDataSRS));
            }
            // Both casts may yield null when the reference lacks those interfaces. The called
            // methods then dereference their argument unless the raster flag makes them return
            // first.
            if (!mCurrentDatasetIsFeatureDataset && CheckFeatureDatasetXYRES_TOL)
            {
                crc.Add(CheckTolerence(checkDataSource, checkRule, checkDataSRS as ISpatialReferenceTolerance));
                crc.Add(CheckResolution(checkDataSource, checkRule, checkDataSRS as ISpatialReferenceResolution));
            }
            // Both sides must be the same kind for a detailed comparison. A projected reference
            // compared against a geographic template falls through to the mismatch branch.
            if (checkDataSRS is IProjectedCoordinateSystem && templateDataSRS is IProjectedCoordinateSystem)
            {
                IProjectedCoordinateSystem checkDataPCS = checkDataSRS as IProjectedCoordinateSystem;
                IProjectedCoordinateSystem templageDataPCS = templateDataSRS as IProjectedCoordinateSystem;
                crc.Add(CheckPCS(checkDataSource, checkRule, checkDataPCS, templageDataPCS));
            }
            else if (checkDataSRS is IGeographicCoordinateSystem && templateDataSRS is IGeographicCoordinateSystem)
            {
                IGeographicCoordinateSystem checkDataGCS = checkDataSRS as IGeographicCoordinateSystem;
                IGeographicCoordinateSystem templageDataGCS = templateDataSRS as IGeographicCoordinateSystem;
                crc.Add(CheckGCS(checkDataSource, checkRule, checkDataGCS, templageDataGCS));
            }
            else if (checkDataSRS is IUnknownCoordinateSystem && templateDataSRS is IUnknownCoordinateSystem)
            {
                //不检查坐标系字符串。未知坐标系统降级为两种检查情况：
                //1.未知系统和未知坐标系统不检查
                //2.所有的未知坐标系统都视为一致，后续有需要再行修改。
            }
            else
            {
                // Labels each side for the message. A reference matching none of the three
                // interfaces keeps the default label, e.g. projected data against a geographic
                // template reports 投影坐标系统 versus 地理坐标系统.
                string checkDataSRSType = "未知坐标系统";
                string templateDataSRSType = "未知坐标系统";
                if (checkDataSRS is IProjectedCoordinateSystem) checkDataSRSType = "投影坐标系统";
                else if (checkDataSRS is IGeographicCoordinateSystem) checkDataSRSType = "地理坐标系统";
                else if (checkDataSRS is IUnknownCoordinateSystem) checkDataSRSType = "未定义坐标系统";
                if (templateDataSRS is IProjectedCoordinateSystem) templateDataSRSType = "投影坐标系统";
                else if (templateDataSRS is IGeographicCoordinateSystem) templateDataSRSType = "地理坐标系统";
                else if (templateDataSRS is IUnknownCoordinateSystem) templateDataSRSType = "未定义坐标系统";

                string faultDesc = $"数据空间参考类型为{checkDataSRSType}，模板定义的空间参考类型为{templateDataSRSType}，不一致。";

                // A kind mismatch produces exactly one record with fault count 1. None of the
                // detailed checks run in this case.
                crc.Add(CheckRecord.Create(checkDataSource, checkRule, enumRecordType.ErrorData, enumFaultType.None,
                    faultDesc, 1, locationPoint));
            }
            return crc;
        }

        /// <summary>
        /// Flags a reference that has no positive factory code, meaning it has no authority WKID.
        /// Unknown coordinate systems are excluded, so for example a code of 0 on a projected
        /// system gives one record and any positive code gives none.
        /// </summary>
        public CheckRecordCollection CheckCustomCrs(ICheckDataSource checkDataSource, ICheckRule checkRule,
            ISpatialReference checkDataCrs)
        {
            CheckRecordCollection crc = new CheckRecordCollection();
            if (checkDataCrs.FactoryCode <= 0 && !(checkDataCrs is IUnknownCoordinateSystem))
            {
                string faultDesc = "坐标系统是自定义坐标系统，无授权的WKID。";
                crc.Add(CheckRecord.Create(checkDataSource, checkRule, enumRecordType.ErrorData, enumFaultType.None,
                    faultDesc, 1, locationPoint));
            }
            return crc;
        }

        /// <summary>
        /// Checks the XY tolerance in three exclusive steps: NaN, too small, then a value mismatch.
        /// At most one record is produced.
        /// </summary>
        public CheckRecordCollection CheckTolerence(ICheckDataSource checkDataSource, ICheckRule checkRule,
            ISpatialReferenceTolerance checkDataTolerence)
        {
            CheckRecordCollection crc = new CheckRecordCollection();
            if (mCurrentDatasetIsRasterDataset) return crc;
            // The validity state is checked before the numeric value, so a NaN tolerance never
            // reaches the subtraction below.
            if (checkDataTolerence.XYToleranceValid == esriSRToleranceEnum.esriSRToleranceIsNaN)
            {
                string faultDesc = "检查数据坐标容差值为空。";
                crc.Add(CheckRecord.Create(checkDataSource, checkRule, enumRecordType.ErrorData, enumFaultType.None,
                    faultDesc, 1, locationPoint));
            }
            else if (checkDataTolerence.XYToleranceValid == esriSRToleranceEnum.esriSRToleranceIsTooSmall)
            {
                string faultDesc = "检查数据坐标容差值过小。";
                crc.Add(CheckRecord.Create(checkDataSource, checkRule, enumRecordType.ErrorData, enumFaultType.None,
                    faultDesc, 1, locationPoint));
            }
            else if (Math.Abs(checkDataTolerence.XYTolerance - XYTolerence) > _NumericTolerence)
            {
                // Reached when the difference from the XYTolerence parameter exceeds 1E-12. For
                // example, 0.001 against 0.0010000001 differs by 1E-10 and produces a record.
                string faultDesc =
                    $"坐标容差值不一致，应为{XYTolerence}，错为{checkDataTolerence.XYTolerance}。";
                crc.Add(CheckRecord.Create(checkDataSource, checkRule, enumRecordType.ErrorData, enumFaultType.None,
                    faultDesc, 1, locationPoint));
            }
            return crc;
        }

        /// <summary>
        /// Compares the dataset's XY resolution with the XYResolution parameter. It produces at
        /// most one record and none for rasters.
        /// </summary>
        public CheckRecordCollection CheckResolution(ICheckDataSource checkDataSource, ICheckRule checkRule,
            ISpatialReferenceResolution checkDataResolution)
        {
            CheckRecordCollection crc = new CheckRecordCollection();
            if (mCurrentDatasetIsRasterDataset) return crc;
            // The resolution is requested with the standard-units flag set, and that value is what
            // gets compared against XYResolution.
            double resultConvertUnit = checkDataResolution.get_XYResolution(true);

            if (Math.Abs(resultConvertUnit - XYResolution) > _NumericTolerence)
            {
                string faultDesc = $"坐标精度值不一致，应为{XYResolution}，错为{resultConvertUnit}。";
                crc.Add(CheckRecord.Create(checkDataSource, checkRule, enumRecordType.ErrorData, enumFaultType.None,
                    faultDesc, 1, locationPoint));
            }
            return crc;
        }

        /// <summary>
        /// Compares the projected system's name, projection name, central meridian, false easting,
        /// false northing and linear unit, then compares its geographic system through CheckGCS. A
        /// central meridian parse failure only skips the first three comparisons.
        /// </summary>
        public CheckRecordCollection CheckPCS(ICheckDataSource checkDataSource, ICheckRule checkRule,
            IProjectedCoordinateSystem checkDataPCS, IProjectedCoordinateSystem templateDataPCS)
        {
            CheckRecordCollection crc = new CheckRecordCollection();
            // Defaults to the template's own central meridian. It is replaced only when the
            // template name carries a %CM% or %ZN% placeholder and parsing succeeds.
            double cenMer = templateDataPCS.CentralMeridian[true];
            try
            {
                // Placeholders mean the template describes a family of zones, so the actual
                // meridian must come from the data through ParseCentralMeridian, which may throw.
                if (templateDataPCS.Name.Contains("%CM%") || templateDataPCS.Name.Contains("%ZN%")) cenMer = ParseCentralMeridian(checkDataSource, templateDataPCS);
                double checkDataCRSCenMer = checkDataPCS.CentralMeridian[true];
                //投影坐标系名称
                //检查数据名称
                string expectedName = templateDataPCS.Name.Contains("%CM%") ? templateDataPCS.Name.Replace("%CM%", cenMer.ToString()) : templateDataPCS.Name;
                // Stays -1 when ProjectionType is neither Gauss-Kruger variant, so a %ZN%
                // placeholder is then replaced with "-1".
                int zone = -1;
                if (templateDataPCS.Name.Contains("%ZN%"))
                {
                    switch (ProjectionType)
                    {
                        case enumProjectionType.GaussKruger_3:
                            // The cast binds to cenMer before the integer division: for a 3-degree
                            // zone, 117 gives 117 / 3 = 39.
                            zone = (int)cenMer / 3;
                            break;
                        case enumProjectionType.GaussKruger_6:
                            // For a 6-degree zone, a meridian of 117 gives (117 + 3) / 6 = 20.
                            zone = (int)(cenMer + 3) / 6;
                            break;
                    }
                    // The expected name is the template name with %ZN% replaced by the zone
                    // number, e.g. "X_%ZN%" with zone 39 becomes "X_39".
                    expectedName = templateDataPCS.Name.Replace("%ZN%", zone.ToString());
                }
                // String.Equals here is ordinal and case-sensitive, so names differing only in
                // case are reported.
                if (!checkDataPCS.Name.Equals(expectedName))
                {
                    string faultDesc =
                        $"投影坐标系名称不一致，应为{expectedName}" + ",错为" + checkDataPCS.Name + "。";
                    crc.Add(CheckRecord.Create(checkDataSource, checkRule, enumRecordType.ErrorData, enumFaultType.None,
                        faultDesc, 1, locationPoint));
                }
                //投影名称
                if (!checkDataPCS.Projection.Name.Equals(templateDataPCS.Projection.Name))
                {
                    // Projection names are compared exactly, with no placeholder substitution.
                    string faultDesc = "投影名称不一致，应为" + templateDataPCS.Projection.Name + "，错为" +
                                       checkDataPCS.Projection.Name + "。";
                    crc.Add(CheckRecord.Create(checkDataSource, checkRule, enumRecordType.ErrorData, enumFaultType.None,
                        faultDesc, 1, locationPoint));
                }
                //投影中央经线
                if (Math.Abs(cenMer - checkDataCRSCenMer) > _NumericTolerence)
                {
                    // Both meridians come from the CentralMeridian property with the same flag.
                    // Only differences above 1E-12 are reported.
                    string faultDesc =
                        $"投影中央经线不一致，应为{cenMer}，错为{checkDataCRSCenMer}。";
                    crc.Add(CheckRecord.Create(checkDataSource, checkRule, enumRecordType.ErrorData, enumFaultType.None,
                        faultDesc, 1, locationPoint));
                }
            }
            catch (ParseCentralMeridianException ex)
            {
                // A parse failure becomes a run-error record carrying the exception message.
                // cenMer keeps the template value, and the false easting check below still uses
                // it.
                crc.Add(CheckRecord.Create(checkDataSource, checkRule, enumRecordType.ErrorCheckRun,
                     enumFaultType.None,
                        ex.Message, 1, locationPoint));
            }
            //东偏移量
            double templeteFalseEasting = templateDataPCS.FalseEasting;
            // A template false easting above 500001 is treated as carrying a zone prefix, so the
            // expected value is rebuilt from the zone of cenMer instead of copied.
            if (templateDataPCS.FalseEasting > 500001)
            {
                int zone = -1;
                switch (ProjectionType)
                {
                    case enumProjectionType.GaussKruger_3:
                        // Adding 1E-12 before truncation keeps a meridian computed as
                        // 116.9999999999999 from dropping to 116. It becomes 117.0000000000009,
                        // then zone 117 / 3 = 39.
                        zone = (int)(cenMer + _NumericTolerence) / 3;
                        break;
                    case enumProjectionType.GaussKruger_6:
                        zone = (int)(cenMer + 3 + _NumericTolerence) / 6;
                        break;
                }
                // Zone 39 gives 39 * 1000000 + 500000 = 39500000. If ProjectionType matches
                // neither case, zone -1 gives -500000.
                templeteFalseEasting = zone * 1000000 + 500000;
            }

            if (Math.Abs(checkDataPCS.FalseEasting - (templeteFalseEasting)) > _NumericTolerence)
            {
                // Both values are printed with twelve decimals, so a sub-epsilon display
                // difference cannot look like a match.
                string faultDesc = "投影坐标东偏移量不一致，应为" + templeteFalseEasting.ToString("0.000000000000") + "，错为" +
                                   checkDataPCS.FalseEasting.ToString("0.000000000000") + "。";
                crc.Add(CheckRecord.Create(checkDataSource, checkRule, enumRecordType.ErrorData, enumFaultType.None,
                    faultDesc, 1, locationPoint));
            }

            //北偏移量
            if (Math.Abs(checkDataPCS.FalseNorthing - templateDataPCS.FalseNorthing) > _NumericTolerence)
            {
                // False northing is compared directly with the template's, with no zone
                // adjustment.
                string faultDesc =
                    $"投影坐标北偏移量不一致，应为{templateDataPCS.FalseNorthing}，错为{checkDataPCS.FalseNorthing}。";
                crc.Add(CheckRecord.Create(checkDataSource, checkRule, enumRecordType.ErrorData, enumFaultType.None,
                    faultDesc, 1, locationPoint));
            }

            //线性单位
            ILinearUnit checkDataPcsLinearUnit = checkDataPCS.CoordinateUnit;
            // The linear unit is compared by name and by meters-per-unit. Both checks run, so one
            // mismatched unit can yield two records.
            ILinearUnit templateDataPcsLinearUnit = templateDataPCS.CoordinateUnit;
            if (!checkDataPcsLinearUnit.Name.Equals(templateDataPcsLinearUnit.Name))
            {
                string faultDesc = "线性单位名称不一致，应为" + templateDataPcsLinearUnit.Name + "，错为" +
                                   checkDataPcsLinearUnit.Name + "。";
                crc.Add(CheckRecord.Create(checkDataSource, checkRule, enumRecordType.ErrorData, enumFaultType.None,
                    faultDesc, 1, locationPoint));
            }

            if (Math.Abs(checkDataPcsLinearUnit.MetersPerUnit - templateDataPcsLinearUnit.MetersPerUnit) >
                _NumericTolerence)
            {
                string faultDesc =
                    $"线性单位值不一致，应为{templateDataPcsLinearUnit.MetersPerUnit}，错为{checkDataPcsLinearUnit.MetersPerUnit}。";
                crc.Add(CheckRecord.Create(checkDataSource, checkRule, enumRecordType.ErrorData, enumFaultType.None,
                    faultDesc, 1, locationPoint));
            }

            //大地坐标系
            IGeographicCoordinateSystem checkDataGcs = checkDataPCS.GeographicCoordinateSystem;
            IGeographicCoordinateSystem templateDataGcs = templateDataPCS.GeographicCoordinateSystem;

            // The geographic system under the projected one goes through the same checks as a
            // stand-alone geographic system. Its records are merged into this collection.
            crc.Add(CheckGCS(checkDataSource, checkRule, checkDataGcs, templateDataGcs));

            return crc;
        }

        /// <summary>
        /// Compares the geographic system's name, prime meridian, datum (which includes its
        /// spheroid) and angular unit. Each mismatching property adds its own record, so several
        /// records can come from one dataset.
        /// </summary>
        public CheckRecordCollection CheckGCS(ICheckDataSource checkDataSource, ICheckRule checkRule,
            IGeographicCoordinateSystem checkDataGCS, IGeographicCoordinateSystem templateDataGCS)
        {
            CheckRecordCollection crc = new CheckRecordCollection();
            // A name mismatch does not stop the later checks; every component is still compared.
            if (!checkDataGCS.Name.Equals(templateDataGCS.Name))
            {
                string faultDesc = "地理坐标系名称不一致，应为" + templateDataGCS.Name + "，错为" + checkDataGCS.Name + "。";
                crc.Add(CheckRecord.Create(checkDataSource, checkRule, enumRecordType.ErrorData, enumFaultType.None,
                    faultDesc, 1, locationPoint));
            }

            //起始子午线
            IPrimeMeridian checkDataPM = checkDataGCS.PrimeMeridian;
            IPrimeMeridian templateDataPM = templateDataGCS.PrimeMeridian;;
            // Prime meridian and datum results are appended in that order, ahead of the angular
            // unit records.
            crc.Add(CheckPrimeMeridian(checkDataSource, checkRule, checkDataPM, templateDataPM));
            crc.Add(CheckDatum(checkDataSource, checkRule, checkDataGCS.Datum, templateDataGCS.Datum));
            IAngularUnit checkDataGcsAngularUnit = checkDataGCS.CoordinateUnit;
            IAngularUnit templateDataGcsAngularUnit = templateDataGCS.CoordinateUnit;

            // The angular unit is compared by name and separately by radians-per-unit, mirroring
            // the linear unit check in CheckPCS.
            if (!checkDataGcsAngularUnit.Name.Equals(templateDataGcsAngularUnit.Name))
            {
                string faultDesc = "地理坐标系单位角度名称不一致，应为" + templateDataGcsAngularUnit.Name + "，错为" +
                                   checkDataGcsAngularUnit.Name + "。";
                crc.Add(CheckRecord.Create(checkDataSource, checkRule, enumRecordType.ErrorData, enumFaultType.None,
                    faultDesc, 1, locationPoint));
            }

            if (Math.Abs(checkDataGcsAngularUnit.RadiansPerUnit - templateDataGcsAngularUnit.RadiansPerUnit) >
                _NumericTolerence)
            {
                string faultDesc =
                    $"地理坐标系单位角度值不一致，应为{templateDataGcsAngularUnit.RadiansPerUnit}，错为{checkDataGcsAngularUnit.RadiansPerUnit}。";
                crc.Add(CheckRecord.Create(checkDataSource, checkRule, enumRecordType.ErrorData, enumFaultType.None,
                    faultDesc, 1, locationPoint));
            }

            return crc;
        }

        /// <summary>
        /// Compares prime meridian name and longitude. The longitude is compared as returned by the
        /// property, with the 1E-12 epsilon.
        /// </summary>
        public CheckRecordCollection CheckPrimeMeridian(ICheckDataSource checkDataSource, ICheckRule checkRule,
            IPrimeMeridian checkDataPrimeMeridian, IPrimeMeridian templateDataPrimeMeridian)
        {
            CheckRecordCollection crc = new CheckRecordCollection();
            if (!checkDataPrimeMeridian.Name.Equals(templateDataPrimeMeridian.Name))
            {
                string faultDesc = "起始子午线名称不一致，应为为" + templateDataPrimeMeridian.Name + "，错为" +
                                   checkDataPrimeMeridian.Name + "。";
                crc.Add(CheckRecord.Create(checkDataSource, checkRule, enumRecordType.ErrorData, enumFaultType.None,
                    faultDesc, 1, locationPoint));
            }

            if (Math.Abs(checkDataPrimeMeridian.Longitude - templateDataPrimeMeridian.Longitude) > _NumericTolerence)
            {
                string faultDesc =
                    $"起始子午线值不一致，应为为{templateDataPrimeMeridian.Longitude}，错为{checkDataPrimeMeridian.Longitude}。";
                crc.Add(CheckRecord.Create(checkDataSource, checkRule, enumRecordType.ErrorData, enumFaultType.None,
                    faultDesc, 1, locationPoint));
            }

            return crc;
        }

        /// <summary>
        /// Compares only the datum name, then delegates the ellipsoid comparison to CheckSpheroid.
        /// </summary>
        public CheckRecordCollection CheckDatum(ICheckDataSource checkDataSource, ICheckRule checkRule,
            IDatum checkDataDatum, IDatum templateDataDatum)
        {
            //不检查Bursa Wolf参数
            CheckRecordCollection crc = new CheckRecordCollection();
            if (!checkDataDatum.Name.Equals(templateDataDatum.Name))
            {
                string faultDesc = "基准名称不一致，应为" + templateDataDatum.Name + "，错为" + checkDataDatum.Name + "。";
                crc.Add(CheckRecord.Create(checkDataSource, checkRule, enumRecordType.ErrorData, enumFaultType.None,
                    faultDesc, 1, locationPoint));
            }

            // The spheroid check runs even when the datum names differ, so a wrong datum usually
            // adds several records.
            crc.Add(CheckSpheroid(checkDataSource, checkRule, checkDataDatum.Spheroid, templateDataDatum.Spheroid));
            return crc;
        }

        /// <summary>
        /// Compares spheroid name, flattening, semi-minor axis and semi-major axis. Each gives an
        /// independent record, so up to four records are possible.
        /// </summary>
        public CheckRecordCollection CheckSpheroid(ICheckDataSource checkDataSource, ICheckRule checkRule,
            ISpheroid checkDataSpheroid, ISpheroid templateDataSpheroid)
        {
            CheckRecordCollection crc = new CheckRecordCollection();
            if (!checkDataSpheroid.Name.Equals(templateDataSpheroid.Name))
            {
                string faultDesc = "椭球名称不一致，应为" + templateDataSpheroid.Name + "，错为" + checkDataSpheroid.Name + "。";
                crc.Add(CheckRecord.Create(checkDataSource, checkRule, enumRecordType.ErrorData, enumFaultType.None,
                    faultDesc, 1, locationPoint));
            }

            // All three numeric spheroid comparisons use the same absolute epsilon, whatever the
            // magnitude of the values.
            if (Math.Abs(checkDataSpheroid.Flattening - templateDataSpheroid.Flattening) > _NumericTolerence)
            {
                string faultDesc =
                    $"椭球扁率不一致，应为{templateDataSpheroid.Flattening}，错为{checkDataSpheroid.Flattening}。";
                crc.Add(CheckRecord.Create(checkDataSource, checkRule, enumRecordType.ErrorData, enumFaultType.None,
                    faultDesc, 1, locationPoint));
            }

            if (Math.Abs(checkDataSpheroid.SemiMinorAxis - templateDataSpheroid.SemiMinorAxis) >
                _NumericTolerence)
            {
                string faultDesc =
                    $"椭球短半轴不一致，应为{templateDataSpheroid.SemiMinorAxis}，错为{checkDataSpheroid.SemiMinorAxis}。";
                crc.Add(CheckRecord.Create(checkDataSource, checkRule, enumRecordType.ErrorData, enumFaultType.None,
                    faultDesc, 1, locationPoint));
            }

            if (Math.Abs(checkDataSpheroid.SemiMajorAxis - templateDataSpheroid.SemiMajorAxis) >
                _NumericTolerence)
            {
                string faultDesc =
                    $"椭球长半轴不一致，应为{templateDataSpheroid.SemiMajorAxis}，错为{checkDataSpheroid.SemiMajorAxis}。";
                crc.Add(CheckRecord.Create(checkDataSource, checkRule, enumRecordType.ErrorData, enumFaultType.None,
                    faultDesc, 1, locationPoint));
            }
            return crc;
        }

        public virtual double ParseCentralMeridian(ICheckDataSource checkDataSource, IProjectedCoordinateSystem templateDataPCS)
        {
            //非中央经线和带号方式，解析数据名字获取
            if (ProjParameterParseTool == null || string.IsNullOrWhiteSpace(CM_OR_ZONE_ConfigFile))
            {
                // Only the file name without directory or extension is parsed, so the data must be
                // named by the sheet naming scheme BasicMapName validates.
                string checkDataName = Path.GetFileNameWithoutExtension(checkDataSource.FullPath);
                string reason;
                // Names rejected by MapNameValidate throw instead of returning a guessed value.
                // The reason out value is not used in the message.
                if (!BasicMapName.MapNameValidate(checkDataName, out reason))
                {
                    throw new ParseCentralMeridianException("基础空间参考检查算子无法解析非标准命名数据" + checkDataName + "的中央经线，中央经线无法检查");
                }
                // The boolean argument selects the 3-degree rule only for GaussKruger_3. UTM uses
                // the same call as GaussKruger_6.
                switch (ProjectionType)
                {
                    case enumProjectionType.GaussKruger_3:
                        return BasicMapName.GetCentralMeridian(checkDataName, true);
                    case enumProjectionType.GaussKruger_6:
                        return BasicMapName.GetCentralMeridian(checkDataName, false);
                    case enumProjectionType.UTM:
                        return BasicMapName.GetCentralMeridian(checkDataName, false);
                    // Any other projection type cannot be derived from the name and is reported as
                    // unsupported.
                    default:
                        throw new ParseCentralMeridianException("基础空间参考检查算子不支持解析" + ProjectionType.ToDisplayName() + "的中央经线，中央经线无法检查");
                }
            }
            //从外部解析工具获取
            return Convert.ToDouble(ProjParameterParseTool.ParseCentralMeridian(CM_OR_ZONE_ConfigFile, checkDataSource.Name));
        }

        /// <summary>
        /// 定义空间参考模板文件来源
        /// </summary>
        [Parameter("空间参考定义源", typeof(enumSRSDefSource), "定义空间参考", "正确定义的空间参考模板文件来源",
            enumParameterType.Select, DisplayOrder = 1, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue(enumSRSDefSource.TemplateFile)]
        public enumSRSDefSource TemplateSource { get; set; }

        /// <summary>
        /// 空间参考模板文件
        /// </summary>
        [Parameter("模板数据", typeof(string), "定义空间参考", "正确定义的空间参考文件", enumParameterType.ExistingFile,
            DisplayOrder = 2, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue("*.prj")]
        [ParameterEnable(false, "TemplateSource", enumSRSDefSource.TemplateFile)]
        public string SRSTemplateFile { get; set; }

        /// <summary>
        /// Used only when TemplateSource is not TemplateFile. Execute requires this directory to
        /// exist and searches it for *.gdb or *.mdb definitions matched to the data source name.
        /// </summary>
        [Parameter("外部数据源", typeof(string), "定义空间参考", "定义正确空间参考的外部数据源配置值",
          enumParameterType.Folder, DisplayOrder = 3, CategoryDisplayOrder = 1)]
        [ParameterEnable(false, "TemplateSource", enumSRSDefSource.GlobalConfig)]
        public string SRSDefDataFolder { get; set; }

        /// <summary>
        /// Maps the checked data source's name to a definition file inside SRSDefDataFolder,
        /// through OutterDataParseTool.GetOutterMappingFiles.
        /// </summary>
        [Parameter("数据名称映射模板文件", typeof(string), "定义空间参考",
          "检查数据名称与参考数据名称的映射关系模板文件",
          enumParameterType.ExistingFile, DisplayOrder = 4, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue("")]
        [ParameterEnable(false, "TemplateSource", enumSRSDefSource.GlobalConfig)]
        public string DataNameMappingFile { get; set; }

        /// <summary>
        /// Maps each dataset name in the checked data to a dataset name inside the chosen
        /// definition file. Only the first mapped name is used.
        /// </summary>
        [Parameter("图层名称映射模板文件", typeof(string), "定义空间参考",
          "检查数据图层名称与下发数据图层名称的映射关系模板文件",
          enumParameterType.ExistingFile, DisplayOrder = 5, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue("")]
        [ParameterEnable(false, "TemplateSource", enumSRSDefSource.GlobalConfig)]
        public string DatasetNameMappingFile { get; set; }

        /// <summary>
        /// ProjectionType and CM_OR_ZONE_ConfigFile name this property in their ParameterEnable
        /// attributes.
        /// </summary>
        [Parameter("坐标系统类型", typeof(enumCRSType), "定义空间参考",
          "数据坐标系统的类型", enumParameterType.Select, DisplayOrder = 6, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue(enumCRSType.GCRS)]
        public enumCRSType CRSType { get; set; }

        /// <summary>
        /// When true, CheckSRS adds the CheckCustomCrs result for every dataset.
        /// </summary>
        [Parameter("是否检查自定义坐标系", typeof(bool), "定义空间参考",
        "是否检查当前坐标系为自定义坐标系", enumParameterType.Select,
        DisplayOrder = 7, CategoryDisplayOrder = 1)]
        public bool IsCheckCustomCrs { get; set; }

        //---------分辨率和拓扑容差------------------------------------------------//
        [Parameter("是否检查数据集的XY分辨率和拓扑容差", typeof(bool), "分辨率和拓扑容差",
          "是否检查数据集的XY分辨率和拓扑容差", enumParameterType.Select,
          DisplayOrder = 1, CategoryDisplayOrder = 2)]
        [ParameterDefaultValue(true)]
        public bool CheckFeatureDatasetXYRES_TOL { get; set; }

        /// <summary>
        /// Expected XY tolerance. The declared range excludes zero, and CheckTolerence compares
        /// against it with the 1E-12 epsilon.
        /// </summary>
        [Parameter("拓扑容差", typeof(double),
            "分辨率和拓扑容差", "平面拓扑容差值", enumParameterType.Select,
            DisplayOrder = 2, CategoryDisplayOrder = 2)]
        [ParameterEnable(false, "CheckFeatureDatasetXYRES_TOL", true)]
        [ParameterValueRange(0d, double.MaxValue, AllowEqualMin = false)]
        public double XYTolerence { get; set; }

        /// <summary>
        /// Expected XY resolution, compared in CheckResolution against the value read with the
        /// standard-units flag.
        /// </summary>
        [Parameter("XY分辨率", typeof(double),
            "分辨率和拓扑容差", "平面坐标精度", enumParameterType.Select,
            DisplayOrder = 3, CategoryDisplayOrder = 2)]
        [ParameterEnable(false, "CheckFeatureDatasetXYRES_TOL", true)]
        [ParameterValueRange(0d, double.MaxValue, AllowEqualMin = false)]
        public double XYResolution { get; set; }

        //---------投影坐标系参数------------------------------------------------//
        [Parameter("投影方式", typeof(enumProjectionType),
            "投影坐标系参数", "投影方式(投影坐标系检查有效)", enumParameterType.Select,
            DisplayOrder = 1, CategoryDisplayOrder = 3)]
        [ParameterDefaultValue(enumProjectionType.GaussKruger_3)]
        [ParameterEnable(false, "CRSType", enumCRSType.PCRS)]
        public enumProjectionType ProjectionType { get; set; }

        /// <summary>
        /// When set together with ProjParameterParseTool, ParseCentralMeridian reads central
        /// meridians through the tool instead of from file names.
        /// </summary>
        [Parameter("中央经线配置文件", typeof(string),
            "投影坐标系参数", "中央经线配置文件", enumParameterType.ExistingFile,
            DisplayOrder = 2, CategoryDisplayOrder = 3)]
        [ParameterDefaultValue("")]
        [ParameterEnable(false, "CRSType", enumCRSType.PCRS)]
        public string CM_OR_ZONE_ConfigFile { get; set; }

        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources,
            out string errorMsg)
        {
            errorMsg = "功能暂未实现";
            return true;
        }

        /// <summary>
        /// Runs each rule in turn against one data source. Every rule gets a fresh
        /// RecordCollection, which the finally block writes and clears, so a failure in one rule
        /// does not stop the next.
        /// </summary>
        public override void Execute(ICheckDataSource checkDataSource,
            ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            Log(enumOperatorState.Running, enumMessageType.LineInfo, $"开始检查数据{checkDataSource.Name}...", 0);
            // Stored so record creation and logging in the finally block can refer to the current
            // source and rule.
            CurrentCheckDataSource = checkDataSource;
            foreach (ICheckRule checkRule in ruleCollection)
            {
                // Clearing at the start of each rule keeps records from a previous rule out of
                // this rule's output.
                RecordCollection.Clear();
                CurrentCheckRule = checkRule;
                Log(enumOperatorState.Running, enumMessageType.LineInfo, $"规则{checkRule.Name}开始执行...", 0);
                // These are declared outside the try so the finally block can release them even
                // after an early continue or an exception.
                ISpatialReference templateDataSRS = null;
                string templateDataSrsDefFile = String.Empty;
                DatasetCache templateDatasetCache = null;
                DatasetCache checkDataDatasetCache = null;

                try
                {
                    Log(enumOperatorState.Running, enumMessageType.LineInfo, $"开始解析规则参数...", 1);
                    string errMsg;
                    // Every check below reads the parameter properties, so a failed parse ends the
                    // rule. The continue still runs the finally block, which writes the error
                    // record.
                    if (!ParseRuleParameter(checkRule, out errMsg))
                    {
                        string message = $"规则参数解析失败，退出检查! 失败原因:{errMsg}。";
                        RecordCollection.Add(
                            CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                enumRecordType.ErrorCheckRun,
                                enumFaultType.None, message));
                        Log(enumOperatorState.FatalError, enumMessageType.ErrorInfo, message, 80);
                        continue;
                    }
                    Log(enumOperatorState.Running, enumMessageType.TipInfo, $"开始验证规则参数...", 2);
                    // With a template file, one spatial reference is built once and shared by
                    // every dataset of the source.
                    if (TemplateSource == enumSRSDefSource.TemplateFile && !File.Exists(SRSTemplateFile))
                    {
                        string message = "空间参考模板文件'" + SRSTemplateFile + "'不存在，无法检查。";
                        CheckRecord crecord = CheckRecord.Create(checkDataSource, checkRule, enumRecordType.ErrorCheckRun,
                                                                   enumFaultType.None, message);
                        RecordCollection.Add(crecord);
                        Log(enumOperatorState.FatalError, enumMessageType.ErrorInfo, message, 75);
                        continue;
                    }

                    if (TemplateSource == enumSRSDefSource.TemplateFile)
                    {
                        templateDataSRS = SpatialReferenceUtil.CreateFromFile(SRSTemplateFile);
                    }
                    // Any other source requires the definition folder. A missing folder ends this
                    // rule with a run-error record.
                    if (TemplateSource != enumSRSDefSource.TemplateFile && !Directory.Exists(SRSDefDataFolder))
                    {
                        string message = "空间参考模板目录[" + SRSDefDataFolder + "]不存在，停止检查。";
                        CheckRecord crecord = CheckRecord.Create(checkDataSource, checkRule, enumRecordType.ErrorCheckRun,
                                                                   enumFaultType.None, message);
                        RecordCollection.Add(crecord);
                        Log(enumOperatorState.FatalError, enumMessageType.ErrorInfo, message, 75);
                        continue;
                    }
                    if (TemplateSource != enumSRSDefSource.TemplateFile)
                    {
                        // Finds definition geodatabases in the folder whose mapped name matches
                        // this data source, limited to *.gdb and *.mdb.
                        List<string> mappingDataFiles = OutterDataParseTool.GetOutterMappingFiles(SRSDefDataFolder,
                            DataNameMappingFile, checkDataSource.Name, "*.gdb|*.mdb");
                        if (mappingDataFiles == null || mappingDataFiles.Count < 1)
                        {
                            string message = $"依据映射文件{DataNameMappingFile}在目录{SRSDefDataFolder}中未找到{checkDataSource.Name}对应的空间参考定义文件。";
                            Log(enumOperatorState.FatalError, enumMessageType.ErrorInfo, message, 3);
                            RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                enumRecordType.ErrorCheckRun,
                                enumFaultType.None, message));
                            continue;
                        }

                        // Only the first matching file is used when several match.
                        templateDataSrsDefFile = mappingDataFiles[0];
                        Log(enumOperatorState.Running, enumMessageType.TipInfo,
                            $"数据{checkDataSource.Name}对应的空间参考定义文件为{templateDataSrsDefFile}。", 3);
                        Log(enumOperatorState.Running, enumMessageType.TipInfo, $"开始读取空间参考定义数据...", 3);

                        // A file geodatabase is a directory, so .gdb paths are tested with
                        // Directory.Exists and others, such as .mdb, with File.Exists.
                        if (templateDataSrsDefFile.EndsWith(".gdb", StringComparison.OrdinalIgnoreCase) ? !Directory.Exists(templateDataSrsDefFile) : !File.Exists(templateDataSrsDefFile))
                        {
                            string message = "空间参考模板[" + templateDataSrsDefFile + "]不存在，无法进行检查。";
                            CheckRecord crecord = CheckRecord.Create(checkDataSource, checkRule, enumRecordType.ErrorCheckRun,
                                                                       enumFaultType.None, message);
                            RecordCollection.Add(crecord);
                            Log(enumOperatorState.FatalError, enumMessageType.ErrorInfo, message, 75);
                            continue;
                        }
                        // The overload has already logged the cause. Here the rule just ends, with
                        // no check record for this failure.
                        if (!CacheDataset(templateDataSrsDefFile, out templateDatasetCache))
                        {
                            Log(enumOperatorState.FatalError, enumMessageType.ErrorInfo, $"读取空间参考定义数据失败，退出检查!",
                                75);
                            continue;
                        }
                    }
                    Log(enumOperatorState.Running, enumMessageType.TipInfo, $"开始读取检查数据集信息...", 5);
                    // Unlike the template read, a failure here adds a FatalError record as well as
                    // the log entry.
                    if (!CacheDataset(checkDataSource, out checkDataDatasetCache))
                    {
                        string message = $"读取检查数据集信息失败，无法检查，详见检查日志!";
                        Log(enumOperatorState.FatalError, enumMessageType.ErrorInfo, message, 75);
                        RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                            enumRecordType.FatalError,
                            enumFaultType.None, message));
                        continue;
                    }
                    Log(enumOperatorState.Running, enumMessageType.TipInfo, $"开始检查空间参考信息...", 25);

                    // Only datasets exposing IGeoDataset have a spatial reference; tables and
                    // other datasets are skipped. The query is lazy and is enumerated once by
                    // Count and again by foreach.
                    var datasetCollection = checkDataDatasetCache.DatasetCollection.Where(
                            d => d is IGeoDataset);
                    int pro = 25;
                    // Spreads progress from 25 to about 80 over the datasets: 5 datasets give a
                    // step of 11, while 7 give 7 and end at 74. Math.Max keeps an empty collection
                    // from dividing by zero.
                    int proStep = 55 / Math.Max(1, datasetCollection.Count());

                    foreach (IDataset dataset in datasetCollection)
                    {
                        ISpatialReference datasetTemplateSRS;
                        if (TemplateSource == enumSRSDefSource.TemplateFile)
                        {
                            datasetTemplateSRS = templateDataSRS;
                        }
                        else
                        {
                            // Each dataset's name is mapped to a template dataset name. An empty
                            // or null result means the dataset has no counterpart.
                            List<string> mappingDataTempNames =
                                OutterDataParseTool.GetOutterMappingName(DatasetNameMappingFile, dataset.Name);
                            if (mappingDataTempNames == null || mappingDataTempNames.Count < 1)
                            {
                                string message = $"依据映射文件{DatasetNameMappingFile}在{templateDataSrsDefFile}中未找到{dataset.Name}对应的数据集。";
                                Log(enumOperatorState.FatalError, enumMessageType.ErrorInfo,
                                    "依据映射文件" + DatasetNameMappingFile + "在" + templateDataSrsDefFile + "中未找到" + dataset.Name + "对应的数据集。",
                                    pro);
                                RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                    enumRecordType.ErrorCheckRun,
                                    enumFaultType.None, message));
                                pro += proStep;
                                // break, not continue, so the first unmapped dataset ends the
                                // comparison of all remaining datasets for this rule.
                                break;
                            }

                            string mappingDataTempName = mappingDataTempNames[0];
                            //从检查数据集空间参考模板中读取相应数据集
                            IDataset templateDatasetName = templateDatasetCache.QueryDataset(mappingDataTempName);
                            if (templateDatasetName == null || !(templateDatasetName is IGeoDataset))
                            {
                                string message =
                                    $"{templateDataSrsDefFile}中没有名称为{mappingDataTempName}的数据集(IGeodataset)。";
                                Log(enumOperatorState.FatalError, enumMessageType.ErrorInfo, message, pro);
                                RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                                    enumRecordType.ErrorCheckRun,
                                    enumFaultType.None, message));
                                pro += proStep;
                                break;
                            }
                            // Each dataset's template reference is fetched from the cache and
                            // released after its comparison.
                            datasetTemplateSRS = (templateDatasetName as IGeoDataset).SpatialReference;
                        }
                        // Must be set before CheckSRS, because the tolerance and resolution checks
                        // read this field.
                        mCurrentDatasetIsRasterDataset = dataset is IRasterDataset;
                        ISpatialReference checkDataSRS = (dataset as IGeoDataset).SpatialReference;
                        //202365 判断若检查数据为栅格且空间参考为未定义，则读取当前栅格路径下的相同名字的点文件
                        if (checkDataSRS is IUnknownCoordinateSystem && dataset.Workspace is IRasterWorkspace)
                        {
                            // An undefined reference on a raster falls back to a .prj beside the
                            // source file with the same base name. For example, a source at
                            // "dir\a.tif" looks for "dir\a.prj"; if it is absent, the unknown
                            // reference is kept.
                            string rastName = Path.GetFileNameWithoutExtension(checkDataSource.FullPath);
                            string fileDir = Path.GetDirectoryName(checkDataSource.FullPath);
                            string prjName = fileDir + "\\" + rastName + ".prj";
                            if (File.Exists(prjName))
                                checkDataSRS = SpatialReferenceUtil.CreateFromFile(prjName);
                        }

                        // Records are recreated with the dataset name and "层" prefixed to each
                        // description, so messages from different datasets can be told apart.
                        RecordCollection.Add(CheckSRS(checkDataSource, checkRule, checkDataSRS,
                                datasetTemplateSRS)
                            .Select(r => CheckRecord.Create(r.CheckDataSource, r.CheckRule, r.RecordType,
                                r.FaultType, dataset.Name + "层" + r.FaultDescription, r.FaultCount,
                                r.LocationGeometry)));
                        pro += proStep;
                        // Only per-dataset template references are released here. The shared
                        // template file reference is released once, in the finally block.
                        if (!(TemplateSource == enumSRSDefSource.TemplateFile)) ComReleaser.ReleaseCOMObject(datasetTemplateSRS);
                    }
                }
                catch (Exception ex)
                {
                    // Any unexpected exception ends only this rule. It is logged with its stack
                    // trace and recorded as a run error.
                    string message = $"规则[{checkRule.Name}]执行异常:{ex.Message}";
                    Log(enumOperatorState.Running, enumMessageType.ErrorInfo,  message + $", 位置:{ex.StackTrace}。", 80);
                    CheckRecord cr = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                        enumRecordType.ErrorCheckRun,
                        enumFaultType.None, message + "。");
                    RecordCollection.Add(cr);
                }
                finally
                {
                    // Runs after success, continue or exception, releasing the template reference
                    // and both caches for this rule. The template cache is released only when it
                    // was created.
                    ComReleaser.ReleaseCOMObject(templateDataSRS);
                    if (templateDatasetCache!=null) ComReleaser.ReleaseCOMObject(templateDatasetCache);
                    ComReleaser.ReleaseCOMObject(checkDataDatasetCache);
                    // A rule that produced no records still gets a single info record, "没有错误。", so
                    // every rule leaves output.
                    if (RecordCollection.RecordCount == 0)
                    {
                        CheckRecord cr = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                            enumRecordType.Info,
                            enumFaultType.None, "没有错误。");
                        RecordCollection.Add(cr);
                    }
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running,
                        enumMessageType.TipInfo,
                        $"开始输出{RecordCollection.RecordCount}检查意见。", 90);
                    // Writes this rule's records before clearing, so the next rule starts empty.
                    CheckRecordWriter.Write(RecordCollection);
                    RecordCollection.Clear();
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Idle,
                        enumMessageType.TipInfo, $"完成{checkRule.Name}的执行。", 100);
                }
            }
        }
    }
}
