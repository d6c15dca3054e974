/*
 * Validates the datasets named in a GeoObjectValue against the workspace opened from a data path
 * before a check runs. CheckGeoObjectValue looks up each named dataset, counts its rows under its
 * where clause, and sorts names into missing, bad-filter and empty lists while copying the usable
 * entries into a new GeoObjectValue. CheckGeoObjectValueWithRecords calls it and turns each list
 * into Error records on the caller's collection, and fails when no dataset survives.
 * CheckErrorGeometry scans feature classes on its own for empty or negative-area shapes and
 * reports them as Warning records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAMELIO.Data.ArcGIS;
using System.IO;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace DRAMELIO.Check.PriorCheck
{
    public static class PriorCheckUtil
    {
        /// <summary>
        /// Returns true only when every named dataset exists and none of the count queries threw.
        /// Empty datasets never affect the result: they are reported through emptyDatasetNames and
        /// are dropped from outGeoObjectValue only when excludeEmptyDataset is true.
        /// </summary>
        public static bool CheckGeoObjectValue(GeoObjectValue geoObjectValue, string dataFullPath, 
            out GeoObjectValue outGeoObjectValue, out string[] inexistentDatasets, out string[] invalidFilterDatasets, out string[] emptyDatasetNames, bool excludeEmptyDataset = true)
        {
            // The output keeps the input's AllowMulti, AllowFilter and AllowType flags but starts
            // with no datasets. Entries are added only as they pass the checks below, in input
            // order.
            outGeoObjectValue = new GeoObjectValue(geoObjectValue.AllowMulti, geoObjectValue.AllowFilter, geoObjectValue.AllowType);
            // The factory, workspace, cache and any query filters are registered with this
            // releaser, so they are released when the using block ends, after the out arrays are
            // filled.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(dataFullPath);
                comReleaser.ManageLifetime(workspaceFactory);
                IWorkspace workspace = workspaceFactory.OpenWorkspace(dataFullPath);
                comReleaser.ManageLifetime(workspace);
                DatasetCache cache = workspace.CacheDataset();
                cache.ManageLifeTime(comReleaser);
                List<string> lacked = new List<string>();
                List<string> filter = new List<string>();
                List<string> emptyDataset = new List<string>();
                foreach (GeoObjectValue.DatasetObjectValue objValue in geoObjectValue.DatasetObjects)
                {
                    // The dataset type maps through ToEsriDatasetType, so the lookup matches on
                    // both name and broad type. A name that exists only under another type comes
                    // back null and is reported as missing.
                    IDataset dataset = cache.QueryDataset(objValue.Name, objValue.Type.ToEsriDatasetType());
                    if (dataset == null)
                    {
                        lacked.Add(objValue.Name);
                        continue;
                    }
                    if (dataset is IFeatureClass)
                    {
                        IFeatureClass fc = dataset as IFeatureClass;
                        // With no where clause the filter stays null and FeatureCount counts every
                        // feature. A feature class is therefore always counted, so an unfiltered
                        // empty layer is still caught.
                        IQueryFilter filterObj = null;
                        if (!string.IsNullOrWhiteSpace(objValue.Wherecause))
                        {
                            IQueryFilter tempFilter = new QueryFilterClass();
                            tempFilter.WhereClause = objValue.Wherecause;
                            filterObj = tempFilter;
                            // Only the OID field is requested, which is enough for a count.
                            filterObj.AddField(fc.OIDFieldName);
                        }
                        if (filterObj != null) comReleaser.ManageLifetime(filterObj);
                        // Any exception from the count query counts as an invalid filter, whatever
                        // its cause. Such a dataset is left out of the output and makes the method
                        // return false.
                        try
                        {
                            int count = fc.FeatureCount(filterObj);
                            if (count < 1)
                            {
                                emptyDataset.Add(objValue.Name);
                                // When empty datasets are kept, the entry falls through and is
                                // added even though it is also listed as empty.
                                if (excludeEmptyDataset) continue;
                            }
                            outGeoObjectValue.AddDatasetObjValue(objValue.Name, objValue.Type, objValue.Wherecause);                            
                        }
                        catch
                        {
                            filter.Add(objValue.Name);
                        }
                    }
                    else if (dataset is ITable)
                    {
                        // Tables are counted only when they carry a where clause. An unfiltered
                        // table is added without a count, so it is never reported as empty.
                        if (!string.IsNullOrWhiteSpace(objValue.Wherecause))
                        {
                            ITable table = dataset as ITable;
                            IQueryFilter filterObj = null;
                            if (!string.IsNullOrWhiteSpace(objValue.Wherecause))
                            {
                                IQueryFilter tempFilter = new QueryFilterClass();
                                tempFilter.WhereClause = objValue.Wherecause;
                                filterObj = tempFilter;
                                filterObj.AddField(table.OIDFieldName);
                            }
                            if (filterObj != null) comReleaser.ManageLifetime(filterObj);
                            try
                            {
                                int count = table.RowCount(filterObj);
                                if (count < 1)
                                {
                                    emptyDataset.Add(objValue.Name);
                                    if (excludeEmptyDataset) continue;
                                }
                                outGeoObjectValue.AddDatasetObjValue(objValue.Name, objValue.Type, objValue.Wherecause);
                            }
                            catch
                            {
                                filter.Add(objValue.Name);
                            }
                        }
                        else
                        {
                            outGeoObjectValue.AddDatasetObjValue(objValue.Name, objValue.Type, objValue.Wherecause);
                        }
                    }
                    else
                    {
                        // Other dataset types, such as rasters, are passed through once they are
                        // found, with no count or filter check.
                        outGeoObjectValue.AddDatasetObjValue(objValue.Name, objValue.Type, objValue.Wherecause);
                    }
                }
                inexistentDatasets = lacked.ToArray();
                invalidFilterDatasets = filter.ToArray();
                emptyDatasetNames = emptyDataset.ToArray();
                // For example, one missing layer and one empty layer give false. Only an empty
                // layer gives true, with that name in emptyDatasetNames.
                return (lacked.Count < 1) && (filter.Count < 1);
            }
        }

        /// <summary>
        /// Returns true when no warning was produced. Each feature class yields at most two
        /// records, one for empty shapes and one for negative areas, each listing all offending
        /// OIDs.
        /// </summary>
        public static bool CheckErrorGeometry(ICheckDataSource checkDataSource, ICheckRule checkRule, GeoObjectValue geoObjectValue,
            out CheckRecordCollection checkRecordCollection)
        {
            IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(checkDataSource.FullPath);
            IWorkspace workspace = workspaceFactory.OpenWorkspace(checkDataSource.FullPath);
            checkRecordCollection = new CheckRecordCollection();
            foreach (GeoObjectValue.DatasetObjectValue objValue in geoObjectValue.DatasetObjects)
            {
                // The OR leaves the mask unchanged only when objValue.Type sets no bits outside
                // the point, line and polygon flags. Tables, rasters and any mixed value with
                // other bits are skipped.
                if ((objValue.Type | (enumDatasetType.FEATURECLASSPOINT | enumDatasetType.FEATURECLASSLINE | enumDatasetType.FEATURECLASSPOLYGON)) == (enumDatasetType.FEATURECLASSPOINT | enumDatasetType.FEATURECLASSLINE | enumDatasetType.FEATURECLASSPOLYGON))
                {
                    List<int> errorEmptyList = new List<int>();
                    List<int> errorNegativeAreaList = new List<int>();
                    IFeatureClass featureClass = workspace.OpenFeatureClass(objValue.Name);
                    // Every feature is read, and the entry's Wherecause is not applied here.
                    foreach (IFeature fea in featureClass.QueryFeature())
                    {
                        // A feature with a null or empty shape is recorded and skipped, so the
                        // area test below never sees a missing geometry.
                        if ((fea.Shape == null) || fea.Shape.IsEmpty)
                        {
                            errorEmptyList.Add(fea.OID);
                            continue;
                        }
                        // Only polygon shapes get the area test. Points and lines are checked just
                        // for emptiness.
                        if (fea.Shape.GeometryType == esriGeometryType.esriGeometryPolygon)
                        {
                            IArea area = fea.Shape as IArea;
                            if (area.Area < 0.0)
                            {
                                errorNegativeAreaList.Add(fea.OID);
                            }
                        }
                    }
                    if (errorEmptyList.Count > 0)
                    {
                        // The OIDs are joined with commas, so empty shapes at OIDs 4 and 9 produce
                        // one record containing "4,9". checkDataSource enters the message through
                        // its string form.
                        CheckRecord record = CheckRecord.Create(checkDataSource, checkRule, enumRecordType.Warning, enumFaultType.Normal, string.Format("{0}的{1}中ID为{2}的要素几何为空", checkDataSource, objValue.Name, string.Join(",", errorEmptyList)), 1, null);
                        checkRecordCollection.Add(record);
                    }
                    if (errorNegativeAreaList.Count > 0)
                    {
                        CheckRecord record = CheckRecord.Create(checkDataSource, checkRule, enumRecordType.Warning, enumFaultType.Normal, string.Format("{0}的{1}中ID为{2}的要素面积为负值", checkDataSource, objValue.Name, string.Join(",", errorNegativeAreaList)), 1, null);
                        checkRecordCollection.Add(record);
                    }
                }
            }
            return checkRecordCollection.RecordCount < 1;
        }

        public static bool CheckFieldExistence(string dataFullPath,
            string datasetName, string[] fieldNameArray, out string msg)
        {
            msg = String.Empty;

            IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(dataFullPath);
            var workspace = workspaceFactory.OpenWorkspace(dataFullPath);


            return true;
        }

        /// <summary>
        /// checkRecords must be non-null, because records are appended to it rather than replacing
        /// it. The boolean from CheckGeoObjectValue is not used. The outcome instead depends on
        /// whether any dataset survived into updatedCheckObject.
        /// </summary>
        public static bool CheckGeoObjectValueWithRecords(string dataPath,GeoObjectValue geoObject, ICheckDataSource currentCheckDataSource, ICheckRule currentCheckRule, ref CheckRecordCollection checkRecords, out GeoObjectValue updatedCheckObject,bool isExcludeEmptyDataSet = true)
        {
            try
            {
                string[] inexistentDataset, invalidFilterDatasets, emptyDatasetNames;
                PriorCheckUtil.CheckGeoObjectValue(geoObject, dataPath, out updatedCheckObject, out inexistentDataset,
                    out invalidFilterDatasets, out emptyDatasetNames,isExcludeEmptyDataSet);
                // The data path's file name without its extension labels every message. For
                // example, a path ending in "roads.gdb" is shown as "roads".
                string dataName = Path.GetFileNameWithoutExtension(dataPath);

                if (inexistentDataset != null)
                {
                    foreach (var name in inexistentDataset)
                    {
                        string msg = "数据[" + dataName + "]中不存在图层[" + name + "]。";
                        var record = CheckRecord.Create(currentCheckDataSource, currentCheckRule, enumRecordType.Error,
                            enumFaultType.Logic, msg, 0, null);
                        checkRecords.Add(record);
                    }
                }

                if (invalidFilterDatasets != null)
                {
                    foreach (var name in invalidFilterDatasets)
                    {
                        // The where clause shown comes from the input object, looked up by dataset
                        // name, because rejected entries never reach updatedCheckObject.
                        string msg = "数据[" + dataName + "]中图层[" + name + "]过滤条件[" + geoObject[name].Wherecause + "]设置有误。";
                        var record = CheckRecord.Create(currentCheckDataSource, currentCheckRule, enumRecordType.Error,
                            enumFaultType.Logic, msg, 0, null);
                        checkRecords.Add(record);
                    }
                }
                // Empty datasets are reported only when they were also excluded. When they are
                // kept, they stay in the check object and produce no record.
                if (isExcludeEmptyDataSet && emptyDatasetNames != null)
                {
                    foreach (var name in emptyDatasetNames)
                    {
                        string msg = "数据[" + dataName + "]中图层[" + name + "]要素数量为0。";
                        // When the layer has a where clause, the message says that no features
                        // matched that clause instead of saying the layer has no features.
                        msg = string.IsNullOrWhiteSpace(geoObject[name].Wherecause) ? msg : "数据[" + dataName + "]中[" + name + "]层满足过滤条件[" + geoObject[name].Wherecause + "]的要素数量为0。";
                        var record = CheckRecord.Create(currentCheckDataSource, currentCheckRule, enumRecordType.Error,
                            enumFaultType.Logic, msg, 0, null);
                        checkRecords.Add(record);
                    }
                }

                // An empty result is the only failure this method reports through its return
                // value. Missing or misfiltered layers still return true while at least one other
                // dataset remains.
                if (updatedCheckObject.DatasetObjCount > 0)
                    return true;
                else
                {
                    string msg = "数据[" + dataName + "]中存在0个要素层";
                    var record = CheckRecord.Create(currentCheckDataSource, currentCheckRule, enumRecordType.Error,
                        enumFaultType.Logic, msg, 0, null);
                    checkRecords.Add(record);
                    return false;
                }
            }
            catch (Exception ex)
            {
                string msg = ("检查对象合理性失败。" + "错误消息：" + ex.Message + "," + "错误堆栈：" + ex.StackTrace);
                // Every failure is rethrown as a plain Exception whose message carries the
                // original message and stack trace. Callers cannot catch a specific exception type
                // here.
                throw new Exception(msg);
            }
        }
    }
}
