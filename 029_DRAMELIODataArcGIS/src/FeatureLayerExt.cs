/*
 * Wraps ArcObjects feature-layer work as extension methods on IFeatureLayer: building a layer over
 * an existing selection, gathering geometries by query filter, selecting features by their spatial
 * relation to another layer, and running Clip, Intersect and Dissolve into shapefile output.
 * QueryToSelectionSetForBigData drives QueryToSelectionSet, slicing the by-layer's selection into
 * OID ranges and unioning each batch's result. The three geoprocessing methods share one setup: a
 * FeatureClassName describing the output shapefile, an IBasicGeoprocessor set to the input's
 * spatial reference, and "only selected" flags that switch on whenever a layer already holds a
 * selection. Each method wraps its failures in a new exception that carries the original as inner
 * exception.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;

using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace DRAMELIO.Data.ArcGIS
{
    public static class FeatureLayerExt
    {
        /// <summary>
        /// 返回的新的featurelayer为分配从这个图层中所选择的要素
        /// </summary>
        /// <param name="pFeaturelayer"></param>
        /// <param name="selectionSet"></param>
        /// <returns></returns>
        public static IFeatureLayer FilterFeatureLayer(this IFeatureLayer pFeaturelayer, ISelectionSet selectionSet)
        {
            // The new layer shares the source layer's feature class, so no data is copied; only
            // its selection differs, and the source layer's own selection is left as it was.
            IFeatureLayer newFeatureLayer = new FeatureLayerClass();
            try
            {
                newFeatureLayer.FeatureClass = pFeaturelayer.FeatureClass;
                // A suffix keeps the name distinct from the source, e.g. a layer named "Roads"
                // yields "RoadsnewLayer".
                newFeatureLayer.Name = pFeaturelayer.Name + "newLayer";
                IFeatureSelection selectionFeaturelayer = newFeatureLayer as IFeatureSelection;
                // Assigning the given set makes it the new layer's selection, so selection-aware
                // consumers, such as the geoprocessing methods below, see only those features.
                selectionFeaturelayer.SelectionSet = selectionSet;
                return newFeatureLayer;
            }
            catch (Exception ex)
            {
                throw new Exception("过滤图层获取新图层失败，原因为" + ex.Message, ex);
            }

        }

        /// <summary>
        /// 按过滤提交查询图层几何对象集合
        /// </summary>
        /// <param name="pFeaturelayer"></param>
        /// <param name="pQueryFilter"></param>
        /// <returns></returns>
        public static IGeometryCollection GetGeometyByFilter(this IFeatureLayer pFeaturelayer, IQueryFilter pQueryFilter)
        {
            // Geometries go into a GeometryBag, which keeps them as separate members in cursor
            // order rather than merging them.
            IGeometryCollection pGeometryColl = new GeometryBagClass();
            try
            {
                // The cursor is non-recycling, so each NextFeature call returns a fresh feature
                // object; a null filter searches every feature.
                IFeatureCursor fCursor = pFeaturelayer.FeatureClass.Search(pQueryFilter, false);
                IFeature pFeature = fCursor.NextFeature();
                while (pFeature != null)
                {
                    // ShapeCopy gives each bag entry its own geometry, detached from the feature;
                    // the two Missing.Value arguments append it at the end of the bag.
                    pGeometryColl.AddGeometry(pFeature.ShapeCopy, Missing.Value, Missing.Value);
                    pFeature = fCursor.NextFeature();
                }
                // The cursor is released as soon as the loop ends rather than being left for
                // garbage collection of the COM wrapper.
                ComReleaser.ReleaseCOMObject(fCursor);
                return pGeometryColl;
            }
            catch (Exception ex)
            {
                throw new Exception("基于图层空间查询获取要素集合失败，原因为" + ex.Message, ex);
            }

        }

        /// <summary>
        /// 基于图层进行空间查询获得要素集
        /// </summary>
        /// <param name="byFeatureLayer">目标图层</param>
        /// <param name="fromFeatureLayer">引用图层</param>
        /// <param name="selectionMethod">图层空间查询类型</param>
        /// <returns>返回查询到的要素</returns>
        public static ISelectionSet QueryToSelectionSet(this IFeatureLayer byFeatureLayer, IFeatureLayer fromFeatureLayer, esriLayerSelectionMethod selectionMethod, double bufferDistance = -1, bool useSelectedFeatures = false, esriSelectionResultEnum esriSelectionResultEnum = esriSelectionResultEnum.esriSelectionResultNew)
        {
            try
            {
                //如果引用图层没有选中任何要素则用FeatureSelection属性类相关方法取引用图层全部要素作为引用要素集，否则基于图层次的查询会出错
                if ((byFeatureLayer as IFeatureSelection).SelectionSet == null || (byFeatureLayer as IFeatureSelection).SelectionSet.Count == 0) useSelectedFeatures = false;
                //基于图层进行空间查询获取要素集
                IQueryByLayer layerQueryObj = new QueryByLayerClass();
                // FromLayer is the layer whose features end up in the result, and ByLayer supplies
                // the shapes they are tested against; UseSelectedFeatures, forced off above when
                // the by-layer has no selection, limits those shapes to the by-layer's selection.
                layerQueryObj.FromLayer = fromFeatureLayer;
                layerQueryObj.ByLayer = byFeatureLayer;
                layerQueryObj.LayerSelectionMethod = selectionMethod;
                layerQueryObj.UseSelectedFeatures = useSelectedFeatures;
                layerQueryObj.ResultType = esriSelectionResultEnum; //选中并存入选择集

                // -1 works as the "no buffer" value, so the query keeps its own buffer setting;
                // any other value, including 0, is written through.
                if (bufferDistance != -1)
                {
                    layerQueryObj.BufferDistance = bufferDistance;
                }
                // Select returns the matching features of the from-layer; whether that replaces,
                // adds to or narrows the layer's current selection follows the ResultType passed
                // in, a new selection by default.
                ISelectionSet selectionSet = layerQueryObj.Select();
                return selectionSet;
            }
            catch (Exception ex)
            {
                throw new Exception("基于图层进行空间查询失败[函数名：QueryToSelectionSet]，原因为" + ex.Message, ex);
            }

        }

        /// <summary>
        /// Runs the same spatial query as QueryToSelectionSet, but for large polygon or polyline
        /// by-layers it splits the by-layer's selection into OID batches and unions the per-batch
        /// results. The by-layer's selection is changed on the way: it is set to all features when
        /// empty and, in the batched path, is left holding the last batch.
        /// </summary>
        public static ISelectionSet QueryToSelectionSetForBigData(this IFeatureLayer byFeatureLayer, IFeatureLayer fromFeatureLayer, esriLayerSelectionMethod selectionMethod, double bufferDistance = 0, bool useSelectedFeatures = false)
        {
            try
            {
                if (fromFeatureLayer == null || byFeatureLayer == null)
                {
                    throw new Exception("图层为空，空间查询失败[函数名：QueryToSelectionSetForBigData]");
                }
                bool LoadOnce = false;
                int eachLoadCount = 1000 * 1000 * 1;
                int featureCount = 0;

                // featureCount comes from the current selection when there is one, otherwise from
                // the whole feature class, which is then selected in full so the batches below
                // always have a starting selection to slice.
                IFeatureSelection layerFeatureSeletion = byFeatureLayer as IFeatureSelection;
                if (layerFeatureSeletion != null && layerFeatureSeletion.SelectionSet.Count > 0)
                {
                    featureCount = layerFeatureSeletion.SelectionSet.Count;
                }
                else
                {
                    featureCount = byFeatureLayer.FeatureClass.FeatureCount(null);
                    //选取所有
                    layerFeatureSeletion.SelectFeatures(null, esriSelectionResultEnum.esriSelectionResultNew, false);
                }
                // The batches are taken from this starting selection (the caller's, or all features).
                ISelectionSet baseSelectionSet = layerFeatureSeletion.SelectionSet;
                // The result starts as an empty selection set on the queried layer's feature class
                // and each batch is unioned into it.
                ISelectionSet resultSelectionSet = fromFeatureLayer.FeatureClass.Select(null, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionEmpty, (fromFeatureLayer.FeatureClass as IDataset).Workspace);
                // Thresholds depend on geometry type: polygons above 1000 features go in batches
                // of 1000, polylines above 20000 in batches of 20000; e.g. 1500 polygons are
                // batched, while 1500 points or 15000 polylines run as one query.
                if (byFeatureLayer.FeatureClass.ShapeType == esriGeometryType.esriGeometryPolygon && featureCount > 1000)
                {
                    LoadOnce = true;
                    eachLoadCount = 1000;
                }
                else if (byFeatureLayer.FeatureClass.ShapeType == esriGeometryType.esriGeometryPolyline && featureCount > 20000)
                {
                    LoadOnce = true;
                    eachLoadCount = 1000 * 20;
                }
                if (LoadOnce)
                {
                    // Batches step through OID ranges from 0 up to the highest OID, so with a
                    // highest OID of 2500 the ranges are [0,1000), [1000,2000), [2000,3000).
                    IQueryFilter oidFilter = new QueryFilterClass();
                    oidFilter.SubFields = byFeatureLayer.FeatureClass.OIDFieldName;
                    // Only the OID field is fetched, which is all the statistics object needs to
                    // read the highest OID from the cursor.
                    ICursor oidCursor = byFeatureLayer.FeatureClass.Search(oidFilter, false) as ICursor;
                    IDataStatistics dataStatistics = new DataStatisticsClass();
                    dataStatistics.Field = byFeatureLayer.FeatureClass.OIDFieldName;
                    dataStatistics.Cursor = oidCursor;
                    // maxOID bounds the loop, so batches follow OID values rather than feature
                    // counts.
                    int maxOID = Convert.ToInt32(dataStatistics.Statistics.Maximum);
                    ComReleaser.ReleaseCOMObject(oidCursor);
                    // The <= test makes the last range include maxOID: with maxOID 2000 and
                    // batches of 1000 the ranges are [0,1000), [1000,2000) and [2000,3000).
                    for (int i = 0; i <= maxOID; i = i + eachLoadCount)
                    {
                        IQueryFilter queryFilter = new QueryFilterClass();
                        queryFilter.WhereClause = byFeatureLayer.FeatureClass.OIDFieldName + " >= " + i.ToString() + " AND " + byFeatureLayer.FeatureClass.OIDFieldName + " < " + (i + eachLoadCount).ToString();
                        // Only the batch's OID range of the starting selection is selected before
                        // the query runs against what is selected.
                        layerFeatureSeletion.SelectionSet = baseSelectionSet.Select(queryFilter, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionNormal, null);
                        // useSelectedFeatures is passed as true so each query tests only the batch
                        // just selected; QueryToSelectionSet turns it off for a batch that
                        // selected nothing, and that batch then runs against the whole by-layer.
                        ISelectionSet eachSelectionSet = QueryToSelectionSet(byFeatureLayer, fromFeatureLayer, selectionMethod, bufferDistance, true);
                        // Combine with a union writes the merged set back into resultSelectionSet,
                        // so an OID found by several batches appears once.
                        resultSelectionSet.Combine(eachSelectionSet, esriSetOperation.esriSetUnion, out resultSelectionSet);
                    }
                    return resultSelectionSet;
                }
                else
                {
                    // Smaller inputs, and geometry types other than polygon and polyline, run as
                    // one query honoring the caller's useSelectedFeatures; by now the by-layer has
                    // a selection, since an empty one was filled with all features above.
                    return byFeatureLayer.QueryToSelectionSet(fromFeatureLayer, selectionMethod, bufferDistance, useSelectedFeatures);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("基于图层进行空间查询失败[函数名：QueryToSelectionSetForBigData]，原因为" + ex.Message, ex);
            }
        }


        /// <summary>
        /// 用图层对输入图层进行空间裁切
        /// </summary>
        /// <param name="inputFeatureLayer">输入图层</param>
        /// <param name="clipFeatureLayer">裁切使用的图层</param>
        /// <param name="outFilePath">输出位置</param>
        /// <param name="tolerance">点坐标的容限，这是执行 XY 节点游程长度匹配时使用的搜索半径。</param>
        /// <param name="outFileName">输出要素类名称</param>
        /// <returns>返回输出结果</returns>
        public static IFeatureClass FeatureClassClip(this IFeatureLayer inputFeatureLayer, IFeatureLayer clipFeatureLayer, string outFilePath, string outFileName, double tolerance = 0)
        {
            try
            {
                // The output is only described here by a name object; the geoprocessor creates the
                // feature class from it, with the input's shape type and shape field name.
                IFeatureClassName featureClassName = new FeatureClassNameClass();
                featureClassName.ShapeType = inputFeatureLayer.FeatureClass.ShapeType;
                featureClassName.ShapeFieldName = inputFeatureLayer.FeatureClass.ShapeFieldName;
                featureClassName.FeatureType = esriFeatureType.esriFTSimple;

                IWorkspaceName workspaceName = new WorkspaceNameClass();
                // The ProgID targets a shapefile workspace, so outFilePath is a folder and
                // outFileName becomes the shapefile's name.
                workspaceName.WorkspaceFactoryProgID = "esriCore.ShapefileWorkspaceFactory.1";
                workspaceName.PathName = outFilePath;

                IDatasetName datasetName = featureClassName as IDatasetName;
                datasetName.Name = outFileName;
                datasetName.WorkspaceName = workspaceName;

                IBasicGeoprocessor basicGeoprocessor = new BasicGeoprocessorClass();
                // Results are built in the input layer's spatial reference.
                basicGeoprocessor.SpatialReference = (inputFeatureLayer.FeatureClass as IGeoDataset).SpatialReference;
                bool inputOnlySel = false;
                // A layer with any selected feature contributes only its selection, and one with
                // none contributes all its features; the same rule is applied to the clip layer
                // next.
                if ((inputFeatureLayer as IFeatureSelection).SelectionSet.Count > 0) inputOnlySel = true;
                bool clipOnlySel = false;
                if ((clipFeatureLayer as IFeatureSelection).SelectionSet.Count > 0) clipOnlySel = true;

                double tolerancetemp = tolerance;
                // A tolerance of -1 asks for twice the input's XY tolerance, e.g. an XY tolerance
                // of 0.001 gives 0.002; any other value, including the default 0, is passed as
                // given.
                if (tolerance == -1)
                {
                    ISpatialReferenceTolerance toler = (inputFeatureLayer.FeatureClass as IGeoDataset).SpatialReference as ISpatialReferenceTolerance;
                    tolerancetemp = toler.XYTolerance * 2;
                }
                // The layers rather than bare feature classes are passed, so the geoprocessor can
                // honor the selection flags just computed.
                var clipResultClass = basicGeoprocessor.Clip(inputFeatureLayer as ITable, inputOnlySel, clipFeatureLayer as ITable, clipOnlySel, tolerancetemp, featureClassName);
                // The name objects and the geoprocessor are released once the result exists; the
                // returned feature class is left to the caller.
                if (basicGeoprocessor != null) ComReleaser.ReleaseCOMObject(basicGeoprocessor);
                if (workspaceName != null) ComReleaser.ReleaseCOMObject(workspaceName);
                if (featureClassName != null) ComReleaser.ReleaseCOMObject(featureClassName);
                if (datasetName != null) ComReleaser.ReleaseCOMObject(datasetName);
                return clipResultClass;
            }
            catch (Exception ex)
            {
                throw new Exception("裁切要素类失败[函数名：FeatureClassClip]，原因为" + ex.Message, ex);
            }
        }


        /// <summary>
        /// 输入要素类与Clip      
        /// </summary>
        /// <param name="inputFeatureLayer">输入图层</param>
        /// <param name="clipFeatureLayer">裁切使用的图层</param>
        /// <param name="outFilePath">输出位置</param>
        /// <param name="tolerance">点坐标的容限，这是执行 XY 节点游程长度匹配时使用的搜索半径。</param>
        /// <param name="outFileName">输出要素类名称</param>
        /// <returns>返回输出结果</returns>
        public static IFeatureClass FeatureClassIntersect(this IFeatureLayer inputFeatureLayer, IFeatureLayer clipFeatureLayer, string outFilePath, string outFileName, double tolerance = 0)
        {
            try
            {
                // Setup matches FeatureClassClip: a shapefile output named outFileName in
                // outFilePath, the input's shape type and spatial reference, selection-only flags
                // and the -1 tolerance rule; only the geoprocessor operation differs.
                IFeatureClassName featureClassName = new FeatureClassNameClass();
                featureClassName.ShapeType = inputFeatureLayer.FeatureClass.ShapeType;
                featureClassName.ShapeFieldName = inputFeatureLayer.FeatureClass.ShapeFieldName;
                featureClassName.FeatureType = esriFeatureType.esriFTSimple;

                IWorkspaceName workspaceName = new WorkspaceNameClass();
                workspaceName.WorkspaceFactoryProgID = "esriCore.ShapefileWorkspaceFactory.1";
                workspaceName.PathName = outFilePath;

                IDatasetName datasetName = featureClassName as IDatasetName;
                datasetName.Name = outFileName;
                datasetName.WorkspaceName = workspaceName;

                IBasicGeoprocessor basicGeoprocessor = new BasicGeoprocessorClass();
                basicGeoprocessor.SpatialReference = (inputFeatureLayer.FeatureClass as IGeoDataset).SpatialReference;
                bool inputOnlySel = false;
                if ((inputFeatureLayer as IFeatureSelection).SelectionSet.Count > 0) inputOnlySel = true;
                bool clipOnlySel = false;
                if ((clipFeatureLayer as IFeatureSelection).SelectionSet.Count > 0) clipOnlySel = true;

                double tolerancetemp = tolerance;
                if (tolerance == -1)
                {
                    ISpatialReferenceTolerance toler = (inputFeatureLayer.FeatureClass as IGeoDataset).SpatialReference as ISpatialReferenceTolerance;
                    tolerancetemp = toler.XYTolerance * 2;
                }
                // Intersect keeps only the parts of input features that overlap features of the
                // second layer.
                var clipResultClass = basicGeoprocessor.Intersect(inputFeatureLayer as ITable, inputOnlySel, clipFeatureLayer as ITable, clipOnlySel, tolerancetemp, featureClassName);
                if (basicGeoprocessor != null) ComReleaser.ReleaseCOMObject(basicGeoprocessor);
                if (workspaceName != null) ComReleaser.ReleaseCOMObject(workspaceName);
                if (featureClassName != null) ComReleaser.ReleaseCOMObject(featureClassName);
                if (datasetName != null) ComReleaser.ReleaseCOMObject(datasetName);
                return clipResultClass;
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                // COM failures are rebuilt as a COMException carrying the error code and every
                // Data entry written as "key:value;", e.g. an entry Source=Geoprocessor gives
                // "Source:Geoprocessor;". The general handler below does not catch this rethrow,
                // since sibling catch blocks never see each other's exceptions.
                StringBuilder sb = new StringBuilder();
                foreach (var item in ex.Data.Keys)
                {
                    sb.Append(String.Format("{0}:{1};", item, ex.Data[item]));
                }
                throw new System.Runtime.InteropServices.COMException(String.Format("裁切要素类失败[函数名：FeatureClassIntersect],错误代码:{0},错误消息:{1}", ex.ErrorCode, sb.ToString()), ex);
            }
            catch (Exception ex)
            {
                // Failures that are not COM errors are wrapped in a plain exception instead.
                throw new Exception("裁切要素类失败[函数名：FeatureClassIntersect]，原因为" + ex.Message, ex);
            }
        }

        /// <summary>
        /// 按字段融合输入图层的要素
        /// </summary>
        /// <param name="inputFeatureLayer">输入图层</param>
        /// <param name="outFilePath">输出位置</param>
        /// <param name="outFileName">输出要素类名称</param>
        /// <param name="dissolveField">融合字段</param>
        /// <returns>返回输出结果</returns>
        public static IFeatureClass FeatureClassDissolve(this IFeatureLayer inputFeatureLayer,  string outFilePath, string outFileName, string dissolveField,string summaryFields="")
        {
            try
            {
                // Output setup matches FeatureClassClip; dissolve takes no second layer and no
                // tolerance.
                IFeatureClassName featureClassName = new FeatureClassNameClass();
                featureClassName.ShapeType = inputFeatureLayer.FeatureClass.ShapeType;
                featureClassName.ShapeFieldName = inputFeatureLayer.FeatureClass.ShapeFieldName;
                featureClassName.FeatureType = esriFeatureType.esriFTSimple;

                IWorkspaceName workspaceName = new WorkspaceNameClass();
                workspaceName.WorkspaceFactoryProgID = "esriCore.ShapefileWorkspaceFactory.1";
                workspaceName.PathName = outFilePath;

                IDatasetName datasetName = featureClassName as IDatasetName;
                datasetName.Name = outFileName;
                datasetName.WorkspaceName = workspaceName;

                IBasicGeoprocessor basicGeoprocessor = new BasicGeoprocessorClass();
                basicGeoprocessor.SpatialReference = (inputFeatureLayer.FeatureClass as IGeoDataset).SpatialReference;
                bool inputOnlySel = false;
                if ((inputFeatureLayer as IFeatureSelection).SelectionSet.Count > 0) inputOnlySel = true; 

                // Without summaryFields, for dissolveField "CODE" the summary string is
                // "Dissolve.Shape,Average.CODE", or "Dissolve.Shape" alone for a text field, which
                // cannot be averaged.
                string summary = summaryFields;
                if (String.IsNullOrEmpty(summary))
                {
                    // The dissolve field is looked up by name only to decide whether an average of
                    // it can be requested.
                    IField dissolveFieldObj = inputFeatureLayer.FeatureClass.Fields.get_Field(inputFeatureLayer.FeatureClass.FindField(dissolveField));
                    summary = "Dissolve.Shape" + (dissolveFieldObj.Type == esriFieldType.esriFieldTypeString ? "" : ",Average." + dissolveField);
                }
                // Features sharing a dissolveField value are merged; summary picks the output
                // fields, and datasetName names the output.
                var dissolveResultClass = basicGeoprocessor.Dissolve(inputFeatureLayer as ITable, inputOnlySel, dissolveField, summary, datasetName);
                if (basicGeoprocessor != null) ComReleaser.ReleaseCOMObject(basicGeoprocessor);
                if (workspaceName != null) ComReleaser.ReleaseCOMObject(workspaceName);
                if (featureClassName != null) ComReleaser.ReleaseCOMObject(featureClassName);
                if (datasetName != null) ComReleaser.ReleaseCOMObject(datasetName);
                // The result is cast with as, so a result that is not a feature class comes back
                // as null instead of throwing.
                return dissolveResultClass as IFeatureClass;
            }
            catch (Exception ex)
            {
                throw new Exception("融合要素类失败[函数名：FeatureClassDissolve]，原因为" + ex.Message, ex);
            }
        }
    }
}
