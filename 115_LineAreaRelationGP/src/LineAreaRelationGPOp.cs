/*
 * Runs a rule-driven check of the spatial relation between a line layer and a polygon layer. For
 * each rule, Execute parses the parameters and points the check, related and filter objects at the
 * current data source. It then verifies the layers and their type pairing and dispatches on
 * SpatialRelation to one check routine. Each routine asks the shared _gpHelper for lists of
 * check-feature OIDs (as strings) under one or more relations, combines the lists by union or
 * removal, and drops features hit by the filter layers. An output method then rescans the check
 * layer and adds CheckRecord entries, capped by MaxAllowResultNum and thinned by MinAreaOrLength,
 * and OutMsg writes and clears the records for the rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAMELIO.Check;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.esriSystem;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Check.GP;
using DRAMELIO.Check.GP.Enum;
using DRAMELIO.Check.FeatureRelation;
using DRAMELIO.Check.Topology;
namespace LineAreaRelationGP
{/// <summary>
/// 线面关系检查类
/// </summary>
    [Operator("示例开发者", "线面关系(GP)", "960a87b0-d5cf-4caf-b5f3-8fbe91cdb69e", "F01", "检查线面要素空间关系的合理性", Category = "要素关系")]
    [DRAMELIO.Check.Version("示例开发者", "20240129", "添加线面关系检查")]
    [DRAMELIO.Check.Version("示例开发者", "20240320", "不相交关系检查结果几何位置添加裁剪；不包含、不被包含、相离空间关系检查结果添加相关要素信息输出")]
    [DRAMELIO.Check.Version("示例开发者", "20240325", "修复多个过滤对象失效问题，优化空间查询")]
    [DRAMELIO.Check.Version("示例开发者", "20240401", "被整体包含(相离正确,包含边界)检查修改")]
    [DRAMELIO.Check.Version("示例开发者", "20240910", "算子相关优化")]
    public class LineAreaRelationGPOp : CheckOperator
    {
        #region 参数
        /// <summary>
        /// Only the first dataset object of this value is read by the check routines, through
        /// GetFirstGeoData. Before any query runs, Execute overwrites its DefineDataFullPath with
        /// the current data source path and sets AllowType from the opened layer's shape type, so
        /// whatever path was configured is not used for opening.
        /// </summary>
        [Parameter("检查对象", typeof(GeoObjectValue), "线面关系检查参数", "需要检查的线、面图层，可以设置过滤条件", enumParameterType.DatasetObject, CategoryDisplayOrder = 1,
           DisplayOrder = 1)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.FeatureLine | enumDatasetType.FeaturePolygon)]
        public GeoObjectValue CheckObject { set; get; }
        /// <summary>
        /// Handled like CheckObject: Execute replaces its path with the data source path, and only
        /// its first dataset object is used. Execute rejects a rule when this layer has the same
        /// geometry type as the check layer, so for polyline and polygon layers one side is lines
        /// and the other polygons.
        /// </summary>
        [Parameter("相关对象", typeof(GeoObjectValue), "线面关系检查参数", "相关要素类名称（线或面）、过滤条件", enumParameterType.DatasetObject, CategoryDisplayOrder = 1,
           DisplayOrder = 2)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.FeatureLine | enumDatasetType.FeaturePolygon)]
        public GeoObjectValue RelatedObject { set; get; }
        /// <summary>
        /// 空间关系
        /// </summary>
        [Parameter("空间关系", typeof(Enum.EnumLineAreaRelation), "线面关系检查参数", "要素的空间关系，符合“检查要素+空间关系+相关要素”判断条件的为合理要素，否则将会报错", enumParameterType.Enum,
            CategoryDisplayOrder = 1, DisplayOrder = 3)]
        [ParameterDefaultValue(Enum.EnumLineAreaRelation.Intersect)]
        public  Enum.EnumLineAreaRelation SpatialRelation { set; get; }
        /// <summary>
        /// 存在空间关系时，检查要素缓冲距离
        /// </summary>
        [Parameter("检查缓冲距离", typeof(double), "线面关系检查参数", "检查要素缓冲距离。缺省值为-1，表示不对检查要素进行缓冲", enumParameterType.Enum,
                    CategoryDisplayOrder = 1, DisplayOrder = 4)]
        [ParameterDefaultValue(-1.0)]
        [ParameterEnable(false, "SpatialRelation", Enum.EnumLineAreaRelation.Disjoint)]
        public double CheckBuffer { set; get; }
        #endregion 

        #region 过滤设置
        /// <summary>
        /// Unlike the check and related objects, every dataset object here is used.
        /// FilterObjectFromFeatureIds queries each one separately when there are several, and some
        /// routines pass the whole value to the helper inside a selection call. Execute verifies
        /// filter layers only for existence, not for a non-empty feature count.
        /// </summary>
        [Parameter("过滤对象", typeof(GeoObjectValue), "过滤设置", "过滤检查结果的要素集", enumParameterType.DatasetObject,
                CategoryDisplayOrder = 2, DisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.FeaturePoint | enumDatasetType.FeatureLine | enumDatasetType.FeaturePolygon)]
        public GeoObjectValue FilterObject { set; get; }
        /// <summary>
        /// Passed as the buffer argument of the filter-layer Intersect queries and to the selection
        /// calls that take a filter list; the default -1 is handed on unchanged, and what it means
        /// is decided by the helper.
        /// </summary>
        [Parameter("过滤缓冲距离", typeof(double), "过滤设置", "检查要素与过滤要素的距离小于此值时，将会被过滤掉。缺省值为-1，表示不对过滤对象进行缓冲",
            enumParameterType.Enum,
            CategoryDisplayOrder = 2, DisplayOrder = 2)]
        [ParameterDefaultValue(-1.0)]
        public double FilterBuffer { set; get; }
        #endregion 

        #region 检查结果控制
        /// <summary>
        /// 最多错误个数
        /// </summary>
        [Parameter("结果限制条数", typeof(int), "结果输出限制参数", "当错误个数大于该值时，不再一一输出，会提示数据中存在系统性错误", enumParameterType.Enum,
               CategoryDisplayOrder = 3, DisplayOrder = 2)]
        [ParameterDefaultValue(500)]
        public int MaxAllowResultNum { set; get; }

        /// <summary>
        /// 指定面积或长度过滤
        /// </summary>
        [Parameter("面积或长度过滤", typeof(double), "结果输出限制参数", "当检查对象面积或长度小于该值时，不再输出相关要素；针对不相交、被整体包含要素关系，当有问题区域的面积或长度小于该值时，不再输出相关要素", enumParameterType.Enum,
               CategoryDisplayOrder = 3, DisplayOrder = 1)]
        [ParameterDefaultValue(-1.0)]
        public double MinAreaOrLength { set; get; }
        #endregion

        /// <summary>
        /// Created anew in Execute for each rule just before the dispatch switch, and released in
        /// that rule's finally block. Every check routine, OutputTopoCheckRecords and
        /// FilterObjectFromFeatureIds issue their selection queries and progress updates through
        /// this one instance, so they depend on it having been created for the current rule.
        /// </summary>
        PythonGP _gpHelper;
        /// <summary>
        /// 验证图层及图层中是否存在要素
        /// </summary>
        /// <param name="databasePath"></param>
        /// <param name="layerName"></param>
        /// <param name="whereClause"></param>
        /// <param name="minProcess"></param>
        /// <param name="shapeType"></param>
        /// <param name="verifyCount"></param>
        /// <returns></returns>
        private bool VerifyLayer(string databasePath, string layerName, string whereClause, int minProcess, out esriGeometryType shapeType, bool verifyCount = true)
        {
            // Set before anything can fail, so the out parameter always has a value. Callers that
            // get false don't read it, and after a successful open it is overwritten with the real
            // shape type of the class.
            shapeType = esriGeometryType.esriGeometryPolyline;
            try
            {
                using (var _com = new ComReleaser())
                {
                    //Step1;图层存在性检查
                    var featureclass = OpenFeatureClass(databasePath, layerName, minProcess, "");
                    // OpenFeatureClass has already logged and recorded why the class could not be
                    // opened, so this only reports failure to the caller.
                    if (featureclass == null)
                        return false;
                    _com.ManageLifetime(featureclass);
                    //Step2：过滤条件有效性检查
                    shapeType = featureclass.ShapeType;
                    // With no where clause there is nothing to validate. With verifyCount false,
                    // which Execute passes for filter layers, an empty filter layer is accepted
                    // too. Only check and related layers that have a where clause reach the count
                    // query below.
                    if (string.IsNullOrWhiteSpace(whereClause) || !verifyCount)
                        return true;
                    IQueryFilter _qf = new QueryFilterClass();
                    _com.ManageLifetime(featureclass);
                    if (!string.IsNullOrWhiteSpace(whereClause))
                        _qf.WhereClause = whereClause;
                    try
                    {
                        // The count query is the only place where the where clause runs in this
                        // method. A malformed clause therefore shows up as an exception from this
                        // call, which is caught below and reported as a syntax error. A valid
                        // clause that matches nothing logs a warning and returns false, and
                        // Execute then skips the rule.
                        if (featureclass.FeatureCount(_qf) > 0)
                            return true;
                        var errMsg = string.Format("图层{0}[{1}]要素数量为空，停止检查。", layerName, whereClause);
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Ready, enumMessageType.Warning, errMsg, minProcess);

                        return false;
                    }
                    catch (Exception ex)
                    {
                        OutputException(ex, minProcess, string.Format("图层{0}([{1}])要素数量查询失败，过滤条件存在语法错误。", layerName, whereClause));
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures from opening the workspace or the class. The layer name and
                // where clause go into both the exception record and the log through
                // OutputException.
                OutputException(ex, minProcess, string.Format("图层{0}({1})验证异常", layerName, whereClause));
                return false;
            }
        }

        /// <summary>
        /// 从数据库中打开要素类
        /// </summary>
        /// <param name="dataBasePath"></param>
        /// <param name="layer"></param>
        /// <param name="minProcess"></param>
        /// <returns></returns>
        private IFeatureClass OpenFeatureClass(string dataBasePath, string layer, int minProcess, string extraErrorMsg = "")
        {
            // Declared outside the try block so the finally block can unlock and release the
            // factory on every path out of the method, including the early null returns and
            // exceptions thrown while opening.
            IWorkspaceFactory _ipWorkspaceFactory = null;
            try
            {
                using (ComReleaser ipComReleaser = new ComReleaser())
                {
                    // The factory is chosen from the path itself, so the same method opens
                    // whatever workspace kind the path denotes. An exception here propagates to
                    // the caller after the finally block has run.
                    _ipWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(dataBasePath);
                    IWorkspace ipWorkspace = _ipWorkspaceFactory.OpenWorkspace(dataBasePath);
                    IFeatureWorkspace ifeatureWork = ipWorkspace as IFeatureWorkspace;
                    // A workspace that is not a feature workspace is reported both as a log error
                    // and as an exception record in RecordCollection, and null is returned. Every
                    // caller treats null as a failure that has already been reported.
                    if (ifeatureWork == null)
                    {
                        Log(this.CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Ready, enumMessageType.Error, string.Format("数据[{0}]打开失败{1}！", dataBasePath, extraErrorMsg), minProcess);
                        CheckRecord record0 = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Exception, enumFaultType._0, string.Format("数据[{0}]打开失败{1}！", dataBasePath, extraErrorMsg));
                        RecordCollection.Add(record0);
                        return null;
                    }
                    ipComReleaser.ManageLifetime(ipWorkspace);
                    ipComReleaser.ManageLifetime(ifeatureWork);
                    // A blank layer name and a missing feature class produce the same warning and
                    // the same exception record, so the message reads the same for both cases.
                    if (string.IsNullOrWhiteSpace(layer))
                    {
                        Log(this.CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Ready, enumMessageType.Warning, string.Format("数据[{0}]中未找到图层[{1}]{2}。", dataBasePath, layer, extraErrorMsg), minProcess);
                        CheckRecord record = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Exception, enumFaultType._0, string.Format("数据[{0}]中未找到图层[{1}]{2}。", dataBasePath, layer, extraErrorMsg));
                        RecordCollection.Add(record);
                        return null;
                    }
                    if (!ipWorkspace.ExistsDataset(layer, esriDatasetType.esriDTFeatureClass))
                    {
                        Log(this.CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Ready, enumMessageType.Warning, string.Format("数据[{0}]中未找到图层[{1}]{2}。", dataBasePath, layer, extraErrorMsg), minProcess);
                        CheckRecord record = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Exception, enumFaultType._0, string.Format("数据[{0}]中未找到图层[{1}]{2}。", dataBasePath, layer, extraErrorMsg));
                        RecordCollection.Add(record);
                        return null;
                    }
                    // The returned class is not registered with ipComReleaser. The caller owns it
                    // and releases it itself or through its own ComReleaser.
                    IFeatureClass featureClass = ifeatureWork.OpenFeatureClass(layer); //打开要素类
                    return featureClass;
                }
            }
            finally
            {
                if (_ipWorkspaceFactory != null)
                {
                    // UnLock is called before the factory's COM reference is released. Both happen
                    // in the finally block, so they also run after an early null return.
                    _ipWorkspaceFactory.UnLock();
                }
                ComReleaser.ReleaseCOMObject(_ipWorkspaceFactory);
            }
        }

        /// <summary>
        /// 空间关系检查查询
        /// </summary>
        /// <param name="spatialRelation">查询条件空间关系</param>
        /// <param name="minProcess"></param>
        /// <param name="maxProcess"></param>
        /// <param name="invert">是否反选</param>
        private void CheckSpatialRelationByLayer(EnumSpatialRelation spatialRelation, int minProcess, int maxProcess, bool invert = false)
        {
            // Half the progress band goes to the query and half to the output. With the 10..70
            // band that Execute passes, the interval is 30: the query reports from 10 to 40, and
            // output starts at 40.
            var _exportProcessInterval = (maxProcess - minProcess) / 2;
            #region 1、空间查询
            _gpHelper.ModifyProcess(minProcess, minProcess + _exportProcessInterval);//更新进度条使用参数
            Log(enumOperatorState.Ready, enumMessageType.Information,
                string.Format("开始执行空间查询（{0}）...", EnumTool.GetDisplayName(spatialRelation)), minProcess);
            bool _result = false;
            List<string> _outputFeatureIds = new List<string>();
            // This is the only selection in the routine. CheckBuffer, the invert flag, the filter
            // layers and FilterBuffer all go to the helper in one call, so filtering happens
            // inside the query rather than through FilterObjectFromFeatureIds. The returned
            // strings are check-layer OIDs, which the output methods compare against OIDs
            // formatted with {0}.
            _result = _gpHelper.SelectByLayer(CheckObject, RelatedObject, spatialRelation, out _outputFeatureIds,
                    CheckBuffer, invert, new List<GeoObjectValue>() { FilterObject }, FilterBuffer);
            // On failure, only an exception record is added and nothing else is written for this
            // rule.
            if (!_result)
            {
                CheckRecord recordInit3 = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Exception,
                    enumFaultType._0, string.Format("空间查询执行异常，详情请查看检查日志。"));
                this.RecordCollection.Add(recordInit3);
                return;
            }
            #endregion
            #region 2、获取错误要素
            minProcess += _exportProcessInterval;
            Log(enumOperatorState.Ready, enumMessageType.Information, string.Format("开始输出错误意见..."), minProcess);
            // The branch depends on the rule's SpatialRelation, not on the spatialRelation
            // argument. For these three modes Execute passes invert false, so the listed features
            // are those that do meet the relation. Each is reported with the related features it
            // intersects.
            if (SpatialRelation == Enum.EnumLineAreaRelation.Disjoint || SpatialRelation == Enum.EnumLineAreaRelation.NoContain ||
                SpatialRelation == Enum.EnumLineAreaRelation.NoBeContain)
            {
                //相离
                //不被包含、不包含检查
                OutPutErrorAndAllRelated(_outputFeatureIds, esriSpatialRelEnum.esriSpatialRelIntersects, minProcess);
            }
            else if (SpatialRelation == Enum.EnumLineAreaRelation.BeWholeContainDisjointIsError)
            {
                // The output geometry is the check shape minus each related shape it meets, so the
                // record marks the part that is not contained.
                OutputClipErrorAndEveryRelated(_outputFeatureIds, false, minProcess);
            }
            else
            {
                // The remaining modes report each listed feature whole, using its own shape as the
                // record geometry.
                OutPutErrorRecordByFeatureId(_outputFeatureIds, minProcess, false);
            }
            #endregion
        }
        /// <summary>
        /// 空间关系检查查询
        /// </summary>
        /// <param name="searchSpatialRelation">查询条件空间关系</param>
        /// <param name="minProcess"></param>
        /// <param name="maxProcess"></param>
        /// <param name="invertSelect">是否反选</param>
        private void CheckSpatialRelationAndFilterBoundary(EnumSpatialRelation searchSpatialRelation, int minProcess, int maxProcess, bool invertSelect = true)
        {
            // The band is split into four parts. With 10..70 each part is 15 wide, and the steps
            // log at 10, 25 and 40.
            var _exportProcessInterval = (maxProcess - minProcess) / 4;
            #region 1、空间查询
            _gpHelper.ModifyProcess(minProcess, minProcess + _exportProcessInterval);//更新进度条使用参数
            Log(enumOperatorState.Ready, enumMessageType.Information,
                string.Format("开始执行查询{0}...", EnumTool.GetDisplayName(searchSpatialRelation)), minProcess);
            bool _result = false;
            List<string> _outputFeatureIds = new List<string>();
            double checkBuffer = -1;
            // No buffer and no filter layers are used here. FilterObjectFromFeatureIds applies the
            // filter after the boundary step, so the IDs added by that step are filtered as well.
            _result = _gpHelper.SelectByLayer(CheckObject, RelatedObject, searchSpatialRelation, out _outputFeatureIds,
                     checkBuffer, invertSelect, null, -1);
            if (!_result)
            {
                CheckRecord recordInit3 = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Exception,
                    enumFaultType._0, string.Format("空间查询执行异常，详情请查看检查日志。"));
                this.RecordCollection.Add(recordInit3);
                return;
            }
            #endregion
            #region 2、空间查询：边界相接
            minProcess += _exportProcessInterval;
            Log(enumOperatorState.Ready, enumMessageType.Information, string.Format("开始获取相接要素..."), minProcess);
            // A new single-layer object over the same path is built, so the Touches query runs
            // only on the check features that the first query did not list.
            GeoObjectValue.DatasetObjectValue searchDatasetObject1 = GetFirstGeoData(CheckObject);
            GeoObjectValue outputFeatureObject = new GeoObjectValue(false, true, enumDatasetType.FeatureClass);
            outputFeatureObject.DefineDataFullPath = CheckObject.DefineDataFullPath;
            var featureClass = OpenFeatureClass(CheckObject.DefineDataFullPath, searchDatasetObject1.Name, minProcess);
            if (featureClass == null) return;//打开要素类失败
            // The first list is turned into an exclusion clause. With IDs 3 and 7 and an OID field
            // named FID, this gives "FID not in (3,7)". An empty list gives "FID > -1", which
            // selects every feature. The OIDs are joined unquoted as numbers.
            var whereClause = _outputFeatureIds.Count > 0 ? featureClass.OIDFieldName + " not in (" + string.Join(",", _outputFeatureIds) + ")" :
                featureClass.OIDFieldName + " > -1";
            // The layer's own where clause is kept by wrapping both parts in parentheses and
            // joining them with and, as in "(TYPE = 1) and (FID not in (3,7))". An or inside the
            // user's clause therefore can't widen the selection.
            whereClause = string.IsNullOrWhiteSpace(searchDatasetObject1.Wherecause) ? whereClause :
                "(" + searchDatasetObject1.Wherecause + ") and (" + whereClause + ")";
            outputFeatureObject.AddDatasetObjValue(searchDatasetObject1.Name, enumDatasetType.FeatureClass, whereClause);
            _gpHelper.ModifyProcess(minProcess, minProcess + _exportProcessInterval);
            // Asks the helper which of the remaining check features touch a related feature; no
            // buffer, invert or filter is applied.
            _result = _gpHelper.SelectByLayer(outputFeatureObject, RelatedObject,
                EnumSpatialRelation.Touches, out List<string> touchFeatureIds,
                    checkBuffer, false, null, -1);
            if (!_result)
            {
                CheckRecord recordInit3 = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Exception,
                    enumFaultType._0, string.Format("空间查询(边界相接)执行异常，详情请查看检查日志。"));
                this.RecordCollection.Add(recordInit3);
                return;
            }
            // The touching IDs become an in-list. When there are none, "< 0" is used instead, so
            // the next step selects no features rather than all of them.
            whereClause = touchFeatureIds.Count > 0 ? featureClass.OIDFieldName + " in (" + string.Join(",", touchFeatureIds) + ")" :
                featureClass.OIDFieldName + " < 0";
            whereClause = string.IsNullOrWhiteSpace(searchDatasetObject1.Wherecause) ? whereClause :
                "(" + searchDatasetObject1.Wherecause + ") and (" + whereClause + ")";
            outputFeatureObject.AddDatasetObjValue(searchDatasetObject1.Name, enumDatasetType.FeatureClass, whereClause);
            // The touching features are queried again with a direct Touches search over the check
            // and related classes, and the IDs found are added to the first list. A feature that
            // meets the related layer only at a boundary is thus reported together with the
            // features listed by the first query.
            var externalFeatureIds = GetExternalTouchFeatureIds(outputFeatureObject, RelatedObject, minProcess, false);
            _outputFeatureIds.AddRange(externalFeatureIds);
            // The class was opened only to read its OID field name. It is released here, before
            // the filter query and the output step open the layer again.
            ComReleaser.ReleaseCOMObject(featureClass);  //释放掉要素类          
            // Removes, in place, the IDs of check features that intersect any filter layer.
            FilterObjectFromFeatureIds(_outputFeatureIds);
            _outputFeatureIds.Distinct();
            #endregion
            #region 3、获取错误要素
            minProcess += _exportProcessInterval;
            Log(enumOperatorState.Ready, enumMessageType.Information, string.Format("开始获取错误要素..."), minProcess);
            OutPutErrorRecordByFeatureId(_outputFeatureIds, minProcess, false);
            #endregion
        }

        /// <summary>
        /// 查询被包含要素关系且不含边界，被包含的要素到包含要素内部距离必须大于0
        /// </summary>
        /// <param name="minProcess"></param>
        /// <param name="maxProcess"></param>
        private void CheckNotContainsAndIncludeBoundary(int minProcess, int maxProcess)
        {
            var _exportProcessInterval = (maxProcess - minProcess) / 4;
            var searchSpatialRelation = EnumSpatialRelation.Contains;
            double checkBuffer = -1;
            bool invertSelect = false;
            #region 1、检查包含关系(不含边界)
            _gpHelper.ModifyProcess(minProcess, minProcess + _exportProcessInterval);//更新进度条使用参数
            Log(enumOperatorState.Ready, enumMessageType.Information, string.Format("开始执行查询包含关系..."), minProcess);
            //Step1:输出包含关系图层
            if (!_gpHelper.SelectByLayerAndExport(CheckObject, RelatedObject, searchSpatialRelation,
              out string outputDatabase, out string outputClassName, out List<string> containIds,checkBuffer, invertSelect, 
              new List<GeoObjectValue> { FilterObject }, FilterBuffer))
            {
                CheckRecord recordInit3 = CheckRecord.Create(CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Exception,
                    enumFaultType._0, string.Format("空间查询(包含)执行异常，详情请查看检查日志。"));
                this.RecordCollection.Add(recordInit3);
                return;
            }
            #endregion
            #region 2、查询相关数据被包含要素
            minProcess += _exportProcessInterval;
            Log(enumOperatorState.Ready, enumMessageType.Information, string.Format("开始查询相关数据被包含要素..."), minProcess);
            //Step1:空间查询相关要素被包含关系：结果是检查要素
            if (!_gpHelper.SelectByLayerAndExport(RelatedObject, CheckObject, EnumSpatialRelation.BeContain,
              out string outputDatabase2, out string outputClassName2, out List<string> errorIds, checkBuffer, invertSelect))
            {
                CheckRecord recordInit3 = CheckRecord.Create(CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Exception,
                    enumFaultType._0, string.Format("空间查询(被包含)执行异常，详情请查看检查日志。"));
                this.RecordCollection.Add(recordInit3);
                return;
            }
            #endregion
            #region 3、过滤得到包含（不含边界）关系合理要素
            minProcess += _exportProcessInterval;
            Log(enumOperatorState.Ready, enumMessageType.Information, string.Format("开始获取包含（不含边界）要素..."), minProcess);
            //Step2:打开导出的图层
            GeoObjectValue.DatasetObjectValue checkObject = GetFirstGeoData(CheckObject);
            GeoObjectValue.DatasetObjectValue relatedObject = GetFirstGeoData(RelatedObject);
            var checkFeatureClass = OpenFeatureClass(outputDatabase, checkObject.Name, minProcess); //打开要素类
            var relatedFeatureClass = OpenFeatureClass(outputDatabase2, relatedObject.Name, minProcess); //打开要素类
            errorIds = new List<string>();
            int oidIndex = checkFeatureClass.FindField(outputClassName);
            //Step3:相关数据被包含查询
            SpatialQueryForBigData(relatedFeatureClass, relatedObject.Wherecause, checkFeatureClass, checkObject.Wherecause,
                esriSpatialRelEnum.esriSpatialRelRelation, (IFeature f) => { errorIds.Add(string.Format("{0}", f.Value[oidIndex])); }, "T********");
            #endregion
            #region 4、获取错误要素
            minProcess += _exportProcessInterval;
            Log(enumOperatorState.Ready, enumMessageType.Information, string.Format("开始获取错误要素..."), minProcess);
            OutPutErrorRecordByFeatureId(errorIds, minProcess);
            #endregion
        }

        /// <summary>
        /// 空间关系检查及过滤边界查询
        /// </summary>
        /// <param name="searchSpatialRelation">查询条件空间关系</param>
        /// <param name="minProcess"></param>
        /// <param name="maxProcess"></param>
        private void CheckSpatialRelationFilterDisjointAndIncludeBoundary(EnumSpatialRelation searchSpatialRelation, int minProcess, int maxProcess)
        {
            var _exportProcessInterval = (maxProcess - minProcess) / 4;
            #region 1、空间查询
            _gpHelper.ModifyProcess(minProcess, minProcess + _exportProcessInterval);//更新进度条使用参数
            Log(enumOperatorState.Ready, enumMessageType.Information,
                string.Format("开始执行查询{0}...", EnumTool.GetDisplayName(searchSpatialRelation)), minProcess);
            bool _result = false;
            List<string> _outputFeatureIds = new List<string>();
            double checkBuffer = -1;
            bool invertSelect = true;
            _result = _gpHelper.SelectByLayer(CheckObject, RelatedObject, searchSpatialRelation, out _outputFeatureIds,
                     checkBuffer, invertSelect);
            if (!_result)
            {
                CheckRecord recordInit3 = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Exception,
                    enumFaultType._0, string.Format("空间查询执行异常，详情请查看检查日志。"));
                this.RecordCollection.Add(recordInit3);
                return;
            }
            #endregion

            #region 2、空间查询：边界相接
            minProcess += _exportProcessInterval;
            Log(enumOperatorState.Ready, enumMessageType.Information, string.Format("开始获取相接要素..."), minProcess);
            //Step1:空间查询相离要素
            if (!_gpHelper.SelectByLayer(CheckObject, RelatedObject, EnumSpatialRelation.Intersect, out List<string> disjointFeatureIds,
                             checkBuffer, invertSelect))
            {
                CheckRecord recordInit3 = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Exception,
                    enumFaultType._0, string.Format("空间查询执行异常，详情请查看检查日志。"));
                this.RecordCollection.Add(recordInit3);
                return;
            }

            _outputFeatureIds.RemoveAll(v => disjointFeatureIds.Contains(v));
            #endregion
            #region 3、得到相接且不跨级的要素
            var externalFeatureIds = GetExternalTouchFeatureIds(CheckObject, RelatedObject, minProcess);
            _outputFeatureIds.RemoveAll(v => externalFeatureIds.Contains(v));
            FilterObjectFromFeatureIds(_outputFeatureIds);
            #endregion
            #region 4、获取错误要素
            minProcess += _exportProcessInterval;
            Log(enumOperatorState.Ready, enumMessageType.Information, string.Format("开始获取错误要素..."), minProcess);
            OutPutErrorRecordByFeatureId(_outputFeatureIds, minProcess, false);
            #endregion
        }


        /// <summary>
        /// 空间关系检查：查询错误（相离且被整体包含，包含不含边界判断正确）
        /// </summary>
        /// <param name="minProcess"></param>
        /// <param name="maxProcess"></param>
        private void CheckBeWholeContainsDisjointIsRight(int minProcess, int maxProcess)
        {
            // Three progress steps share the band; with 10..70 each step is 20 wide.
            var _exportProcessInterval = (maxProcess - minProcess) / 3;
            #region 1、空间查询：相离要素
            _gpHelper.ModifyProcess(minProcess, minProcess + _exportProcessInterval);//更新进度条使用参数
            Log(enumOperatorState.Ready, enumMessageType.Information,
                string.Format("开始执行查询{0}...", EnumTool.GetDisplayName(SpatialRelation)), minProcess);
            bool _result2 = false;
            List<string> _outputFeatureIds2 = new List<string>();
            double checkBuffer2 = -1;
            bool invertSelect2 = true;
            // With Intersect inverted, the returned IDs are the check features that meet no
            // related feature. They are kept only so that they can be removed from the error list
            // further down.
            _result2 = _gpHelper.SelectByLayer(CheckObject, RelatedObject, EnumSpatialRelation.Intersect, out _outputFeatureIds2,
                     checkBuffer2, invertSelect2);
            if (!_result2)
            {
                CheckRecord recordInit3 = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Exception,
                    enumFaultType._0, string.Format("空间查询（相交）执行异常，详情请查看检查日志。"));
                this.RecordCollection.Add(recordInit3);
                return;
            }
            #endregion
            #region 2、空间查询：不被相关数据整体包含的要素
            Log(enumOperatorState.Ready, enumMessageType.Information, string.Format("开始获取不被整体包含要素..."), minProcess);
            _gpHelper.ModifyProcess(minProcess, minProcess + _exportProcessInterval);//更新进度条使用参数
            List<string> _outputFeatureIds = new List<string>();
            double checkBuffer = -1;
            bool invertSelect = true;

            // Inverted BeWholeContain lists the check features that no related feature wholly
            // contains; these are the error candidates.
            _result2 = _gpHelper.SelectByLayer(CheckObject, RelatedObject, EnumSpatialRelation.BeWholeContain, out _outputFeatureIds,
                     checkBuffer, invertSelect);
            if (!_result2)
            {
                CheckRecord recordInit3 = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Exception,
                    enumFaultType._0, string.Format("空间查询（被整体包含）执行异常，详情请查看检查日志。"));
                this.RecordCollection.Add(recordInit3);
                return;
            }
            // Filter layers are applied to the candidates only, after both queries have run, and
            // the list is edited in place.
            FilterObjectFromFeatureIds(_outputFeatureIds);
            #endregion
            #region 3、获取错误要素
            minProcess += _exportProcessInterval;
            Log(enumOperatorState.Ready, enumMessageType.Information, string.Format("开始获取错误要素..."), minProcess);
            // Features apart from every related feature are right in this mode, so they are taken
            // out before the output, which reports them whole.
            _outputFeatureIds.RemoveAll(v => _outputFeatureIds2.Contains(v));
            // Each remaining feature is cut by every related feature it intersects, and the
            // leftover part is reported. A line that lies partly outside a polygon is therefore
            // shown by its outside part.
            OutputClipErrorAndEveryRelated(_outputFeatureIds, false, minProcess);
            #endregion
        }

        /// <summary>
        /// 查询错误：检查要素与相关数据要素不相接时判定为错误
        /// </summary>
        /// <param name="minProcess"></param>
        /// <param name="maxProcess"></param>
        private void CheckExternalTouchDisjointIsError(int minProcess, int maxProcess)
        {
            // Three equal steps; with 10..70 the interval is 20, and the logs report at 10, 30 and
            // 50.
            int _exportProcessInterval = (maxProcess - minProcess) / 3;
            #region 1、查询不相接要素
            Log(enumOperatorState.Ready, enumMessageType.Information, string.Format("开始查询不相接要素..."), minProcess);
            // Inverted, this returns every check feature that touches no related feature. That
            // includes features lying far from all of them, so a disjoint feature counts as an
            // error in this mode.
            List<string> outputFeatureClassIds = GetExternalTouchFeatureIds(CheckObject, RelatedObject, minProcess, true);
            #endregion
            #region 2、过滤错误
            minProcess += _exportProcessInterval;
            Log(enumOperatorState.Ready, enumMessageType.Information, string.Format("开始过滤错误..."), minProcess);
            FilterObjectFromFeatureIds(outputFeatureClassIds);
            #endregion
            #region 3、输出检查结果
            minProcess += _exportProcessInterval;
            Log(enumOperatorState.Ready, enumMessageType.Information, string.Format("开始输出检查意见..."), minProcess);
            // Errors are reported using the whole check feature's shape.
            OutPutErrorRecordByFeatureId(outputFeatureClassIds, minProcess);
            #endregion
        }

        /// <summary>
        /// 检查不相接要素（相离正确）
        /// </summary>
        /// <param name="minProcess"></param>
        /// <param name="maxProcess"></param>
        private void CheckExternalTouchDisjointIsRight(int minProcess, int maxProcess)
        {
            // The band is divided by four; with 10..70 the logs report at 10, 25, 40 and 55.
            int _exportProcessInterval = (maxProcess - minProcess) / 4;
            #region 1、相离要素查询
            _gpHelper.ModifyProcess(minProcess, minProcess + _exportProcessInterval);//更新进度条使用参数
            Log(enumOperatorState.Ready, enumMessageType.Information, string.Format("开始获取相离要素..."), minProcess);
            List<string> disjointFeatureIds = new List<string>();
            // Features that meet no related feature. In this mode they are correct, and they are
            // subtracted below.
            bool _result = _gpHelper.SelectByLayer(CheckObject, RelatedObject, EnumSpatialRelation.Intersect,
            out disjointFeatureIds, -1, true);
            if (!_result)
            {
                CheckRecord recordInit3 = CheckRecord.Create(CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Exception,
                    enumFaultType._0, string.Format("空间查询（相交）执行异常，详情请查看检查日志。"));
                this.RecordCollection.Add(recordInit3);
                return;
            }
            minProcess += _exportProcessInterval;
            Log(enumOperatorState.Ready, enumMessageType.Information, string.Format("开始获取不相接要素..."), minProcess);
            // Features that touch no related feature. After the disjoint ones are subtracted, what
            // remains are the features that meet a related feature other than by touching, and
            // those are the errors.
            var externalFeatureIds = GetExternalTouchFeatureIds(CheckObject, RelatedObject, minProcess, true);
            var errorIds = new List<string>(externalFeatureIds);
            // Filters the list in place, so the removal below and the output work on the filtered
            // list.
            FilterObjectFromFeatureIds(externalFeatureIds);
            //不相接要素中去掉相离要素
            minProcess += _exportProcessInterval;
            Log(enumOperatorState.Ready, enumMessageType.Information,
                string.Format("开始查询【{0}】要素id...", EnumTool.GetDisplayName(SpatialRelation)), minProcess);
            // List.Contains scans the whole disjoint list for each ID, so the cost of this step
            // grows with the product of the two list sizes.
            externalFeatureIds.RemoveAll(v => disjointFeatureIds.Contains(v));
            #endregion
            #region 2、获取错误要素
            minProcess += _exportProcessInterval;
            Log(enumOperatorState.Ready, enumMessageType.Information, string.Format("开始输出检查意见..."), minProcess);
            OutPutErrorRecordByFeatureId(externalFeatureIds, minProcess);
            #endregion
        }

        /// <summary>
        /// 检查检查被整体包含且含边界的要素（正确）
        /// </summary>
        /// <param name="minProcess"></param>
        /// <param name="maxProcess"></param>
        private void BeWholeContainByAreaBoundary(int minProcess, int maxProcess)
        {
            // Both covered-by-boundary modes arrive here. OutputTopoCheckRecords applies the
            // difference between them: it drops disjoint features only in the DisjointIsRight
            // mode.
            var checkDataObject = GetFirstGeoData(CheckObject);
            var relatedDataObject = GetFirstGeoData(RelatedObject);
            #region 1、执行拓扑检查
            var _exportProcessInterval = (maxProcess - minProcess) / 3;
            // Builds a single topology rule, line covered by area boundary, with the check layer
            // as origin and the related layer as destination; its name is the rule type text
            // between the two layer names. OutputTopoCheckRecords matches results by origin class
            // name, so the origin must be the check layer.
            TopologyRuleDescriptionCollection pRuleDescriptionLst = new TopologyRuleDescriptionCollection();
            pRuleDescriptionLst.Add(new TopologyRuleDescription(checkDataObject.Name + "esriTRTLineCoveredByAreaBoundary"
                                  + relatedDataObject.Name, esriTopologyRuleType.esriTRTLineCoveredByAreaBoundary,
                                  checkDataObject.Name, relatedDataObject.Name));
            // Both layers are registered under the current data source path together with their
            // where clauses, the check layer as lines and the related layer as polygons. Execute
            // has already rejected a polygon check layer with a line related layer for these
            // modes.
            Dictionary<string, GeoObjectValue> dictCheckData = new Dictionary<string, GeoObjectValue>();
            dictCheckData[CurrentCheckDataSource.FullPath] = new GeoObjectValue(true, true, enumDatasetType.FeatureClass);
            dictCheckData[CurrentCheckDataSource.FullPath].AddDatasetObjValue(checkDataObject.Name, enumDatasetType.FeatureLine, checkDataObject.Wherecause);//检查图层
            dictCheckData[CurrentCheckDataSource.FullPath].AddDatasetObjValue(relatedDataObject.Name, enumDatasetType.FeaturePolygon, relatedDataObject.Wherecause);        //相关图层

            var tempPath = CheckOperator.TempDirectory;
            // The tool works in the operator's temporary directory and reports through this
            // operator's Log. Both progress arguments are minProcess.
            TopologyCheckTool topologyTool = new TopologyCheckTool(dictCheckData,
                 tempPath, pRuleDescriptionLst, base.Log, minProcess, minProcess, CurrentCheckDataSource, CurrentCheckRule);
            Dictionary<TopologyRuleDescription, List<CustomTopologyErrorFeature>> topologyErrors;
            try
            {
                Log(enumOperatorState.Ready, enumMessageType.Information,
                    string.Format("开始调用拓扑工具进行检查"), minProcess);
                topologyErrors = topologyTool.Check();
                Log(enumOperatorState.Ready, enumMessageType.Information,
                    string.Format("拓扑工具检查完成"), minProcess);
            }
            catch (Exception ex)
            {
                // A failed topology run is recorded, and the method returns before any output or
                // release, because topologyErrors was never assigned.
                OutputException(ex, minProcess, "拓扑工具检查异常");
                return;
            }
            #endregion
            minProcess += _exportProcessInterval;
            #region 2、拓扑检查错误要素
            try
            {
                // Output errors are recorded but don't prevent the release step below from
                // running.
                OutputTopoCheckRecords(topologyErrors, checkDataObject, relatedDataObject, minProcess);
            }
            catch (Exception ex)
            {
                OutputException(ex, minProcess, "拓扑检查结果输出异常");
            }
            minProcess += _exportProcessInterval;
            #endregion
            #region 3、释放拓扑检查结果
            // The topology error features are released explicitly, and then a full collection is
            // forced so the runtime frees the wrappers of objects no longer referenced.
            TopologyCheckTool.FinalReleaseTopologyError(topologyErrors);
            System.GC.Collect();
            #endregion
        }

        #region 输出函数
        /// <summary>
        /// 输出拓扑检查相关要素
        /// </summary>
        /// <param name="topologyErrors"></param>
        private void OutputTopoCheckRecords(Dictionary<TopologyRuleDescription, List<CustomTopologyErrorFeature>> topologyErrors, GeoObjectValue.DatasetObjectValue checkDatasetObject,
    GeoObjectValue.DatasetObjectValue relatedDatasetObject, int minProcess)
        {
            var checkDataObject = checkDatasetObject;
            Log(enumOperatorState.Ready, enumMessageType.Information,
                      string.Format("开始输出图层[{0}]的错误...",
                      checkDataObject.Name), minProcess);
            // Errors are grouped by rule. Only rules whose origin class is the check layer are
            // reported, which is the case for the rule that BeWholeContainByAreaBoundary builds.
            foreach (TopologyRuleDescription desc in topologyErrors.Keys)
            {
                if (checkDataObject.Name != desc.OriginClassName)
                    continue;
                List<CustomTopologyErrorFeature> errorList = topologyErrors[desc];
                // A null list is treated as a failed check. The exception thrown here is caught by
                // the caller and recorded as an output failure.
                if (errorList == null) throw new Exception(string.Format("图层[{0}]拓扑错误为null，检查失败", checkDataObject.Name));
                // An empty list yields an information record saying the layer has no errors, and
                // the next rule is processed.
                if (errorList.Count < 1)
                {
                    var infoMst = string.Format("图层[{0}]没有错误。", checkDataObject.Name);
                    RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Information, enumFaultType._0, infoMst));
                    continue;
                }
                _gpHelper.ModifyProcess(minProcess, minProcess);//更新进度条使用参数
                List<string> disjointFeatureIDList = new List<string>();
                var result = true;
                // Only the DisjointIsRight mode collects the check features that meet no related
                // feature, so that their topology errors can be dropped. In the DisjointIsError
                // mode the list stays empty, and such features remain errors.
                if (this.SpatialRelation == Enum.EnumLineAreaRelation.BeWholeContainByAreaBoundaryDisjointIsRight)
                {
                    result = _gpHelper.SelectByLayer(CheckObject, RelatedObject, EnumSpatialRelation.Intersect,
                        out disjointFeatureIDList, -1, true);
                    if (!result)
                    {
                        RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Exception,
                            enumFaultType._0, string.Format("空间查询（相交）执行异常，详情请查看检查日志。")));
                        continue;
                    }
                }

                List<string> filterFeatureIds = new List<string>();
                // Filter layers are applied here in one Intersect query against the whole
                // FilterObject, using FilterBuffer and no invert flag.
                if (FilterObject != null && FilterObject.DatasetObjCount > 0)
                {
                    result = _gpHelper.SelectByLayer(CheckObject, FilterObject, EnumSpatialRelation.Intersect, out filterFeatureIds,
                        FilterBuffer);
                    if (!result)
                    {
                        RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Exception,
                            enumFaultType._0, string.Format("空间查询（相交）执行异常，详情请查看检查日志。")));
                        continue;
                    }
                }

                int currentErrorNum = 0; //当前获取的错误数目
                // OriginOID is formatted with {0} so that it compares equal to the helper's string
                // IDs.
                var errorList2 = errorList.FindAll(v =>
                {
                    // A topology error is kept only when its origin OID appears neither in the
                    // disjoint list nor in the filter-layer hit list.
                    return !disjointFeatureIDList.Contains(string.Format("{0}", v.OriginOID)) &&
                           !filterFeatureIds.Contains(string.Format("{0}", v.OriginOID));
                });
                if (errorList2.Count < 1)
                {
                    var infoMst = string.Format("图层[{0}]没有错误。", checkDataObject.Name);
                    RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Information, enumFaultType._0, infoMst));
                    continue;
                }
                foreach (CustomTopologyErrorFeature error in errorList2)
                {
                    var clipGeometry = error.Shape;
                    // Each topology error geometry is measured. With MinAreaOrLength at its
                    // default of -1, every error passes. With a value of 10, an error piece
                    // measuring 4 is skipped and not counted toward the cap.
                    double clipResultLength = ResultFilter.CalGeometryValue(clipGeometry);
                    if (clipResultLength < MinAreaOrLength) continue;
                    // These records use fault type 4 and carry the error's own geometry, unlike
                    // the whole-feature records written in the other modes.
                    this.RecordCollection.Add(
                        CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                            enumRecordType.Error, enumFaultType._4,
                            string.Format("图层[{0}]要素{1}未在图层[{2}]中找到相关({3})要素。",
                            checkDataObject.Name, error.OriginOID,
                            relatedDatasetObject.Name, EnumTool.GetDisplayName(SpatialRelation)),
                            faultCount: 1, geometry: clipGeometry));
                    currentErrorNum++;
                    // The test is >=, so with the default cap of 500 exactly 500 error records are
                    // written before the summary record, which carries the last error's shape.
                    if (currentErrorNum >= MaxAllowResultNum)
                    {
                        RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error, enumFaultType._0, string.Format("图层[{0}]与图层[{1}]{2}检查存在批量性错误。",
                            checkDataObject.Name, relatedDatasetObject.Name, EnumTool.GetDisplayName(SpatialRelation)), geometry: error.Shape));
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Reports check features that fail the cross-without-overlap relation but still meet some
        /// related feature. Disjoint features are found first with an inverted Intersect query.
        /// Next, the inverted CrossWithoutOverlap query, with the filter layers applied inside it,
        /// lists the failing features, and the disjoint ones are subtracted because being apart is
        /// correct in this mode. With the 10..70 band the four steps log at 10, 25, 40 and 55.
        /// </summary>
        private void CheckCrossDisjointIsRight(int minProcess, int maxProcess)
        {
            var _exportProcessInterval = (maxProcess - minProcess) / 4;
            #region 1、空间查询：相离要素查询
            _gpHelper.ModifyProcess(minProcess, minProcess + _exportProcessInterval);//更新进度条使用参数
            Log(enumOperatorState.Ready, enumMessageType.Information,
                string.Format("开始查询相离要素..."), minProcess);
            bool _result = false;
            List<string> disjointFeatureIds = new List<string>();
            double checkBuffer = -1;
            _result = _gpHelper.SelectByLayer(CheckObject, RelatedObject, EnumSpatialRelation.Intersect, out disjointFeatureIds,
                     checkBuffer, true);
            if (!_result)
            {
                CheckRecord recordInit3 = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Exception,
                    enumFaultType._0, string.Format("空间查询（相交）执行异常，详情请查看检查日志。"));
                this.RecordCollection.Add(recordInit3);
                return;
            }
            #endregion
            #region 2、空间查询：轮廓交叉要素
            minProcess += _exportProcessInterval;
            Log(enumOperatorState.Ready, enumMessageType.Information, string.Format("开始查询轮廓交叉要素..."), minProcess);
            _gpHelper.ModifyProcess(minProcess, minProcess + _exportProcessInterval);//更新进度条使用参数
            List<string> crossFeatureIds = new List<string>();
            checkBuffer = -1;
            // The filter layers and FilterBuffer are passed into this query, so filtered features
            // never enter the list.
            bool _result2 = _gpHelper.SelectByLayer(CheckObject, RelatedObject, EnumSpatialRelation.CrossWithoutOverlap,
                       out crossFeatureIds, checkBuffer,true, new List<GeoObjectValue>() { FilterObject }, FilterBuffer);
            if (!_result2)
            {
                CheckRecord recordInit3 = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Exception,
                    enumFaultType._0, string.Format("空间查询（轮廓交叉）执行异常，详情请查看检查日志。"));
                this.RecordCollection.Add(recordInit3);
                return;
            }
            #endregion
            #region 3、去掉相离要素
            minProcess += _exportProcessInterval;
            Log(enumOperatorState.Ready, enumMessageType.Information, string.Format("开始获取【线跨越面(相离正确)】要素..."), minProcess);
            crossFeatureIds.RemoveAll(v => disjointFeatureIds.Contains(v));
            #endregion
            #region 4、获取错误要素
            minProcess += _exportProcessInterval;
            Log(enumOperatorState.Ready, enumMessageType.Information, string.Format("开始输出检查结果..."), minProcess);
            OutPutErrorRecordByFeatureId(crossFeatureIds, minProcess);
            #endregion
        }
        /// <summary>
        /// 查询错误：检查要素与相关数据要素不相交及不含边界相交
        /// </summary>
        /// <param name="minProcess"></param>
        /// <param name="maxProcess"></param>
        private void CheckNotExternalTouchDisjointRight(int minProcess, int maxProcess)
        {
            List<string> errorIds = new List<string>();
            var _exportProcessInterval = (maxProcess - minProcess) / 3;
            #region 1、获取判定相交要素
            Log(enumOperatorState.Ready, enumMessageType.Information, string.Format("开始查询相交要素..."), minProcess);
            _gpHelper.ModifyProcess(minProcess, minProcess + _exportProcessInterval);//更新进度条使用参数
            // The intersecting check features are exported together with the filter layers, using
            // a filter buffer of -1. The database and class name of the export come back through
            // out parameters, and the next step opens the export from them.
            bool _result = _gpHelper.SelectByLayerAndExport(
                CheckObject, RelatedObject, EnumSpatialRelation.Intersect,
                out string outputDataBase, out string outputClassName, out List<string> outputFeatureClassIds, -1, false,
                new List<GeoObjectValue> { FilterObject }, -1);
            if (!_result)
            {
                CheckRecord recordInit3 = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Exception,
                    enumFaultType._0, string.Format("空间查询(相交)执行异常，详情请查看检查日志。"));
                this.RecordCollection.Add(recordInit3);
                return;
            }
            #endregion
            #region 2、相交要素反查：需要在检查对象要素中获取结果
            minProcess += _exportProcessInterval;
            Log(enumOperatorState.Ready, enumMessageType.Information,
                string.Format("开始获取【内部相交】要素..."), minProcess);
            GeoObjectValue.DatasetObjectValue checkObject = GetFirstGeoData(CheckObject);
            GeoObjectValue.DatasetObjectValue relatedObject = GetFirstGeoData(RelatedObject);
            // The check side is opened from the export, while the related side comes from the
            // original data source path. Both layer names come from the first dataset objects.
            var checkFeatureClass = OpenFeatureClass(outputDataBase, checkObject.Name, minProcess); //打开要素类
            var relatedFeatureClass = OpenFeatureClass(RelatedObject.DefineDataFullPath, relatedObject.Name, minProcess); //打开要素类

            //需要在检查对象图层中获取OID字段，相关数据用于判断查询
            errorIds = new List<string>();
            // The field index is looked up by the name returned as outputClassName. The value read
            // from that field in each matching exported feature becomes the error ID, which is
            // later matched against the original layer's OIDs.
            int oidIndex = checkFeatureClass.FindField(outputClassName);
            // With esriSpatialRelRelation and the DE-9IM pattern "T********", a feature matches
            // only when the interiors of the two geometries meet. Features that share only a
            // boundary point or edge with related features are therefore not listed.
            SpatialQueryForBigData(relatedFeatureClass, relatedObject.Wherecause, checkFeatureClass, checkObject.Wherecause,
                                    esriSpatialRelEnum.esriSpatialRelRelation, f => { errorIds.Add(string.Format("{0}", f.Value[oidIndex])); }, "T********");
            ComReleaser.ReleaseCOMObject(checkFeatureClass);  //释放掉要素类
            ComReleaser.ReleaseCOMObject(relatedFeatureClass);  //释放掉要素类
            #endregion
            #region 3、输出问题要素
            minProcess += _exportProcessInterval;
            Log(enumOperatorState.Ready, enumMessageType.Information, string.Format("开始输出检查意见..."), minProcess);
            // With outPutIntersect true, each record carries the intersection of the check feature
            // with one related feature, so a single check feature can yield several records.
            OutputClipErrorAndEveryRelated(errorIds, true, minProcess);
            #endregion
        }
        #endregion

        #region 空间查询
        /// <summary>
        /// 查询与相关要素边界相接的要素
        /// </summary>
        /// <param name="inputGeoObj">检查数据</param>
        /// <param name="relatedGeoObj">相关数据</param>
        /// <param name="minProcess"></param>
        /// <param name="invertSelect">true:返回不相接要素</param>
        /// <returns></returns>
        private List<string> GetExternalTouchFeatureIds(GeoObjectValue inputGeoObj, GeoObjectValue relatedGeoObj, int minProcess, bool invertSelect = false)
        {
            List<string> featureIds = new List<string>();
            using (var _com = new ComReleaser())
            {
                //获取检查要素图层
                var inputDatasetObj = GetFirstGeoData(inputGeoObj);
                var relatedDatasetObj = GetFirstGeoData(relatedGeoObj);
                var checkFeatureClass = OpenFeatureClass(inputGeoObj.DefineDataFullPath, inputDatasetObj.Name, minProcess); //打开要素类
                // When either class fails to open, the list is returned empty. OpenFeatureClass
                // has already recorded the failure.
                if (checkFeatureClass == null) return featureIds;
                _com.ManageLifetime(checkFeatureClass);
                var relatedFeatureClass = OpenFeatureClass(relatedGeoObj.DefineDataFullPath, relatedDatasetObj.Name, minProcess); //打开要素类
                if (relatedFeatureClass == null) return featureIds;
                _com.ManageLifetime(relatedFeatureClass);
                //查询与相关要素相接的检查要素
                var touchIds = new List<string>();
                // The related shapes are gathered into geometry bags, and the check class is
                // queried with esriSpatialRelTouches, so a check feature is listed when it touches
                // some related feature. Each OID appears once because SpatialQueryForBigData skips
                // OIDs it has already passed on.
                SpatialQueryForBigData(relatedFeatureClass, relatedDatasetObj.Wherecause, checkFeatureClass, inputDatasetObj.Wherecause,
                                    esriSpatialRelEnum.esriSpatialRelTouches, (f) => { touchIds.Add(string.Format("{0}", f.OID)); });

                // Without invert, the touching IDs are the result.
                if (!invertSelect) return touchIds;

                IQueryFilter _qf = new QueryFilterClass();
                // The inverted pass scans the check class with only "OID > -1" and the OID
                // subfield. The check layer's where clause is not applied in this pass, so every
                // feature of the class is a candidate.
                _qf.WhereClause = checkFeatureClass.OIDFieldName + " > -1";
                _qf.SubFields = checkFeatureClass.OIDFieldName ?? "";
                _com.ManageLifetime(_qf);
                var searsour = checkFeatureClass.Search(_qf, true);
                _com.ManageLifetime(searsour);
                IFeature checkfeature = null;
                while ((checkfeature = searsour.NextFeature()) != null)
                {
                    // A feature is returned when its OID is not among the touching ones. For
                    // example, with OIDs 1 to 5 of which 2 and 4 touch, the result is 1, 3 and 5.
                    if (touchIds.Contains(string.Format("{0}", checkfeature.OID))) continue;
                    featureIds.Add(string.Format("{0}", checkfeature.OID));
                }
            }
            return featureIds;
        }


        /// <summary>
        /// 删除过滤对象中相交的要素id
        /// </summary>
        /// <param name="featureIds"></param>
        /// <returns></returns>
        private List<string> FilterObjectFromFeatureIds(List<string> featureIds)
        {
            // Casting to object makes this a plain reference null test that bypasses any ==
            // operator defined on GeoObjectValue. When there are no filter layers, the list is
            // returned unchanged.
            if ((object)FilterObject == null || FilterObject.DatasetObjCount < 1) return featureIds;
            var _result = true;
            // With one filter dataset, the whole FilterObject is queried at once. The list passed
            // in is edited in place and also returned.
            if (FilterObject.DatasetObjCount == 1)
            {
                _result = _gpHelper.SelectByLayer(CheckObject, FilterObject, EnumSpatialRelation.Intersect, out List<string> filterFeatureIds,
                           FilterBuffer);
                featureIds.RemoveAll(v => filterFeatureIds.Contains(v));
            }
            else
            {
                // With several datasets, each is wrapped in its own single-dataset GeoObjectValue
                // over the same path and queried in turn, and its hits are removed after each
                // query. A failed query ends the loop, and the removals already made stay in
                // place.
                var enumerator = FilterObject.DatasetObjects.GetEnumerator();
                enumerator.Reset();
                while (enumerator.MoveNext())
                {
                    GeoObjectValue geoObjectValue = new GeoObjectValue(true, true, enumDatasetType.FeatureClass);
                    geoObjectValue.DefineDataFullPath = FilterObject.DefineDataFullPath;
                    geoObjectValue.AddDatasetObjValue(enumerator.Current.Name, enumerator.Current.Type, enumerator.Current.Wherecause);
                    var _resultTemp = _gpHelper.SelectByLayer(CheckObject, geoObjectValue, EnumSpatialRelation.Intersect, out List<string> filterFeatureIdsTemp,
                                FilterBuffer);
                    if (!_resultTemp) { break; }
                    featureIds.RemoveAll(v => filterFeatureIdsTemp.Contains(v));
                }
                // Reset again so that later readers of FilterObject.DatasetObjects start from the
                // beginning.
                enumerator.Reset();
            }

            // Only the single-dataset query assigns _result, so this record is added after that
            // query fails. The list is returned in either case.
            if (!_result)
            {
                CheckRecord recordInit3 = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Exception,
                    enumFaultType._0, string.Format("空间查询执行异常，详情请查看检查日志。"));
                this.RecordCollection.Add(recordInit3);
                return featureIds;
            }
            return featureIds;
        }


        /// <summary>
        /// 根据错误要素ID输出错误要素
        /// </summary>
        /// <param name="errorFeatureIds">错误要素ID</param>
        /// <param name="minProcess">执行最小进度</param>
        /// <param name="invertSelect">true:输出不在列表中的要素</param>
        /// <returns>错误要素个数</returns>
        private int OutPutErrorRecordByFeatureId(List<string> errorFeatureIds, int minProcess, bool invertSelect = false)
        {
            // An empty list returns 0 without opening the layer.
            if (errorFeatureIds.Count < 1)
                return 0;
            using (ComReleaser _com = new ComReleaser())
            {
                IQueryFilter _qf = new QueryFilterClass();
                GeoObjectValue.DatasetObjectValue checkObject = GetFirstGeoData(CheckObject);
                GeoObjectValue.DatasetObjectValue relatedObject = GetFirstGeoData(RelatedObject);
                // Always reads from the original data source path with the check layer's where
                // clause, so the IDs passed in must be original check-layer OIDs.
                var checkFeatureClass = OpenFeatureClass(CheckObject.DefineDataFullPath, checkObject.Name, minProcess); //打开要素类
                _com.ManageLifetime(checkFeatureClass);

                if (!string.IsNullOrWhiteSpace(checkObject.Wherecause))
                    _qf.WhereClause = checkObject.Wherecause;
                // Only the OID and shape fields are fetched. The cursor is recycling, so the
                // record geometry uses ShapeCopy rather than the reused Shape.
                _qf.SubFields = checkFeatureClass.OIDFieldName + ", " + checkFeatureClass.ShapeFieldName;
                _com.ManageLifetime(_qf);
                IFeatureCursor errCursor = checkFeatureClass.Search(_qf, true);
                _com.ManageLifetime(errCursor);
                IFeature errorFeature;
                int currentErrorNum = 0; //当前获取的错误数目
                while ((errorFeature = errCursor.NextFeature()) != null)
                {
                    string oid = string.Format("{0}", errorFeature.OID);
                    // With invertSelect false, a feature is reported when its OID is in the list;
                    // with true, when it is not. Contains makes each test linear in the length of
                    // the list.
                    bool isFlag = !invertSelect ? errorFeatureIds.Contains(oid) : !errorFeatureIds.Contains(oid);
                    if (!isFlag) continue;

                    // A value of -1 turns the size filter off. Any other value is compared with
                    // the feature's measure, so with 5 a feature measuring 3 is skipped and not
                    // counted.
                    if (MinAreaOrLength != -1)
                    {
                        var clipResultLength = ResultFilter.CalGeometryValue(errorFeature.Shape);
                        if (clipResultLength < MinAreaOrLength) continue;
                    }
                    var errorDescription = string.Format("图层{0}要素{1}与图层{2}中要素不相关({3})。", checkObject.Name, errorFeature.OID,
                        relatedObject.Name, EnumTool.GetDisplayName(SpatialRelation));
                    var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType._0,
                        errorDescription, faultCount: 0, geometry: errorFeature.ShapeCopy);
                    this.RecordCollection.Add(record);
                    currentErrorNum++;
                    // The test is >, so the summary record is added after MaxAllowResultNum + 1
                    // feature records. With 500, the loop writes 501 feature records, adds the
                    // summary and stops.
                    if (currentErrorNum > MaxAllowResultNum)
                    {
                        var recordIn = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType._0,
                            $"图层{checkObject.Name}中要素与图层{relatedObject.Name}{EnumTool.GetDisplayName(SpatialRelation)}检查存在批量性错误。", geometry: errorFeature.Shape);
                        this.RecordCollection.Add(recordIn);
                        break;
                    }
                }
                // The count includes every feature record written, which is at most
                // MaxAllowResultNum + 1.
                return currentErrorNum;
            }
        }
        /// <summary>
        /// 裁剪错误要素与相关要素相交geometry
        /// </summary>
        /// <param name="errorIds">错误要素ID</param>
        /// <param name="outPutIntersect">false:差值，反之相交部分</param>
        /// <param name="minProcess">执行最小进度</param>
        private void OutputClipErrorAndEveryRelated(List<string> errorIds, bool outPutIntersect, int minProcess)
        {
            // Nothing is opened when the list is empty.
            if (errorIds.Count < 1)
                return;
            using (ComReleaser _com = new ComReleaser())
            {
                //Stpe1:打开图层
                GeoObjectValue.DatasetObjectValue checkObject = GetFirstGeoData(CheckObject);
                GeoObjectValue.DatasetObjectValue relatedObject = GetFirstGeoData(RelatedObject);
                var checkFeatureClass = OpenFeatureClass(CheckObject.DefineDataFullPath, checkObject.Name, minProcess); //打开要素类
                if (checkFeatureClass == null) return;
                _com.ManageLifetime(checkFeatureClass);
                var relatedFeatureClass = OpenFeatureClass(RelatedObject.DefineDataFullPath, relatedObject.Name, minProcess); //打开要素类
                if (relatedFeatureClass == null) return;
                _com.ManageLifetime(relatedFeatureClass);
                IQueryFilter _qf = new QueryFilterClass();
                if (!string.IsNullOrWhiteSpace(checkObject.Wherecause))
                    _qf.WhereClause = checkObject.Wherecause;
                _qf.SubFields = checkFeatureClass.OIDFieldName + ", " + checkFeatureClass.ShapeFieldName;
                IFeatureCursor cursor = checkFeatureClass.Search(_qf, true);
                _com.ManageLifetime(cursor);
                IFeature checkFeature;
                int outputErrorCount = 0;
                while ((checkFeature = cursor.NextFeature()) != null)
                {
                    // The whole check layer is scanned, and each feature's OID is tested against
                    // the list.
                    if (!errorIds.Contains(string.Format("{0}", checkFeature.OID))) continue;
                    var errorFeatureIDTemp = string.Format("{0}", checkFeature.OID);
                    // ShapeCopy gives a geometry that this method owns. It may be projected below,
                    // and it is released only after all related features have been handled.
                    IGeometry checkGeometry = checkFeature.ShapeCopy;
                    bool related = false;
                    // The callback runs once for each related feature that intersects the check
                    // shape, so a check feature can add several records, one per related feature.
                    SpatialQuery(relatedFeatureClass, relatedObject.Wherecause, checkGeometry, esriSpatialRelEnum.esriSpatialRelIntersects, (relatedFeature) =>
                    {
                        related = true;
                        var relatedFeatureGeometry = relatedFeature.ShapeCopy;
                        // The spatial references are compared by object reference, so two equal
                        // but separate objects still lead to a Project call. The check geometry is
                        // projected in place and stays projected for the following related
                        // features.
                        if (!ReferenceEquals(checkGeometry.SpatialReference, relatedFeatureGeometry.SpatialReference))
                        {
                            checkGeometry.Project(relatedFeatureGeometry.SpatialReference);
                        }

                        // outPutIntersect selects either the intersection, requested as
                        // 2-dimension output, or the part of the check shape outside this related
                        // shape. For example, a line of length 100 with 30 of its length inside a
                        // polygon gives a difference of length 70.
                        var outputGeometry = outPutIntersect ? GeometryUtil.GetIntersectGeometry(checkGeometry as ITopologicalOperator2,
                            relatedFeatureGeometry, esriGeometryDimension.esriGeometry2Dimension) :
                            GeometryUtil.DifferenceTopologicalOperator(checkGeometry, relatedFeatureGeometry);
                        // With MinAreaOrLength set to 80, that 70-long part would be skipped. The
                        // piece and the related feature are released, and neither a record nor a
                        // count is added.
                        if (MinAreaOrLength != -1)
                        {
                            var clipResultLength = ResultFilter.CalGeometryValue(outputGeometry);
                            if (clipResultLength < MinAreaOrLength)
                            {
                                if (outputGeometry != null) ComReleaser.ReleaseCOMObject(outputGeometry);
                                if (relatedFeature != null) ComReleaser.ReleaseCOMObject(relatedFeature);
                                if (relatedFeatureGeometry != null) ComReleaser.ReleaseCOMObject(relatedFeatureGeometry);
                                return;
                            }
                        }

                        // A null or empty result falls back to a clone of the whole check shape,
                        // so every record has a geometry.
                        if (outputGeometry == null || outputGeometry.IsEmpty)
                            outputGeometry = (checkGeometry as IClone).Clone() as IGeometry;
                        var errorDescription = string.Format("图层{0}要素{1}与图层{2}不相关（{3}）。", checkObject.Name, checkFeature.OID,
                            relatedObject.Name, EnumTool.GetDisplayName(SpatialRelation));
                        RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error, enumFaultType._0,
                            errorDescription, faultCount: 1, geometry: outputGeometry));
                        if (relatedFeature != null) ComReleaser.ReleaseCOMObject(relatedFeature);
                        if (relatedFeatureGeometry != null) ComReleaser.ReleaseCOMObject(relatedFeatureGeometry);
                        outputErrorCount++;
                        // When the count reaches the cap, the summary record is added from inside
                        // the callback, and the outer loop stops after the current check feature.
                        if (outputErrorCount >= MaxAllowResultNum)
                        {
                            var recordInit = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error, enumFaultType._0, $@"图层{checkObject.Name}与图层{relatedObject.Name}存在系统性的要素不相关({EnumTool.GetDisplayName(SpatialRelation)})错误，总错误个数为{errorIds.Count}。");
                            RecordCollection.Add(recordInit);
                        }
                    });
                    // A feature apart from every related feature meets none of them above, so its
                    // whole shape is the part outside them.
                    if (!related && !outPutIntersect && (MinAreaOrLength == -1 || ResultFilter.CalGeometryValue(checkGeometry) >= MinAreaOrLength))
                    {
                        RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error, enumFaultType._0, string.Format("图层{0}要素{1}与图层{2}不相关（{3}）。",
                            checkObject.Name, checkFeature.OID, relatedObject.Name, EnumTool.GetDisplayName(SpatialRelation)), faultCount: 1, geometry: (checkGeometry as IClone).Clone() as IGeometry));
                        // The whole-shape record counts toward the same cap as the records written
                        // per related feature.
                        if (++outputErrorCount >= MaxAllowResultNum)
                            RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error, enumFaultType._0, $@"图层{checkObject.Name}与图层{relatedObject.Name}存在系统性的要素不相关({EnumTool.GetDisplayName(SpatialRelation)})错误，总错误个数为{errorIds.Count}。"));
                    }
                    // Released only once all related features have been handled, because the
                    // callback used it for each of them.
                    ComReleaser.ReleaseCOMObject(checkGeometry);
                    //输出的错误数目过多，不再输出
                    if (outputErrorCount >= MaxAllowResultNum) break;
                }
            }
        }
        /// <summary>
        /// 输出错误要素及相关要素
        /// </summary>
        /// <param name="errorIds"></param>
        /// <param name="spatialRelEnum"></param>
        /// <param name="minProcess"></param>
        private void OutPutErrorAndAllRelated(List<string> errorIds, esriSpatialRelEnum spatialRelEnum, int minProcess)
        {
            if (errorIds.Count < 1)
                return;
            using (ComReleaser _com = new ComReleaser())
            {
                //Stpe1:打开图层
                GeoObjectValue.DatasetObjectValue checkObject = GetFirstGeoData(CheckObject);
                GeoObjectValue.DatasetObjectValue relatedObject = GetFirstGeoData(RelatedObject);
                var checkFeatureClass = OpenFeatureClass(CheckObject.DefineDataFullPath, checkObject.Name, minProcess); //打开要素类
                if (checkFeatureClass == null) return;
                _com.ManageLifetime(checkFeatureClass);
                var relatedFeatureClass = OpenFeatureClass(RelatedObject.DefineDataFullPath, relatedObject.Name, minProcess); //打开要素类
                if (relatedFeatureClass == null) return;
                _com.ManageLifetime(relatedFeatureClass);
                IQueryFilter _qf = new QueryFilterClass();
                if (!string.IsNullOrWhiteSpace(checkObject.Wherecause))
                    _qf.WhereClause = checkObject.Wherecause;
                _qf.SubFields = checkFeatureClass.OIDFieldName + ", " + checkFeatureClass.ShapeFieldName;
                IFeatureCursor cursor = checkFeatureClass.Search(_qf, true);
                _com.ManageLifetime(cursor);
                IFeature checkFeature;
                int outputErrorCount = 0;
                // At most five related OIDs are written into the message text.
                int maxDescriptionErrorIdCount = 5;
                while ((checkFeature = cursor.NextFeature()) != null)
                {
                    if (!errorIds.Contains(string.Format("{0}", checkFeature.OID))) continue;
                    IGeometry checkGeometry = checkFeature.ShapeCopy;
                    // Here the size filter runs only for positive values, so both 0 and -1 turn it
                    // off.
                    if (MinAreaOrLength > 0)
                    {
                        var clipResultLength = ResultFilter.CalGeometryValue(checkGeometry);
                        if (clipResultLength < MinAreaOrLength) continue;
                    }

                    List<int> relatedIds = new List<int>();
                    // The record geometry is a multipoint with one representative point per
                    // related feature plus one for the check feature. It marks where the pair lies
                    // rather than showing the shapes themselves.
                    Multipoint outputGeometry = new MultipointClass();
                    // The relation comes from the caller; CheckSpatialRelationByLayer passes
                    // esriSpatialRelIntersects.
                    SpatialQuery(relatedFeatureClass, relatedObject.Wherecause, checkGeometry, spatialRelEnum, (relatedFeature) =>
                    {
                        relatedIds.Add(relatedFeature.OID);
                        // A related feature with a null or empty shape still counts in the ID list
                        // but adds no point.
                        if (relatedFeature.Shape == null || relatedFeature.ShapeCopy.IsEmpty) return;

                        (outputGeometry as IPointCollection).AddPoint(GetGeometryCenter(relatedFeature.ShapeCopy));
                    });
                    // For example, seven related OIDs 4, 9, 12, 15, 20, 22 and 30 give
                    // "4、9、12、15、20等", while five or fewer OIDs are all listed.
                    var relatedIdStr = relatedIds.Count > maxDescriptionErrorIdCount ? string.Join("、",
                        relatedIds.GetRange(0, maxDescriptionErrorIdCount)) + "等" : string.Join("、", relatedIds);
                    var errorDescription = $"图层{checkObject.Name}要素{checkFeature.OID}与图层{relatedObject.Name}" +
                        $"要素{relatedIdStr}不相关({EnumTool.GetDisplayName(SpatialRelation)})。";
                    (outputGeometry as IPointCollection).AddPoint(GetGeometryCenter(checkGeometry));
                    RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule,
                        enumRecordType.Error, enumFaultType._1, errorDescription, faultCount: 1, geometry: outputGeometry));
                    ComReleaser.ReleaseCOMObject(checkGeometry);
                    outputErrorCount++;
                    // The test is >=, so with a cap of 500 exactly 500 records are written before
                    // the summary, which reports the full length of errorIds.
                    if (outputErrorCount >= MaxAllowResultNum)
                    {
                        RecordCollection.Add(CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule,
                            enumRecordType.Error, enumFaultType._1, $@"检查图层{checkObject.Name}和相关图层{relatedObject.Name}存在系统性的要素不相关({EnumTool.GetDisplayName(SpatialRelation)})错误，总错误个数为{errorIds.Count}。", faultCount: 1));
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 执行要素空间查询
        /// </summary>
        /// <param name="featureClass"></param>
        /// <param name="whereClause"></param>
        /// <param name="filterGeometry"></param>
        /// <param name="spatialRelation"></param>
        /// <param name="callback"></param>
        public void SpatialQuery(IFeatureClass featureClass, string whereClause, IGeometry filterGeometry, esriSpatialRelEnum spatialRelation, Action<IFeature> callback)
        {
            // A null class or a null geometry returns without calling back.
            if (featureClass == null) return;
            if (filterGeometry == null) return;
            using (ComReleaser com = new ComReleaser())
            {
                ISpatialFilter spatialFilter = new SpatialFilterClass();
                spatialFilter.Geometry = filterGeometry;
                if (!string.IsNullOrWhiteSpace(whereClause)) spatialFilter.WhereClause = whereClause;
                spatialFilter.SpatialRel = spatialRelation;
                com.ManageLifetime(spatialFilter);
                // The cursor is recycling, so the callback must copy anything it keeps from the
                // feature, as the callers here do with ShapeCopy.
                IFeatureCursor cursor = featureClass.Search(spatialFilter, true);
                com.ManageLifetime(cursor);
                IFeature pSFrmClip = null;
                while ((pSFrmClip = cursor.NextFeature()) != null)
                {
                    // A null callback still runs the query through to its end.
                    if (callback == null) continue;
                    callback(pSFrmClip);
                }
            }
        }
        /// <summary>
        /// 执行大数据集要素空间查询
        /// </summary>
        /// <param name="relatedFeatureClass"></param>
        /// <param name="relatedWhereClause"></param>
        /// <param name="checkFeatureClass"></param>
        /// <param name="checkWhereClause"></param>
        /// <param name="spatialRelation"></param>
        /// <param name="callback"></param>
        /// <param name="spatialRelDescription"></param>
        public static void SpatialQueryForBigData(IFeatureClass relatedFeatureClass, string relatedWhereClause, IFeatureClass checkFeatureClass, string checkWhereClause,
                    esriSpatialRelEnum spatialRelation, Action<IFeature> callback, string spatialRelDescription = "")
        {
            // The related shapes are gathered into a geometry bag, and the bag is used as a single
            // spatial filter on the check class. The callback receives each matching check feature
            // once.
            using (ComReleaser _comReleaser = new ComReleaser())
            {
                IGeometryBag searchGB = new GeometryBagClass();
                IGeometryCollection tempGC = searchGB as IGeometryCollection;
                _comReleaser.ManageLifetime(tempGC);
                // The bag takes the related class's spatial reference, so the filter geometry is
                // read in that reference.
                searchGB.SpatialReference = (relatedFeatureClass as IGeoDataset).SpatialReference;
                _comReleaser.ManageLifetime(searchGB);
                //遍历相关要素，分批构建查询几何
                IQueryFilter tempFilter = new QueryFilterClass();
                tempFilter.SubFields = relatedFeatureClass.ShapeFieldName;
                // Only the shape field is fetched, because the filter needs no attributes from the
                // related features.
                tempFilter.WhereClause = relatedWhereClause;
                _comReleaser.ManageLifetime(tempFilter);

                IFeatureCursor tempCursor = relatedFeatureClass.Search(tempFilter, true);
                _comReleaser.ManageLifetime(tempCursor);
                IFeature tempFeature = null;
                object _misValue = Type.Missing;
                // Holds the OIDs already passed to the callback. It is checked across batches, so
                // a check feature that matches several batches is passed on only once.
                List<int> errFIDLst = new List<int>();
                while ((tempFeature = tempCursor.NextFeature()) != null)
                {
                    tempGC.AddGeometry(tempFeature.ShapeCopy, ref _misValue, ref _misValue);
                    // The batch size is capped by related shape type: a batch is queried once it
                    // holds more than 20000 polygons, 80000 polylines or 500000 points. For
                    // example, 45000 polygons are queried in batches of 20001, 20001 and the
                    // remaining 4998. Related layers of other shape types never start a batch
                    // here, so all of their shapes go into the final query.
                    var isOutOfMemory = relatedFeatureClass.ShapeType == esriGeometryType.esriGeometryPolygon && tempGC.GeometryCount > 20000 ||
                                        relatedFeatureClass.ShapeType == esriGeometryType.esriGeometryPolyline && tempGC.GeometryCount > 80000 ||
                                        relatedFeatureClass.ShapeType == esriGeometryType.esriGeometryPoint && tempGC.GeometryCount > 500000;
                    if (isOutOfMemory) //控制内存占用，分批进行空间查询
                    {
                        ISpatialIndex tempSIdx = searchGB as ISpatialIndex;
                        // The bag's spatial index is enabled and rebuilt after filling so that the
                        // search can use it.
                        tempSIdx.AllowIndexing = true;
                        tempSIdx.Invalidate();
                        ISpatialFilter tempSFt = new SpatialFilterClass();
                        tempSFt.Geometry = searchGB;
                        tempSFt.GeometryField = checkFeatureClass.ShapeFieldName;
                        tempSFt.WhereClause = checkWhereClause;
                        tempSFt.SpatialRel = spatialRelation;
                        // A description of at most one character, including the default empty
                        // string, is ignored and only the relation enum applies. A pattern such as
                        // "T********" is used with esriSpatialRelRelation.
                        if (spatialRelDescription.Length > 1)
                            tempSFt.SpatialRelDescription = spatialRelDescription;
                        IFeatureCursor tempFeaClipCursor = checkFeatureClass.Search(tempSFt, true);
                        IFeature tempFeaClip = null;
                        while ((tempFeaClip = tempFeaClipCursor.NextFeature()) != null)
                        {
                            if (errFIDLst.Contains(tempFeaClip.OID)) continue;
                            callback(tempFeaClip);
                            errFIDLst.Add(tempFeaClip.OID);
                        }
                        ComReleaser.ReleaseCOMObject(tempGC);
                        ComReleaser.ReleaseCOMObject(searchGB);
                        ComReleaser.ReleaseCOMObject(tempSIdx);
                        ComReleaser.ReleaseCOMObject(tempSFt);
                        ComReleaser.ReleaseCOMObject(tempFeaClipCursor);
                        // A new bag with the same spatial reference replaces the released one
                        // before more shapes are added.
                        searchGB = new GeometryBagClass();
                        tempGC = searchGB as IGeometryCollection;
                        searchGB.SpatialReference = (relatedFeatureClass as IGeoDataset).SpatialReference;
                        // Forces a collection so that the wrappers released for this batch are
                        // freed before the next batch fills up.
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    }
                }
                //剩余的几何进行空间查询
                ISpatialIndex pSpaIdx = searchGB as ISpatialIndex;
                // The remaining shapes, which may be all of them, form the final batch. It is
                // queried even when the bag holds no shapes.
                pSpaIdx.AllowIndexing = true;
                pSpaIdx.Invalidate();
                _comReleaser.ManageLifetime(pSpaIdx);

                ISpatialFilter pSptFilter = new SpatialFilterClass();
                pSptFilter.Geometry = searchGB;
                pSptFilter.GeometryField = checkFeatureClass.ShapeFieldName;
                pSptFilter.WhereClause = checkWhereClause;
                pSptFilter.SpatialRel = spatialRelation;
                if (spatialRelDescription.Length > 1)
                    pSptFilter.SpatialRelDescription = spatialRelDescription;
                _comReleaser.ManageLifetime(pSptFilter);
                IFeatureCursor pFeaClipCursor = checkFeatureClass.Search(pSptFilter, true);

                IFeature pSFrmClip = null;
                while ((pSFrmClip = pFeaClipCursor.NextFeature()) != null)
                {
                    // The same de-duplication as in the batch loop, so features already reported
                    // there are skipped.
                    if (errFIDLst.Contains(pSFrmClip.OID)) continue;
                    callback(pSFrmClip);
                    errFIDLst.Add(pSFrmClip.OID);
                }
                ComReleaser.ReleaseCOMObject(pFeaClipCursor);

                errFIDLst.Clear();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }
        #endregion

        #region 其他公用方法
        /// <summary>
        /// 获取Geometry中心点
        /// </summary>
        /// <param name="geometry"></param>
        /// <returns></returns>
        private IPoint GetGeometryCenter(IGeometry geometry)
        {
            // A point is returned as it is.
            Point point = geometry as Point;
            if (point != null)
            {
                return point;
            }
            var line = geometry as IPolyline;
            if (line != null)
            {
                // Takes the point halfway along the line. asRatio false makes the distance
                // absolute, so for a line of length 40 the point at distance 20 is returned.
                var midLength = line.Length;
                Point point1 = new PointClass();
                line.QueryPoint(esriSegmentExtension.esriNoExtension, midLength / 2, false, point1);
                return point1;
            }
            var area = geometry as IArea;
            // Polygons go through their label point; any other geometry type returns null.
            if (area != null) return GetAreaCenter(area);
            return null;
        }
        /// <summary>
        /// 获取面要素中心点
        /// </summary>
        /// <param name="area"></param>
        /// <returns></returns>
        private IPoint GetAreaCenter(IArea area)
        {
            try
            {
                // If reading the label point throws, the centroid is tried, and if that throws
                // too, null is returned.
                return area?.LabelPoint;
            }
            catch
            {
                try
                {
                    return area?.Centroid;
                }
                catch
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// 输出
        /// </summary>
        /// <param name="ruleName"></param>
        private void OutMsg(string ruleName)
        {
            // An empty collection gets an information record, so every rule writes at least one
            // record.
            if (RecordCollection.RecordCount == 0)
            {
                CheckRecord resultRecord = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Information, enumFaultType._0, $@"没有错误。");
                RecordCollection.Add(resultRecord);
            }
            Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Ready, enumMessageType.Information, String.Format("开始输出{0}检查意见。", RecordCollection.RecordCount), 90);
            // The records are written and then cleared, so the next rule starts from an empty
            // collection.
            CheckRecordWriter.Write(RecordCollection);
            RecordCollection.Clear();
            // Logs the rule as succeeded at progress 100 whatever records were written, exception
            // records included.
            Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Succeeded, enumMessageType.Information, "完成" + ruleName + "的执行。", 100);
        }

        /// <summary>
        /// 算子异常处理
        /// </summary>
        /// <param name="exception"></param>
        /// <param name="progress"></param>
        /// <param name="customDescribe"></param>
        private void OutputException(Exception exception, int progress, string customDescribe = "")
        {
            // A blank description defaults to a message that names the current rule.
            customDescribe = string.IsNullOrWhiteSpace(customDescribe) ? "规则" + CurrentCheckRule.Name + "执行失败" : customDescribe;
            // The inner exception's message is used when there is one, otherwise the exception's
            // own message. The record receives only the message.
            var errorInfo = exception.InnerException != null
                ? customDescribe + "，原因：" + exception.InnerException.Message
                : customDescribe + "，原因：" + exception.Message;
            RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Exception, enumFaultType._0, errorInfo + "。"));
            // The log line additionally receives the stack trace of the same exception that was
            // chosen above.
            errorInfo = exception.InnerException != null
                ? errorInfo + "，位置：" + exception.InnerException.StackTrace + "。"
                : errorInfo + "，位置：" + exception.StackTrace + "。";
            Log(enumOperatorState.Ready, enumMessageType.Error, errorInfo, progress);
        }

        /// <summary>
        /// 获取第一个图层所代表的数据集
        /// </summary>
        /// <param name="geoObject"></param>
        /// <returns></returns>
        protected GeoObjectValue.DatasetObjectValue GetFirstGeoData(GeoObjectValue geoObject)
        {
            // Returns the first dataset object, or null when there is none. The enumerator is
            // reset before returning, so later enumerations of DatasetObjects start from the
            // beginning.
            var DatasetObjects = geoObject.DatasetObjects.GetEnumerator();
            DatasetObjects.Reset();
            while (DatasetObjects.MoveNext())
            {
                var databaseobj = DatasetObjects.Current;
                DatasetObjects.Reset();
                return databaseobj;
            }
            return null;
        }
        #endregion

        #region 算子方法重载
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSourceCollection, out string error_msg)
        {
            // Accepts every rule; parameter problems are found later in Execute, through
            // ParseRuleParameter and the layer checks.
            error_msg = "";
            return true;
        }

        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            // Set once for the whole call. Every routine reads layer paths and record context from
            // this field and from CurrentCheckRule.
            CurrentCheckDataSource = checkDataSource;
            string exceptionMsg = string.Empty;
            foreach (ICheckRule rule in ruleCollection)
            {
                // Each rule starts with an empty collection. OutMsg writes the collection in the
                // finally block, which runs after continue and break as well, so a rule that fails
                // validation still writes its exception records. continue moves on to the next
                // rule, while break stops all remaining rules.
                RecordCollection.Clear();
                this.CurrentCheckRule = rule;
                Log(enumOperatorState.Ready, enumMessageType.Information, String.Format("规则{0}开始执行...", rule.Name), 0);
                try
                {
                    #region 解析规则参数
                    Log(enumOperatorState.Ready, enumMessageType.Information, String.Format("开始解析规则参数..."), 1);
                    // Parsing fills this operator's properties, such as CheckObject and
                    // SpatialRelation, which every later step reads.
                    if (!ParseRuleParameter(rule, out string _error_msg)) //规则参数解析
                    {
                        exceptionMsg = string.Format("规则参数解析失败，退出检查，失败原因:{0}。", _error_msg);
                        RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Exception, enumFaultType._0, exceptionMsg));
                        Log(enumOperatorState.Failed, enumMessageType.Error, exceptionMsg, 80);
                        continue;
                    }
                    #endregion
                    Log(enumOperatorState.Ready, enumMessageType.Information, String.Format("开始验证图层..."), 2);

                    #region 验证检查图层及图层中要素的合理性及不为空
                    // The configured path is replaced with the data source path, so the check,
                    // related and filter layers are all opened from the data source being checked.
                    CheckObject.DefineDataFullPath = this.CurrentCheckDataSource.FullPath; //将数据源完整路径替换为检查对象的完整路径
                    GeoObjectValue.DatasetObjectValue checkObject = GetFirstGeoData(CheckObject);
                    if (checkObject == null)
                    {
                        exceptionMsg = "检查图层不能为空。";
                        Log(enumOperatorState.Ready, enumMessageType.Error, exceptionMsg, 80);
                        //算子执行异常，跳出该算子的循环，最后退出算子执行。
                        RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Exception, enumFaultType._0, exceptionMsg));
                        // A missing check-layer selection ends the whole rule loop, not just this
                        // rule; the finally block still writes this rule's records.
                        break;
                    }
                    // Reports at progress 2. The count check runs only when the layer has a where
                    // clause.
                    var isSucceed = VerifyLayer(CurrentCheckDataSource.FullPath, checkObject.Name, checkObject.Wherecause, 2, out var checkShapeType, true);
                    if (!isSucceed) { continue; }
                    //[检查对象],类型必须为线面限制
                    CheckObject.AllowType = checkShapeType == esriGeometryType.esriGeometryPolyline ?
                        enumDatasetType.FeatureLine : enumDatasetType.FeaturePolygon;

                    // The related object gets the same path replacement, and its VerifyLayer call
                    // reports at progress 3.
                    RelatedObject.DefineDataFullPath = this.CurrentCheckDataSource.FullPath; //将数据源完整路径替换为相关对象的完整路径
                    GeoObjectValue.DatasetObjectValue relatedObject = GetFirstGeoData(RelatedObject);
                    if (relatedObject == null)
                    {
                        exceptionMsg = "相关图层不能为空。";
                        Log(enumOperatorState.Ready, enumMessageType.Error, exceptionMsg, 80);
                        //算子执行异常，跳出该算子的循环，最后退出算子执行。
                        RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Exception, enumFaultType._0, exceptionMsg));
                        break;
                    }
                    isSucceed = VerifyLayer(this.CurrentCheckDataSource.FullPath, relatedObject.Name, relatedObject.Wherecause, 3, out var relShapeType, true);
                    if (!isSucceed) { continue; }
                    //[相关图层],类型必须为线面限制
                    RelatedObject.AllowType = relShapeType == esriGeometryType.esriGeometryPolyline ?
                        enumDatasetType.FeatureLine : enumDatasetType.FeaturePolygon;
                    //检查对象和相关对象
                    if (checkShapeType == esriGeometryType.esriGeometryPolyline && relShapeType == esriGeometryType.esriGeometryPolyline ||
                        checkShapeType == esriGeometryType.esriGeometryPolygon && relShapeType == esriGeometryType.esriGeometryPolygon)
                    {
                        // Line-line and polygon-polygon pairs are rejected here, along with all
                        // remaining rules.
                        exceptionMsg = "图层类型错误，输入图层类型必须是线和面。";
                        Log(enumOperatorState.Ready, enumMessageType.Error, exceptionMsg, 80);
                        //算子执行异常，跳出该算子的循环，最后退出算子执行。
                        RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Exception, enumFaultType._0, exceptionMsg));
                        break;
                    }
                    //线图层不能包含面图层
                    if (SpatialRelation == Enum.EnumLineAreaRelation.Contains && checkShapeType == esriGeometryType.esriGeometryPolyline && relShapeType == esriGeometryType.esriGeometryPolygon ||
                        SpatialRelation == Enum.EnumLineAreaRelation.NoContain && checkShapeType == esriGeometryType.esriGeometryPolyline && relShapeType == esriGeometryType.esriGeometryPolygon)
                    {
                        exceptionMsg = "图层类型或空间关系设置错误，线图层不能包含（或不包含）面图层。";
                        Log(enumOperatorState.Ready, enumMessageType.Error, exceptionMsg, 80);
                        //算子执行异常，跳出该算子的循环，最后退出算子执行。
                        RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Exception, enumFaultType._0, exceptionMsg));
                        break;
                    }
                    //面图层不能被线图层包含
                    if (SpatialRelation == Enum.EnumLineAreaRelation.BeContain && checkShapeType == esriGeometryType.esriGeometryPolygon && relShapeType == esriGeometryType.esriGeometryPolyline ||
                        SpatialRelation == Enum.EnumLineAreaRelation.NoBeContain && checkShapeType == esriGeometryType.esriGeometryPolygon && relShapeType == esriGeometryType.esriGeometryPolyline)
                    {
                        exceptionMsg = "图层类型或空间关系设置错误，面图层不能被线图层包含。";
                        Log(enumOperatorState.Ready, enumMessageType.Error, exceptionMsg, 80);
                        //算子执行异常，跳出该算子的循环，最后退出算子执行。
                        RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Exception, enumFaultType._0, exceptionMsg));
                        break;
                    }
                    //判定线面关系
                    if (checkShapeType == esriGeometryType.esriGeometryPolygon && relShapeType == esriGeometryType.esriGeometryPolyline &&
                            (SpatialRelation == Enum.EnumLineAreaRelation.BeWholeContainByAreaBoundaryDisjointIsError ||
                             SpatialRelation == Enum.EnumLineAreaRelation.BeWholeContainByAreaBoundaryDisjointIsRight ||
                             SpatialRelation == Enum.EnumLineAreaRelation.BeWholeContainDisjointIsError ||
                             SpatialRelation == Enum.EnumLineAreaRelation.BeWholeContainDisjointIsRight))
                    {
                        // The four wholly-contained modes need the line layer as the check layer,
                        // so a polygon check layer with a line related layer is rejected.
                        exceptionMsg = "图层类型或空间关系设置错误，面图层与线图层空间关系不能为“"+ EnumTool.GetDisplayName(SpatialRelation) + "”。";
                        Log(enumOperatorState.Ready, enumMessageType.Error, exceptionMsg, 80);
                        //算子执行异常，跳出该算子的循环，最后退出算子执行。
                        RecordCollection.Add(CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Exception, enumFaultType._0, exceptionMsg));
                        break;
                    }
                    //验证过滤对象图层
                    FilterObject.DefineDataFullPath = this.CurrentCheckDataSource.FullPath; //将数据源完整路径替换为过滤对象的完整路径
                    // Each filter dataset is verified for existence only (verifyCount false). All
                    // of them are checked before deciding, so every failure gets recorded, and any
                    // failure skips the rule.
                    var enumFilterObjects = FilterObject.DatasetObjects.GetEnumerator();
                    bool _isSucceed = true;
                    while (enumFilterObjects.MoveNext())             //过滤对象
                    {
                        isSucceed = VerifyLayer(this.CurrentCheckDataSource.FullPath, enumFilterObjects.Current.Name, enumFilterObjects.Current.Wherecause, 4, out esriGeometryType shapeType, false);
                        if (!isSucceed)
                        {
                            _isSucceed = false;
                        }
                    }

                    if (!_isSucceed)
                    {
                        continue;
                    }
                    #endregion

                    #region 线面关系检查
                    Log(enumOperatorState.Ready, enumMessageType.Information, String.Format("开始执检查空间关系..."), 8);
                    // A new helper is created for each rule and logs through this operator; the
                    // finally block releases it.
                    this._gpHelper = new PythonGP(new GpBase.Log(this.Log));
                    try
                    {
                        // The invert flag asks the helper for the inverse selection. Modes that
                        // require a relation (Intersect, Contains, BeContain, wholly contained,
                        // cross) pass true to list the features lacking it. NoContain, NoBeContain
                        // and Disjoint pass false to list the features that have it. Every routine
                        // receives the 10..70 progress band.
                        switch (SpatialRelation)
                        {
                            case Enum.EnumLineAreaRelation.Intersect:
                                CheckSpatialRelationByLayer(EnumSpatialRelation.Intersect, 10, 70, true);
                                break;
                            case Enum.EnumLineAreaRelation.IntersectNoBoundary:
                                // Intersecting only at a boundary fails this mode, and so does
                                // being apart.
                                CheckSpatialRelationAndFilterBoundary(EnumSpatialRelation.Intersect, 10, 70, true);
                                break;
                            case Enum.EnumLineAreaRelation.NoIntersectNoBoundary:
                                // Features whose interiors meet a related feature are the errors
                                // here, each reported with the shared part.
                                CheckNotExternalTouchDisjointRight(10, 70);
                                break;
                            case Enum.EnumLineAreaRelation.Contains:
                                CheckSpatialRelationByLayer(EnumSpatialRelation.Contains, 10, 70, true);
                                break;
                            case Enum.EnumLineAreaRelation.BeContain:
                                CheckSpatialRelationByLayer(EnumSpatialRelation.BeContain, 10, 70, true);
                                break;
                            case Enum.EnumLineAreaRelation.NoContain:
                                // NoContain reuses Contains with the flag cleared, so features
                                // that do contain a related feature are the errors.
                                CheckSpatialRelationByLayer(EnumSpatialRelation.Contains, 10, 70, false);
                                break;
                            case Enum.EnumLineAreaRelation.NoBeContain:
                                CheckSpatialRelationByLayer(EnumSpatialRelation.BeContain, 10, 70, false);
                                break;
                            case Enum.EnumLineAreaRelation.Disjoint:
                                // Disjoint lists the features that intersect any related feature,
                                // and those are reported with the related features they meet.
                                CheckSpatialRelationByLayer(EnumSpatialRelation.Intersect, 10, 70, false);
                                break;
                            case Enum.EnumLineAreaRelation.TouchesDisjointIsError:
                                CheckExternalTouchDisjointIsError(10, 70);
                                break;
                            case Enum.EnumLineAreaRelation.TouchesDisjointIsRight:
                                CheckExternalTouchDisjointIsRight(10, 70);
                                break;
                            case Enum.EnumLineAreaRelation.BeWholeContainByAreaBoundaryDisjointIsError:
                                // Both covered-by-boundary modes share one routine, and
                                // OutputTopoCheckRecords reads SpatialRelation to tell them apart.
                                BeWholeContainByAreaBoundary(10, 70);
                                break;
                            case Enum.EnumLineAreaRelation.BeWholeContainByAreaBoundaryDisjointIsRight:
                                BeWholeContainByAreaBoundary(10, 70);
                                break;
                            case Enum.EnumLineAreaRelation.BeWholeContainDisjointIsError:
                                // Goes through the generic routine, whose output step reports the
                                // part of each failing feature that lies outside the related
                                // features.
                                CheckSpatialRelationByLayer(EnumSpatialRelation.BeWholeContain, 10, 70, true);
                                break;
                            case Enum.EnumLineAreaRelation.BeWholeContainDisjointIsRight:
                                CheckBeWholeContainsDisjointIsRight(10, 70);       
                                break;
                            case Enum.EnumLineAreaRelation.CrossDisjointIsError:
                                // Every feature that fails cross-without-overlap is reported
                                // whole, including features that are apart from all related
                                // features.
                                CheckSpatialRelationByLayer(EnumSpatialRelation.CrossWithoutOverlap, 10, 70, true);
                                break;
                            case Enum.EnumLineAreaRelation.CrossDisjointIsRight:
                                CheckCrossDisjointIsRight(10, 70);
                                break;
                            default:
                                // An enum value with no case here throws, and the catch below
                                // records it.
                                throw new Exception(string.Format("未知的空间关系：{0}", SpatialRelation));
                        }
                    }
                    catch (Exception ex)
                    {
                        // An error inside a routine is recorded at progress 70, and the rule still
                        // reaches OutMsg.
                        OutputException(ex, 70, $"线面关系{EnumTool.GetDisplayName(SpatialRelation)}检查异常");
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    // Errors from parameter parsing or layer verification are recorded at progress
                    // 80.
                    OutputException(ex, 80);
                }
                finally
                {
                    OutMsg(CurrentCheckRule.Name);   //写算子检查日志
                    // The null-conditional call covers a first rule that stops before any helper
                    // has been created.
                    _gpHelper?.Release();
                }
            }
        }
        #endregion
    }
}
