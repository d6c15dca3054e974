/*
 * Turns a selection set of flagged features into CheckRecords, one error record per feature ID,
 * stating the layer name, the ID and either a caller-supplied text or up to five IDs of related
 * features found by a spatial query. Every method runs the same loop: read each ID, build and add
 * its record, release the COM objects, then ask a fresh MaxOutputResult whether the cap is passed,
 * adding its summary and stopping if so. The overloads taking minAreaOrLength skip features whose
 * ResultFilter.CalGeometryValue is below it. The Buffer variants query related features with a
 * buffered shape but record the unbuffered one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using DRAMELIO.Data.ArcGIS;

namespace DRAMELIO.Check.FeatureRelation
{
    /// <summary>
    /// 有些规则完成检查后，对错误结果进行详细写入
    /// </summary>
    public static class ResultWrite
    {
        /// <summary>
        /// 输出当前图层的错误信息
        /// </summary>
        /// <param name="checkObjectFeatureClass"></param>
        /// <param name="filterSelectionSetOnCheckData"></param>
        /// <param name="relatedObjectFeatureClass"></param>
        /// <param name="partErrorDescriptionInfo"></param>
        /// <param name="currentCheckDataSource"></param>
        /// <param name="currentCheckRule"></param>
        /// <param name="MaxAllowResultNum"></param>
        /// <returns></returns>
        public static CheckRecordCollection WriteErrorResult(IFeatureClass checkObjectFeatureClass,
                                                ISelectionSet filterSelectionSetOnCheckData,
                                                IFeatureClass relatedObjectFeatureClass,
                                                string partErrorDescriptionInfo,
                                                ICheckDataSource currentCheckDataSource,
                                                ICheckRule currentCheckRule,
                                                int MaxAllowResultNum)
        {
            // An empty selection set returns an empty collection without opening the ID
            // enumerator.
            CheckRecordCollection checkRecordCollection = new CheckRecordCollection();
            if (filterSelectionSetOnCheckData.Count > 0)
            {
                #region 检查出来的结果写入错误记录
                // A new instance per call means the cap counts only this call's records. With
                // MaxAllowResultNum 2 and five IDs, three detailed records are written, then the
                // summary, and the loop ends.
                MaxOutputResult maxOutputResult = new MaxOutputResult();//最大输出结果
                IEnumIDs filterEnumIDsOnCheckData = filterSelectionSetOnCheckData.IDs;

                // Resets the enumerator so that Next starts from the first ID.
                filterEnumIDsOnCheckData.Reset();
                int id = -1;
                // Next returns -1 once every ID has been read, which ends the loop.
                while ((id = filterEnumIDsOnCheckData.Next()) != -1)
                {
                    IFeature checkObject = checkObjectFeatureClass.GetFeature(id);
                    // partErrorDescriptionInfo is appended directly after the ID, so it supplies
                    // the rest of the sentence about that feature.
                    string stringInfo = "图层" + checkObjectFeatureClass.GetName() + "中ID为" + id.ToString() + partErrorDescriptionInfo;
                    // The record takes the feature's shape before the feature is released below.
                    CheckRecord errorCheckRecord = CheckRecord.Create(currentCheckDataSource, currentCheckRule, enumRecordType.错误, enumFaultType.数据错误, stringInfo, 1,checkObject.Shape);
                    checkRecordCollection.Add(errorCheckRecord);
                    if (checkObject != null)
                        ComReleaser.ReleaseCOMObject(checkObject);
                    string relatedObjectName = string.Empty;
                    // Without a related layer, the summary message names an empty related layer.
                    if (relatedObjectFeatureClass != null)
                        relatedObjectName = relatedObjectFeatureClass.GetName();
                    //最大输出结果，如果超过该限制再不输出详细检查记录，只返回一个提示性错误记录
                    CheckRecord maxLimitRecord = maxOutputResult.OutputSystematicErrorResult(currentCheckDataSource, currentCheckRule, checkObjectFeatureClass.GetName(), relatedObjectName, MaxAllowResultNum, filterSelectionSetOnCheckData.Count);
                    // The check follows the add, so the feature that crosses the cap still gets
                    // its own record ahead of the summary.
                    if (maxLimitRecord != null)
                    {
                        checkRecordCollection.Add(maxLimitRecord);
                        break;
                    }

                }
                if (filterEnumIDsOnCheckData != null)
                    ComReleaser.ReleaseCOMObject(filterEnumIDsOnCheckData);
                #endregion
            }
            return checkRecordCollection;
        }


        /// <summary>
        /// 输出当前图层的错误信息
        /// </summary>
        /// <param name="checkObjectFeatureClass"></param>
        /// <param name="filterSelectionSetOnCheckData"></param>
        /// <param name="relatedObjectFeatureClass"></param>
        /// <param name="partErrorDescriptionInfo"></param>
        /// <param name="currentCheckDataSource"></param>
        /// <param name="currentCheckRule"></param>
        /// <param name="MaxAllowResultNum"></param>
        /// <param name="minAreaOrLength">最小值，其实是基于长度或者基于面积，如果是-1则不过滤</param>
        /// <returns></returns>
        public static CheckRecordCollection WriteErrorResult(IFeatureClass checkObjectFeatureClass,
                                                ISelectionSet filterSelectionSetOnCheckData,
                                                IFeatureClass relatedObjectFeatureClass,
                                                string partErrorDescriptionInfo,
                                                ICheckDataSource currentCheckDataSource,
                                                ICheckRule currentCheckRule,
                                                int MaxAllowResultNum,
                                                double minAreaOrLength = -1)
        {
            // By C# overload rules, seven-argument calls bind to the overload above, which has no
            // optional parameter. This one runs only when minAreaOrLength is given, and passing -1
            // makes it behave like that overload.
            CheckRecordCollection checkRecordCollection = new CheckRecordCollection();
            if (filterSelectionSetOnCheckData.Count > 0)
            {
                #region 检查出来的结果写入错误记录
                MaxOutputResult maxOutputResult = new MaxOutputResult();//最大输出结果
                IEnumIDs filterEnumIDsOnCheckData = filterSelectionSetOnCheckData.IDs;

                filterEnumIDsOnCheckData.Reset();
                int id = -1;
                while ((id = filterEnumIDsOnCheckData.Next()) != -1)
                {
                    IFeature checkObject = checkObjectFeatureClass.GetFeature(id);
                    // Only the exact value -1 turns the size test off; any other value, including
                    // other negatives, turns it on.
                    if (minAreaOrLength != -1)//如果不是-1，则按照大小的方式进行过滤
                    {
                        // The value is a length for line features and an area for polygons, though
                        // the variable is called area.
                        double area = ResultFilter.CalGeometryValue(checkObject.Shape);
                        // With minAreaOrLength 100, a polygon of area 80 is skipped and one of
                        // area 100 is kept, since only values strictly below the limit are
                        // dropped.
                        if (area < minAreaOrLength)
                        {
                            // Skipped features never reach the cap counter, so they don't count
                            // toward MaxAllowResultNum.
                            continue;//如果小于，则继续
                        }
                    }
                    string stringInfo = "图层" + checkObjectFeatureClass.GetName() + "中ID为" + id.ToString() + partErrorDescriptionInfo;
                    CheckRecord errorCheckRecord = CheckRecord.Create(currentCheckDataSource, currentCheckRule, enumRecordType.错误, enumFaultType.数据错误, stringInfo, 1, checkObject.Shape);
                    checkRecordCollection.Add(errorCheckRecord);
                    if (checkObject != null)
                        ComReleaser.ReleaseCOMObject(checkObject);
                    string relatedObjectName = string.Empty;
                    if (relatedObjectFeatureClass != null)
                        relatedObjectName = relatedObjectFeatureClass.GetName();
                    //最大输出结果，如果超过该限制再不输出详细检查记录，只返回一个提示性错误记录
                    CheckRecord maxLimitRecord = maxOutputResult.OutputSystematicErrorResult(currentCheckDataSource, currentCheckRule, checkObjectFeatureClass.GetName(), relatedObjectName, MaxAllowResultNum, filterSelectionSetOnCheckData.Count);
                    // The summary's total is the whole selection count, which includes features
                    // the size test skipped.
                    if (maxLimitRecord != null)
                    {
                        checkRecordCollection.Add(maxLimitRecord);
                        break;
                    }
                }
                if (filterEnumIDsOnCheckData != null)
                    ComReleaser.ReleaseCOMObject(filterEnumIDsOnCheckData);

                #endregion
            }
            return checkRecordCollection;
        }

        /// <summary>
        /// 输出当前图层的错误信息，输出结果的时候同时输出了相关图层的要素号，当然目前只是最多5个
        /// </summary>
        /// <param name="checkObjectFeatureClass"></param>
        /// <param name="filterSelectionSetOnCheckData"></param>
        /// <param name="relatedObjectFeatureClass"></param>
        /// <param name="relatedObjectWhereCause"></param>
        /// <param name="spatialRelEnum"></param>
        /// <param name="currentCheckDataSource"></param>
        /// <param name="currentCheckRule"></param>
        /// <param name="MaxAllowResultNum"></param>
        /// <returns></returns>
        public static CheckRecordCollection WriteErrorResultWithRelatedInfo(IFeatureClass checkObjectFeatureClass,
                                                ISelectionSet filterSelectionSetOnCheckData,
                                                IFeatureClass relatedObjectFeatureClass,
                                                string relatedObjectWhereCause,
                                                esriSpatialRelEnum spatialRelEnum,
                                                ICheckDataSource currentCheckDataSource,
                                                ICheckRule currentCheckRule,
                                                int MaxAllowResultNum)
        {
            // relatedObjectFeatureClass is queried and named for every record here, so unlike in
            // WriteErrorResult it is required.
            CheckRecordCollection checkRecordCollection = new CheckRecordCollection();
            if (filterSelectionSetOnCheckData.Count > 0)
            {
                #region 检查出来的结果写入错误记录
                MaxOutputResult maxOutputResult = new MaxOutputResult();//最大输出结果
                IEnumIDs filterEnumIDsOnCheckData = filterSelectionSetOnCheckData.IDs;

                filterEnumIDsOnCheckData.Reset();
                int id = -1;
                while ((id = filterEnumIDsOnCheckData.Next()) != -1)
                {
                    IFeature checkObject = checkObjectFeatureClass.GetFeature(id);
                    // geo, a copy of the shape, serves as both the query geometry and the record's
                    // geometry.
                    IGeometry geo = checkObjectFeatureClass.GetFeature(id).ShapeCopy;
                    // Finds related features that pass the where clause and stand in
                    // spatialRelEnum to this feature's shape.
                    List<int> listAll = relatedObjectFeatureClass.QueryFilterToFeatureIDList(relatedObjectWhereCause, geo, spatialRelEnum);
                    int count = 5;
                    // At most five related IDs go into the message, fewer when fewer were found.
                    if (listAll.Count < 5)
                        count = listAll.Count;
                    string stringList = string.Empty;
                    for (int i = 0; i < count; i++)
                    {
                        // The first ID starts the list and later ones are joined with semicolons,
                        // giving for instance 3;8;12.
                        if (string.IsNullOrEmpty(stringList))
                            stringList = listAll[i].ToString();
                        else
                            stringList += ";" + listAll[i].ToString();
                    }
                    // The suffix is added whenever five or more were found, so five matches and
                    // seven matches both read 1;2;3;4;5等. No matches leave the ID list in the
                    // message empty.
                    if (listAll.Count >= 5)
                        stringList += "等";
                    string stringInfo = "图层" + checkObjectFeatureClass.GetName() + "中ID为" + id.ToString() + "的要素与图层" + relatedObjectFeatureClass.GetName() + "中ID为" + stringList.ToString() + "的要素相关";
                    CheckRecord errorCheckRecord = CheckRecord.Create(currentCheckDataSource, currentCheckRule, enumRecordType.错误, enumFaultType.数据错误, stringInfo, 1, geo);
                    checkRecordCollection.Add(errorCheckRecord);
                    // The shape copy and the feature are released only after CheckRecord.Create
                    // has used geo.
                    if (geo != null)
                        ComReleaser.ReleaseCOMObject(geo);
                    if (checkObject != null)
                        ComReleaser.ReleaseCOMObject(checkObject);

                    //最大输出结果，如果超过该限制再不输出详细检查记录，只返回一个提示性错误记录
                    CheckRecord maxLimitRecord = maxOutputResult.OutputSystematicErrorResult(currentCheckDataSource, currentCheckRule, checkObjectFeatureClass.GetName(), relatedObjectFeatureClass.GetName(), MaxAllowResultNum, filterSelectionSetOnCheckData.Count);
                    // Same cap as above: the feature that passes MaxAllowResultNum keeps its
                    // record, then the summary ends the loop.
                    if (maxLimitRecord != null)
                    {
                        checkRecordCollection.Add(maxLimitRecord);
                        break;
                    }
                }
                if (filterEnumIDsOnCheckData != null)
                    ComReleaser.ReleaseCOMObject(filterEnumIDsOnCheckData);

                #endregion
            }
            return checkRecordCollection;
        }


        /// <summary>
        /// 输出当前图层的错误信息，输出结果的时候同时输出了相关图层的要素号，当然目前只是最多5个
        /// </summary>
        /// <param name="checkObjectFeatureClass"></param>
        /// <param name="filterSelectionSetOnCheckData"></param>
        /// <param name="relatedObjectFeatureClass"></param>
        /// <param name="relatedObjectWhereCause"></param>
        /// <param name="spatialRelEnum"></param>
        /// <param name="currentCheckDataSource"></param>
        /// <param name="currentCheckRule"></param>
        /// <param name="MaxAllowResultNum"></param>
        /// <param name="minAreaOrLength">最小值，其实是基于长度或者基于面积，如果是-1则不过滤</param>
        /// <returns></returns>
        public static CheckRecordCollection WriteErrorResultWithRelatedInfo(IFeatureClass checkObjectFeatureClass,
                                                ISelectionSet filterSelectionSetOnCheckData,
                                                IFeatureClass relatedObjectFeatureClass,
                                                string relatedObjectWhereCause,
                                                esriSpatialRelEnum spatialRelEnum,
                                                ICheckDataSource currentCheckDataSource,
                                                ICheckRule currentCheckRule,
                                                int MaxAllowResultNum,
                                                double minAreaOrLength = -1)
        {
            // By C# overload rules, eight-argument calls bind to the overload above, so this one
            // runs only when minAreaOrLength is passed.
            CheckRecordCollection checkRecordCollection = new CheckRecordCollection();
            if (filterSelectionSetOnCheckData.Count > 0)
            {
                #region 检查出来的结果写入错误记录
                MaxOutputResult maxOutputResult = new MaxOutputResult();//最大输出结果
                IEnumIDs filterEnumIDsOnCheckData = filterSelectionSetOnCheckData.IDs;

                filterEnumIDsOnCheckData.Reset();
                int id = -1;
                while ((id = filterEnumIDsOnCheckData.Next()) != -1)
                {
                    IFeature checkObject = checkObjectFeatureClass.GetFeature(id);
                    IGeometry geo = checkObjectFeatureClass.GetFeature(id).ShapeCopy;
                    if (minAreaOrLength != -1)//如果不是-1，则按照大小的方式进行过滤
                    {
                        // The size test runs before the related-layer query, so features below the
                        // limit cost no spatial query.
                        double area = ResultFilter.CalGeometryValue(geo);
                        if (area < minAreaOrLength)
                        {
                            // Skipped features don't count toward the cap. With MaxAllowResultNum
                            // 1 and ten IDs whose first four are too small, records are written
                            // for the fifth and sixth, then the summary.
                            continue;//如果小于，则继续
                        }
                    }
                    // The query uses the feature's own, unbuffered shape.
                    List<int> listAll = relatedObjectFeatureClass.QueryFilterToFeatureIDList(relatedObjectWhereCause, geo, spatialRelEnum);
                    int count = 5;
                    if (listAll.Count < 5)
                        count = listAll.Count;
                    string stringList = string.Empty;
                    for (int i = 0; i < count; i++)
                    {
                        if (string.IsNullOrEmpty(stringList))
                            stringList = listAll[i].ToString();
                        else
                            stringList += ";" + listAll[i].ToString();
                    }
                    if (listAll.Count >= 5)
                        stringList += "等";
                    string stringInfo = "图层" + checkObjectFeatureClass.GetName() + "中ID为" + id.ToString() + "的要素与图层" + relatedObjectFeatureClass.GetName() + "中ID为" + stringList.ToString() + "的要素相关";
                    CheckRecord errorCheckRecord = CheckRecord.Create(currentCheckDataSource, currentCheckRule, enumRecordType.错误, enumFaultType.数据错误, stringInfo, 1, geo);
                    checkRecordCollection.Add(errorCheckRecord);
                    if (geo != null)
                        ComReleaser.ReleaseCOMObject(geo);
                    if (checkObject != null)
                        ComReleaser.ReleaseCOMObject(checkObject);

                    //最大输出结果，如果超过该限制再不输出详细检查记录，只返回一个提示性错误记录
                    CheckRecord maxLimitRecord = maxOutputResult.OutputSystematicErrorResult(currentCheckDataSource, currentCheckRule, checkObjectFeatureClass.GetName(), relatedObjectFeatureClass.GetName(), MaxAllowResultNum, filterSelectionSetOnCheckData.Count);
                    // The summary's total is the full selection count, including features skipped
                    // for size.
                    if (maxLimitRecord != null)
                    {
                        checkRecordCollection.Add(maxLimitRecord);
                        break;
                    }
                }
                if (filterEnumIDsOnCheckData != null)
                    ComReleaser.ReleaseCOMObject(filterEnumIDsOnCheckData);

                #endregion
            }
            return checkRecordCollection;
        }

        
        /// <summary>
        /// 输出当前图层的错误信息，输出结果的时候同时输出了相关图层的要素号，当然目前只是最多5个
        /// </summary>
        /// <param name="checkObjectFeatureClass"></param>
        /// <param name="filterSelectionSetOnCheckData"></param>
        /// <param name="relatedObjectFeatureClass"></param>
        /// <param name="relatedObjectWhereCause"></param>
        /// <param name="spatialRelEnum"></param>
        /// <param name="currentCheckDataSource"></param>
        /// <param name="currentCheckRule"></param>
        /// <param name="MaxAllowResultNum"></param>
        /// <returns></returns>
        public static CheckRecordCollection WriteErrorResultWithRelatedInfoAndBuffer(IFeatureClass checkObjectFeatureClass,
                                                ISelectionSet filterSelectionSetOnCheckData,
                                                IFeatureClass relatedObjectFeatureClass,
                                                string relatedObjectWhereCause,
                                                esriSpatialRelEnum spatialRelEnum,
                                                double bufferDistance,
                                                ICheckDataSource currentCheckDataSource,
                                                ICheckRule currentCheckRule,
                                                int MaxAllowResultNum)
        {
            // Like WriteErrorResultWithRelatedInfo, but the related-layer query can use a buffered
            // shape; a bufferDistance of exactly -1 means no buffer.
            CheckRecordCollection checkRecordCollection = new CheckRecordCollection();
            if (filterSelectionSetOnCheckData.Count > 0)
            {
                #region 检查出来的结果写入错误记录
                MaxOutputResult maxOutputResult = new MaxOutputResult();//最大输出结果
                IEnumIDs filterEnumIDsOnCheckData = filterSelectionSetOnCheckData.IDs;

                filterEnumIDsOnCheckData.Reset();
                int id = -1;
                while ((id = filterEnumIDsOnCheckData.Next()) != -1)
                {
                    IFeature checkObject = checkObjectFeatureClass.GetFeature(id);
                    // geoOriginal goes into the record, so the reported location is the feature
                    // itself, never the buffer.
                    IGeometry geoOriginal = checkObject.ShapeCopy;
                    // geo starts as a clone so it can be replaced by the buffer while geoOriginal
                    // stays as read; without a buffer the query uses this clone.
                    IGeometry geo = (geoOriginal as IClone).Clone() as IGeometry;
                    if (bufferDistance != -1)
                    {
                        // If Buffer throws, the exception is swallowed and geo stays the
                        // unbuffered clone, so the query falls back to the feature's own shape.
                        try
                        {
                            ITopologicalOperator pTopo = geoOriginal as ITopologicalOperator;
                            // The distance is in the units of the shape's spatial reference. With
                            // 10, related features are tested against the area within 10 of the
                            // feature.
                            geo = pTopo.Buffer(bufferDistance);
                        }
                        catch
                        {
                        }
                    }
                    // spatialRelEnum is applied to the buffered shape, so an intersects test also
                    // finds features near the feature, not only touching it.
                    List<int> listAll = relatedObjectFeatureClass.QueryFilterToFeatureIDList(relatedObjectWhereCause, geo, spatialRelEnum);
                    string stringList = string.Empty;
                    int count = 5;
                    if (listAll.Count < 5)
                        count = listAll.Count;
                    for (int i = 0; i < count; i++)
                    {
                        if (string.IsNullOrEmpty(stringList))
                            stringList = listAll[i].ToString();
                        else
                            stringList += ";" + listAll[i].ToString();
                    }
                    if (listAll.Count >= 5)
                        stringList += "等";
                    string stringInfo = "图层" + checkObjectFeatureClass.GetName() + "中ID为" + id.ToString() + "的要素与图层" + relatedObjectFeatureClass.GetName() + "中ID为" + stringList.ToString() + "的要素相关";
                    // The record gets geoOriginal, not the buffered geo used for the query.
                    CheckRecord errorCheckRecord = CheckRecord.Create(currentCheckDataSource, currentCheckRule, enumRecordType.错误, enumFaultType.数据错误, stringInfo, 1, geoOriginal);
                    checkRecordCollection.Add(errorCheckRecord);
                    // Both geometries and the feature are released only after the record has been
                    // created.
                    if (geo != null)
                        ComReleaser.ReleaseCOMObject(geo);
                    if (geoOriginal != null)
                        ComReleaser.ReleaseCOMObject(geoOriginal);
                    if (checkObject != null)
                        ComReleaser.ReleaseCOMObject(checkObject);

                    //最大输出结果，如果超过该限制再不输出详细检查记录，只返回一个提示性错误记录
                    CheckRecord maxLimitRecord = maxOutputResult.OutputSystematicErrorResult(currentCheckDataSource, currentCheckRule, checkObjectFeatureClass.GetName(), relatedObjectFeatureClass.GetName(), MaxAllowResultNum, filterSelectionSetOnCheckData.Count);
                    // As in the other methods, the summary is added after this feature's own
                    // record and ends the loop.
                    if (maxLimitRecord != null)
                    {
                        checkRecordCollection.Add(maxLimitRecord);
                        break;
                    }

                }
                if (filterEnumIDsOnCheckData != null)
                    ComReleaser.ReleaseCOMObject(filterEnumIDsOnCheckData);

                #endregion
            }
            return checkRecordCollection;
        }

        /// <summary>
        /// 输出当前图层的错误信息，输出结果的时候同时输出了相关图层的要素号，当然目前只是最多5个
        /// </summary>
        /// <param name="checkObjectFeatureClass"></param>
        /// <param name="filterSelectionSetOnCheckData"></param>
        /// <param name="relatedObjectFeatureClass"></param>
        /// <param name="relatedObjectWhereCause"></param>
        /// <param name="spatialRelEnum"></param>
        /// <param name="currentCheckDataSource"></param>
        /// <param name="currentCheckRule"></param>
        /// <param name="MaxAllowResultNum"></param>
        /// <param name="minAreaOrLength">最小值，其实是基于长度或者基于面积，如果是-1则不过滤</param>
        /// <returns></returns>
        public static CheckRecordCollection WriteErrorResultWithRelatedInfoAndBuffer(IFeatureClass checkObjectFeatureClass,
                                                ISelectionSet filterSelectionSetOnCheckData,
                                                IFeatureClass relatedObjectFeatureClass,
                                                string relatedObjectWhereCause,
                                                esriSpatialRelEnum spatialRelEnum,
                                                double bufferDistance,
                                                ICheckDataSource currentCheckDataSource,
                                                ICheckRule currentCheckRule,
                                                int MaxAllowResultNum,
                                                double minAreaOrLength = -1)
        {
            // By C# overload rules, nine-argument calls bind to the overload above, so this one
            // runs only when minAreaOrLength is passed.
            CheckRecordCollection checkRecordCollection = new CheckRecordCollection();
            if (filterSelectionSetOnCheckData.Count > 0)
            {
                #region 检查出来的结果写入错误记录
                MaxOutputResult maxOutputResult = new MaxOutputResult();//最大输出结果
                IEnumIDs filterEnumIDsOnCheckData = filterSelectionSetOnCheckData.IDs;

                filterEnumIDsOnCheckData.Reset();
                int id = -1;
                while ((id = filterEnumIDsOnCheckData.Next()) != -1)
                {
                    IFeature checkObject = checkObjectFeatureClass.GetFeature(id);
                    IGeometry geoOriginal = checkObject.ShapeCopy;
                    IGeometry geo = (geoOriginal as IClone).Clone() as IGeometry;
                    if (minAreaOrLength != -1)//如果不是-1，则按照大小的方式进行过滤
                    {
                        // The size test measures the clone before buffering, so the limit applies
                        // to the feature's own size: a line of length 50 with minAreaOrLength 60
                        // is skipped whatever bufferDistance is.
                        double area = ResultFilter.CalGeometryValue(geo);
                        if (area < minAreaOrLength)
                        {
                            continue;//如果小于，则继续
                        }
                    }
                    // Only features that passed the size test are buffered, with the same fallback
                    // to the unbuffered clone if Buffer throws.
                    if (bufferDistance != -1)
                    {
                        try
                        {
                            ITopologicalOperator pTopo = geoOriginal as ITopologicalOperator;
                            geo = pTopo.Buffer(bufferDistance);
                        }
                        catch
                        {
                        }
                    }
                    List<int> listAll = relatedObjectFeatureClass.QueryFilterToFeatureIDList(relatedObjectWhereCause, geo, spatialRelEnum);
                    string stringList = string.Empty;
                    int count = 5;
                    if (listAll.Count < 5)
                        count = listAll.Count;
                    for (int i = 0; i < count; i++)
                    {
                        if (string.IsNullOrEmpty(stringList))
                            stringList = listAll[i].ToString();
                        else
                            stringList += ";" + listAll[i].ToString();
                    }
                    if (listAll.Count >= 5)
                        stringList += "等";
                    string stringInfo = "图层" + checkObjectFeatureClass.GetName() + "中ID为" + id.ToString() + "的要素与图层" + relatedObjectFeatureClass.GetName() + "中ID为" + stringList.ToString() + "的要素相关";
                    // The record keeps the unbuffered geoOriginal, even when the query used a
                    // buffer.
                    CheckRecord errorCheckRecord = CheckRecord.Create(currentCheckDataSource, currentCheckRule, enumRecordType.错误, enumFaultType.数据错误, stringInfo, 1, geoOriginal);
                    checkRecordCollection.Add(errorCheckRecord);
                    if (geo != null)
                        ComReleaser.ReleaseCOMObject(geo);
                    if (geoOriginal != null)
                        ComReleaser.ReleaseCOMObject(geoOriginal);
                    if (checkObject != null)
                        ComReleaser.ReleaseCOMObject(checkObject);

                    //最大输出结果，如果超过该限制再不输出详细检查记录，只返回一个提示性错误记录
                    CheckRecord maxLimitRecord = maxOutputResult.OutputSystematicErrorResult(currentCheckDataSource, currentCheckRule, checkObjectFeatureClass.GetName(), relatedObjectFeatureClass.GetName(), MaxAllowResultNum, filterSelectionSetOnCheckData.Count);
                    // Features skipped for size add neither records nor cap counts, but they are
                    // included in the summary's total.
                    if (maxLimitRecord != null)
                    {
                        checkRecordCollection.Add(maxLimitRecord);
                        break;
                    }

                }
                if (filterEnumIDsOnCheckData != null)
                    ComReleaser.ReleaseCOMObject(filterEnumIDsOnCheckData);

                #endregion
            }
            return checkRecordCollection;
        } 
    }
}
