/*
 * Checks whether the point, line and polygon features of the chosen layers fall outside a boundary
 * polygon, and writes suspect records for those that do. For each rule, Execute parses the
 * parameters and calls ExceedBoundaryCheckFunc. That method opens the layers, exports the unioned
 * boundary into a temporary file geodatabase and builds one topology rule per layer against it. It
 * then runs TopologyCheckTool, can drop errors that only straddle the boundary, and turns the rest
 * into records through GenerateCheckRecords. GetAndExportBoundaryPolygon must run before
 * GetTopoDesAndDatas, because it sets the temporary path under which the boundary layer is
 * registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check;
using DRAMELIO.Check.BoundaryApplyCheckOperator;
using DRAMELIO.Check.Topology;
using DRAMELIO.Data.ArcGIS;

namespace DRAMELIO.Vector.ExceedBoundary
{
    /// <summary>
    /// Registers the class as an operator with its id, code, remark and topology category; the
    /// VersionAttribute entries below hold its change notes.
    /// </summary>
    [OperatorAttribute("作者甲", "超出边界检查", "25a627c3-0529-4ba1-b042-afb9e8f8c5b6", "F01", "/", Remark = "检查点、线、面要素是否超出边界", Category = "拓扑关系")]
    [VersionAttribute("作者甲", "20210304", "新增检查点、线、面要素是否超出边界功能")]
    [VersionAttribute("作者甲", "20210419", "修改mdb数据库中无法获取边界的问题")]
    [VersionAttribute("作者甲", "20210528", "修改边界对象无法添加过滤条件的问题")]
    [VersionAttribute("作者乙", "20230726", "筛选拓扑错误（与边界要素相交为正确，外接情况除外）")]
    [VersionAttribute("作者丙", "20230829", "检查意见、图层验证修改；边界相交误报问题修复")]
    [VersionAttribute("作者乙", "20230910", "将算子参数忽略图层更改成检查图层")]
    [VersionAttribute("作者乙", "20230922", "检查图层增加要素筛选")]


    /// <summary>
    /// 边界符合性检查算子
    /// </summary>
    public class ExceedBoundaryOp : BoundaryApplyCheckOperator
    {


        /// <summary>
        /// Backing field for CurrentProgress; derived operators can write it directly, which skips
        /// the clamping done in the setter.
        /// </summary>
        protected float _currentProgress;

        /// <summary>
        /// 当前检查的进度
        /// </summary>
        protected float CurrentProgress
        {
            // Clamps to 0..100: -5 stores 0, 130 stores 100 and 42.5 is stored as is. A NaN value
            // passes none of the three tests and leaves the previous value in place.
            set
            {
                if (value < 0f)
                    _currentProgress = 0f;
                if (value > 100f)
                    _currentProgress = 100f;
                if (value <= 100f && value >= 0f)
                    _currentProgress = value;
            }

            get
            {
                return _currentProgress;
            }

        }


        /// <summary>
        /// 边界工作空间地址
        /// </summary>
        protected string TempBoundaryWorkspaceFullPath;

        /// <summary>
        /// 临时的边界数据集的名字
        /// </summary>
        protected const string TempBoundaryDataSetName = "boundaryDS";


        /// <summary>
        /// 临时的边界要素类的名字
        /// </summary>
        protected const string TempBoundaryFeatureClassName = "boundaryFC";




        /// <summary>
        /// 获取并导出边界对象到工作空间中
        /// </summary>
        /// <returns></returns>
        protected IPolygon GetAndExportBoundaryPolygon()
        {
            // A fresh temporary geodatabase name under the operator's temp directory;
            // GetTopoDesAndDatas later registers the boundary layer under this same path, so this
            // method has to run first.
            TempBoundaryWorkspaceFullPath = CheckOperator.TempDirectory + "\\" + WorkspaceUtil.GetTempGdbName();
            var boundaryPolygon = GetUnionBoundaryPolygon();
            var boundaryGeoms = new List<IGeometry>() { boundaryPolygon };
            // The union boundary is written as a single geometry into dataset boundaryDS and class
            // boundaryFC, which every topology rule names as its destination class.
            FeatureClassUtil.ExportGeometriesToGeodatabase(boundaryGeoms, enumWorkspaceType.FileGdb, TempBoundaryWorkspaceFullPath, TempBoundaryDataSetName, TempBoundaryFeatureClassName);

            // The in-memory polygon is returned so the caller can use it for filtering without
            // reading the exported class back.
            return boundaryPolygon;
        }


        /// <summary>
        /// 获取检查类和筛选条件
        /// </summary>
        /// <param name="checkRecords"></param>
        /// <returns></returns>
        protected List<Tuple<IFeatureClass,string>> GetFeatureClasses(CheckRecordCollection checkRecords)
        {
   
            // The releaser frees the workspace and its factory when the using block ends, but the
            // opened feature classes are not registered with it; they stay alive for the caller,
            // which releases them at the end of ExceedBoundaryCheckFunc.
            using (var releaser = new ComReleaser())
            {
                var workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(this.CurrentCheckDataSource.FullPath);
                var workspace = workspaceFactory.OpenWorkspace(this.CurrentCheckDataSource.FullPath);
                var featWorkspcae = workspace as IFeatureWorkspace;

                releaser.ManageLifetime(workspace);
                releaser.ManageLifetime(workspaceFactory);
                releaser.ManageLifetime(featWorkspcae);

                var featureClasses = new List<Tuple<IFeatureClass,string>>();
                // A workspace that is not a feature workspace, or an unset CheckObject, gives an
                // empty list, which the caller treats as nothing to check and ends successfully.
                if (featWorkspcae == null) return featureClasses;

                if (CheckObject == null) return featureClasses;


                foreach (GeoObjectValue.DatasetObjectValue datasetObj in CheckObject.DatasetObjects)
                {
                    // A missing layer is not fatal: it becomes an error record with no geometry in
                    // the caller's collection, and the loop goes on with the other layers.
                    if (!workspace.ExistsDataset(datasetObj.Name, esriDatasetType.esriDTFeatureClass))
                    {
                        string checkMessage = "图层" + datasetObj.Name + "不存在。";
                        var record = CheckRecord.Create(this.CurrentCheckDataSource,
                                                     this.CurrentCheckRule,
                                                     enumRecordType.Err,
                                                     enumFaultType.DataError, checkMessage, 0, null);
                        checkRecords.Add(record);
                    }
                    else
                    {
                        // Failures while opening are turned into the same kind of record, so one
                        // broken layer does not stop the others.
                        try
                        {
                            var temFeatureClass = featWorkspcae.OpenFeatureClass(datasetObj.Name);
                            // Item2 carries the layer's filter clause from the parameter;
                            // GetTopoDesAndDatas passes it on to the topology data object.
                            featureClasses.Add(new Tuple<IFeatureClass, string>(temFeatureClass,datasetObj.Wherecause));
                        }
                        catch
                        {
                            string checkMessage1 = "图层" + datasetObj.Name+ "打开异常。";
                            var record = CheckRecord.Create(this.CurrentCheckDataSource,
                                                         this.CurrentCheckRule,
                                                         enumRecordType.Err,
                                                         enumFaultType.DataError, checkMessage1, 0, null);
                            checkRecords.Add(record);
                        }
                    }
                }
                return featureClasses;
            }
        }




        /// <summary>
        /// 超出边界检查的主要函数
        /// </summary>
        /// <returns>检查记录集合</returns>
        protected virtual CheckRecordCollection ExceedBoundaryCheckFunc()
        {
            // The progress steps add up to 100: 5 for layers, 10 for the boundary, 5 for rule
            // setup, 30 for the topology run, 10 for filtering and 40 for output, so a full run
            // goes 5, 15, 20, 50, 60, 100.
            CheckRecordCollection recordCollection = new CheckRecordCollection();

            //获取要检查的图层，并筛选出没有的图层作为错误
            List<Tuple<IFeatureClass,string>> featureClasses;
            float datasetProgress = 5f;
            try
            {
                featureClasses = GetFeatureClasses(recordCollection);

                CurrentProgress += datasetProgress;
                // Only the names of the opened layers are logged; the records for missing or
                // broken layers were already added by GetFeatureClasses.
                Log(enumOperatorState.Running, enumMessageType.Information, "获取检查要素类成功,有以下要素类待查:" + string.Join(",", featureClasses.Select(fc => fc.Item1.GetName())) + "。", (int)CurrentProgress);
            }
            catch (Exception ex)
            {
                // Every failing stage except the boundary stage stops the operator through
                // StopByException and returns an empty collection, dropping any layer records
                // gathered so far.
                string message = "获取检查数据集失败，原因：" + ex.Message + ",位置：" + ex.StackTrace + "。";
                this.StopByException(this.CurrentCheckDataSource, this.CurrentCheckRule, message, true);
                recordCollection.Clear();
                return recordCollection;
            }


            //如果没有要检查的图层则直接返回空
            if (featureClasses.Count < 1)
            {
                // With no layers, progress jumps to 100 and the collection is returned as it is;
                // Execute then adds a Right record if nothing else was recorded.
                CurrentProgress = 100f;
                Log(enumOperatorState.Success, enumMessageType.Information, "待查要素类数量为0，检查成功结束。", (int)CurrentProgress);
                return recordCollection;
            }

            //获取边界对象，失败时直接返回
            float boundaryFeatureClassProgress = 10f;
            IPolygon boundaryPolygon;
            try
            {
                boundaryPolygon = GetAndExportBoundaryPolygon();
                CurrentProgress += boundaryFeatureClassProgress;
                Log(enumOperatorState.Running, enumMessageType.Information, "获取边界对象成功。", (int)CurrentProgress);
            }
            catch (Exception ex)
            {
                // A boundary failure is handled differently: the operator logs a failure at 100
                // and returns one error record without stopping, keeping the records already
                // collected.
                string message = "获取边界对象失败，检查失败。原因：" + ex.Message + "。";
                this.Log(enumOperatorState.Fail, enumMessageType.Error, message, 100);
                var record = CheckRecord.Create(this.CurrentCheckDataSource,
                                                this.CurrentCheckRule,
                                                enumRecordType.Err,
                                                enumFaultType.DataError,
                                                "获取边界对象失败，检查失败。原因：" + ex.Message + "。", 0, null);
                recordCollection.Add(record);
                return recordCollection;
            }

            //获取拓扑描述对象和要检查的图层
            float getTopoDesAndDataProgress = 5f;
            Dictionary<string, GeoObjectValue> pathsAndGeoObject;
            TopologyRuleDescriptionCollection topoRuleDesColl;
            try
            {
                // Relies on the temporary boundary path set just above; an unsupported geometry
                // type throws inside and lands in this catch.
                GetTopoDesAndDatas(featureClasses, out topoRuleDesColl, out pathsAndGeoObject);
                CurrentProgress += getTopoDesAndDataProgress;
                Log(enumOperatorState.Running, enumMessageType.Information, "获取拓扑描述和检查数据成功。", (int)CurrentProgress);
            }
            catch (Exception ex)
            {
                string message = "获取拓扑描述和检查数据失败，检查失败。原因：" + ex.Message + ",位置：" + ex.StackTrace + "。";
                this.StopByException(this.CurrentCheckDataSource, this.CurrentCheckRule, message, true);
                recordCollection.Clear();
                return recordCollection;
            }


            //进行检查
            float topologyCheckProgress = 30f;


            // The tool gets the current progress and that value plus 30 as its own range, so its
            // messages stay within the slice reserved for the topology run.
            var topologyCheckTool = new TopologyCheckTool(
                pathsAndGeoObject,
                CheckOperator.TempDirectory,
                topoRuleDesColl,
                this.Log,
                CurrentProgress,
                CurrentProgress + topologyCheckProgress,
                CurrentCheckDataSource,
                CurrentCheckRule,false,50000);


            // Maps each rule to its error features; GenerateCheckRecords treats a null list as a
            // failed layer.
            Dictionary<TopologyRuleDescription, List<CustomTopologyErrorFeature>> topologyErrors;
            try
            {
                this.Log(enumOperatorState.Running, enumMessageType.Information, "开始使用拓扑工具检查数据...", (int)CurrentProgress);
                topologyErrors = topologyCheckTool.Check();
                CurrentProgress += topologyCheckProgress;
                this.Log(enumOperatorState.Running, enumMessageType.Information, "使用拓扑工具检查成功。", (int)CurrentProgress);
            }
            catch (Exception ex)
            {
                string message = "使用拓扑工具检查失败。原因：" + ex.Message + "。";
                this.StopByException(this.CurrentCheckDataSource, this.CurrentCheckRule, message, true);
                recordCollection.Clear();
                return recordCollection;
            }

            float filterTopologyProgress = 10f;
            // The filtering slice is added up front, whether or not filtering is turned on.
            CurrentProgress += filterTopologyProgress;


            //根据是否过滤边界出来的错误，如果是则过滤错误
            if (IsFilterBoundaryCross)
            {
                try
                {
                    foreach (var topologyError in topologyErrors)
                    {
                        List<CustomTopologyErrorFeature> removeFeats = new List<CustomTopologyErrorFeature>();

                        // The boundary is projected in place to the spatial reference of the first
                        // error when the factory codes differ; the same polygon object serves
                        // every rule, so each rule compares against the last projection made.
                        if (topologyError.Value.Count > 0 && boundaryPolygon.SpatialReference.FactoryCode != (topologyError.Value)[0].Shape.SpatialReference.FactoryCode)
                        {
                            boundaryPolygon.Project((topologyError.Value)[0].Shape.SpatialReference);
                        }
                 
                        //根据规则类型进行过滤
                        switch (topologyError.Key.RuleType)
                        {
                            //必须要被边界覆盖的拓扑规则
                            case esriTopologyRuleType.esriTRTAreaCoveredByArea:
                                // For polygon coverage errors, a shape that overlaps the boundary
                                // without only touching it counts as crossing the boundary edge
                                // and is dropped.
                                for (int i = 0; i < topologyError.Value.Count; i++)
                                {
                                    var relationalGeo = topologyError.Value[i].Shape as IRelationalOperator;
                                    if (relationalGeo == null) continue;

                                    if (relationalGeo.Overlaps(boundaryPolygon)&&!relationalGeo.Touches(boundaryPolygon))
                                    {
                                        removeFeats.Add(topologyError.Value[i]);
                                    }
                                        
                                }
                                break;

                            //不能由要素跨越检查边界的检查规则，意味着 边界线不能在拓扑规则跨越的要素内部
                            case esriTopologyRuleType.esriTRTLineNoCrossArea:
                                // For line errors, a shape that crosses the boundary without only
                                // touching it is dropped the same way. Point rules have no case
                                // here and keep all their errors.
                                for (int i = 0; i < topologyError.Value.Count; i++)
                                {
                                    var relationalGeo =topologyError.Value[i].Shape as IRelationalOperator;
                                    if (relationalGeo == null) continue;

                                    if (relationalGeo.Crosses(boundaryPolygon)&&!relationalGeo.Touches(boundaryPolygon))
                                    {
                                        removeFeats.Add(topologyError.Value[i]);
                                    }
                                       

                                }

                                break;

                        }

                        // Removals are gathered first and applied after the index loop, so the
                        // loop never walks a list that changes under it.
                        removeFeats.ForEach(v=> topologyError.Value.Remove(v));

                    }

                    // This boundary object is released only on the filtering path;
                    // GenerateCheckRecords fetches its own boundary polygon.
                    if (boundaryPolygon != null)
                        ComReleaser.ReleaseCOMObject(boundaryPolygon);
                }
                catch (Exception ex)
                {
                    string message = "过滤拓扑错误失败。原因：" + ex.Message + ",位置：" + ex.StackTrace + "。";
                    this.StopByException(this.CurrentCheckDataSource, this.CurrentCheckRule, message, true);
                    recordCollection.Clear();
                    return recordCollection;
                }
            }



            //检查错误转换成检查记录输出,并计算超出量
            float outputTopologyErrorProgress = 40f;
            // The target is fixed before output so progress lands on it exactly, whatever
            // fractional steps GenerateCheckRecords adds; from 60 it becomes 100.
            float targetTopologyOutputProgress = CurrentProgress + outputTopologyErrorProgress;
            try
            {
                this.Log(enumOperatorState.Running, enumMessageType.Information, "开始输出拓扑错误...", (int)CurrentProgress);
                recordCollection.Add(GenerateCheckRecords(topologyErrors, outputTopologyErrorProgress));
                CurrentProgress = targetTopologyOutputProgress;
                this.Log(enumOperatorState.Running, enumMessageType.Information, "输出拓扑错误成功。", (int)CurrentProgress);
            }
            catch (Exception ex)
            {
                string message = "输出拓扑错误失败。原因：" + ex.Message + "，位置：" + ex.StackTrace + "。";
                this.StopByException(this.CurrentCheckDataSource, this.CurrentCheckRule, message, true);
                recordCollection.Clear();
                return recordCollection;
            }


            //释放资源,
            TopologyCheckTool.FinalReleaseTopologyError(topologyErrors);

            // The topology errors and the feature classes opened by GetFeatureClasses are released
            // only after the records are built, and only on this success path.
            foreach (var featureClass in featureClasses)
            {
                if(featureClass.Item1 !=null)
                    ComReleaser.ReleaseCOMObject(featureClass.Item1);
            }


          
            CurrentProgress = 100f;
            Log(enumOperatorState.Success, enumMessageType.Information, string.Format("要素超出边界检查成功，共有记录[{0}]个。", recordCollection.RecordCount), (int)CurrentProgress);

            return recordCollection;
        }
      

        /// <summary>
        /// 生成检查记录，逐个拓扑错误报检查记录
        /// </summary>
        /// <param name="topologyErrors">拓扑错误</param>
        /// <param name="totalProgress">记录相关的总进度</param>
        /// <returns>检查记录集合</returns>
        protected virtual CheckRecordCollection GenerateCheckRecords(Dictionary<TopologyRuleDescription, List<CustomTopologyErrorFeature>> topologyErrors, float totalProgress)
        {
            CheckRecordCollection records = new CheckRecordCollection();

            // A separate boundary polygon is fetched here, projected per rule as in the filter
            // step, and released at the end.
            IPolygon boundaryPolygon = GetUnionBoundaryPolygon();

            //记录总量
            foreach (var rule in topologyErrors.Keys)
            {
                this.Log(enumOperatorState.Running, enumMessageType.Information, "开始输出层[" + rule.OriginClassName + "]的错误...", (int)CurrentProgress);

                
                // A null list means the tool failed for that layer; the exception reaches the
                // caller, which stops the operator.
                List<CustomTopologyErrorFeature> errorFeatures = topologyErrors[rule];
                //出现检查失败的情况
                if (errorFeatures == null)
                    throw new Exception("层[" + rule.OriginClassName + "]检查失败");

                // Rules with no errors are skipped before the progress step at the bottom, so
                // their share is never added; the caller's fixed target makes up the difference.
                if (errorFeatures.Count < 1) continue;


                //对边界线进行投影
                if (errorFeatures.Count > 0 && boundaryPolygon.SpatialReference.FactoryCode != (errorFeatures[0].Shape.SpatialReference.FactoryCode))
                {
                    boundaryPolygon.Project(errorFeatures[0].Shape.SpatialReference);
                }
           
                // Distances are measured to the boundary polygon. A vertex inside it has distance
                // 0, which is below the buffer distance, so only vertices outside the boundary can
                // be reported.
                var proxOp = boundaryPolygon as IProximityOperator;
                               

                foreach (var error in errorFeatures)
                {
                    IPointCollection  pointCollection;
                    switch (error.ShapeType)
                    {
                        // For a line, Difference keeps only the part of the line outside the
                        // boundary, and only that part's vertices are tested below.
                        case esriGeometryType.esriGeometryPolyline:

                            //获取重叠要素的边界
                            var shape = error.Shape as ITopologicalOperator;

                            //这边获得了有差异的边界多边形
                           IGeometry intersectPolygon = shape.Difference(boundaryPolygon);


                            pointCollection = intersectPolygon as IPointCollection;

                            break;

                        case esriGeometryType.esriGeometryPolygon:
                            // A polygon error is tested on all of its own vertices.
                            pointCollection = error.Shape as IPointCollection;
                            break;

                        case esriGeometryType.esriGeometryPoint:

                            object missing = Type.Missing;
                            // A point is wrapped in a multipoint so the vertex loop below can
                            // handle all three geometry types the same way.
                            pointCollection = new MultipointClass();
                            pointCollection.AddPoint(error.Shape as IPoint, ref missing, ref missing);
                            
                            break;

                        default:
                            // Any other geometry type aborts the whole output step through the
                            // caller's catch.
                            throw new Exception(string.Format("不应存在几何类型为{0}的拓扑错误", error.ShapeType));
                    }


                    for (int i = 0; i < pointCollection.PointCount; i++)
                    {
                        var point = pointCollection.Point[i];

                        // Example: with the default buffer distance, a vertex 0.5 units outside
                        // the boundary gives a distance of 0.5, which is at least the buffer, so
                        // the error is reported.
                        double distance = proxOp.ReturnDistance(point);


                        //当最终要素点大于缓冲距离时，就报出该点超出边界线
                        if (distance>=BoundaryBufferDist)
                        {
                            //输入的检查图层名
                            string remark = "图层[" + rule.OriginClassName + "]此处要素超出边界。";
                            // Line and polygon errors are recorded with the whole tested point
                            // collection, while a point error is recorded with the single point.
                            var exceedGeom = error.ShapeType != esriGeometryType.esriGeometryPoint? pointCollection as IGeometry : point;
                            var record = CheckRecord.Create(this.CurrentCheckDataSource,
                                                            this.CurrentCheckRule,
                                                            enumRecordType.Suspect,
                                                            enumFaultType.RelationError,
                                                            remark, 1, exceedGeom);
                            records.Add(record);
                            // The loop stops at the first vertex beyond the buffer, so each error
                            // produces at most one suspect record.
                            break;
                        }

                    }


                    //释放内存
                    if (error.ShapeType == esriGeometryType.esriGeometryPolyline)
                    {
                        // Only the polyline case releases its point collection here, since that
                        // collection is the Difference result built above; the polygon case uses
                        // the error's own shape.
                        ComReleaser.ReleaseCOMObject(pointCollection);
                    }
                }


                //更新进度条
                CurrentProgress += totalProgress / topologyErrors.Count;

                // Progress has just advanced by an even share of totalProgress per rule: with 40
                // and four rules, each rule with errors adds 10.
                this.Log(enumOperatorState.Running, enumMessageType.Information, "输出层[" + rule.OriginClassName + "]错误成功。", (int)CurrentProgress);
            }

            //释放边界占用的内存
            if (boundaryPolygon != null)
                ComReleaser.ReleaseCOMObject(boundaryPolygon);

            return records;
        }



        /// <summary>
        /// 获取拓扑规则集合和内存中的数据对象集合
        /// </summary>
        /// <param name="featureClasses"></param>
        /// <param name="topoRuleDesColl"></param>
        /// <param name="pathsAndGeoObject"></param>
        protected void GetTopoDesAndDatas(List<Tuple<IFeatureClass,string>> featureClasses, out TopologyRuleDescriptionCollection topoRuleDesColl, out Dictionary<string, GeoObjectValue> pathsAndGeoObject)
        {
            // Both outputs start empty. The checked data source is entered under its full path
            // with a data object that accepts point, line and region layers, and each layer is
            // added to it together with its filter.
            topoRuleDesColl = new TopologyRuleDescriptionCollection();
            pathsAndGeoObject = new Dictionary<string, GeoObjectValue>();
            pathsAndGeoObject[CurrentCheckDataSource.FullPath] = new GeoObjectValue(true, true, enumDatasetType.GP_FEATURE_CHECK | enumDatasetType.GP_LINE_CHECK | enumDatasetType.GP_REGION_CHECK);

            foreach (Tuple<IFeatureClass,string> fc in featureClasses)
            {
                // Each layer gets one rule against boundaryFC, chosen by geometry type: points
                // must lie on boundary area parts, polygons must be covered by the boundary and
                // lines must not cross it. Rule names are the class name plus a suffix, and points
                // and lines share the InsideboundaryFC suffix.
                switch (fc.Item1.ShapeType)
                {
                    //按要检查层的要素类型创建拓扑规则，并将图层及其筛选条件加入内存对象
                    case esriGeometryType.esriGeometryPoint:
                        topoRuleDesColl.Add(new TopologyRuleDescription(fc.Item1.GetName() + "InsideboundaryFC", esriTopologyRuleType.esriTRTAllVertexCoveredByAreaPartsOrLineOrPointPart,fc.Item1.GetName() , TempBoundaryFeatureClassName));
                        pathsAndGeoObject[CurrentCheckDataSource.FullPath].AddDatasetObjValue(fc.Item1.GetName(),enumDatasetType.GP_FEATURE_CHECK,fc.Item2);
                        break;
                    case esriGeometryType.esriGeometryPolygon:
                        topoRuleDesColl.Add(new TopologyRuleDescription(fc.Item1.GetName() + "CoverByboundaryFC",esriTopologyRuleType. esriTRTAreaCoveredByArea, fc.Item1.GetName(), TempBoundaryFeatureClassName));
                        pathsAndGeoObject[CurrentCheckDataSource.FullPath].AddDatasetObjValue(fc.Item1.GetName(), enumDatasetType.GP_REGION_CHECK, fc.Item2);
                        break;
                    case esriGeometryType.esriGeometryPolyline:
                        topoRuleDesColl.Add(new TopologyRuleDescription(fc.Item1.GetName() + "InsideboundaryFC", esriTopologyRuleType.esriTRTLineNoCrossArea, fc.Item1.GetName() , TempBoundaryFeatureClassName));
                        pathsAndGeoObject[CurrentCheckDataSource.FullPath].AddDatasetObjValue(fc.Item1.GetName(), enumDatasetType.GP_LINE_CHECK, fc.Item2);
                        break;
                    default:
                        // Any other shape type is rejected with an exception, which fails the rule
                        // setup stage.
                        throw new Exception(string.Format("超出边界检查不支持几何类型为{0}的要素类:[{1}]", fc.Item1.ShapeType, fc.Item1.GetName()));
                }
            }


            // The boundary workspace is entered last, keyed by the temporary path set in
            // GetAndExportBoundaryPolygon, and holds only boundaryFC with no filter.
            GeoObjectValue tempBoundaryWorkspaceObject = new GeoObjectValue(false, false, enumDatasetType.GP_REGION_CHECK);
            tempBoundaryWorkspaceObject.AddDatasetObjValue(TempBoundaryFeatureClassName, enumDatasetType.GP_REGION_CHECK, null);
            pathsAndGeoObject[TempBoundaryWorkspaceFullPath] = tempBoundaryWorkspaceObject;
        }



        #region implement interface

        /// <summary>
        /// Validity depends only on ParseRuleParameter; its error message is passed back unchanged.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            if (ParseRuleParameter(checkRule, out errorMsg))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection checkDataSources, ICheckRuleCollection ruleCollection)
        {
            // The data source is set once and shared by all rules; each rule sets
            // CurrentCheckRule, which the records and log calls read.
            this.CurrentCheckDataSource = checkDataSource;
            CheckRecordCollection records = new CheckRecordCollection();
            
            foreach (var rule in ruleCollection)
            {
                this.CurrentCheckRule = rule;

                string errorMsg;

                if (ParseRuleParameter(rule, out errorMsg))
                {
                    // Progress restarts at 0 for each rule, so the stage steps in
                    // ExceedBoundaryCheckFunc end at 100 per rule.
                    this.CurrentProgress = 0f;
                    records.Add(ExceedBoundaryCheckFunc());
                }
                else
                {
                    // A rule whose parameters do not parse is logged as failed and is not run.
                    this.Log(enumOperatorState.Fail, enumMessageType.Error, errorMsg, 100);
                }
                
                // When neither this rule's records nor the base RecordCollection hold anything, a
                // Right record saying there is no error is added, so the rule still leaves a
                // result.
                if (records.Count() < 1 && RecordCollection.Count() < 1)
                {
                    records.Add(CheckRecord.Create(this.CurrentCheckDataSource,
                                                 this.CurrentCheckRule,
                                                 enumRecordType.Right,
                                                 enumFaultType.None, "没有错误。"));
                }
                this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Success, enumMessageType.Information, "规则" + this.CurrentCheckRule.Name + "检查结束。", 100);
                this.CheckRecordWriter.Write(records);//记录
                // Clearing after writing keeps one rule's records out of the next rule's write.
                records.Clear();
            }
        }

        #endregion

        #region parameter

        /// <summary>
        /// Lists the datasets to check with their filter clauses; GetFeatureClasses reads its
        /// DatasetObjects.
        /// </summary>
        [ParameterAttribute("检查对象", typeof(GeoObjectValue), "常规设置", @"需要进行检查的数据集", enumParameterType.DataCaseValue, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValueAttribute(true, true, enumDatasetType.GP_FEATURE_CHECK | enumDatasetType.GP_LINE_CHECK |
                                                    enumDatasetType.GP_OPEN_FEATURE_CHECK | enumDatasetType.GP_OPEN_LINE_CHECK |
                                                    enumDatasetType.GP_OPEN_REGION_CHECK | enumDatasetType.GP_REGION_CHECK)]
        public GeoObjectValue CheckObject { get; set; }

        /// <summary>
        /// Minimum distance from the boundary for a vertex to count as outside. The range excludes
        /// 0, so vertices on or inside the boundary, which have distance 0, are never reported.
        /// </summary>
        [ParameterAttribute("边界缓冲距离", typeof(double), "常规设置", @"边界缓冲的距离，即先对边界做缓冲，超出缓冲后的边界才算作超出边界。默认为8.983153E-08（1cm）。", enumParameterType.Double, DisplayOrder = 2, CategoryDisplayOrder = 1)]
        [ParameterDefaultValueAttribute(8.983153E-08)]
        [ParameterValueRangeAttribute(0.0, double.MaxValue, AllowEqualMin = false)]
        public double BoundaryBufferDist { get; set; }

        /// <summary>
        /// Overrides the base class flag with a default of true.
        /// </summary>
        [ParameterAttribute("是否使用边界", typeof(bool), "常规设置", "", enumParameterType.Boolean, DisplayOrder = 3, CategoryDisplayOrder = 1)]
        [ParameterDefaultValueAttribute(true)]
        public override bool IsUseBoundary { get; set; }


        /// <summary>
        /// When true, ExceedBoundaryCheckFunc drops polygon and line errors that cross the boundary
        /// edge before any records are produced.
        /// </summary>
        [ParameterAttribute("是否过滤与边界相交的错误", typeof(bool), "常规设置", "", enumParameterType.Boolean, DisplayOrder = 4, CategoryDisplayOrder = 1)]
        [ParameterDefaultValueAttribute(true)]
        public bool IsFilterBoundaryCross { get; set;}

        #endregion
    }
}
