/*
 * Checks each dataset named in the CheckObject parameter and records every feature whose geometry
 * has more points than the NodeNum threshold. Execute drives the run: for each rule it parses the
 * parameters, sets the current rule and data source, calls CheckFunc, then writes the accumulated
 * RecordCollection through CheckRecordWriter and clears it. CheckFunc opens the workspace from the
 * data source path and walks the datasets. It skips any dataset that cannot be opened or whose
 * filter matches nothing, and passes the rest to CheckPointCount. RecordCollection is shared
 * state: CheckFunc and its helpers fill it, and Execute empties it.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Check;
using static DRAMELIO.Check.GeoObjectValue;
using DRAMELIO.Check.PriorCheck;
using DRAMELIO.Data.ArcGIS;
using System;
using System.Linq;

namespace DRAMELIO.Vector.NodeNum
{
    //编辑这个属性，用户创建检查算子
    [OperatorAttribute("作者甲","节点数", "9C922B8E-47B6-453D-BD9A-5AF56B6B50FF", "F01","/", Category = "国情监测", Remark = " 检查数据中要素节点数在设置阈值内")]
    //版本号设置
    [VersionAttribute("作者乙", "20240527", "修复图层不存在时不输出消息异常。")]

    public class NodeNumOp : CheckOperator
    {
        /// <summary>
        /// 检查对象
        /// </summary>
        [ParameterAttribute("检查对象", typeof(GeoObjectValue), "常规设置", "需要进行检查的数据集", enumParameterType.GeoFeatureDatasetNames, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.All)]
        public GeoObjectValue CheckObject { get; set; }

        /// <summary>
        /// The threshold is compared with a strict greater-than, so a feature with exactly NodeNum
        /// points passes; the default is 100000.
        /// </summary>
        [ParameterAttribute("节点数", typeof(double), "常规设置", "允许要素最大节点个数", enumParameterType.Double, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        [ParameterDefaultValue(100000)]
        public double NodeNum { get; set; }


        /// <summary>
        /// 检查算子功能函数
        /// </summary>
        /// <returns>true成功，false错误</returns>
        protected virtual bool CheckFunc()
        {
            // Declared outside the try so the opened workspace stays usable for the loop and can
            // be released after it.
            IWorkspace workspace = null;
            try
            {
                // The factory is chosen from the data source path; any failure while opening lands
                // in the catch.
                IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(this.CurrentCheckDataSource.FullPath);
                workspace = workspaceFactory.OpenWorkspace(this.CurrentCheckDataSource.FullPath);
                WorkspaceFactoryExt.UnLock(workspaceFactory);
                if (workspaceFactory != null)
                    ComReleaser.ReleaseCOMObject(workspaceFactory);
            }
            catch (Exception ex)
            {
                // An open failure is logged at progress 95 and returns false, which makes Execute
                // write the abnormal-end record.
                this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Completed, enumMessageType.Error, ex.Message, 95);
                return false;
            }
            this.Log(enumOperatorState.Waiting, enumMessageType.Info, "数据初始化完成，开始循环检查数据中是否存在要素节点数超过限差", 10);

            // Counts every dataset visited, including ones that fail to open, so progress still
            // advances past them.
            int cut = 0;
            // The loop body only runs when there is at least one dataset, so the progress division
            // below never divides by zero.
            int datasetCount = CheckObject.DatasetObjects.Count();

            foreach (DatasetObjectValue datasetObject in CheckObject.DatasetObjects)
            {
                cut += 1;
                IFeatureClass featureClass;
                try { featureClass = workspace.OpenFeatureClass(datasetObject.Name); }
                catch {
                    // A missing or unopenable layer is recorded with fault flag 0 and no geometry,
                    // and checking continues with the next dataset.
                    string msg = "图层" + datasetObject.Name + "打开异常或图层缺失。";
                    CheckRecord checkRecord = CheckRecord.Create(this.CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Data, enumFaultType.NoFaults, msg, 0, null);
                    this.RecordCollection.Add(checkRecord);
                    // Integer progress from 1 to 95; for example, the 2nd of 4 datasets gives 1 +
                    // 94*2/4 = 48.
                    this.Log(enumOperatorState.Waiting, enumMessageType.Warning, msg, 1 + 94 * cut / datasetCount);
                    continue;
                }
                string queryFilter = datasetObject.Wherecause;
                // A dataset whose where clause matches zero features is skipped without any record
                // or log.
                if (!this.CheckDataWhereClauseValidity(featureClass, queryFilter))
                    continue;
                this.CheckPointCount(featureClass, queryFilter);
            }

            // Progress is fixed at 95 once all datasets are done.
            this.Log(enumOperatorState.Waiting, enumMessageType.Info, "检查结束，下一步记录写入数据库", 95);

            // The workspace is released only here, after every dataset has been checked.
            if (workspace != null)
                ComReleaser.ReleaseCOMObject(workspace);

            return true;
        }


        /// <summary>
        /// 统计要素节点数,并输出超过限差 个数
        /// </summary>
        /// <param name="featureclass">图层</param>
        /// <param name="wherecause">查询语句</param>
        private void CheckPointCount(IFeatureClass featureclass, string wherecause)
        {

            if (featureclass == null)
            {
                return;
            }
            // The same filter drives both the logged count and the feature query, so both see the
            // same rows.
            IQueryFilter rowfilter = new QueryFilterClass();
            rowfilter.WhereClause = wherecause;

            // The count is a separate query run before iterating, and this log always reports
            // progress 15 whichever dataset it is.
            this.Log(enumOperatorState.Waiting, enumMessageType.Info, string.Format("层{0}检查要素个数: {1}", (featureclass as IDataset).Name, featureclass.FeatureCount(rowfilter)), 15);

            foreach (IFeature feature in featureclass.QueryFeature(rowfilter, true))
            {
                // Geometries that do not implement IPointCollection, such as single points, yield
                // null and are not counted.
                IPointCollection contourPts = feature.Shape as IPointCollection;
                // With NodeNum 100000, a polygon of 100001 points is recorded, while one of 100000
                // points is not.
                if (contourPts != null && contourPts.PointCount > NodeNum)
                {
                    IGeometry featureShape = feature.Shape;
                    string msg = string.Format(featureclass.AliasName + "层,要素ID={0},节点数({1})超过规定值{2}", feature.OID.ToString(), contourPts.PointCount, NodeNum);
                    // Each over-limit feature becomes an Attribute record with flag 1 that carries
                    // its shape.
                    CheckRecord checkRecord = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Attribute, enumFaultType.NoFaults, msg, 1, featureShape);
                    this.RecordCollection.Add(checkRecord);
                }
            }
            ComReleaser.ReleaseCOMObject(rowfilter);
        }


        /// <summary>
        /// 检查数据合法性
        /// </summary>
        /// <returns>bool</returns>
        protected virtual bool CheckDataValidity()
        {
            // Prior-check records are gathered into a separate collection, then appended to the
            // shared one.
            CheckRecordCollection checkRecords = new CheckRecordCollection();
            GeoObjectValue geoObjectValue;
            bool state = PriorCheckUtil.CheckGeoObjectValueWithRecords(this.CurrentCheckDataSource.FullPath, this.CheckObject, this.CurrentCheckDataSource, this.CurrentCheckRule, ref checkRecords, out geoObjectValue);
            RecordCollection.Add(checkRecords);
            return state ? true : false;
        }

        /// <summary>
        /// 检查Where表达式的有效性
        /// </summary>
        /// <param name="featureClass">图层</param>
        /// <param name="strWhereClause">表达式内容</param>
        /// <returns>bool</returns>
        protected virtual bool CheckDataWhereClauseValidity(IFeatureClass featureClass, string strWhereClause)
        {
            // Returns false only when the clause matches no features.
            int nCount = featureClass.FeatureCountByQueryFilter(strWhereClause);
            if (nCount == 0)
                return false;
            return true;
        }

        /// <summary>
        /// 检查参数有效性
        /// </summary>
        /// <param name="checkRule">检查规则</param>
        /// <param name="checkDataSourceCollection">检查数据</param>
        /// <param name="error_msg">错误消息</param>
        /// <returns>true成功，false错误</returns>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSourceCollection, out string error_msg)
        {
            //参数有效性
            if (this.ParseRuleParameter(checkRule, out error_msg))
                return true;
            else
                return false;
        }

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="checkDataSource">检查数据</param>
        /// <param name="ruleCollection">规则集</param>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection checkDataSources, ICheckRuleCollection ruleCollection)
        {
            // The collection is cleared here and again for each accepted rule, so each rule's
            // written records are its own.
            this.RecordCollection.Clear();
            foreach (ICheckRule rule in ruleCollection)
            {
                bool errorCheck = true;
                string errorMsg;
                // Parameters must parse before the rule is run; parsing also fills properties such
                // as CheckObject and NodeNum.
                if (this.ParseRuleParameter(rule, out errorMsg))
                {
                    this.CurrentCheckRule = rule;
                    this.CurrentCheckDataSource = checkDataSource;
                    this.RecordCollection.Clear();
                    errorCheck = this.CheckFunc();
                }
                else
                {
                    // CurrentCheckDataSource is assigned only on success, so this log uses
                    // whatever value an earlier rule left there.
                    this.Log(this.CurrentCheckDataSource, rule, enumOperatorState.Completed, enumMessageType.Error, errorMsg, 100);
                    continue;
                }

                //写入检查记录
                if (errorCheck)
                {
                    // A successful run with no findings writes one "no errors" log record, so
                    // every rule leaves at least one record.
                    if (this.RecordCollection.RecordCount == 0)
                    {
                        string msg = "没有错误";
                        CheckRecord checkRecord = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Log, enumFaultType.NoFaults, msg, 0, null);
                        this.RecordCollection.Add(checkRecord);
                    }
                    this.CheckRecordWriter.Write(this.RecordCollection);
                    this.RecordCollection.Clear();

                    this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Running, enumMessageType.Info, "节点数检查结束", 100);
                }
                else
                {
                    // On failure with nothing recorded, a flag-1 log record is added that directs
                    // the reader to the log.
                    if (this.RecordCollection.RecordCount == 0)
                    {
                        string msg = "检查异常结束，请参考日志获取异常信息";
                        CheckRecord checkRecord = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Log, enumFaultType.NoFaults, msg, 1, null);//出现错误
                        this.RecordCollection.Add(checkRecord);
                    }
                    // Records gathered before the failure, such as missing-layer notes, are still
                    // written.
                    this.CheckRecordWriter.Write(this.RecordCollection);
                    this.RecordCollection.Clear();
                }
            }
        }

    }
}
