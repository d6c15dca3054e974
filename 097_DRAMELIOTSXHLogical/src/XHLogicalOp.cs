/*
 * Checks the ChangeType and GXSJ fields of each selected feature class in the current geodatabase
 * against the same-named class in the previous year's database. It also checks that vanished
 * previous-year features have a matching feature, with consistent BFCC, BFCCN and ChangeType, in
 * the DLTBBHA, DLTBBHL or DLTBBHP class. Execute parses each rule's parameters, runs
 * ChangeTypeCheck and writes RecordCollection, which the check methods append to. Polygon classes
 * are paired through a Union output in a temporary geodatabase and grouped by its two FID columns.
 * Other shapes are matched by equal geometry, then by NAME and point distance.
 */
using ESRI.ArcGIS.AnalysisTools;
using ESRI.ArcGIS.DataManagementTools;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.esriSystem;
using DRAMELIO.Check;
using DRAMELIO.Check.GP;
using DRAMELIO.Data.ArcGIS;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace DRAMELIO.TS.XHLogical
{
    /// <summary>
    /// 细化层变化类型和更新时间检查
    /// </summary>
    [Operator("李明", "细化层变化类型检查", "93ca5ba3-58e8-4fb2-9143-1de59d01841a",
        "F01", "/", Category = "城市空间监测",
    Remark = "1.检查细化数据集新增要素标识变化类型（ChangeType）字段填写的值是否正确；2."
    + "检查细化层灭失和部分灭失要素在变化层中是否能找到对应要素；3.检查变化层ChangeType"
    + "和BFCC/BFCCN是否和细化层中对应变化要素一致。")]
    [Version("李明", "20240612", "细化层变化类型和更新时间检查。")]
    internal class XHLogicalOp : CheckOperator
    {
        /// <summary>
        /// Runs the check for CurrentCheckRule on CurrentCheckDataSource. It finds the
        /// previous-year database and opens both workspaces inside one ComReleaser. It then takes
        /// each entry of XHCheckObject.DatasetObjects in turn and picks one of four paths from the
        /// two feature counts. A layer that cannot be opened, lacks both fields or fails a
        /// geoprocessing step is logged and skipped. Returns false when no previous-year database
        /// is found or when an exception reaches the outer catch, which also stops all remaining
        /// layers. Otherwise it returns true, however many records were added.
        /// </summary>
        public bool ChangeTypeCheck()
        {
            bool result;
            try
            {
                //1：上年度成果监测数据库
                var preYear = Convert.ToInt32(CurrentCheckDataSource.Name.Substring(CurrentCheckDataSource.Name.Length - 4, 4));
                // The data source name must end in the four-digit data year, which GetDataYear
                // also reads. For a name ending in 2024, the previous-year database is searched
                // under the same prefix ending in 2023. A shorter name or a non-numeric tail
                // throws here and ends in the outer catch with a false result.
                var preFolderName = CurrentCheckDataSource.Name.Substring(0, CurrentCheckDataSource.Name.Length - 4) + (preYear - 1).ToString();
                // GetOutFiles lists .gdb folders before .mdb files, so when both exist with that
                // base name the file geodatabase becomes gdbFileFullNames[0] and is the one
                // opened.
                var gdbFileFullNames =  GetOutFiles(OriginDataFolder, preFolderName, "*.gdb|*.mdb");
                // No match adds a SystemError record and returns false before any workspace is
                // opened. Execute then adds no summary record, because the collection is no longer
                // empty.
                if (gdbFileFullNames == null || gdbFileFullNames.Count < 1)
                {
                    var errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.SystemError,
                        enumFaultType.DataStruct, @"文件目录" + OriginDataFolder + "下未获取到上一年度监测数据库" + preFolderName + ".gdb", 1);
                    RecordCollection.Add(errorRecord);
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Fail, @"文件目录" + OriginDataFolder + "下未获取到上一年度监测数据库" + preFolderName + ".gdb", 90);
                    return false;
                }
                var lastYearDB = gdbFileFullNames[0];
                // The two workspaces and their factories are released only when this block ends,
                // after every layer. The feature classes opened per layer come from them and are
                // released earlier by the per-layer releaser.
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    //打开上一年度成果监测数据库
                    var unitConverter = new UnitConverterClass();
                    comReleaser.ManageLifetime(unitConverter);
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.End, "打开监测成果数据库和上一年度监测成果数库", 15);
                    IWorkspaceFactory lastYearWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(lastYearDB);
                    IWorkspace lastYearWorkspace = lastYearWorkspaceFactory.OpenWorkspace(lastYearDB);
                    comReleaser.ManageLifetime(lastYearWorkspace);
                    comReleaser.ManageLifetime(lastYearWorkspaceFactory);
                    //2：待检查细化层
                    IWorkspaceFactory checkDataWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(this.CurrentCheckDataSource.FullPath);
                    // The current data source is opened the same way. It supplies both the layers
                    // under check and any DLTBBHA, DLTBBHL or DLTBBHP class.
                    IWorkspace checkDataWorkspace = checkDataWorkspaceFactory.OpenWorkspace(this.CurrentCheckDataSource.FullPath);
                    comReleaser.ManageLifetime(checkDataWorkspace);
                    comReleaser.ManageLifetime(checkDataWorkspaceFactory);
                    //3：开始检测
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.End, "检查变化数据集是否存在...", 20);
                    // Sets _hasBHA, _hasBHL and _hasBHP for this run. Every later open of a
                    // DLTBBH* class is guarded by one of these flags. A false flag leaves the
                    // class null, which makes CheckBHChangeType return without a record.
                    CheckHasBHDatasets(checkDataWorkspace);
                    // ASCII and full-width semicolons and commas both separate names, and empty
                    // entries are dropped, so "GXSJ;;ChangeType，" becomes [GXSJ, ChangeType].
                    // CompareFeatureAttributes matches these names against field names with
                    // List.Contains, which is case-sensitive.
                    var ignoreFieldList = IgnoreField.Split(new string[] { ";", "；", "，", "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
                    var minProcess = 25;
                    // Progress starts at 25 and each layer adds the integer share of 60. With 4
                    // layers the step is 15 and the last layer logs 85; with 7 layers the step is
                    // 8 and the last logs 81. An empty DatasetObjects makes this division throw,
                    // so the outer catch logs it and the method returns false.
                    var spaceProcess = 60 / XHCheckObject.DatasetObjects.Count();
                    // One temporary geodatabase holds every layer's intermediate output:
                    // Union_<layer> from the polygon path and slelect_<layer> from SelectDeleteGp.
                    // The layer name makes each output name distinct.
                    var tempGDBFolder = PythonGP.CreateTempGDB();
                    foreach (var checkObject in XHCheckObject.DatasetObjects)
                    {
                        minProcess = minProcess + spaceProcess;
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.End, "监测成果数据图层" + checkObject.Name + "开始检查...", minProcess);
                        // childComReleaser releases the two feature classes of this layer when the
                        // iteration ends, including at every early continue below.
                        using (ComReleaser childComReleaser = new ComReleaser())
                        {
                            IFeatureClass checkObjectFeatureClass = null;
                            try
                            {
                                // An exception while opening the current class adds one
                                // SystemError record and moves on to the next layer. The exception
                                // text itself is not recorded.
                                checkObjectFeatureClass = checkDataWorkspace.OpenFeatureClass(checkObject.Name);
                                childComReleaser.ManageLifetime(checkObjectFeatureClass);
                            }
                            catch
                            {
                                var errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.SystemError,
                                   enumFaultType.DataStruct, "监测成果数据图层" + checkObject.Name + "打开异常或图层缺失", 1);
                                RecordCollection.Add(errorRecord);
                                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Fail, "监测成果数据图层" + checkObject.Name + "打开异常或图层缺失.", minProcess);
                                continue;
                            }
                            //属性检查
                            var changeTypeIndex = checkObjectFeatureClass.FindField("ChangeType");
                            // Each index is -1 when its field is absent. The layer is skipped only
                            // when both are missing, and the non-polygon path tests each index
                            // before using its field.
                            var gxsjIndex = checkObjectFeatureClass.FindField("GXSJ");

                            if (changeTypeIndex < 0 && gxsjIndex < 0)
                            {
                                var errorMsg = $"监测成果数据图层{checkObjectFeatureClass.GetName()}中不包含ChangeType和GXSJ字段";
                                var errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.SystemError,
                                    enumFaultType.DataStruct, errorMsg, 1);
                                RecordCollection.Add(errorRecord);
                                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Fail, errorMsg, minProcess);
                                continue;
                            }
                            var preYearLayerName = checkObject.Name;
                            IFeatureClass preYearLayer = null;
                            try
                            {
                                // The previous-year class is opened by the same name as the
                                // current layer. A failure here is handled like a missing current
                                // class.
                                preYearLayer = lastYearWorkspace.OpenFeatureClass(preYearLayerName);
                                childComReleaser.ManageLifetime(preYearLayer);
                            }
                            catch
                            {
                                var errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.SystemError,
                                   enumFaultType.DataStruct, "上一年度监测数据图层" + preYearLayerName + "打开异常或图层缺失", 1);
                                RecordCollection.Add(errorRecord);
                                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Fail, "上一年度监测数据图层" + preYearLayerName + "打开异常或图层缺失", minProcess);
                                continue;
                            }
                            // Only the current count applies checkObject.Wherecause. The
                            // previous-year count takes an empty filter, so it counts every
                            // feature. Together the counts pick the path: both zero, only previous
                            // zero, only current zero, or both non-zero.
                            int checkDataCount = checkObjectFeatureClass.FeatureCountByQueryFilter(checkObject.Wherecause);
                            int preYearDataCount = preYearLayer.FeatureCountByQueryFilter("");
                            //要素数量都0
                            if (checkDataCount == 0 && preYearDataCount == 0)
                            {
                                // When both layers are empty, only a SystemError record is added.
                                // Nothing else runs for this layer, and the loop goes on to the
                                // next one.
                                var errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.SystemError,
                                   enumFaultType.DataStruct, $"上一年度监测数据{checkObject.Name}与当前监测数据图层{preYearLayerName}要素个数都为0", 1);
                                RecordCollection.Add(errorRecord);
                                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Fail, $"上一年度监测数据{checkObject.Name}与当前监测数据图层{preYearLayerName}要素个数都为0", minProcess);
                            }
                            //上一年度要素0 不比对
                            else if (preYearDataCount == 0 && checkDataCount != 0)
                            {
                                // With nothing from the previous year to pair with, every current
                                // feature is checked as added. That needs a GXSJ starting with the
                                // data year and a ChangeType of 2 or 3.
                                CheckXHChangeTypeAdd(checkObjectFeatureClass);
                            }
                            //当前年度要素0
                            else if (checkDataCount == 0 && preYearDataCount != 0)
                            {
                                // With no current features, every previous-year feature counts as
                                // fully vanished and is looked up in the change class for the
                                // current layer's geometry type. A shape type with no case, or a
                                // flag that is false, leaves resultDataset null. Each
                                // CheckBHChangeType call then returns without a record.
                                IFeatureClass resultDataset = null;
                                switch (checkObjectFeatureClass.ShapeType)
                                {
                                    case esriGeometryType.esriGeometryPolygon:
                                        if (_hasBHA)
                                        {
                                            resultDataset = checkDataWorkspace.OpenFeatureClass("DLTBBHA");
                                        }
                                        break;
                                    case esriGeometryType.esriGeometryPolyline:
                                        if (_hasBHL)
                                        {
                                            resultDataset = checkDataWorkspace.OpenFeatureClass("DLTBBHL");
                                        }
                                        break;
                                    case esriGeometryType.esriGeometryPoint:
                                        if (_hasBHP)
                                        {
                                            resultDataset = checkDataWorkspace.OpenFeatureClass("DLTBBHP");
                                        }
                                        break;
                                }
                                // The non-recycling cursor hands out a separate feature each time,
                                // and each one is released right after its check.
                                IFeatureCursor featCursor = preYearLayer.Search(null, false);
                                IFeature feat = null;
                                while ((feat = featCursor.NextFeature()) != null)
                                {
                                    CheckBHChangeType(feat, checkObjectFeatureClass.GetName(), resultDataset, "3");
                                    ComReleaser.ReleaseCOMObject(feat);
                                }
                                if (featCursor != null)
                                {
                                    ComReleaser.ReleaseCOMObject(featCursor);
                                }
                            }
                            //双方要素数量不为0执行检查
                            else
                            {
                                // Polygons take the Union path. Every other shape type, polylines
                                // included, takes the final else branch, which uses the point
                                // change class.
                                if (checkObjectFeatureClass.ShapeType == esriGeometryType.esriGeometryPolygon)
                                {
                                    // Without DLTBBHA, bhDataset stays null, so every
                                    // vanished-feature check of this layer ends without a record.
                                    var bhDataset = _hasBHA ? checkDataWorkspace.OpenFeatureClass("DLTBBHA") : null;
                                    // 将比对图层联合输出到临时gdb工作空间（字段为FID_**和FID_**_1）
                                    var unionDatas = new List<IFeatureClass> { checkObjectFeatureClass, preYearLayer };
                                    var unionLayerName = "Union_" + checkObjectFeatureClass.GetName();
                                    var resultLayerPath = System.IO.Path.Combine(tempGDBFolder, unionLayerName);
                                    // The current class goes in first, so its FID column has no
                                    // suffix and the previous-year column is FID_<name>_1; every
                                    // lookup below depends on that order. A failed union is logged
                                    // by ExcuteUnionGp and then again by the else branch, which
                                    // skips the layer.
                                    var isSuccess = ExcuteUnionGp(unionDatas, resultLayerPath, minProcess);
                                    if (isSuccess)
                                    {
                                        //添加并计算shapeSize字段
                                        using (ComReleaser childComReleaser2 = new ComReleaser())
                                        {
                                            // The temporary geodatabase is opened as a workspace
                                            // so the union output can be read as a feature class.
                                            // Both lifetimes end with childComReleaser2, after the
                                            // second grouping pass.
                                            IWorkspaceFactory tempWorkspaceFactory = WorkspaceFactoryUtil.CreateFromPath(tempGDBFolder);
                                            IWorkspace tempWorkspace = tempWorkspaceFactory.OpenWorkspace(tempGDBFolder);
                                            childComReleaser2.ManageLifetime(tempWorkspaceFactory);
                                            childComReleaser2.ManageLifetime(tempWorkspace);
                                            IFeatureClass unionFeatureClass = tempWorkspace.OpenFeatureClass(unionLayerName);
                                            // shapeSize is added as a nullable double and filled
                                            // by CalculateField with each piece's geodesic area in
                                            // square meters. GetFieldValues may later replace
                                            // these values in memory.
                                            InsertField(unionFeatureClass, "shapeSize", esriFieldType.esriFieldTypeDouble);
                                            isSuccess = ExcuteCalGp(unionFeatureClass, "shapeSize", "!shape.geodesicArea@meters!", minProcess);
                                            if (!isSuccess)
                                            {
                                                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Fail, $"{checkObjectFeatureClass.GetName()}执行计算字段Gp失败。", minProcess);
                                                // This continue leaves childComReleaser2's block and
                                                // moves on to the next layer, so neither grouping
                                                // pass runs for this one.
                                                continue;
                                            }
                                            //获取相关字段
                                            var attrList = GetFieldValues(unionFeatureClass, checkObject.Name);
                                            // Each dictionary describes one union piece. Grouping
                                            // by the current-layer FID gathers all pieces of one
                                            // current feature, while pieces found only in the
                                            // previous year share the key -1. For instance, pieces
                                            // (FID_X=5, FID_X_1=-1) and (5, 12) form group "5"
                                            // with two rows. That means feature 5 overlaps
                                            // previous feature 12 and also reaches outside it.
                                            var groups = attrList.GroupBy(t => t[$"FID_{checkObjectFeatureClass.GetName()}"].ToString()).ToList();
                                            //已检查的细化层要素
                                            List<int> checkedIds = new List<int>();
                                            foreach (var fea in groups)
                                            {
                                                // Pieces without a current feature are left to the
                                                // second pass, which groups by previous-year FID.
                                                if (fea.Key == "-1")
                                                {

                                                }
                                                else
                                                {
                                                    if (checkedIds.Contains(Convert.ToInt32(fea.Key)))
                                                    {
                                                        continue;
                                                    }
                                                    // A group with one piece means the current feature
                                                    // lies inside a single previous feature. If that
                                                    // piece's previous FID is -1, the current feature
                                                    // overlaps no previous feature at all.
                                                    if (fea.ToList().Count() == 1)
                                                    {
                                                        if (fea.ToList()[0][$"FID_{checkObjectFeatureClass.GetName()}_1"].ToString() == "-1")
                                                        {
                                                            //细化层新增
                                                            var addFeatureId = Convert.ToInt32(fea.Key);
                                                            checkedIds.Add(addFeatureId);
                                                            var addFeature = checkObjectFeatureClass.GetFeature(addFeatureId);
                                                            CheckXHGXSJ(checkObjectFeatureClass, addFeature, EnumXHChangeType.ADD);
                                                            CheckXHChangeType(checkObjectFeatureClass, addFeature, EnumXHChangeType.ADD);
                                                            ComReleaser.ReleaseCOMObject(addFeature);
                                                        }
                                                        else
                                                            //细化层与上一年度要素一对一，根据面积容差和属性判定是否有更新
                                                        {
                                                            var checkFId = Convert.ToInt32(fea.Key);
                                                            checkedIds.Add(checkFId);
                                                            var checkFids = fea.ToList()[0][$"FID_{checkObjectFeatureClass.GetName()}_1"].ToString();
                                                            var checkFeature = checkObjectFeatureClass.GetFeature(Convert.ToInt32(fea.Key));
                                                            var preFeature = preYearLayer.GetFeature(Convert.ToInt32(checkFids));
                                                            // Whole-shape geodesic areas are compared, not the
                                                            // union piece. With ShapeChangeAreaThreshold 1,
                                                            // areas of 1000.4 and 1001.2 differ by 0.8 and go to
                                                            // the attribute comparison below. A difference of
                                                            // 2.5 counts as a geometry change.
                                                            if (Math.Abs(getGeoArea(checkFeature.Shape) - getGeoArea(preFeature.Shape)) > ShapeChangeAreaThreshold)
                                                            {
                                                                string errorMsg;
                                                                // After a geometry change, a changed CC makes the
                                                                // current feature added and checks the previous
                                                                // feature as partly vanished ("1"). An unchanged CC
                                                                // makes it a small shape adjustment, so GXSJ must
                                                                // start with the data year and ChangeType must be
                                                                // "-".
                                                                if (CompareThirdType(checkFeature, preFeature, out errorMsg))
                                                                    //细化层新增
                                                                {
                                                                    CheckXHGXSJ(checkObjectFeatureClass, checkFeature, EnumXHChangeType.ADD, errorMsg);
                                                                    // The previous-year feature has no CC_1 or CCN_1
                                                                    // field. Its expected codes therefore come from its
                                                                    // CC and CCN, or from CCMatchDic and CCNMatchDic for
                                                                    // classes listed there.
                                                                    CheckBHChangeType(preFeature, checkObjectFeatureClass.GetName(), bhDataset, "1");
                                                                    CheckXHChangeType(checkObjectFeatureClass, checkFeature, EnumXHChangeType.ADD, errorMsg);
                                                                }
                                                                else
                                                                //细化层细微调整
                                                                {
                                                                    CheckXHGXSJ(checkObjectFeatureClass, checkFeature, EnumXHChangeType.SPOTCHANGE);
                                                                    CheckXHChangeType(checkObjectFeatureClass, checkFeature, EnumXHChangeType.DEFAULT);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                string errorMsg;
                                                                // Geometry is within tolerance here. Matching
                                                                // attributes mean no change, so GXSJ must not start
                                                                // with the data year and ChangeType must be "-".
                                                                // Otherwise a changed CC makes the feature added and
                                                                // the previous one fully vanished ("3"). An
                                                                // unchanged CC makes it an attribute change, and its
                                                                // message lists the differing fields from errorMsg.
                                                                if (CompareFeatureAttributes(checkFeature, preFeature, ignoreFieldList, out errorMsg))
                                                                {
                                                                    CheckXHGXSJ(checkObjectFeatureClass, checkFeature, EnumXHChangeType.DEFAULT);
                                                                    CheckXHChangeType(checkObjectFeatureClass, checkFeature, EnumXHChangeType.DEFAULT);
                                                                }
                                                                else
                                                                {
                                                                    string errorMsg2;
                                                                    if (CompareThirdType(checkFeature, preFeature, out errorMsg2))
                                                                        //细化层新增，上一年度要素判定全部灭失
                                                                    {
                                                                        CheckXHGXSJ(checkObjectFeatureClass, checkFeature, EnumXHChangeType.ADD, errorMsg2);
                                                                        CheckBHChangeType(preFeature, checkObjectFeatureClass.GetName(), bhDataset, "3");
                                                                        CheckXHChangeType(checkObjectFeatureClass, checkFeature, EnumXHChangeType.ADD, errorMsg2);
                                                                    }
                                                                    else
                                                                    //细化层属性变化
                                                                    {
                                                                        CheckXHGXSJ(checkObjectFeatureClass, checkFeature, EnumXHChangeType.ATTRIBUTECHANGE, errorMsg);
                                                                        CheckXHChangeType(checkObjectFeatureClass, checkFeature, EnumXHChangeType.DEFAULT);
                                                                    }
                                                                }
                                                            }
                                                            ComReleaser.ReleaseCOMObject(checkFeature);
                                                            ComReleaser.ReleaseCOMObject(preFeature);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        //处理一对多的关系 ，如FID_XXA-1,[FID_XXA_1-1,FID_XXA_1-2]
                                                        var checkLayerRelateFeatureId = fea.Key;
                                                        // The current OID is marked before any lookup, so
                                                        // CheckXHChangeTypeDefault excludes it even when no
                                                        // branch below adds a record.
                                                        checkedIds.Add(Convert.ToInt32(checkLayerRelateFeatureId));
                                                        double totalArea = 0.0;
                                                        List<IGeometry> preFeaGeos = new List<IGeometry>();
                                                        // Each piece that carries a previous FID adds that
                                                        // previous feature's full shape, not the piece. The
                                                        // piece with FID -1, the part of the current feature
                                                        // outside every previous feature, adds nothing.
                                                        foreach (var pf in fea.ToList())
                                                        {
                                                            var preFeaRelateFeatureId = pf[$"FID_{checkObjectFeatureClass.GetName()}_1"].ToString();
                                                            if (preFeaRelateFeatureId != "-1")
                                                            {
                                                                var preFeature = preYearLayer.GetFeature(Convert.ToInt32(preFeaRelateFeatureId));
                                                                preFeaGeos.Add(preFeature.Shape);
                                                                totalArea += getGeoArea(preFeature.Shape);
                                                                ComReleaser.ReleaseCOMObject(preFeature);
                                                            }
                                                        }
                                                        // symGeo is the symmetric difference of the merged
                                                        // previous shapes and the current shape. Its area is
                                                        // the region covered by only one of the two sides,
                                                        // and it feeds the single-previous-feature test
                                                        // below.
                                                        var combineGeo = GeometryUtil.UnionGeometry(preFeaGeos);
                                                        var checkFeaGeo = checkObjectFeatureClass.GetFeature(Convert.ToInt32(checkLayerRelateFeatureId)).Shape;
                                                        var top = combineGeo as ITopologicalOperator;
                                                        var symGeo = top.SymmetricDifference(checkFeaGeo);
                                                        // preFeaGeos holds one shape per piece with a
                                                        // previous FID, so this branch runs when two or more
                                                        // such pieces exist. The current feature counts as
                                                        // added at the first piece whose shapeSize reaches
                                                        // DissolveSpotAreaThreshold and whose previous
                                                        // feature has a different CC. That previous feature
                                                        // is checked as fully vanished and the scan stops.
                                                        // If no piece qualifies, the feature is a small
                                                        // adjustment.
                                                        if (preFeaGeos.Count > 1)
                                                        {
                                                            var checkFeature = checkObjectFeatureClass.GetFeature(Convert.ToInt32(checkLayerRelateFeatureId));
                                                            bool isExist = false;
                                                            foreach (var pf in fea.ToList())
                                                            {
                                                                var preFeaRelateFeatureId = pf[$"FID_{checkObjectFeatureClass.GetName()}_1"].ToString();
                                                                if (preFeaRelateFeatureId != "-1")
                                                                {
                                                                    // The comparison is strict, so with the default
                                                                    // threshold of 0 no piece is skipped. With a
                                                                    // threshold of 2, a 1.5 m² sliver is ignored.
                                                                    if (Convert.ToDouble(pf["shapeSize"].ToString()) < DissolveSpotAreaThreshold)
                                                                    {
                                                                        continue;
                                                                    }
                                                                    var preFeature = preYearLayer.GetFeature(Convert.ToInt32(preFeaRelateFeatureId));
                                                                    string errorMsg;
                                                                    if (CompareThirdType(checkFeature, preFeature, out errorMsg))
                                                                    {
                                                                        CheckBHChangeType(preFeature, checkObjectFeatureClass.GetName(), bhDataset, "3");
                                                                        CheckXHChangeType(checkObjectFeatureClass, checkFeature, EnumXHChangeType.ADD, errorMsg);
                                                                        CheckXHGXSJ(checkObjectFeatureClass, checkFeature, EnumXHChangeType.ADD, errorMsg);
                                                                        isExist = true;
                                                                        break;
                                                                    }
                                                                    ComReleaser.ReleaseCOMObject(preFeature);
                                                                }
                                                            }
                                                            // Reached only when no overlapping previous feature
                                                            // of sufficient size has a different CC.
                                                            if (!isExist)
                                                            {
                                                                CheckXHChangeType(checkObjectFeatureClass, checkFeature, EnumXHChangeType.DEFAULT);
                                                                CheckXHGXSJ(checkObjectFeatureClass, checkFeature, EnumXHChangeType.SPOTCHANGE);
                                                            }
                                                        }
                                                        else if (Math.Abs(getGeoArea(combineGeo) - getGeoArea(checkFeaGeo)) > ShapeChangeAreaThreshold
                                                            || getGeoArea(symGeo) > ShapeChangeAreaThreshold)
                                                        {
                                                            //对应一对一且变化面积超出阈值
                                                            var preFea = fea.ToList().Find(t => t["FID_" + checkObjectFeatureClass.GetName() + "_1"].ToString() != "-1");
                                                            // With one previous piece, the feature is handled
                                                            // like a one-to-one pair. Geometry counts as changed
                                                            // when either the merged-versus-current area
                                                            // difference or the symmetric-difference area
                                                            // exceeds ShapeChangeAreaThreshold. Two 100 m²
                                                            // shapes overlapping by 90 m² pass the first test,
                                                            // but their symmetric difference of 20 m² makes them
                                                            // count as changed.
                                                            var preFids = preFea["FID_" + checkObjectFeatureClass.GetName() + "_1"].ToString();
                                                            IFeature checkFeature = checkObjectFeatureClass.GetFeature(Convert.ToInt32(fea.Key));
                                                            IFeature preFeature = preYearLayer.GetFeature(Convert.ToInt32(preFids));
                                                            string errorMsg;
                                                            if (CompareThirdType(checkFeature, preFeature, out errorMsg))
                                                            {
                                                                CheckXHGXSJ(checkObjectFeatureClass, checkFeature, EnumXHChangeType.ADD);
                                                                // Here the current shape is passed as inGeometry.
                                                                // The change class is therefore searched at the
                                                                // current shape instead of at each ring of the
                                                                // previous one, and nothing is checked if that shape
                                                                // is under DissolveSpotAreaThreshold.
                                                                CheckBHChangeType(preFeature, checkObjectFeatureClass.GetName(), bhDataset, "3", checkFeature.Shape);
                                                                CheckXHChangeType(checkObjectFeatureClass, checkFeature, EnumXHChangeType.ADD);
                                                            }
                                                            else
                                                            {
                                                                //细化层细微调整
                                                                CheckXHChangeType(checkObjectFeatureClass, checkFeature, EnumXHChangeType.DEFAULT);
                                                                CheckXHGXSJ(checkObjectFeatureClass, checkFeature, EnumXHChangeType.SPOTCHANGE);
                                                            }
                                                            ComReleaser.ReleaseCOMObject(checkFeature);
                                                            ComReleaser.ReleaseCOMObject(preFeature);
                                                        }
                                                        else
                                                        {
                                                            // Geometry is within tolerance: the same
                                                            // attribute-then-CC decision as in the one-to-one
                                                            // case, again passing the current shape to
                                                            // CheckBHChangeType.
                                                            var preFea = fea.ToList().Find(t => t["FID_" + checkObjectFeatureClass.GetName() + "_1"].ToString() != "-1");
                                                            var preFids = preFea["FID_" + checkObjectFeatureClass.GetName() + "_1"].ToString();
                                                            IFeature checkFeature = checkObjectFeatureClass.GetFeature(Convert.ToInt32(fea.Key));
                                                            IFeature preFeature = preYearLayer.GetFeature(Convert.ToInt32(preFids));
                                                            string errorMsg;
                                                            //属性无变化
                                                            if (CompareFeatureAttributes(checkFeature, preFeature, ignoreFieldList, out errorMsg))
                                                            {
                                                                CheckXHChangeType(checkObjectFeatureClass, checkFeature, EnumXHChangeType.DEFAULT);
                                                                CheckXHGXSJ(checkObjectFeatureClass, checkFeature, EnumXHChangeType.DEFAULT);
                                                            }
                                                            else
                                                            {
                                                                string errorMsg2;
                                                                if (CompareThirdType(checkFeature, preFeature, out errorMsg2))
                                                                    //细化层新增，上一年度要素判定全部灭失
                                                                {
                                                                    CheckXHGXSJ(checkObjectFeatureClass, checkFeature, EnumXHChangeType.ADD);
                                                                    CheckBHChangeType(preFeature, checkObjectFeatureClass.GetName(), bhDataset, "3", checkFeature.Shape);
                                                                    CheckXHChangeType(checkObjectFeatureClass, checkFeature, EnumXHChangeType.ADD);
                                                                }
                                                                else
                                                                //三级类未变化，判定为属性变化
                                                                {
                                                                    CheckXHChangeType(checkObjectFeatureClass, checkFeature, EnumXHChangeType.DEFAULT);
                                                                    CheckXHGXSJ(checkObjectFeatureClass, checkFeature, EnumXHChangeType.ATTRIBUTECHANGE, errorMsg);
                                                                }
                                                            }
                                                            ComReleaser.ReleaseCOMObject(checkFeature);
                                                            ComReleaser.ReleaseCOMObject(preFeature);
                                                        }
                                                    }
                                                    // Distinct keeps one entry per handled OID.
                                                    checkedIds = checkedIds.Distinct().ToList();
                                                }

                                            }
                                            //未关联到的细化层要素按无变化检查
                                            CheckXHChangeTypeDefault(checkObjectFeatureClass, checkedIds);

                                            //按上一年度要素分组，检查灭失和部分灭失
                                            var changeFeaGroups = attrList.GroupBy(t => t[$"FID_{checkObjectFeatureClass.GetName()}_1"].ToString()).ToList();
                                            // Second pass, grouped by previous-year FID. A lone
                                            // piece with current FID -1 is a previous feature that
                                            // no current feature touches, and it is checked as
                                            // fully vanished ("3"). A previous feature split into
                                            // several pieces is checked as partly vanished ("1")
                                            // once per uncovered piece of at least
                                            // DissolveSpotAreaThreshold. A lone piece with a
                                            // current FID means the previous feature lies inside
                                            // one current feature and needs no check.
                                            foreach (var fea in changeFeaGroups)
                                            {
                                                // Pieces found only in the current layer were
                                                // handled by the first pass.
                                                if (fea.Key == "-1")
                                                {

                                                }
                                                else
                                                {
                                                    var preFeaRelateFeatureIds = fea.ToList();
                                                    if (preFeaRelateFeatureIds.Count == 1)
                                                    {
                                                        if (preFeaRelateFeatureIds[0][$"FID_{checkObjectFeatureClass.GetName()}"].ToString() == "-1")
                                                        //上一年度要素在细化层中无对应要素，判定为完全灭失
                                                        {
                                                            int resultId = Convert.ToInt32(preFeaRelateFeatureIds[0][$"FID_{checkObjectFeatureClass.GetName()}_1"]);
                                                            IFeature resultFeature = preYearLayer.GetFeature(resultId);
                                                            // The full previous-year feature is passed, so
                                                            // CheckBHChangeType splits it by exterior ring and
                                                            // names it by its own OID in messages.
                                                            CheckBHChangeType(resultFeature, checkObjectFeatureClass.GetName(), bhDataset, "3");
                                                        }
                                                    }
                                                    //多个联合图形中细化层无对应的部分，判定为部分灭失
                                                    else if (preFeaRelateFeatureIds.Count > 1)
                                                    {
                                                        if (preFeaRelateFeatureIds.Find(t => t[$"FID_{checkObjectFeatureClass.GetName()}"].ToString() == "-1") != null)
                                                        {
                                                            var shapeIds = preFeaRelateFeatureIds.Where(t => t[$"FID_{checkObjectFeatureClass.GetName()}"].ToString() == "-1").ToList();
                                                            foreach (var feaId in shapeIds)
                                                            {
                                                                if (Convert.ToDouble(feaId["shapeSize"].ToString()) < DissolveSpotAreaThreshold)
                                                                {
                                                                    continue;
                                                                }
                                                                // The union OID is used, so preFea is the uncovered
                                                                // piece itself. CheckbBHChangeTypeForGeo reads its
                                                                // FID_<name>_1 for the message. Its CC_1 and CCN_1
                                                                // columns hold the previous-year values and serve as
                                                                // the expected codes.
                                                                var preId = Convert.ToInt32(feaId[unionFeatureClass.OIDFieldName].ToString());
                                                                IFeature preFea = unionFeatureClass.GetFeature(preId);
                                                                CheckBHChangeType(preFea, checkObjectFeatureClass.GetName(), bhDataset, "1");
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Fail, $"{checkObjectFeatureClass.GetName()}执行联合Gp失败。", minProcess);
                                        continue;
                                    }
                                }
                                else
                                {
                                    // Only the point change class is opened on this path, so a
                                    // polyline layer's vanished features are also looked up in
                                    // DLTBBHP.
                                    var bhlayer = _hasBHP ? checkDataWorkspace.OpenFeatureClass("DLTBBHP") : null;
                                    // Previous-year features that the current layer does not
                                    // intersect are checked as vanished first. The loop below then
                                    // checks each current feature.
                                    SelectDeleteGp(tempGDBFolder, bhlayer, checkObjectFeatureClass, lastYearDB, preYearLayerName, this.CurrentCheckDataSource.FullPath, checkObject.Name, minProcess);
                                    using (ComReleaser childComReleaser2 = new ComReleaser())
                                    {
                                        IFeature feat = null;
                                        childComReleaser2.ManageLifetime(feat);
                                        // Recycling cursor: feat's values must be read before the
                                        // next NextFeature call replaces them.
                                        IFeatureCursor featCursor = checkObjectFeatureClass.Search(null, true);
                                        childComReleaser2.ManageLifetime(featCursor);
                                        // Holds the field differences from the last
                                        // CompareFeatureAttributes call. Every message that prints
                                        // it comes after such a call on the same feature, so it
                                        // never shows another feature's text.
                                        var thirdTypeFieldName = string.Empty;
                                        while ((feat = featCursor.NextFeature()) != null)
                                        {
                                            var checkFeatNAME = string.Empty;
                                            // checkFeatNAME stays empty when the class has no NAME
                                            // field. The NAME lookup below then searches for an
                                            // empty name.
                                            if (checkObjectFeatureClass.FindField("NAME") >= 0)
                                            {
                                                checkFeatNAME = feat.GetValue("NAME").ForceToString();
                                            }
                                            ISpatialFilter spatialFilter = new SpatialFilterClass();
                                            spatialFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
                                            spatialFilter.Geometry = feat.Shape;
                                            IFeature bestTargetFeature = null;
                                            // Candidates are previous features that intersect the
                                            // current shape, and the first one with an equal shape
                                            // stops the scan. An equal shape sets selectFind. If
                                            // attributes also match and GXSJ exists, checkFind is
                                            // set, after GXSJ is required not to start with the
                                            // data year.
                                            IFeatureCursor cursor = preYearLayer.Search(spatialFilter, true);
                                            var referFeaGeometry = feat.Shape as IRelationalOperator;
                                            var checkFind = false;
                                            var selectFind = false;
                                            while ((bestTargetFeature = cursor.NextFeature()) != null)
                                            {
                                                if (referFeaGeometry != null && referFeaGeometry.Equals(bestTargetFeature.Shape))
                                                {
                                                    selectFind = true;
                                                    if (CompareFeatureAttributes(feat, bestTargetFeature, ignoreFieldList, out thirdTypeFieldName))
                                                    {
                                                        if (gxsjIndex >= 0)
                                                        {
                                                            var gxsj = feat.GetValue("GXSJ")?.ToString() ?? "";
                                                            // Shape and attributes are unchanged, so a GXSJ that
                                                            // starts with the data year, such as 20240315 for
                                                            // 2024, is reported.
                                                            if (gxsj.StartsWith(GetDataYear()))
                                                            {
                                                                var errorDesc = $"图层{checkObject.Name}要素{feat.OID}图形、属性均未发生变化，字段GXSJ[{gxsj}]填写错误。";
                                                                CheckRecord record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                                                    enumFaultType.DataStruct,
                                                                    errorDesc, 1, feat.Shape);
                                                                RecordCollection.Add(record);
                                                            }
                                                            checkFind = true;
                                                        }
                                                    }

                                                    break;
                                                }
                                            }
                                            if (spatialFilter != null)
                                            {
                                                ComReleaser.ReleaseCOMObject(spatialFilter);
                                            }
                                            // bestTargetFeature is non-null here only when the
                                            // scan stopped at an equal shape.
                                            if (bestTargetFeature != null)
                                            {
                                                ComReleaser.ReleaseCOMObject(bestTargetFeature);
                                            }
                                            if (referFeaGeometry != null)
                                            {
                                                ComReleaser.ReleaseCOMObject(referFeaGeometry);
                                            }
                                            if (cursor != null)
                                            {
                                                ComReleaser.ReleaseCOMObject(cursor);
                                            }
                                            // No equal shape was found. For classes other than
                                            // CSNLJSP, the first previous feature with the same
                                            // NAME is taken. If it lies within
                                            // ShapeChangeLengthThreshold of the current feature,
                                            // the point is treated as moved. CSNLJSP features go
                                            // straight to the new-feature checks.
                                            if (!selectFind)
                                            {
                                                var checkFind3 = false;
                                                if (checkObject.Name != "CSNLJSP")
                                                {
                                                    IQueryFilter queryFilter = new QueryFilterClass();
                                                    // Single quotes in the name are doubled, so a name
                                                    // a'b gives the clause NAME = 'a''b'.
                                                    queryFilter.WhereClause = "NAME = '" + checkFeatNAME.Replace("'", "''") + "'";
                                                    IFeatureCursor cursor2 = preYearLayer.Search(queryFilter, true);
                                                    IFeature bestTargetFeature2 = cursor2.NextFeature();
                                                    if (bestTargetFeature2 != null)
                                                    {
                                                        // Both shapes are cast to IPoint, so this distance
                                                        // test targets point layers. With the default
                                                        // threshold of 10, points 7.5 apart count as the
                                                        // same feature moved.
                                                        var distance = GetTwoPointDistance(feat.Shape as IPoint, bestTargetFeature2.Shape as IPoint,
                                                            ((IGeoDataset)checkObjectFeatureClass).SpatialReference);
                                                        if (distance <= ShapeChangeLengthThreshold)
                                                        {
                                                            checkFind3 = true;
                                                            // A moved point is an update, so GXSJ must start
                                                            // with the data year when attributes match.
                                                            // checkFind3 then ends all checks for this feature,
                                                            // whether or not attributes matched, so its
                                                            // ChangeType is not examined.
                                                            if (CompareFeatureAttributes(feat, bestTargetFeature2, ignoreFieldList, out thirdTypeFieldName))
                                                            {
                                                                if (gxsjIndex >= 0)
                                                                {
                                                                    var gxsj = feat.GetValue("GXSJ")?.ToString() ?? "";
                                                                    if (!gxsj.StartsWith(GetDataYear()))
                                                                    {
                                                                        var errorDesc = $"图层{checkObject.Name}要素{feat.OID}发生精度调整，字段GXSJ[{gxsj}]填写错误。";
                                                                        var errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                                                            enumFaultType.DataStruct,
                                                                            errorDesc, 1, feat.Shape);
                                                                        RecordCollection.Add(errorRecord);
                                                                    }
                                                                    checkFind = true;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    if (queryFilter != null)
                                                    {
                                                        ComReleaser.ReleaseCOMObject(queryFilter);
                                                    }
                                                    if (bestTargetFeature2 != null)
                                                    {
                                                        ComReleaser.ReleaseCOMObject(bestTargetFeature2);
                                                    }
                                                    if (cursor2 != null)
                                                    {
                                                        ComReleaser.ReleaseCOMObject(cursor2);
                                                    }
                                                }
                                                if (checkFind3)
                                                {
                                                    continue;
                                                }

                                                // There was no match by shape or by name and
                                                // distance, so the feature is new. GXSJ must start
                                                // with the data year and ChangeType must be 2 or 3.
                                                if (!checkFind)
                                                {
                                                    if (gxsjIndex >= 0)
                                                    {
                                                        var gxsj = feat.GetValue("GXSJ")?.ToString() ?? "";
                                                        if (!gxsj.StartsWith(GetDataYear()))
                                                        {
                                                            var errorDesc = $"图层{checkObject.Name}要素{feat.OID}为新增要素，字段GXSJ[{gxsj}]填写错误。";
                                                            var errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                                                enumFaultType.DataStruct,
                                                                errorDesc, 1, feat.Shape);
                                                            RecordCollection.Add(errorRecord);
                                                        }
                                                    }

                                                    if (changeTypeIndex >= 0)
                                                    {
                                                        var changeType = feat.get_Value(changeTypeIndex).ForceToString();
                                                        // In XXP, a CCN of 专门学校（工读学校） or a CC of 08H216
                                                        // requires ChangeType "-" even for a new feature.
                                                        // The continue then skips the 2-or-3 test.
                                                        if (checkObjectFeatureClass.GetName() == "XXP")
                                                        {
                                                            if (checkObjectFeatureClass.FindField("CCN") > -1 && checkObjectFeatureClass.FindField("CC") > -1)
                                                            {
                                                                var ccn = feat.GetValue("CCN").ForceToString();
                                                                var cc = feat.GetValue("CC").ForceToString();
                                                                if (ccn == "专门学校（工读学校）" || cc == "08H216")
                                                                {
                                                                    if (changeType != "-")
                                                                    {
                                                                        var errorMsg2 = $"图层{checkObjectFeatureClass.GetName()}要素{feat.OID}为专门学校（工读学校），ChangeType[{changeType}]填写错误，应为默认值[-]，请核查";
                                                                        CheckRecord errorRecord2 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                                                                enumFaultType.DataStruct,
                                                                                errorMsg2, 1, feat.Shape);
                                                                        RecordCollection.Add(errorRecord2);
                                                                    }
                                                                    continue;
                                                                }
                                                            }
                                                        }

                                                        // Any other value, such as "-" or "1", is reported
                                                        // for a new feature.
                                                        if (changeType != "2" && changeType != "3")
                                                        {
                                                            var errorMsg = $"图层{checkObject.Name}要素{feat.OID}为新增要素，ChangeType[{changeType}]填写错误";
                                                            CheckRecord errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                                                                enumFaultType.DataStruct,
                                                                                errorMsg, 1, feat.Shape);
                                                            RecordCollection.Add(errorRecord);
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // An equal shape was found, so the feature is not
                                                // new and ChangeType must be "-". A null value reads
                                                // as "" and is reported.
                                                if (changeTypeIndex >= 0)
                                                {
                                                    var changeType = feat.GetValue("ChangeType")?.ToString() ?? "";
                                                    if (changeType != "-")
                                                    {
                                                        var errorDesc = $"图层{checkObject.Name}要素{feat.OID}不是新增要素，字段ChangeType值[{changeType}]填写错误，应为[-]。";
                                                        var errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                                            enumFaultType.DataStruct,
                                                            errorDesc, 1, feat.Shape);
                                                        RecordCollection.Add(errorRecord);
                                                    }
                                                }
                                                if (gxsjIndex >= 0)
                                                {
                                                    // checkFind is false here when attributes differed,
                                                    // so GXSJ must start with the data year. The message
                                                    // ends with the differing fields.
                                                    if (!checkFind)
                                                    {
                                                        var gxsj = feat.GetValue("GXSJ")?.ToString() ?? "";
                                                        if (!gxsj.StartsWith(GetDataYear()))
                                                        {
                                                            var errorDesc = $"图层{checkObject.Name}要素{feat.OID}属性发生变化，字段GXSJ[{gxsj}]填写错误。({thirdTypeFieldName})";
                                                            var errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                                                enumFaultType.DataStruct,
                                                                errorDesc, 1, feat.Shape);
                                                            RecordCollection.Add(errorRecord);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Forcing a collection after each layer lets the runtime release COM
                        // wrappers that were not released explicitly, before the next layer
                        // starts.
                        GC.Collect();
                    }
                }
                result = true;
            }
            catch (Exception ex)
            {
                // An exception in any layer ends here, so the remaining layers are not checked.
                // The log holds the message and the stack trace, and no record is added.
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Error, "检查失败。原因：" + ex.Message + ";位置：" + ex.StackTrace, 90);
                result = false;
            }
            return result;
        }
        #region 通用功能
        /// <summary>
        /// Runs the Union tool with one value-table row per class, in list order, joining ALL
        /// attributes. OverwriteOutput lets a rerun replace an existing output of the same name. On
        /// any exception it logs the exception text and the tool messages and returns false.
        /// </summary>
        protected virtual bool ExcuteUnionGp(List<IFeatureClass> unionDatas, string outputLayer, int process)
        {
            Geoprocessor geoprocessor = new Geoprocessor() ;
            object outMessage = null;
            try
            {
                IGpValueTableObject unionDataGp = new GpValueTableObjectClass();
                geoprocessor.OverwriteOutput = true;
                unionDataGp.SetColumns(unionDatas.Count);
                List<string> gpDeleteDatasets = new List<string>();
                foreach (var unionData in unionDatas)
                {
                    object unionDataObject = unionData;
                    unionDataGp.AddRow(ref unionDataObject);
                }
                Union union = new Union();
                union.in_features = unionDataGp;
                union.join_attributes = "ALL";
                union.out_feature_class = outputLayer;
                geoprocessor.Execute(union, null);
                return true;
            }
            catch (Exception e)
            {
                var msg = "错误消息：" + e.Message + "GP工具消息：" + geoprocessor.GetMessages(ref outMessage);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Error, msg, process);
                return false;
            }
        }
        /// <summary>
        /// Runs CalculateField with a PYTHON_9.3 expression, so calStr uses the !field! syntax, for
        /// example !shape.geodesicArea@meters!. On any exception it logs and returns false, and the
        /// caller then skips the layer.
        /// </summary>
        protected virtual bool ExcuteCalGp(IFeatureClass featureClass, string fieldName, string calStr, int process)
        {
            Geoprocessor geoprocessor = new Geoprocessor();
            object outMessage = null;
            try
            {
                CalculateField modifyFeildGp = new CalculateField();
                modifyFeildGp.in_table = featureClass;
                modifyFeildGp.field = fieldName;
                modifyFeildGp.expression = calStr;
                modifyFeildGp.expression_type = "PYTHON_9.3";
                geoprocessor.Execute(modifyFeildGp, null);
                return true;
            }
            catch (Exception e)
            {
                //获取gp消息
                var msg = "错误消息：" + e.Message + "GP工具消息：" + geoprocessor.GetMessages(ref outMessage);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Error, msg, process);
                return false;
            }
        }
        /// <summary>
        /// Adds a nullable, editable field with the given type and alias through the IFieldEdit
        /// setters. An exception from AddField is not caught here and reaches the caller's handler.
        /// </summary>
        protected virtual void InsertField(IFeatureClass featureClass, string fieldName, esriFieldType fieldType, string fieldAliasName = "")
        {
            using (ComReleaser childComReleaser = new ComReleaser())
            {
                IFieldEdit fieldEdit = new FieldClass();
                childComReleaser.ManageLifetime(fieldEdit);
                fieldEdit.Name_2 = fieldName;
                fieldEdit.AliasName_2 = fieldAliasName;
                fieldEdit.Type_2 = fieldType;
                fieldEdit.IsNullable_2 = true;
                fieldEdit.Editable_2 = true;
                featureClass.AddField(fieldEdit);
            }
        }
        /// <summary>
        /// Runs the Identity tool on inFeatureclass with identifyClass, joining ALL attributes into
        /// outputLayer. Failures are logged and return false, as in the union wrapper.
        /// </summary>
        protected virtual bool ExcuteIdentifyGp(IFeatureClass inFeatureclass, IFeatureClass identifyClass, string outputLayer, int process)
        {
            Geoprocessor geoprocessor = new Geoprocessor();
            object outMessage = null;
            try
            {
                Identity identity = new Identity();
                identity.in_features = inFeatureclass;
                identity.identity_features = identifyClass;
                identity.join_attributes = "ALL";
                identity.out_feature_class = outputLayer;
                geoprocessor.Execute(identity, null);
                return true;
            }
            catch (Exception e)
            {
                var msg = "错误消息：" + e.Message + "GP工具消息：" + geoprocessor.GetMessages(ref outMessage);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Error, msg, process);
                return false;
            }
        }
        /// <summary>
        /// 按位置选择上一年度要素中与细化层不相交的要素，按名称和距离容差排除对应要素后，检查其在变化层中的变化类型
        /// </summary>
        /// <param name="gdbPath"></param>
        /// <param name="bhFeatureClass"></param>
        /// <param name="checkFeatureClass"></param>
        /// <param name="relateWorkspacePath"></param>
        /// <param name="relatedFeaClassName"></param>
        /// <param name="checkWorkspacePath"></param>
        /// <param name="checkFeaClassName"></param>
        /// <param name="minProcess"></param>
        protected virtual void SelectDeleteGp(string gdbPath, IFeatureClass bhFeatureClass, IFeatureClass checkFeatureClass
            , string relateWorkspacePath, string relatedFeaClassName, string checkWorkspacePath, string checkFeaClassName, int minProcess)
        {
            // Every exception in this method, whether from the script, from opening the output or
            // from a lookup, is only logged at minProcess. The caller therefore goes on to its
            // per-feature loop for the layer.
            try
            {
                string target_features = relateWorkspacePath;
                string[] link_features = null;
                PythonGP pythonGP = new PythonGP("", true);
                string searchDistance = "empty";
                string targetWhereClause = "empty";
                // The script receives each value as one argument. Its order is: target workspace,
                // target class, where-clause, the current layer path, search distance, a 0 flag,
                // output gdb, the REMOVE_FROM_SELECTION mode, output name, and INTERSECT. The
                // output name must match layerName below.
                link_features = new[] { target_features, relatedFeaClassName, targetWhereClause, checkWorkspacePath + "\\" + checkFeaClassName, searchDistance, "0", gdbPath,
                    "REMOVE_FROM_SELECTION", "slelect_" + relatedFeaClassName, "INTERSECT" };
                string pythonFile = pythonGP.GetPythonFile("selectbylocation");
                pythonGP.ExcutePython(pythonFile, link_features);
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    var layerName = "slelect_" + relatedFeaClassName;
                    IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(gdbPath);
                    IWorkspace workspace = workspaceFactory.OpenWorkspace(gdbPath);
                    IFeatureClass inputLayer = workspace.OpenFeatureClass(layerName);
                    comReleaser.ManageLifetime(workspaceFactory);
                    comReleaser.ManageLifetime(workspace);
                    comReleaser.ManageLifetime(inputLayer);
                    IFeatureCursor featCursor = inputLayer.Search(null, false);
                    comReleaser.ManageLifetime(featCursor);
                    IFeature feat = null;
                    comReleaser.ManageLifetime(feat);
                    // A non-recycling cursor hands out a separate feature for each previous-year
                    // feature in the script output.
                    while ((feat = featCursor.NextFeature()) != null)
                    {
                        var checkFeatNAME = string.Empty;
                        if (inputLayer.FindField("NAME") >= 0)
                        {
                            checkFeatNAME = feat.GetValue("NAME").ForceToString();
                        }
                        // CSNLJSP features skip the NAME test and are always checked as fully
                        // vanished ("3").
                        if (relatedFeaClassName == "CSNLJSP")
                        {
                            CheckBHChangeType(feat, checkFeaClassName, bhFeatureClass, "3");
                            continue;
                        }
                        IQueryFilter queryFilter = new QueryFilterClass();
                        // Only the first current feature with the same NAME is tested. If it lies
                        // within ShapeChangeLengthThreshold, the previous feature counts as moved
                        // rather than vanished, and no change-class check is made.
                        queryFilter.WhereClause = "NAME = '" + checkFeatNAME.Replace("'", "''") + "'";
                        IFeatureCursor cursor2 = checkFeatureClass.Search(queryFilter, true);
                        IFeature bestTargetFeature2 = cursor2.NextFeature();
                        if (bestTargetFeature2 != null)
                        {
                            var distance = GetTwoPointDistance(bestTargetFeature2.Shape as IPoint, feat.Shape as IPoint,
                                    ((IGeoDataset)checkFeatureClass).SpatialReference);
                            if (distance <= ShapeChangeLengthThreshold)
                            {
                                if (queryFilter != null)
                                {
                                    ComReleaser.ReleaseCOMObject(queryFilter);
                                }
                                if (bestTargetFeature2 != null)
                                {
                                    ComReleaser.ReleaseCOMObject(bestTargetFeature2);
                                }
                                if (cursor2 != null)
                                {
                                    ComReleaser.ReleaseCOMObject(cursor2);
                                }
                                continue;
                            }
                        }
                        if (queryFilter != null)
                        {
                            ComReleaser.ReleaseCOMObject(queryFilter);
                        }
                        if (bestTargetFeature2 != null)
                        {
                            ComReleaser.ReleaseCOMObject(bestTargetFeature2);
                        }
                        if (cursor2 != null)
                        {
                            ComReleaser.ReleaseCOMObject(cursor2);
                        }
                        //当需要挂接的要素不存在，检查变化层中的变化类型
                        CheckBHChangeType(feat, checkFeaClassName, bhFeatureClass, "3");
                    }
                }
                GC.Collect();
            }
            catch (Exception ex)
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Error, checkFeaClassName + "检查失败。原因：" + ex.Message + ";位置：" + ex.StackTrace, minProcess);
            }
        }
        /// <summary>
        /// featureClass输入联合后图层，返回各要素的FID关联及面积信息
        /// </summary>
        /// <param name="featureClass"></param>
        /// <param name="featureClassName"></param>
        /// <returns></returns>
        protected virtual List<Dictionary<string, object>> GetFieldValues(IFeatureClass featureClass, string featureClassName)
        {
            // Reads every feature of the union output into a dictionary keyed by the OID field
            // name, FID_<name>, FID_<name>_1 and, when that field exists, shapeSize. In a
            // projected coordinate system, polygon pieces take shapeSize from the planar
            // IArea.Area in map units, replacing the geodesic value. A piece with 100.2 m²
            // geodesic and 100.0 planar area therefore ends up with 100.0.
            var resultList = new List<string> { featureClass.ShapeFieldName.ToUpper(), "GID", "STIME", "ETIME","SHAPE_LENGTH", "SHAPE_AREA" };
            using (ComReleaser comReleaser = new ComReleaser())
            {
                var spatialReference = ((IGeoDataset)featureClass).SpatialReference;
                comReleaser.ManageLifetime(spatialReference);
                IFeatureCursor featureCursor = featureClass.Search(null, true);
                List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();
                IFeature feature = featureCursor.NextFeature();
                while (feature != null)
                {
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    // This key must equal unionFeatureClass.OIDFieldName, which the second pass
                    // uses to fetch each uncovered piece.
                    dic.Add(featureClass.OIDFieldName ?? "", feature.OID);
                    dic.Add("FID_" + featureClassName, feature.GetValue("FID_" + featureClassName));
                    dic.Add("FID_" + featureClassName + "_1", feature.GetValue("FID_" + featureClassName + "_1"));
                    if (featureClass.FindField("shapeSize") > -1)
                    {
                        dic.Add("shapeSize", feature.GetValue("shapeSize"));
                    }
                    if (spatialReference is IProjectedCoordinateSystem
                        && featureClass.ShapeType == esriGeometryType.esriGeometryPolygon)
                    {
                        var area = feature.Shape as IArea;
                        if (dic.ContainsKey("shapeSize"))
                        {
                            dic["shapeSize"] = area.Area;
                        }
                        else
                        {
                            dic.Add("shapeSize", area.Area);
                        }
                    }
                    result.Add(dic);
                    feature = featureCursor.NextFeature();
                }
                if (feature != null)
                {
                    ComReleaser.ReleaseCOMObject(feature);
                }
                if (featureCursor != null)
                {
                    ComReleaser.ReleaseCOMObject(featureCursor);
                }
                return result;
            }
        }
        /// <summary>
        /// 图层要素全部按新增要素检查
        /// </summary>
        /// <param name="featureClass"></param>
        protected virtual void CheckXHChangeTypeAdd(IFeatureClass featureClass)
        {
            // Every feature is checked as added, each field only when it exists. Any exception
            // ends the scan and becomes one Error record naming the layer, and the cursor is
            // released in finally.
            IFeatureCursor filteredDeviceCursor = featureClass.Search(null, true);
            IFeature filteredDevice = null;
            try
            {
                var changeIndex = featureClass.FindField("ChangeType");
                var gxsjIndex = featureClass.FindField("GXSJ");
                while ((filteredDevice = filteredDeviceCursor.NextFeature()) != null)
                {
                    if (gxsjIndex >= 0)
                    {
                        CheckXHGXSJ(featureClass, filteredDevice, EnumXHChangeType.ADD, "");
                    }
                    if (changeIndex >= 0)
                    {
                        CheckXHChangeType(featureClass, filteredDevice, EnumXHChangeType.ADD, "");
                    }
                    ComReleaser.ReleaseCOMObject(filteredDevice);
                }
            }
            catch (Exception ex)
            {
                var msg2 = "图层" + featureClass.GetName() + "ChangeType检查失败。原因：" + ex.Message + ",位置：" + ex.StackTrace;
                CheckRecord errorRecord2 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                    enumFaultType.DataStruct,
                                    msg2, 1);
                RecordCollection.Add(errorRecord2);
            }
            finally
            {
                if (filteredDeviceCursor != null)
                {
                    ComReleaser.ReleaseCOMObject(filteredDeviceCursor);
                }
            }
        }
        /// <summary>
        /// Checks each current feature whose OID is not in checkedIds as unchanged, which requires
        /// ChangeType "-". GXSJ is not checked for these features.
        /// </summary>
        protected virtual void CheckXHChangeTypeDefault(IFeatureClass featureClass, List<int> checkedIds)
        {
            var changeIndex = featureClass.FindField("ChangeType");
            if (changeIndex < 1)
            {
                return;
            }
            IFeatureCursor filteredDeviceCursor = featureClass.Search(null, true);
            IFeature filteredDevice = null;
            while ((filteredDevice = filteredDeviceCursor.NextFeature()) != null)
            {
                var deviceId = filteredDevice.OID;
                if (checkedIds.Contains(deviceId))
                {
                    continue;
                }
                CheckXHChangeType(featureClass, filteredDevice, EnumXHChangeType.DEFAULT, "");
                ComReleaser.ReleaseCOMObject(filteredDevice);
            }
            if (filteredDeviceCursor != null)
            {
                ComReleaser.ReleaseCOMObject(filteredDeviceCursor);
            }
        }
        /// <summary>
        /// 检查细化层变化分类
        /// 检查项：变化码（ChangeType）字段填写错误
        /// </summary>
        /// <param name="featureClass"></param>
        /// <param name="inFeature"></param>
        /// <param name="enumXHChangeType"></param>
        /// <param name="msg"></param>
        protected virtual void CheckXHChangeType(IFeatureClass featureClass, IFeature inFeature, EnumXHChangeType enumXHChangeType, string msg = "")
        {
            // For DEFAULT only "-" is accepted. Any other kind is treated as a new feature and
            // needs "2" or "3", except XXA schools and JTFWCZA airports, which must keep "-".
            // Records are placed at GetGeometryCenter of the feature's shape.
            var thirdTypeFieldIndex = featureClass.FindField("TYPE");
            var ccFieldIndex = featureClass.FindField("CC");
            var ccNFieldIndex = featureClass.FindField("CCN");
            var changeTypeIndex = featureClass.FindField("ChangeType");
            if (enumXHChangeType == EnumXHChangeType.DEFAULT)
            {
                var changeType = inFeature.GetValue("ChangeType").ForceToString();
                if (changeType != "-")
                {
                    var errorMsg = $"图层{featureClass.GetName()}要素{inFeature.OID}不是新增要素，字段ChangeType值[{changeType}]填写错误，应为[-]。";
                    CheckRecord errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                            enumFaultType.DataStruct,
                                            errorMsg, 1, GetGeometryCenter(inFeature.Shape));
                    RecordCollection.Add(errorRecord);
                    return;
                }
                return;
            }
            // The XXA exemption needs all of TYPE, CC and CCN. A TYPE of 军事院校, a CCN of 专门学校（工读学校）
            // or a CC of 08H216 returns after the "-" test, and the message names the TYPE case
            // when it applied.
            if (featureClass.GetName() == "XXA")
            {
                if (thirdTypeFieldIndex > -1 && ccFieldIndex > -1 && ccNFieldIndex > -1)
                {
                    var type = inFeature.GetValue("TYPE").ForceToString();
                    var ccn = inFeature.GetValue("CCN").ForceToString();
                    var cc = inFeature.GetValue("CC").ForceToString();
                    if (type == "军事院校" || ccn == "专门学校（工读学校）" || cc == "08H216")
                    {
                        if (changeTypeIndex > -1)
                        {
                            var changeType = inFeature.GetValue("ChangeType").ForceToString();
                            if (changeType != "-")
                            {
                                var errorType = type == "军事院校" ? "军事院校" : "专门学校（工读学校）";
                                var errorMsg2 = $"图层{featureClass.GetName()}要素{inFeature.OID}为{errorType}，ChangeType[{changeType}]填写错误，应为默认值[-]，请核查";
                                CheckRecord errorRecord2 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                        enumFaultType.DataStruct,
                                        errorMsg2, 1, GetGeometryCenter(inFeature.Shape));
                                RecordCollection.Add(errorRecord2);
                            }
                        }
                        return;
                    }

                }
            }
            // JTFWCZA needs only CC and CCN. A CCN of 机场 or a CC of 100701 is exempt in the same
            // way.
            if (featureClass.GetName() == "JTFWCZA")
            {
                if (ccFieldIndex > -1 && ccNFieldIndex > -1)
                {
                    var ccn = inFeature.GetValue("CCN").ForceToString();
                    var cc = inFeature.GetValue("CC").ForceToString();
                    if (ccn == "机场" || cc == "100701")
                    {
                        if (changeTypeIndex > -1)
                        {
                            var changeType = inFeature.GetValue("ChangeType").ForceToString();
                            if (changeType != "-")
                            {
                                var errorMsg2 = $"图层{featureClass.GetName()}要素{inFeature.OID}为机场，ChangeType[{changeType}]填写错误，应为默认值[-]，请核查";
                                CheckRecord errorRecord2 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                        enumFaultType.DataStruct,
                                        errorMsg2, 1, GetGeometryCenter(inFeature.Shape));
                                RecordCollection.Add(errorRecord2);
                            }
                        }
                        return;
                    }
                }
            }
            // Without a ChangeType field, a new feature produces no record here.
            if (changeTypeIndex > -1)
            {
                var changeType = inFeature.GetValue("ChangeType").ForceToString();
                if (changeType != "2" && changeType != "3")
                {
                    // msg holds the CC difference text from CompareThirdType. When it is present,
                    // the message says the feature became new through a class change and appends
                    // the codes.
                    if (string.IsNullOrWhiteSpace(msg))
                    {
                        var errorMsg = $"图层{featureClass.GetName()}要素{inFeature.OID}为新增要素，ChangeType[{changeType}]填写错误";
                        CheckRecord errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                enumFaultType.DataStruct,
                                errorMsg, 1, GetGeometryCenter(inFeature.Shape));
                        RecordCollection.Add(errorRecord);
                    }
                    else
                    {
                        var errorMsg1 = $"图层{featureClass.GetName()}要素{inFeature.OID}由于三级类变化成为新增要素，ChangeType[{changeType}]填写错误（{msg}）";
                        CheckRecord errorRecord2 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                enumFaultType.DataStruct,
                                errorMsg1, 1, GetGeometryCenter(inFeature.Shape));
                        RecordCollection.Add(errorRecord2);
                    }
                }
            }
        }
        /// <summary>
        /// 检查细化层更新时间
        /// 检查项：GXSJ字段判读并检查
        /// </summary>
        /// <param name="featureClass"></param>
        /// <param name="inFeature"></param>
        /// <param name="enumXHChangeType"></param>
        /// <param name="attrMsg"></param>
        protected virtual void CheckXHGXSJ(IFeatureClass featureClass, IFeature inFeature, EnumXHChangeType enumXHChangeType, string attrMsg = "")
        {
            // ADD, SPOTCHANGE, ATTRIBUTECHANGE and SPOTANDATTRIBUTECHANGE require GXSJ to start
            // with the data year; every other kind, DEFAULT included, requires that it does not.
            // Only the leading characters of the string form are compared. For data year 2024,
            // "20240315" passes for ADD and is reported for DEFAULT, and "2023-12-01" does the
            // opposite.
            var gxsjIndex = featureClass.FindField("GXSJ");
            //新增要素
            if (enumXHChangeType == EnumXHChangeType.ADD)
            {
                if (gxsjIndex > -1)
                {
                    var gxsj = inFeature.GetValue("GXSJ").ForceToString();
                    if (!gxsj.StartsWith(GetDataYear()))
                    {
                        if (string.IsNullOrWhiteSpace(attrMsg))
                        {
                            var errorMsg = $"图层{featureClass.GetName()}要素{inFeature.OID}为新增要素，字段GXSJ[{gxsj}]填写错误。";
                            CheckRecord errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                enumFaultType.DataStruct,
                                errorMsg, 1, GetGeometryCenter(inFeature.Shape));
                            RecordCollection.Add(errorRecord);
                        }
                        else
                        {
                            var errorMsg2 = $"图层{featureClass.GetName()}要素{inFeature.OID}为由于三级类变化成为新增要素，字段GXSJ[{gxsj}]填写错误（{attrMsg}）。";
                            CheckRecord errorRecord2 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                enumFaultType.DataStruct,
                                errorMsg2, 1, GetGeometryCenter(inFeature.Shape));
                            RecordCollection.Add(errorRecord2);
                        }
                    }
                }
            }
            //存在细微调整
            else if (enumXHChangeType == EnumXHChangeType.SPOTCHANGE)
            {
                if (gxsjIndex > -1)
                {
                    var gxsj = inFeature.GetValue("GXSJ").ForceToString();
                    if (!gxsj.StartsWith(GetDataYear()))
                    {
                        var errorMsg = $"图层{featureClass.GetName()}要素{inFeature.OID}与上一年度监测数据对比其图形发生变化，字段GXSJ[{gxsj}]填写错误。";
                        CheckRecord errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                            enumFaultType.DataStruct,
                            errorMsg, 1, GetGeometryCenter(inFeature.Shape));
                        RecordCollection.Add(errorRecord);
                    }
                }
            }
            //存在属性信息变化
            else if (enumXHChangeType == EnumXHChangeType.ATTRIBUTECHANGE)
            {
                if (gxsjIndex > -1)
                {
                    var gxsj = inFeature.GetValue("GXSJ").ForceToString();
                    if (!gxsj.StartsWith(GetDataYear()))
                    {
                        var errorMsg2 = $"图层{featureClass.GetName()}要素{inFeature.OID}与上一年度监测数据对比其属性发生变化，字段GXSJ[{gxsj}]填写错误。({attrMsg})";
                        CheckRecord errorRecord2 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                            enumFaultType.DataStruct,
                            errorMsg2, 1, GetGeometryCenter(inFeature.Shape));
                        RecordCollection.Add(errorRecord2);
                    }
                }
            }
            //存在细微调整和属性变化
            else if (enumXHChangeType == EnumXHChangeType.SPOTANDATTRIBUTECHANGE)
            {
                if (gxsjIndex > -1)
                {
                    var gxsj = inFeature.GetValue("GXSJ").ForceToString();
                    if (!gxsj.StartsWith(GetDataYear()))
                    {
                        var errorMsg3 = $"图层{featureClass.GetName()}要素{inFeature.OID}与上一年度监测数据对比其图形，属性发生变化，字段GXSJ[{gxsj}]填写错误。({attrMsg})";
                        CheckRecord errorRecord3 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                            enumFaultType.DataStruct,
                            errorMsg3, 1, GetGeometryCenter(inFeature.Shape));
                        RecordCollection.Add(errorRecord3);
                    }
                }
            }
            //无变化
            else
            {
                // For an unchanged feature, a value starting with the data year is the error.
                if (gxsjIndex > -1)
                {
                    var gxsj = inFeature.GetValue("GXSJ").ForceToString();
                    if (gxsj.StartsWith(GetDataYear()))
                    {
                        var errorMsg3 = $"图层{featureClass.GetName()}要素{inFeature.OID}与上一年度监测数据对比图形，属性均未发生变化，字段GXSJ[{gxsj}]填写错误。";
                        CheckRecord errorRecord3 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                            enumFaultType.DataStruct,
                            errorMsg3, 1, GetGeometryCenter(inFeature.Shape));
                        RecordCollection.Add(errorRecord3);
                    }
                }
            }
        }

        /// <summary>
        /// 检查灭失或部分灭失要素在变化层中的对应要素及其变化类型
        /// </summary>
        /// <param name="inFeature"></param>
        /// <param name="xhFeatureClassName"></param>
        /// <param name="bhFeatureClass"></param>
        /// <param name="changeType"></param>
        /// <param name="inGeometry"></param>
        protected virtual void CheckBHChangeType(IFeature inFeature, string xhFeatureClassName,
            IFeatureClass bhFeatureClass, string changeType, IGeometry inGeometry = null
            )
        {
            // With no change class there is nothing to look up, so no record is produced.
            if (bhFeatureClass == null)
            {
                return;
            }
            // inGeometry is the current shape passed by the one-to-many callers. With it, the
            // whole geometry is tested once if its geodesic area reaches
            // DissolveSpotAreaThreshold. Without it, the feature's own shape is used.
            if (inGeometry != null)
            {
                var areaValue = getGeoArea(inGeometry);
                if (areaValue < this.DissolveSpotAreaThreshold)
                {
                    return;
                }
                CheckbBHChangeTypeForGeo(inGeometry, inFeature, xhFeatureClassName, bhFeatureClass, changeType);
            }
            else
            {
                var geometry = inFeature.Shape;
                var multiGeomOperator = geometry as IGeometryCollection;
                //点要素可直接处理
                if (geometry.GeometryType == esriGeometryType.esriGeometryPoint)
                {
                    // Points go straight to the lookup without the area filter.
                    var outerRingGeometry = geometry;
                    CheckbBHChangeTypeForGeo(outerRingGeometry, inFeature, xhFeatureClassName, bhFeatureClass, changeType);
                }
                //面要素按外环拆分成多个面
                else
                {
                    // Any shape that is not an IPolygon4, a polyline for instance, returns without
                    // a record.
                    var polygon = inFeature.Shape as IPolygon4;
                    if(polygon == null)
                    {
                        return;
                    }
                    // Each exterior ring becomes its own polygon together with its interior rings,
                    // so a multipart feature is checked part by part. With a threshold of 1, a
                    // feature with parts of 40 m² and 0.5 m² has only the 40 m² part checked.
                    var ringRotation = polygon.ExteriorRingBag as IGeometryCollection;
                    for (int j = 0; j < ringRotation.GeometryCount; j++)
                    {
                        IRing exteriorRing = ringRotation.Geometry[j] as IRing;
                        if (polygon.get_InteriorRingCount(exteriorRing) < 1)
                        {

                            IPolygon newPolygon = new PolygonClass();
                            newPolygon.SpatialReference = geometry.SpatialReference;
                            IGeometryCollection outerGeometryCollection = newPolygon as IGeometryCollection;
                            outerGeometryCollection.AddGeometry(exteriorRing, Type.Missing, Type.Missing);
                            newPolygon.SimplifyPreserveFromTo();
                            var areaValue = getGeoArea(newPolygon);
                            if (areaValue < this.DissolveSpotAreaThreshold)
                            {
                                ComReleaser.ReleaseCOMObject(newPolygon);
                                ComReleaser.ReleaseCOMObject(exteriorRing);
                                continue;
                            }
                            CheckbBHChangeTypeForGeo(newPolygon, inFeature, xhFeatureClassName, bhFeatureClass, changeType);
                        }
                        else
                        {
                            IGeometryCollection innerRings = polygon.get_InteriorRingBag(exteriorRing) as IGeometryCollection;
                            IPolygon newPolygon = new PolygonClass();
                            newPolygon.SpatialReference = geometry.SpatialReference;
                            IGeometryCollection outerGeometryCollection = newPolygon as IGeometryCollection;
                            outerGeometryCollection.AddGeometry(exteriorRing, Type.Missing, Type.Missing);
                            for (int k = 0; k < innerRings.GeometryCount; k++)
                            {
                                IGeometryCollection innerGeometryCollection = newPolygon as IGeometryCollection;
                                innerGeometryCollection.AddGeometry(innerRings.Geometry[k], Type.Missing, Type.Missing);
                            }
                            newPolygon.SimplifyPreserveFromTo();
                            var areaValue = getGeoArea(newPolygon);
                            if (areaValue < this.DissolveSpotAreaThreshold)
                            {
                                ComReleaser.ReleaseCOMObject(newPolygon);
                                ComReleaser.ReleaseCOMObject(exteriorRing);
                                continue;
                            }
                            // A part with holes passes innerRing, so its reference point is the
                            // polygon's first vertex instead of its label point.
                            CheckbBHChangeTypeForGeo(newPolygon, inFeature, xhFeatureClassName, bhFeatureClass, changeType, true);
                        }

                        ComReleaser.ReleaseCOMObject(exteriorRing);
                    }
                }
            }
        }
        /// <summary>
        /// Finds change-class features at the reference point of geometry. For each, it records the
        /// symmetric-difference area with geometry, its BFCC, BFCCN and ChangeType, and the
        /// expected CC and CCN from inFeature, then judges. A candidate whose BFCC and BFCCN both
        /// equal the expected values is preferred; otherwise the candidate with the smallest
        /// difference area is used. A difference above ShapeChangeAreaThreshold, or no candidate,
        /// is reported as a vanished feature missing from the change class. Otherwise mismatched
        /// codes and an unexpected ChangeType are reported.
        /// </summary>
        protected virtual void CheckbBHChangeTypeForGeo(IGeometry geometry, IFeature inFeature, string xhFeatureClassName, IFeatureClass bhFeatureClass, string changeType, bool innerRing = false)
        {
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // The change class is searched at a single reference point, not with the whole
                // geometry. Only change features covering that point become candidates.
                var referPoint = GetGeometryCenter(geometry, innerRing);
                //查询变化层中与该图形相交的要素
                ISpatialFilter spaFilter = new SpatialFilterClass();
                comReleaser.ManageLifetime(spaFilter);
                spaFilter.Geometry = referPoint;
                spaFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
                // Recycling cursor: every value needed later is copied into the candidate
                // dictionary before the next feature is fetched.
                IFeatureCursor featCursor = bhFeatureClass.Search(spaFilter, true);
                comReleaser.ManageLifetime(featCursor);
                IFeature feat = null;
                var thirdNameIndex = inFeature.Fields.FindField("CCN");
                var thirdNameIndex2 = inFeature.Fields.FindField("CCN_1");
                var thirdIndex = inFeature.Fields.FindField("CC");
                var thirdIndex2 = inFeature.Fields.FindField("CC_1");
                var teop = geometry as ITopologicalOperator;
                teop.Simplify();
                comReleaser.ManageLifetime(teop);
                // Messages name the feature by FID_<name>_1 when present (a union piece's
                // previous-year FID), then by a checkFeaId field, then by the feature's own OID. A
                // union piece with OID 40 and FID_X_1 = 12 is reported as feature 12.
                var fid = string.Empty;
                if (inFeature.Fields.FindField("FID_" + xhFeatureClassName + "_1") > -1)
                {
                    fid = inFeature.GetValue("FID_" + xhFeatureClassName + "_1")?.ToString() ?? "";
                }
                else if (inFeature.Fields.FindField("checkFeaId") > -1)
                {
                    fid = inFeature.GetValue("checkFeaId")?.ToString() ?? "";
                }
                else
                {
                    fid = inFeature.OID.ToString();
                }
                List<Dictionary<string, object>> areaAlikeResults = new List<Dictionary<string, object>>();
                while ((feat = featCursor.NextFeature()) != null)
                {
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    // The expected CCN is the feature's CCN, or the CCNMatchDic value for listed
                    // classes without that field. For partial loss ("1"), CCN_1 takes over; it is
                    // present on union pieces and holds the previous-year value. Without CCN_1, a
                    // listed class uses the dictionary value. For WYCGA without CCN, the expected
                    // name is 文化艺术场馆.
                    var bhValueName = feat.GetValue("BFCCN")?.ToString() ?? "";
                    var valueName = string.Empty;
                    if (thirdNameIndex > -1)
                    {
                        valueName = inFeature.get_Value(thirdNameIndex).ForceToString();
                    }
                    else if (this.CCNMatchDic.ContainsKey(xhFeatureClassName))
                    {
                        valueName = this.CCNMatchDic[xhFeatureClassName];
                    }
                    if (changeType == "1")
                    {
                        if (thirdNameIndex2 > -1)
                        {
                            valueName = inFeature.get_Value(thirdNameIndex2).ForceToString();
                        }
                        else if (this.CCNMatchDic.ContainsKey(xhFeatureClassName))
                        {
                            valueName = this.CCNMatchDic[xhFeatureClassName];
                        }
                    }
                    // JTFWCZA parking names count as equal within each pair. A change feature with
                    // 公共停车场（地面） and an expected 公共停车场（地上） become a match because the change-class
                    // name is copied over.
                    if (xhFeatureClassName == "JTFWCZA")
                    {
                        if ((bhValueName == "公共停车场（地面）" || bhValueName == "公共停车场（地上）")
                            && (valueName == "公共停车场（地面）" || valueName == "公共停车场（地上）"))
                        {
                            valueName = bhValueName;
                        }
                        if ((bhValueName == "停车楼（地上）" || bhValueName == "公共停车楼（地上）")
                            && (valueName == "停车楼（地上）" || valueName == "公共停车楼（地上）"))
                        {
                            valueName = bhValueName;
                        }
                    }
                    var bhValue = feat.GetValue("BFCC")?.ToString() ?? "";
                    var value = string.Empty;
                    // The expected CC follows the same rules with CC, CC_1 and CCMatchDic. For
                    // example, BZSSA without CC expects 090001.
                    if (thirdIndex > -1)
                    {
                        value = inFeature.get_Value(thirdIndex).ForceToString();
                    }
                    else if (this.CCMatchDic.ContainsKey(xhFeatureClassName))
                    {
                        value = this.CCMatchDic[xhFeatureClassName];
                    }
                    if (changeType == "1")
                    {
                        if (thirdIndex2 > -1)
                        {
                            value = inFeature.get_Value(thirdIndex2).ForceToString();
                        }
                        else if (this.CCMatchDic.ContainsKey(xhFeatureClassName))
                        {
                            value = this.CCMatchDic[xhFeatureClassName];
                        }
                    }
                    var bhChangeType = feat.GetValue("ChangeType")?.ToString() ?? "";

                    //比对要素图形差异
                    if (teop != null)
                    {
                        // The difference area measures how far the candidate's shape departs from
                        // the checked geometry. An empty difference stores 0 without a shape, so
                        // records fall back to the reference point. A geometry that is not an
                        // ITopologicalOperator stores no area, and the candidate is then ignored
                        // by the area tests.
                        var dt = teop.SymmetricDifference(feat.Shape);
                        if (dt != null && !dt.IsEmpty)
                        {
                            //获取几何面积
                            var geoArea = getGeoArea(dt);
                            dic.Add("geoArea", geoArea);
                            dic.Add("geo", dt);
                        }
                        else
                        {
                            dic.Add("geoArea", 0);
                        }
                    }
                    dic.Add("oid", feat.OID);
                    dic.Add("BFCCN", bhValueName);
                    dic.Add("BFCC", bhValue);
                    dic.Add("CC", value);
                    dic.Add("CCN", valueName);
                    dic.Add("ChangeType", bhChangeType);
                    areaAlikeResults.Add(dic);
                    ComReleaser.ReleaseCOMObject(feat);
                }
                // A candidate whose BFCC and BFCCN both equal the expected codes is preferred over
                // any other.
                var areaResult = areaAlikeResults.Find(t => t["BFCC"].ToString() == t["CC"].ToString() && t["BFCCN"].ToString() == t["CCN"].ToString());
                if (areaResult != null)
                {
                    if (areaResult.ContainsKey("geoArea"))
                    {
                        var geoArea = Convert.ToDouble(areaResult["geoArea"]);
                        // With ShapeChangeAreaThreshold 1, a difference of 5 m² reports the
                        // feature as missing from the change class, placed at the difference
                        // shape. A difference of 0.3 m² accepts the shape and moves on to the
                        // ChangeType test.
                        if (geoArea > ShapeChangeAreaThreshold)
                        {
                            if (changeType == "1")
                            {
                                var errorDec = $"上一年度图层{xhFeatureClassName}要素{fid}疑似部分灭失，未在变化层{bhFeatureClass.GetName()}找到对应的要素。";
                                CheckRecord errorRecord1 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                        enumFaultType.DataStruct,
                                        errorDec, 1, areaResult.ContainsKey("geo") ? areaResult["geo"] : referPoint);
                                RecordCollection.Add(errorRecord1);
                            }
                            if (changeType == "3")
                            {
                                var errorDec0 = $"上一年度图层{xhFeatureClassName}要素{fid}疑似完全灭失，未在变化层{bhFeatureClass.GetName()}找到对应的要素。";
                                CheckRecord errorRecord2 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                        enumFaultType.DataStruct,
                                        errorDec0, 1, areaResult.ContainsKey("geo") ? areaResult["geo"] : referPoint);
                                RecordCollection.Add(errorRecord2);
                            }
                        }
                        else
                        {
                            if (areaResult.ContainsKey("ChangeType"))
                            {
                                var bhChangeType = areaResult["ChangeType"].ToString();
                                if (bhChangeType != changeType)
                                {
                                    // With IsCheck9or0 on, a change-class ChangeType of 0 or 9 is
                                    // accepted and the method returns with no record.
                                    if (bhChangeType == "0" || bhChangeType == "9")
                                    {
                                        if (IsCheck9or0)
                                        {
                                            return;
                                        }
                                    }
                                    if (changeType == "1")
                                    {
                                        var errorDec = $"图层{bhFeatureClass.GetName()}要素{areaResult["oid"]}字段ChageType值[{bhChangeType}]疑似错误（图形疑似来源于部分灭失,请核实）。";
                                        CheckRecord errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                                            enumFaultType.DataStruct,
                                                            errorDec, 1, referPoint);
                                        RecordCollection.Add(errorRecord);
                                    }
                                    if (changeType == "3")
                                    {
                                        var errorDec = $"图层{bhFeatureClass.GetName()}要素{areaResult["oid"]}字段ChageType值[{bhChangeType}]疑似错误（图形疑似来源于全部灭失，请核实）。";
                                        CheckRecord errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                                            enumFaultType.DataStruct,
                                                            errorDec, 1, referPoint);
                                        RecordCollection.Add(errorRecord);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Without a code match, the candidate with the smallest difference area is
                    // used; of 3.2 and 0.4 m², the 0.4 one. Within the threshold, its BFCC and
                    // BFCCN are compared with the expected codes before its ChangeType.
                    var areasResult = areaAlikeResults.Where(t => t.ContainsKey("geoArea")).ToList();
                    if (areasResult.Count > 0)
                    {
                        var curResult = areasResult.OrderBy(t => Convert.ToDouble(t["geoArea"])).FirstOrDefault();
                        if (curResult != null)
                        {
                            var geoArea = Convert.ToDouble(curResult["geoArea"]);
                            if (geoArea > ShapeChangeAreaThreshold)
                            {
                                if (changeType == "1")
                                {
                                    var errorDec = $"上一年度图层{xhFeatureClassName}要素{fid}疑似部分灭失，未在变化层{bhFeatureClass.GetName()}找到对应的要素。";
                                    CheckRecord errorRecord1 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                            enumFaultType.DataStruct,
                                            errorDec, 1, curResult.ContainsKey("geo") ? curResult["geo"] : referPoint);
                                    RecordCollection.Add(errorRecord1);
                                }
                                if (changeType == "3")
                                {
                                    var errorDec0 = $"上一年度图层{xhFeatureClassName}要素{fid}疑似完全灭失，未在变化层{bhFeatureClass.GetName()}找到对应的要素。";
                                    CheckRecord errorRecord2 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                            enumFaultType.DataStruct,
                                            errorDec0, 1, curResult.ContainsKey("geo") ? curResult["geo"] : referPoint);
                                    RecordCollection.Add(errorRecord2);
                                }
                            }
                            else
                            {
                                if (curResult["BFCC"].ToString() != curResult["CC"].ToString())
                                {
                                    var errorDec = $"图层{bhFeatureClass.GetName()}要素{curResult["oid"]}字段BFCC值[{curResult["BFCC"]}]与变化前图层{xhFeatureClassName}要素{fid}字段CC值[{curResult["CC"]}]不一致。";
                                    CheckRecord errorRecord1 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                        enumFaultType.DataStruct,
                                        errorDec, 1, referPoint);
                                    RecordCollection.Add(errorRecord1);
                                }

                                if (curResult["BFCCN"].ToString() != curResult["CCN"].ToString())
                                {
                                    var errorDec = $"图层{bhFeatureClass.GetName()}要素{curResult["oid"]}字段BFCCN值[{curResult["BFCCN"]}]与变化前图层{xhFeatureClassName}要素{fid}字段CCN值[{curResult["CCN"]}]不一致。";
                                    CheckRecord errorRecord2 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                        enumFaultType.DataStruct,
                                        errorDec, 1, referPoint);
                                    RecordCollection.Add(errorRecord2);
                                }
                                if (curResult.ContainsKey("ChangeType"))
                                {
                                    var bhChangeType = curResult["ChangeType"].ToString();
                                    if (bhChangeType != changeType)
                                    {
                                        if (bhChangeType == "0" || bhChangeType == "9")
                                        {
                                            if (IsCheck9or0)
                                            {
                                                return;
                                            }
                                        }
                                        if (changeType == "1")
                                        {
                                            var errorDec = $"图层{bhFeatureClass.GetName()}要素{curResult["oid"]}字段ChageType值[{bhChangeType}]疑似错误（图形疑似来源于部分灭失，请核实）。";
                                            CheckRecord errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                                                enumFaultType.DataStruct,
                                                                errorDec, 1, referPoint);
                                            RecordCollection.Add(errorRecord);
                                        }
                                        if (changeType == "3")
                                        {
                                            var errorDec = $"图层{bhFeatureClass.GetName()}要素{curResult["oid"]}字段ChageType值[{bhChangeType}]疑似错误（图形疑似来源于全部灭失，请核实）。";
                                            CheckRecord errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                                                enumFaultType.DataStruct,
                                                                errorDec, 1, referPoint);
                                            RecordCollection.Add(errorRecord);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // No candidate with a stored area, including the case of no change feature
                        // at the reference point, reports the feature as missing, placed at the
                        // reference point.
                        if (changeType == "1")
                        {
                            var errorDec = $"上一年度图层{xhFeatureClassName}要素{fid}疑似部分灭失，未在变化层{bhFeatureClass.GetName()}找到对应的要素。";
                            CheckRecord errorRecord1 = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                    enumFaultType.DataStruct,
                                    errorDec, 1, referPoint);
                            RecordCollection.Add(errorRecord1);
                        }
                        if (changeType == "3")
                        {
                            var errorDec = $"上一年度图层{xhFeatureClassName}要素{fid}疑似完全灭失，未在变化层{bhFeatureClass.GetName()}找到对应的要素。";
                            CheckRecord errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                    enumFaultType.DataStruct,
                                    errorDec, 1, referPoint);
                            RecordCollection.Add(errorRecord);
                        }
                    }
                }
                areaAlikeResults.Clear();
            }
        }

        /// <summary>
        /// The three flags are overwritten on every ChangeTypeCheck run, so they describe the
        /// workspace opened in that run.
        /// </summary>
        protected virtual void CheckHasBHDatasets(IWorkspace workspace)
        {
            this._hasBHA = workspace.ExistsDataset("DLTBBHA", esriDatasetType.esriDTFeatureClass);
            this._hasBHL = workspace.ExistsDataset("DLTBBHL", esriDatasetType.esriDTFeatureClass);
            this._hasBHP = workspace.ExistsDataset("DLTBBHP", esriDatasetType.esriDTFeatureClass);
        }
        /// <summary>
        /// 检查两要素属性一致性
        /// </summary>
        /// <param name="infeature"></param>
        /// <param name="compareFeature"></param>
        /// <param name="ignoreFields"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        protected virtual bool CompareFeatureAttributes(IFeature infeature, IFeature compareFeature, List<string> ignoreFields, out string errorMessage)
        {
            // Compares every field present on both features, skipping geometry, OID, required and
            // ignored fields. Values are normalized and three listed value pairs are let through.
            // Returns true when no difference was collected; otherwise errorMessage lists each
            // differing field with both raw values.
            errorMessage = string.Empty;
            for (int i = 0; i < infeature.Fields.FieldCount; i++)
            {
                IField field = infeature.Fields.get_Field(i);
                //几何、OID、必填、忽略或对比要素缺失的字段略过
                if (field.Type == esriFieldType.esriFieldTypeGeometry)
                {
                    continue;
                }
                else if (field.Type == esriFieldType.esriFieldTypeOID)
                {
                    continue;
                }
                else if (field.Required)
                {
                    continue;
                }
                else if (ignoreFields.Contains(field.Name))
                {
                    continue;
                }
                else if (compareFeature.Fields.FindField(field.Name) < 0)
                {
                    continue;
                }
                var inFeatureFieldValue = infeature.GetValue(field.Name).ForceToString();
                var compareFeatureFieldValue = compareFeature.GetValue(field.Name).ForceToString();
                // Spaces are removed and full-width parentheses become ASCII on both sides, so
                // "公共停车场 （地上）" and "公共停车场(地上)" compare equal.
                inFeatureFieldValue = inFeatureFieldValue.Replace(" ", "").Replace("（", "(").Replace("）", ")");
                compareFeatureFieldValue = compareFeatureFieldValue.Replace(" ", "").Replace("（", "(").Replace("）", ")");
                // These exceptions are one-directional. infeature is the current feature and
                // compareFeature the previous one, so 未定级 now against -9999 before is accepted,
                // but not the reverse.
                if (inFeatureFieldValue == "未定级" && compareFeatureFieldValue == "-9999")
                {
                    continue;
                }
                if(inFeatureFieldValue == "公共停车场(地上)" && compareFeatureFieldValue == "公共停车场(地面)")
                {
                    continue;
                }
                if (inFeatureFieldValue == "公共停车楼(地上)" && compareFeatureFieldValue == "停车楼(地面)")
                {
                    continue;
                }
                // All differing fields are collected and joined by commas with their raw values.
                // The result is true only when none differ.
                if (inFeatureFieldValue != compareFeatureFieldValue)
                {
                    errorMessage = string.IsNullOrWhiteSpace(errorMessage) ?
                        $"字段{field.Name}，检查要素值为{infeature.GetValue(field.Name)},上年度要素值为{compareFeature.GetValue(field.Name)}" :
                        $"{errorMessage},字段{field.Name}，检查要素值为{infeature.GetValue(field.Name)},上年度要素值为{compareFeature.GetValue(field.Name)}";
                }
            }
            if (string.IsNullOrWhiteSpace(errorMessage))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 检查两要素三级类（CC）是否发生变化
        /// </summary>
        /// <param name="infeature"></param>
        /// <param name="compareFeature"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        protected virtual bool CompareThirdType(IFeature infeature, IFeature compareFeature, out string errorMessage)
        {
            // Returns true only when both features have a CC field and the string values differ,
            // with both codes in errorMessage. For example, 08H213 against 08H214 returns true. A
            // class without CC returns false, so such layers never count as new through a class
            // change.
            errorMessage = string.Empty;
            var index1 = infeature.Fields.FindField("CC");
            var index2 = compareFeature.Fields.FindField("CC");
            if (index1 < 0 || index2 < 0)
            {
                return false;
            }
            var thirdCode = infeature.GetValue("CC").ForceToString();
            var preThirdCode = compareFeature.GetValue("CC").ForceToString();
            // Blank on both sides counts as unchanged; blank on only one side counts as a change.
            if (thirdCode == preThirdCode || (string.IsNullOrWhiteSpace(thirdCode) && string.IsNullOrWhiteSpace(preThirdCode)))
            {
                return false;
            }
            errorMessage = "检查要素三级类变化，检查要素三级类:" + thirdCode + "，上年度三级类：" + preThirdCode;
            return true;
        }
        /// <summary>
        /// Splits formats on '|' and searches folder recursively for entries whose base name equals
        /// key exactly, using ordinal and case-sensitive comparison. Results follow the pattern
        /// order. A missing folder throws to the caller.
        /// </summary>
        protected virtual List<string> GetOutFiles(string folder, string key, string formats)
        {
            List<string> result = new List<string>();
            string[] formArray = formats.Split('|');
            foreach (var format in formArray)
            {
                // "*.gdb" patterns search directories, since file geodatabases are folders; other
                // patterns search files.
                if (format.Contains("*.gdb"))
                {
                    var folds = new System.IO.DirectoryInfo(folder).GetDirectories("*.gdb", System.IO.SearchOption.AllDirectories).ToList();
                    var folds2 = folds.FindAll(s => System.IO.Path.GetFileNameWithoutExtension(s.FullName).Equals(key));
                    result.AddRange(folds2.Select(s => s.FullName).ToList());
                }
                else
                {
                    var files = new System.IO.DirectoryInfo(folder).GetFiles(format, System.IO.SearchOption.AllDirectories).ToList();
                    var files2 = files.FindAll(s => System.IO.Path.GetFileNameWithoutExtension(s.FullName).Equals(key));
                    result.AddRange(files2.Select(s => s.FullName).ToList());
                }

            }
            return result;
        }

        /// <summary>
        /// 获取几何图形的参考点（点取自身，线取中点，面取标注点）
        /// </summary>
        /// <param name="geometry"></param>
        /// <param name="innerRing"></param>
        /// <returns></returns>
        private IPoint GetGeometryCenter(IGeometry geometry, bool innerRing = false)
        {
            // A point returns itself, a polyline the point at half its length, and anything with
            // IArea its label point (or its first vertex with innerRing). Any other geometry gives
            // null.
            IPoint point = geometry as IPoint;
            if (point != null)
            {
                return point;
            }
            IPolyline polyline = geometry as IPolyline;
            if (polyline != null)
            {
                double length = polyline.Length;
                IPoint midPoint = new PointClass();
                // asRatio is false, so length / 2 is a distance: a 300-unit line yields the point
                // 150 units along it.
                polyline.QueryPoint(esriSegmentExtension.esriNoExtension, length / 2, false, midPoint);
                return midPoint;
            }
            IArea area = geometry as IArea;
            if (area != null)
            {
                // innerRing returns the polygon's first vertex instead of an interior point.
                if (innerRing)
                {
                    IPointCollection pointCollection = geometry as IPointCollection;
                    return pointCollection.get_Point(0);
                }
                return GetAreaCenter(area);
            }
            return null;
        }

        /// <summary>
        /// Tries LabelPoint first. If that throws it tries Centroid, and if that throws too it
        /// returns null.
        /// </summary>
        private IPoint GetAreaCenter(IArea area)
        {
            try
            {
                return area != null ? area.LabelPoint : null;
            }
            catch
            {
                try
                {
                    return area != null ? area.Centroid : null;
                }
                catch
                {
                    return null;
                }
            }
        }

        private string GetDataYear()
        {
            // Returns the last four characters of the source name, for example "2024". Unlike
            // ChangeTypeCheck, it does not convert them to a number.
            return CurrentCheckDataSource.Name.Substring(CurrentCheckDataSource.Name.Length - 4, 4);
        }

        /// <summary>
        /// Returns the geodesic area measured with a newly created linear unit. Any exception,
        /// including the failed cast of a point to IAreaGeodetic, gives 0, so such shapes never
        /// exceed an area threshold.
        /// </summary>
        private double getGeoArea(IGeometry geometry)
        {
            try
            {
                IAreaGeodetic compareArea = (IAreaGeodetic)geometry;
                ILinearUnit linearUnit = new LinearUnitClass();
                //获取几何面积
                var geoArea = compareArea.get_AreaGeodetic(esriGeodeticType.esriGeodeticTypeGeodesic, linearUnit);
                return geoArea;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 获取两点距离
        /// </summary>
        /// <param name="pointA"></param>
        /// <param name="pointB"></param>
        /// <param name="spatialReference"></param>
        /// <returns></returns>
        private double GetTwoPointDistance(IPoint pointA, IPoint pointB, ISpatialReference spatialReference)
        {
            // Builds a two-vertex polyline from the points and returns its length. The polyline is
            // released in finally.
            IPolyline polyline = null;
            try
            {
                IPointCollection polyline1 = new Polyline();
                polyline1.AddPoint(pointA);
                polyline1.AddPoint(pointB);
                polyline = polyline1 as IPolyline;
                // In a geographic coordinate system the geodesic length is returned in meters;
                // otherwise the planar length is returned in map units.
                if (spatialReference is IGeographicCoordinateSystem && polyline is IPolycurveGeodetic geodesiccurve)
                {
                    ISpatialReferenceFactory2 srFactory = new SpatialReferenceEnvironmentClass();
                    ILinearUnit inputunits = (ILinearUnit)srFactory.CreateUnit((int)esriSRUnitType.esriSRUnit_Meter);
                    ComReleaser.ReleaseCOMObject(srFactory);
                    //测地线长度，单位米
                    return geodesiccurve.get_LengthGeodetic(esriGeodeticType.esriGeodeticTypeGeodesic, inputunits);
                }
                //投影坐标系下的线长度
                return polyline.Length;
            }
            catch (Exception)
            {
                // A failed measurement returns 0, which callers treat as within any non-negative
                // ShapeChangeLengthThreshold.
                return 0;
            }
            finally
            {
                ComReleaser.ReleaseCOMObject(polyline);
            }
        }
        #endregion
        /// <summary>
        /// The rule is valid exactly when ParseRuleParameter succeeds, and its error message is
        /// passed through.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            if (ParseRuleParameter(checkRule, out errorMsg))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ChangeTypeCheck and every helper read CurrentCheckDataSource and CurrentCheckRule from
        /// the instance, so both are set for each rule before the check runs.
        /// </summary>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            // Records of each earlier rule are written before the next rule starts, and the last
            // rule's records are written after the loop.
            RecordCollection.Clear();
            this.CurrentCheckDataSource = checkDataSource;
            bool executeResult = false;
            try
            {
                foreach (ICheckRule rule in ruleCollection)
                {
                    // executeResult is set true for each rule and replaced only by
                    // ChangeTypeCheck's result, so a parameter failure leaves it true. That rule's
                    // Error record then keeps the no-error record from being added.
                    executeResult = true;
                    // The previous rule's records are written only if there are any, so an earlier
                    // rule without findings writes nothing.
                    if (RecordCollection.RecordCount > 0)
                    {
                        this.CheckRecordWriter.Write(RecordCollection);
                    }
                    this.CurrentCheckRule = rule;
                    this.CurrentCheckDataSource = checkDataSource;
                    RecordCollection.Clear();
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.End, "规则" + CurrentCheckRule.Name + "开始检查...", 0);
                    string errorMsg;
                    // Parameters are parsed again for each rule, so each run uses that rule's own
                    // settings.
                    if (ParseRuleParameter(rule, out errorMsg))
                    {
                        executeResult = this.ChangeTypeCheck();
                    }
                    else
                    {
                        var errorMsg1 = "参数解析异常，原因：" + errorMsg;
                        var errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                    enumFaultType.DataStruct,
                                    errorMsg1, 1);
                        RecordCollection.Add(errorRecord);
                        Log(CurrentCheckDataSource, rule, enumOperatorState.Fail, enumMessageType.Fail, errorMsg1, 90);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception escaping a rule stops the loop, so later rules are not run. The
                // SystemError record joins the current rule's records.
                var errorMsg = CurrentCheckRule.Name+ "检查异常，原因：" + ex.Message  ;
                var errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.SystemError,
                                    enumFaultType.DataStruct,
                                    errorMsg + "。", 1);
                RecordCollection.Add(errorRecord);
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Fail, enumMessageType.Error, errorMsg + "，位置：" + ex.StackTrace + "。", 90);
            }            
            //检查结果为空时，也加入记录
            if (executeResult)
            {
                // Only the last rule gets a summary record. It is a Success record with count 0
                // when the check succeeded with no findings, or an Error record pointing to the
                // log when it failed with none.
                if (RecordCollection.RecordCount == 0)
                {
                    var errorMsg = "没有错误";
                    var errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Success,
                                    enumFaultType.DataStruct,
                                    errorMsg, 0);
                    RecordCollection.Add(errorRecord);
                }
            }
            else
            {
                if (RecordCollection.RecordCount == 0)
                {
                    var errorMsg = "检查异常结束，请参考日志获取异常信息";
                    var errorRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error,
                                    enumFaultType.DataStruct,
                                    errorMsg, 1);
                    RecordCollection.Add(errorRecord);
                }
            }
            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Success, enumMessageType.End, "规则" + CurrentCheckRule.Name + "检查结束", 100);
            this.CheckRecordWriter.Write(RecordCollection);
            //清空结果
            RecordCollection.Clear();
            try
            {
                // _tempFolder is deleted recursively, and any failure, such as a missing folder,
                // is ignored.
                Directory.Delete(_tempFolder, true);
            }
            catch
            { 
            }
        }

        #region 参数设置
        /// <summary>
        /// 检查监测数据集
        /// </summary>
        [Parameter("细化层数据", typeof(GeoObjectValue), "常规设置", "需要检查的细化层数据", enumParameterType.GeoObject, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(allowFilter: true, alllowMulti: true, datasetType: enumDatasetType.GDB_FeatureDataset | enumDatasetType.GDB_FeatureClass)]
        public GeoObjectValue XHCheckObject { get; set; }
        /// <summary>
        /// 忽略检查的属性字段
        /// </summary>
        [Parameter("忽略属性字段名称", typeof(string), "常规设置", "用于排除相应字段属性检查，当比较属性字段缺省时，除系统属性字段外，忽略字段也不检查一致性，不同字段名称之间以“,”间隔", enumParameterType.Default, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        [ParameterDefaultValue("")]
        public string IgnoreField { get; set; }
        /// <summary>
        /// 点微调长度容差
        /// </summary>
        [Parameter("点微调长度容差", typeof(double), "常规设置", "当本底数据一个点要素和现状要素认定为要素几何无变化的阈值（默认10米，对比两个点要素的距离）。", enumParameterType.Default, CategoryDisplayOrder = 1, DisplayOrder = 3)]
        [ParameterDefaultValue(10.0)]
        public double ShapeChangeLengthThreshold { get; set; }
        /// <summary>
        /// 比对面积阈值 ShapeChange
        /// </summary>
        [Parameter("变化图形对比面积容差", typeof(double), "常规设置", "当监测数据和本底数据相交时，认定两者之间几何无变化的阈值（默认1平方米（地理坐标系测地线面积），对比相交几何差异部分的面积值）。", enumParameterType.Default, CategoryDisplayOrder = 1, DisplayOrder = 4)]
        [ParameterDefaultValue(1.0)]
        public double ShapeChangeAreaThreshold { get; set; }
        /// <summary>
        /// 灭失图形面积阈值
        /// </summary>
        [Parameter("灭失图形判断面积容差", typeof(double), "常规设置", "当灭失图形与变化图层做对比时，判断灭失图形与变化图层图形无差异的阈值（默认0平方米（地理坐标系测地线面积），即面积完全无差异，对比几何变化部分的面积差值）。", enumParameterType.Default, CategoryDisplayOrder = 1, DisplayOrder = 5)]
        [ParameterDefaultValue(0.0)]
        public double DissolveSpotAreaThreshold { get; set; }
        /// <summary>
        /// 上一年度成果监测数据目录
        /// </summary>
        [Parameter("上一年度成果监测数据目录", typeof(string), "本底数据设置", "上一年度成果监测数据gdb所在文件夹", enumParameterType.Folder, CategoryDisplayOrder = 3, DisplayOrder = 1)]
        public string OriginDataFolder { get; set; }
        /// <summary>
        /// 是否过滤变化层ChangeType为0,9的要素
        /// </summary>
        [Parameter("是否过滤变化层ChangeType为0,9的要素", typeof(bool), "常规设置", "勾选后，当检查变化层ChangeType是否正确填写时，对填写0或者9的要素认为正确，不输出意见", enumParameterType.Default, CategoryDisplayOrder = 1, DisplayOrder = 6)]
        [ParameterDefaultValue(false)]
        public bool IsCheck9or0 { get; set; }
        /// <summary>
        /// Set by CheckHasBHDatasets for each run. They decide whether DLTBBHA, DLTBBHP and DLTBBHL
        /// are opened; _hasBHL is read only on the path where the current layer is empty.
        /// </summary>
        bool _hasBHA = false;
        bool _hasBHP = false;
        bool _hasBHL = false;
        /// <summary>
        /// A per-instance folder name under TempDirectory, made unique by a GUID without dashes;
        /// Execute deletes it when it finishes.
        /// </summary>
        string _tempFolder = $"{TempDirectory}\\{Guid.NewGuid():N}\\";
        /// <summary>
        /// Fallback expected CC for change-class matching, keyed by class name. It is used when the
        /// class has no CC field, or, for partial loss, no CC_1 field, in which case a listed class
        /// takes it over its own CC.
        /// </summary>
        public Dictionary<string, string> CCMatchDic = new Dictionary<string, string>()
        {
            {"WYCGA","08H201"}, 
            {"WYCGP","08H201"},
            {"WHHDA","08H224"},
            {"WHHDP","08H224"},
            {"TYHDA","08H225"},
            {"TYHDP","08H225"},
            {"BZSSA","090001"},
            {"SDZA","110901"},
            {"YJBNA","130207"},
            {"CSNLJSP","130206"}
        };
        /// <summary>
        /// Fallback expected CCN, keyed by class name, compared with the change feature's BFCCN
        /// under the same rules as CCMatchDic.
        /// </summary>
        public Dictionary<string, string> CCNMatchDic = new Dictionary<string, string>()
        {
            {"WYCGA","文化艺术场馆"},
            {"WYCGP","文化艺术场馆"},
            {"WHHDA","社区文化活动设施"},
            {"WHHDP","社区文化活动设施"},
            {"TYHDA","体育场馆"},
            {"TYHDP","体育场馆"},
            {"BZSSA","殡葬设施"},
            {"SDZA","水电站"},
            {"YJBNA","应急避难场所（地上）"},
            {"CSNLJSP","城市内涝积水点"}
        };
        /// <summary>
        /// Pairs CC codes with class names. It holds the same pairs that this class's checks use as
        /// literals, such as 08H216 with 专门学校（工读学校） and 100701 with 机场.
        /// </summary>
        public Dictionary<string, string> ThirdTypeChangeDic = new Dictionary<string, string>()
        {
            { "130101","单体房屋建筑（地上）"},
            { "110901","水电站"},
            { "100701","机场"},
            { "100504","公共交通场站"},
            { "100503","对外交通场站"},
            { "100502","公共停车楼（地上）"},
            { "100501","公共停车场（地上）"},
            { "100301","高速公路服务区"},
            { "100201","轨道交通站点（地铁站）"},
            { "090001","殡葬设施"},
            { "081002","绿地"},
            { "081001","公园"},
            { "0810A","广场"},
            { "080906","供热厂"},
            { "080905","邮政局（所）"},
            { "080904","垃圾集中处理设施"},
            { "080903","污水处理厂"},
            { "080902","自来水厂"},
            { "080901","消防站"},
            { "08H227","残疾人福利设施"},
            { "08H226","儿童福利设施"},
            { "08H225","体育场馆"},
            { "08H224","社区文化活动设施"},
            { "08H223","养老设施"},
            { "08H222","社区卫生服务设施"},
            { "08H221A","方舱医院"},
            { "08H221","医院"},
            { "08H216","专门学校（工读学校）"},
            { "08H215","特殊教育学校"},
            { "08H214","幼儿园"},
            { "08H213","中小学"},
            { "08H212","中等职业学校"},
            { "08H211","高等院校"},
            { "08H201","文化艺术场馆"},
            { "08H101","公安派出所"},
            { "070102","保障性住房（地上）"},
            { "070101","商品住房"}
        };
        #endregion
    }
}
