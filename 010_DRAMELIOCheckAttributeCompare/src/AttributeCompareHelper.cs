/*
 * Compares attribute records between a "check" dataset and a "relate" dataset by reading each into
 * a dictionary keyed by the values of paired match fields. Initialize checks the pairings, opens
 * both workspaces, reads the field definitions of each side's first dataset object, and turns the
 * name arrays into paired CompareFieldName lists through GenerateCompareFields. CacheRecords then
 * reads each side's first dataset and stores one check-field value collection per distinct match
 * key, counting duplicate keys separately. Both sides of a pair share a CompareName, so a key
 * built from a check row can find the relate row with the same match values in the other
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

using DRAMELIO.Data.ArcGIS;

namespace DRAMELIO.Check.AttributeCompare
{
    public static class AttributeCompareHelper
    {
        /// <summary>
        /// Fills the two value dictionaries and the two duplicate-count maps. Match arrays and
        /// check arrays are paired by position, so element i of a check array corresponds to
        /// element i of its relate array. Any setup failure is thrown as an Exception rather than
        /// returned as an empty result.
        /// </summary>
        public static void Initialize(
            string checkDataFilePath,
            GeoObjectValue checkObjectValue,
            string relateDataFilePath,
            GeoObjectValue relateObjectValue,
            string[] checkMatchFieldNameArray,
            string[] relateMatchFieldNameArray,
            string[] checkCheckFieldNameArray,
            string[] relateCheckFieldNameArray,
            out Dictionary<FieldValueCollection, FieldValueCollection> checkValDic,
            out Dictionary<FieldValueCollection, FieldValueCollection> relateValDic,
            out Dictionary<FieldValueCollection, int> checkRepeatKeys,
            out Dictionary<FieldValueCollection, int> relateRepeatKeys)
        {
            // Pairing is by index, so unequal lengths would leave fields without partners; this is
            // checked before any workspace is opened.
            if (checkMatchFieldNameArray.Length != relateMatchFieldNameArray.Length)
            {
                throw new Exception("匹配字段设置错误,检查对象匹配字段数量与相关对象匹配字段数不一致");
            }

            if (checkCheckFieldNameArray.Length != relateCheckFieldNameArray.Length)
            {
                throw new Exception("检查字段对应设置错误,检查对象匹配字段数量与相关对象匹配字段数不一致");
            }

            // The out dictionaries get empty defaults here and are replaced by the CacheRecords
            // results further down.
            checkValDic = new Dictionary<FieldValueCollection, FieldValueCollection>();
            relateValDic = new Dictionary<FieldValueCollection, FieldValueCollection>();

            // Each COM object registered with ManageLifetime is released when this using block
            // ends, including when an exception is thrown part way through.
            using (ComReleaser localComReleaser = new ComReleaser())
            {
                IWorkspaceFactory checkWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(checkDataFilePath);
                localComReleaser.ManageLifetime(checkWorkspaceFactory);

                IWorkspaceFactory relateWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(relateDataFilePath);
                localComReleaser.ManageLifetime(relateWorkspaceFactory);

                IWorkspace checkDataWorkspace = WorkspaceFactoryExt.OpenWorkspace(checkWorkspaceFactory, checkDataFilePath);
                localComReleaser.ManageLifetime(checkDataWorkspace);

                IWorkspace relateDataWorkspace = WorkspaceFactoryExt.OpenWorkspace(relateWorkspaceFactory, relateDataFilePath);
                localComReleaser.ManageLifetime(relateDataWorkspace);

                IFields checkDatasetFields = null;
                IFields relateDatasetFields = null;

                // Only the first dataset object's fields are used for field lookup, matching the
                // dataset that CacheRecords reads.
                foreach (GeoObjectValue.DatasetObjectValue item in checkObjectValue.DatasetObjects)
                {
                    // A plain table is opened as a table; other dataset types are opened as
                    // feature classes.
                    if (item.Type == enumDatasetType.esriDTTable)
                    {
                        checkDatasetFields = checkDataWorkspace.OpenTable(item.Name).Fields;
                    }
                    else if ((item.Type | enumDatasetType.esriDTFeatureClass) == enumDatasetType.esriDTFeatureClass)
                    {
                        checkDatasetFields = checkDataWorkspace.OpenFeatureClass(item.Name).Fields;
                    }
                    else
                    {
                        // For any other type, opening as a feature class is tried first and then
                        // as a table; only if both fail is an error naming the object and its type
                        // thrown.
                        try
                        {
                            checkDatasetFields = checkDataWorkspace.OpenFeatureClass(item.Name).Fields;
                        }
                        catch
                        {
                            try
                            {
                                checkDatasetFields = checkDataWorkspace.OpenTable(item.Name).Fields;
                            }
                            catch
                            {
                                throw new Exception(string.Format("获取检查对象{0}(类型为{1})的字段信息失败", item.Name, item.Type));
                            }
                        }
                    }
                    // Only the first dataset object is read; the break stops the loop after one
                    // pass whatever its type.
                    break;
                }

                // The same first-object-only lookup as above, run against the relate workspace.
                foreach (GeoObjectValue.DatasetObjectValue item in relateObjectValue.DatasetObjects)
                {
                    if (item.Type == enumDatasetType.esriDTTable)
                    {
                        relateDatasetFields = relateDataWorkspace.OpenTable(item.Name).Fields;
                    }
                    else if ((item.Type | enumDatasetType.esriDTFeatureClass) == enumDatasetType.esriDTFeatureClass)
                    {
                        relateDatasetFields = relateDataWorkspace.OpenFeatureClass(item.Name).Fields;
                    }
                    else
                    {
                        try
                        {
                            relateDatasetFields = relateDataWorkspace.OpenFeatureClass(item.Name).Fields;
                        }
                        catch
                        {
                            try
                            {
                                relateDatasetFields = relateDataWorkspace.OpenTable(item.Name).Fields;
                            }
                            catch
                            {
                                throw new Exception(string.Format("获取相关对象{0}(类型为{1})的字段信息失败", item.Name, item.Type));
                            }
                        }
                    }
                    break;
                }

                // Field definitions are needed from both sides, since GenerateCompareFields looks
                // up names on each.
                if (checkDatasetFields != null && relateDatasetFields != null)
                {
                    List<CompareFieldName> checkMatchCompareFieldNames, relateMatchCompareFieldNames;
                    // Match fields are paired first; these become the dictionary keys.
                    GenerateCompareFields(
                        checkDatasetFields, checkMatchFieldNameArray,
                        relateDatasetFields, relateMatchFieldNameArray,
                        out checkMatchCompareFieldNames, out relateMatchCompareFieldNames);

                    List<CompareFieldName> checkCheckCompareFieldNames, relateCheckCompareFieldNames;
                    // Check fields are paired in the same way; these become the dictionary values
                    // that are compared later.
                    GenerateCompareFields(
                        checkDatasetFields, checkCheckFieldNameArray,
                        relateDatasetFields, relateCheckFieldNameArray,
                        out checkCheckCompareFieldNames, out relateCheckCompareFieldNames);

                    // CacheRecords opens its own workspace from the path, so the workspace opened
                    // here serves only to read field definitions.
                    checkValDic = CacheRecords(
                        checkDataFilePath, checkObjectValue,
                        checkMatchCompareFieldNames.ToArray(), checkCheckCompareFieldNames.ToArray(),
                        out checkRepeatKeys);

                    relateValDic = CacheRecords(
                        relateDataFilePath, relateObjectValue,
                        relateMatchCompareFieldNames.ToArray(), relateCheckCompareFieldNames.ToArray(),
                        out relateRepeatKeys);
                }
                else
                {
                    // When both sides are null, only the check-side message is reported.
                    if (checkDatasetFields == null) throw new Exception("检查对象不合法,无法读取字段信息");
                    else throw new Exception("相关对象不合法,无法读取字段信息");
                }

                WorkspaceFactoryExt.UnLock(checkWorkspaceFactory);
                WorkspaceFactoryExt.UnLock(relateWorkspaceFactory);
            }

        }

        /// <summary>
        /// Builds two position-aligned lists, so element i of the check list and element i of the
        /// relate list describe the same field pair. It throws on unequal lengths or on a name that
        /// is not found, so a partial list is never returned.
        /// </summary>
        private static void GenerateCompareFields(
            IFields checkFields,
            string[] checkFieldNameArray,
            IFields relateFields,
            string[] relateFieldNameArray,
            out List<CompareFieldName> checkCompareFieldNames,
            out List<CompareFieldName> relateCompareFieldNames)
        {
            if (checkFieldNameArray.Length != relateFieldNameArray.Length)
            {
                throw new Exception("检查字段数量与相关字段数量不一致,无法构造字段对应关系");
            }

            checkCompareFieldNames = new List<CompareFieldName>();
            relateCompareFieldNames = new List<CompareFieldName>();

            for (int i = 0; i < checkFieldNameArray.Length; i++)
            {
                string checkName = checkFieldNameArray[i];
                string relateName = relateFieldNameArray[i];
                // FindField returns -1 when the name is not present, which the checks below treat
                // as an error.
                int checkIndex = checkFields.FindField(checkName);
                int relateIndex = relateFields.FindField(relateName);

                if (checkIndex < 0)
                {
                    throw new Exception("检查数据对象中不存在字段" + checkName);
                }

                if (relateIndex < 0)
                {
                    throw new Exception("相关数据对象中不存在字段" + relateName);
                }

                // A pair with a float field on either side is compared within a tolerance, or
                // by text against the other type, so its values cannot take part in the hash.
                bool isFloat = IsFloatField(checkFields.Field[checkIndex]) || IsFloatField(relateFields.Field[relateIndex]);

                // Both entries get the same CompareName, so they are equal as keys. For example,
                // check field CODE paired with relate field BM gives "CODE@BM" on both sides, each
                // with its own original name and index.
                CompareFieldName checkFieldStruct = new CompareFieldName
                {
                    CompareName = checkName + "@" + relateName,
                    OriginalName = checkName,
                    OriginalIndex = checkIndex,
                    IsFloat = isFloat
                };

                CompareFieldName relateFieldStruct = new CompareFieldName
                {
                    CompareName = checkName + "@" + relateName,
                    OriginalName = relateName,
                    OriginalIndex = relateIndex,
                    IsFloat = isFloat
                };

                checkCompareFieldNames.Add(checkFieldStruct);

                relateCompareFieldNames.Add(relateFieldStruct);
            }
        }

        /// <summary>
        /// Only Double and Single fields count as float; integer, text and other field types are
        /// hashed by value.
        /// </summary>
        private static bool IsFloatField(IField field)
        {
            return field.Type == esriFieldType.esriFieldTypeDouble || field.Type == esriFieldType.esriFieldTypeSingle;
        }

        /// <summary>
        /// Returns a map from each distinct match-value collection to the check-field values of the
        /// first row that had it. repeatKeys ends up holding the total number of rows for each key
        /// that appeared more than once.
        /// </summary>
        private static Dictionary<FieldValueCollection, FieldValueCollection> CacheRecords(
            string dataPath,
            GeoObjectValue objectValue,
            CompareFieldName[] matchFieldNameArray,
            CompareFieldName[] checkFieldNameArray,
            out Dictionary<FieldValueCollection, int> repeatKeys)
        {
            repeatKeys = new Dictionary<FieldValueCollection, int>();

            using (ComReleaser localComReleaser = new ComReleaser())
            {
                IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(dataPath);
                localComReleaser.ManageLifetime(workspaceFactory);

                IWorkspace datasetWorkspace = WorkspaceFactoryExt.OpenWorkspace(workspaceFactory, dataPath);
                localComReleaser.ManageLifetime(datasetWorkspace);

                DatasetCache datasetCache = WorkspaceExt.QueryDataset(datasetWorkspace);

                // Only the first name in DatasetNames is read, even if the object lists more.
                IDataset readDataset = datasetCache.QueryDataset(objectValue.DatasetNames[0]);
                if (readDataset == null)
                {
                    throw new Exception(dataPath + "中不存在名称为" + objectValue.DatasetNames[0] + "的数据表");
                }

                // Both feature classes and plain tables satisfy ITable, so this check passes for
                // either and rejects anything else.
                if (!(readDataset is ITable))
                {
                    throw new Exception("无法将" + dataPath + "中的" + readDataset.Name + "转换为数据表对象");
                }

                Dictionary<FieldValueCollection, FieldValueCollection> dic = new Dictionary<FieldValueCollection, FieldValueCollection>();
                IQueryFilter queryFilter = null;
                // A blank or whitespace where clause leaves the filter null, so every row is read.
                if (!string.IsNullOrWhiteSpace(objectValue[readDataset.Name].Wherecause))
                {
                    queryFilter = new QueryFilterClass
                    {
                        WhereClause = objectValue[readDataset.Name].Wherecause
                    };
                }

                // Feature classes are read through QueryFeature and other tables through QueryRow
                // below; the per-row logic in the two branches is the same.
                if (readDataset is IFeatureClass)
                {
                    IFeatureClass readFeatureClass = readDataset as IFeatureClass;
                    // The true argument asks for a recycling cursor, so each row's values are read
                    // inside its own iteration.
                    foreach (IFeature readFeature in readFeatureClass.QueryFeature(queryFilter, true))
                    {
                        FieldValueCollection matchFieldValueCollection = new FieldValueCollection(readDataset.Name);

                        // Match values are keyed by CompareName, so the same pair yields equal
                        // keys on both sides when the values are equal.
                        foreach (CompareFieldName matchFieldName in matchFieldNameArray)
                        {
                            object val = readFeature.get_Value(matchFieldName.OriginalIndex);
                            matchFieldValueCollection.Add(
                                matchFieldName, val, readFeature.GetFieldValueType(matchFieldName.OriginalName), false);
                        }

                        // A key seen before counts as a duplicate. Its second occurrence sets the
                        // count to 2 and each further one adds 1, so three rows with key K leave
                        // repeatKeys[K] = 3 while dic keeps only the first row's check values.
                        if (dic.ContainsKey(matchFieldValueCollection))
                        {
                            //如果重复，记录重复次数
                            if (repeatKeys.ContainsKey(matchFieldValueCollection)) repeatKeys[matchFieldValueCollection] += 1;
                            else repeatKeys[matchFieldValueCollection] = 2;
                        }
                        else
                        {
                            // Check-field values are read only for the first row with a given key.
                            FieldValueCollection fvc = new FieldValueCollection(readDataset.Name);
                            foreach (CompareFieldName checkFieldName in checkFieldNameArray)
                            {
                                object val = readFeature.get_Value(checkFieldName.OriginalIndex);
                                fvc.Add(checkFieldName, val, readFeature.GetFieldValueType(checkFieldName.OriginalName), false);
                            }

                            dic.Add(matchFieldValueCollection, fvc);
                        }
                    }
                }
                else
                {
                    // Plain-table branch: the same key building, duplicate counting and value
                    // caching as the feature-class branch, using IRow.
                    ITable readTable = readDataset as ITable;

                    foreach (IRow readRow in readTable.QueryRow(queryFilter, true))
                    {
                        FieldValueCollection matchFieldValueCollection = new FieldValueCollection(readDataset.Name);

                        foreach (CompareFieldName matchFieldName in matchFieldNameArray)
                        {
                            object val = readRow.get_Value(matchFieldName.OriginalIndex);
                            matchFieldValueCollection.Add(
                                matchFieldName, val, readRow.GetFieldValueType(matchFieldName.OriginalName), false);
                        }

                        if (dic.ContainsKey(matchFieldValueCollection))
                        {
                            //如果重复，记录重复次数
                            if (repeatKeys.ContainsKey(matchFieldValueCollection)) repeatKeys[matchFieldValueCollection] += 1;
                            else repeatKeys[matchFieldValueCollection] = 2;
                        }
                        else
                        {
                            FieldValueCollection fvc = new FieldValueCollection(readDataset.Name);
                            foreach (CompareFieldName checkFieldName in checkFieldNameArray)
                            {
                                object val = readRow.get_Value(checkFieldName.OriginalIndex);
                                fvc.Add(checkFieldName, val, readRow.GetFieldValueType(checkFieldName.OriginalName), false);
                            }

                            dic.Add(matchFieldValueCollection, fvc);
                        }
                    }
                }

                datasetCache.Clear(true);

                // The dictionary is returned only after the workspace factory has been unlocked.
                WorkspaceFactoryExt.UnLock(workspaceFactory);

                return dic;
            }
        }
    }

}
