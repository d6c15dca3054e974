/*
 * Runs a polygon-to-polygon spatial relation check by handing each pairing of check and related
 * feature classes to an external selectbylocation Python script, then turning the features it
 * leaves in a temporary geodatabase into check records. Execute parses each rule and calls
 * AreaAreaRelationCheckFunc. That method validates the check object, opens the workspaces and
 * pairs every check dataset with every related dataset that has at least one feature matching its
 * where clause. For each pair, AreaAreaCheck maps the chosen enumAreaAreaRelation member to script
 * arguments and runs one further script pass per filter dataset. It then gives the final feature
 * class to WriteErrorResult, which also consults a MaxOutputResult helper for a systematic-error
 * record. All methods append to the shared RecordCollection, which Execute writes and clears after
 * each rule before it deletes the temporary directories.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Check;
using DRAMELIO.Check.GP;
using DRAMELIO.Check.PriorCheck;
using DRAMELIO.Data.ArcGIS;
using System;
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Vector.AreaAreaRelationGP
{
    /// <summary>
    /// 面面空间关系枚举类
    /// </summary>
    [Flags]
    public enum enumAreaAreaRelation
    {
        /// <summary>
        /// 相交(含边界)
        /// </summary>
        [Display(Name = "相交(含边界)")]
        Intersect = 1,

        /// <summary>
        /// 相交(不含边界)
        /// </summary>
        [Display(Name = "相交(不含边界)")]
        IntersectNoBoundary = 2,

        /// <summary>
        /// 包含(面)
        /// </summary>
        [Display(Name = "包含")]
        Contains = 4,

        /// <summary>
        /// 被包含
        /// </summary>
        [Display(Name = "被包含")]
        BeContains = 8,

        /// <summary>
        /// 不包含(面)
        /// </summary>
        [Display(Name = "不包含")]
        NoContain = 16,

        /// <summary>
        /// 不被包含
        /// </summary>
        [Display(Name = "不被包含")]
        NoBeContain = 32,

        /// <summary>
        /// 被整体包含(相离为错)
        /// </summary>
        [Display(Name = "被整体包含(相离为错)")]
        BeWholeContainsDisjointIsError = 64,

        /// <summary>
        /// 被整体包含(相离正确)
        /// </summary>
        [Display(Name = "被整体包含(相离正确)")]
        BeWholeContainsDisjointIsRight = 128,

        /// <summary>
        /// 相离
        /// </summary>
        [Display(Name = "相离")]
        Disjoint = 256,

        /// <summary>
        /// 相接(相离为错)
        /// </summary>
        [Display(Name = "相接(相离为错)")]
        TouchesDisjointIsError = 512,

        /// <summary>
        /// 相接(相离正确)
        /// </summary>
        [Display(Name = "相接(相离正确)")]
        TouchesDisjointIsRight = 1024,

        /// <summary>
        /// 相等
        /// </summary>
        [Display(Name = "相等")]
        Equal = 2048,

        /// <summary>
        /// 不相交(含边界)
        /// </summary>
        [Display(Name = "不相交(含边界)")]
        NoIntersect = 4096,

        /// <summary>
        /// 不相交(不含边界)
        /// </summary>
        [Display(Name = "不相交(不含边界)")]
        NoIntersectNoBoundary = 8192
    }


    /// <summary>
    /// 检查操作符，检查面面要素空间关系的合理性
    /// </summary>
    [Operator("李明", "面面关系检查GP", "C590C602-38AC-4BB5-8617-2F3F60813236", "F01", "检查面面要素空间关系的合理性", Category = "要素关系", Remark = "")]
    [Version("李明", "20240115", "面面关系检查,调用python")]
    public class AreaAreaRelationGP : CheckOperator
    {
        /// <summary>
        /// 检查数据路径
        /// </summary>
        protected string CheckDataFullPath;

        /// <summary>
        /// 相关数据路径
        /// </summary>
        protected string RelateDataFullPath;

        /// <summary>
        /// 过滤数据路径
        /// </summary>
        protected string FilterDataFullPath;

        #region 公开属性

        /// <summary>
        /// 检查对象
        /// </summary>
        [Parameter("检查对象", typeof(GeoObjectValue), "面面关系检查参数", "待检查的要素类名称和要素过滤条件", enumParameterType.Dataset, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.Polygon)]
        public GeoObjectValue CheckObject { get; set; }

        /// <summary>
        /// 相关对象
        /// </summary>
        [Parameter("相关对象", typeof(GeoObjectValue), "面面关系检查参数", "相关要素类名称和要素过滤条件", enumParameterType.Dataset, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        [GeoObjectDefaultValue(false, true, enumDatasetType.Polygon)]
        public GeoObjectValue RelatedObject { get; set; }

        /// <summary>
        /// 面面空间关系
        /// </summary>
        [Parameter("空间关系", typeof(enumAreaAreaRelation), "面面关系检查参数", "要素的空间关系，符合“检查要素+空间关系+相关要素”判断条件的为合理要素，否则将会报错", enumParameterType.Default, CategoryDisplayOrder = 1, DisplayOrder = 3)]
        [ParameterDefaultValue(enumAreaAreaRelation.Contains)]
        public enumAreaAreaRelation SpatialRelation { get; set; }

        /// <summary>
        /// 过滤要素集
        /// </summary>
        [Parameter("过滤对象", typeof(GeoObjectValue), "过滤设置", "过滤检查结果的要素集", enumParameterType.Dataset, CategoryDisplayOrder = 2, DisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.Point | enumDatasetType.Line | enumDatasetType.Polygon | enumDatasetType.Annotation | enumDatasetType.Table | enumDatasetType.Raster)]
        public GeoObjectValue FilterObject { get; set; }

        /// <summary>
        /// 过滤要素集缓冲区大小
        /// </summary>
        [Parameter("过滤缓冲值", typeof(double), "过滤设置", "检查要素与过滤要素的距离小于此值时，将会被过滤掉", enumParameterType.Default, CategoryDisplayOrder = 2, DisplayOrder = 2)]
        [ParameterDefaultValue(-1d)]
        public double FilterBuffer { get; set; }

        /// <summary>
        /// 错误面积限制
        /// </summary>
        [ParameterAttribute("面积过滤", typeof(double), "结果输出限制参数", "当检查对象的面积小于该值时，不输出错误", enumParameterType.Default, CategoryDisplayOrder = 3, DisplayOrder = 1)]
        [DRAMELIO.Check.ParameterDefaultValueAttribute(-1.0d)]
        [ParameterEnable(false, "SpatialRelation", enumAreaAreaRelation.Intersect 
                       | enumAreaAreaRelation.IntersectNoBoundary 
                       | enumAreaAreaRelation.Contains 
                       | enumAreaAreaRelation.BeContains
                       | enumAreaAreaRelation.BeWholeContainsDisjointIsError
                       | enumAreaAreaRelation.BeWholeContainsDisjointIsRight
                       | enumAreaAreaRelation.TouchesDisjointIsError
                       | enumAreaAreaRelation.TouchesDisjointIsRight
                       | enumAreaAreaRelation.Equal)]
        public double MinAreaOrLength { get; set; }

        /// <summary>
        /// 错误线宽限制
        /// </summary>
        [Parameter("面容忍宽度", typeof(double), "结果输出限制参数", "当错误面的宽度小于此值时，不输出错误，错误面是指检查对象和相关对象重叠的区域。", enumParameterType.Default, CategoryDisplayOrder = 3, DisplayOrder = 2)]
        [ParameterDefaultValue(-1d)]
        [ParameterEnable(false, "SpatialRelation", enumAreaAreaRelation.NoContain 
                                                 | enumAreaAreaRelation.NoBeContain 
                                                 | enumAreaAreaRelation.Disjoint 
                                                 | enumAreaAreaRelation.NoIntersect
                                                 | enumAreaAreaRelation.NoIntersectNoBoundary)]
        public double FilterAreaWidth { get; set; }

        /// <summary>
        /// 结果限制条数
        /// </summary>
        [Parameter("结果限制条数", typeof(int), "结果输出限制参数", "当错误个数大于该值时，不再一一输出，会提示数据中存在系统性错误", enumParameterType.Default, CategoryDisplayOrder = 3, DisplayOrder = 3)]
        [ParameterDefaultValue(500)]
        public int MaxAllowResultNum { get; set; }
        #endregion 公开属性


        #region 算法实现

        /// <summary>
        /// 主执行逻辑
        /// </summary>
        /// <returns></returns>
        public virtual bool AreaAreaRelationCheckFunc()
        {
            // The outer ComReleaser lasts for the whole check. The three workspaces handed to it
            // below stay open across every dataset pair and are released only when this block
            // ends, including after the return inside the catch.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                //检查数据有效性
                if (!CheckDataValidity())
                {
                    // A failed prior check has already stored its records and logged the finish.
                    // Returning false here means Execute adds its generic failure record only if
                    // those records are empty.
                    return false;
                }

                //获取检查对象的工作空间
                IWorkspace checkWorkspace;
                // Each of the three workspace getters opens CurrentCheckDataSource.FullPath. The
                // check, related and filter workspaces are separate objects but all come from that
                // one path.
                if (!GetCheckObjectWorkspace(out checkWorkspace))
                {
                    // The failure has already been logged inside the getter. Returning false makes
                    // Execute add its abnormal-end record when nothing else was recorded.
                    return false;
                }

                //获取相关对象的工作空间
                IWorkspace relatedWorkspace;
                if (!GetRelatedObjectWorkspace(out relatedWorkspace))
                {
                    return false;
                }

                //获取过滤对象的工作空间
                IWorkspace filterWorkspace;
                if (!GetFilterObjectWorkspace(out filterWorkspace))
                {
                    return false;
                }

                //记录检查数据的路径名
                comReleaser.ManageLifetime(checkWorkspace);
                comReleaser.ManageLifetime(relatedWorkspace);
                comReleaser.ManageLifetime(filterWorkspace);


                CheckDataFullPath = checkWorkspace.PathName;
                RelateDataFullPath = relatedWorkspace.PathName;
                FilterDataFullPath = filterWorkspace.PathName;

                //日志输出
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Information, enumMessageType.Information,
                     "检查数据读取完成，开始检查面面要素间的空间关系是否合理", 5);

                //循环进行面面空间关系检查
                try
                {
                    // Every check dataset is paired with every related dataset. With 2 check and 3
                    // related datasets, AreaAreaCheck runs up to 6 times, each with its own
                    // temporary geodatabase and script runs.
                    foreach (GeoObjectValue.DatasetObjectValue de1 in CheckObject.DatasetObjects)
                    {
                        // This releaser frees the check feature class before the next check
                        // dataset is opened. The inner releaser does the same for each related
                        // feature class.
                        using (ComReleaser comReleaser2 = new ComReleaser())
                        {
                            //获取检查对象的要素类
                            IFeatureClass checkObjectFeatureClass = checkWorkspace.OpenFeatureClass(de1.Name);
                            comReleaser2.ManageLifetime(checkObjectFeatureClass);

                            //过滤查询条件错误的数据集
                            if (!CheckDataWhereClauseValidity(checkObjectFeatureClass, de1.Wherecause))
                                continue;

                            //循环遍历参考对象图层中的所有要素---相关要素需要循环，检查要素不需要循环
                            foreach (GeoObjectValue.DatasetObjectValue de2 in RelatedObject.DatasetObjects)
                            {
                                using (ComReleaser comReleaser3 = new ComReleaser())
                                {
                                    //获取相关对象的要素类
                                    IFeatureClass relatedObjectFeatureClass = relatedWorkspace.OpenFeatureClass(de2.Name);
                                    // The related feature class is opened only to count features
                                    // that match its where clause. AreaAreaCheck works from the
                                    // dataset names and the data source path, not from this opened
                                    // object.
                                    comReleaser3.ManageLifetime(relatedObjectFeatureClass);

                                    //过滤查询条件错误的数据集
                                    if (!CheckDataWhereClauseValidity(relatedObjectFeatureClass, de2.Wherecause))
                                        continue;

                                    //执行面面关系检查
                                    AreaAreaCheck(checkWorkspace, de1, de2, filterWorkspace, SpatialRelation);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception from any pair stops all remaining pairs. Records already added
                    // by earlier pairs stay in RecordCollection, so Execute still writes them
                    // instead of its generic failure record.
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Exception, enumMessageType.Error,
                        $"循环检查面面关系是否合理失败,原因为：{ex.Message}，位置：{ex.StackTrace}", 95);
                    return false;
                }


                //日志输出
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Information, enumMessageType.Information, "检查结束准备返回检查记录", 95);
            }

            // True only means the pair loop finished. Execute then uses RecordCount to decide
            // whether to add the no-error record.
            return true;
        }

        /// <summary>
        /// 检查数据有效性
        /// </summary>
        /// <returns></returns>
        protected virtual bool CheckDataValidity()
        {
            GeoObjectValue currentCheckValue;
            CheckRecordCollection checkRecords = new CheckRecordCollection();
            // PriorCheckUtil validates CheckObject against the data source path. It returns a
            // value through currentCheckValue and collects any problem records in checkRecords.
            bool check = PriorCheckUtil.CheckGeoObjectValueWithRecords(CurrentCheckDataSource.FullPath, CheckObject,
                CurrentCheckDataSource, CurrentCheckRule, ref checkRecords, out currentCheckValue, true);

            if (!check)
            {
                // Only the failure path keeps the prior-check records. On success, checkRecords is
                // dropped.
                RecordCollection.Add(checkRecords);
                Log(enumOperatorState.Finish, enumMessageType.Information, "检查结束", 100);
                return false;
            }
            else
            {
                // CheckObject is replaced by the value returned from the prior check, so the
                // dataset loop iterates over that value's DatasetObjects.
                CheckObject = currentCheckValue;
                return true;
            }
        }

        /// <summary>
        /// 检查数据查询过滤条件的有效性
        /// </summary>
        /// <param name="featureClass"></param>
        /// <param name="strWhereClause"></param>
        /// <returns></returns>
        protected virtual bool CheckDataWhereClauseValidity(IFeatureClass featureClass, string strWhereClause)
        {
            // The where clause is passed as written. A clause that matches nothing gives 0, and
            // the dataset is skipped rather than checked.
            int count = featureClass.FeatureCountByQueryFilter(strWhereClause);
            if (count == 0)
            {
                // The skipped dataset still leaves a Result record with fault type None. Because
                // RecordCount is then no longer zero, Execute does not add its own no-error record
                // for the rule.
                string strMessage = "要素关系检查未发现错误，但图层" + featureClass.GetName() + "中满足查询条件" + strWhereClause + "的要素数量为零";
                CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Result, DRAMELIO.Check.enumFaultType.None,
                    strMessage, 1, null);
                RecordCollection.Add(checkRecord);
                // False makes the caller continue with the next dataset; it does not abort the
                // check.
                return false;
            }
            return true;
        }

        /// <summary>
        /// 面面空间关系检查
        /// </summary>
        ///<param name="checkWorkspace">检查数据所在工作空间</param> 
        ///<param name="checkObject">检查数据</param> 
        ///<param name="relatedObject">相关数据</param>  
        ///<param name="filterWorkspace">过滤数据所在工作空间</param>
        ///<param name="enumAreaAreaRelation">空间关系类型</param>
        protected virtual void AreaAreaCheck(IWorkspace checkWorkspace, GeoObjectValue.DatasetObjectValue checkObject, GeoObjectValue.DatasetObjectValue relatedObject,
            IWorkspace filterWorkspace, enumAreaAreaRelation enumAreaAreaRelation)
        {
            // A new temporary geodatabase is created for every check/related pair. Execute later
            // passes each directory under CheckOperator.TempDirectory to DeleteTempGDB.
            string tempGdbPath = PythonGP.CreateTempGDB();
            // The check data source path serves as the check geodatabase and as the parent of the
            // related feature class path in the arguments below, so related data is read from the
            // same geodatabase as the check data.
            string gdbPath = this.CurrentCheckDataSource.FullPath;
            string checkObjectName = checkObject.Name;
            string relatedObjectName = relatedObject.Name;
            string[] triggerArgs = null;
            // selectResultNot only chooses the wording of the error message further down. "1"
            // describes a missing related feature, and "2" describes an existing one.
            string selectResultNot = "1"; //默认True说明
                                          //创建GP类
            PythonGP pythonGp = new PythonGP("", true);

            //条件查询
            //检查数据使用的过滤条件
            string checkObjectQueryDefinition = checkObject.Wherecause;
            if (string.IsNullOrWhiteSpace(checkObjectQueryDefinition))
            {
                checkObjectQueryDefinition = "empty";
            }
            // Each space inside the where clause is sent as the token "empty", so "DLBM = '01'"
            // becomes "DLBMempty=empty'01'". A missing clause is sent as "empty" on its own. The
            // script turns "empty" back into spaces.
            checkObjectQueryDefinition = checkObjectQueryDefinition.Replace(" ", "empty");

            //相关数据使用的过滤条件
            string relateObjectQueryDefinition = relatedObject.Wherecause;
            if (string.IsNullOrWhiteSpace(relateObjectQueryDefinition))
            {
                relateObjectQueryDefinition = "empty";
            }
            // This uses the same encoding as the check clause.
            relateObjectQueryDefinition = relateObjectQueryDefinition.Replace(" ", "empty");

            // The switch reads the property, not the parameter. A combined flag value, or any
            // member without a case here, leaves triggerArgs null, and the check below then
            // stops this pair.
            switch (this.SpatialRelation)
            {
                // Every case passes ten positional arguments in the same order: check geodatabase,
                // check feature class, encoded check clause, related feature class path, encoded
                // related clause, distance, temporary geodatabase, selection type, output name
                // selectFeaClass and relationship keyword.
                case enumAreaAreaRelation.Intersect:
                    triggerArgs = new[] { gdbPath, checkObjectName, checkObjectQueryDefinition, gdbPath + "\\" + relatedObject.Name,
                        relateObjectQueryDefinition, "0", tempGdbPath, "REMOVE_FROM_SELECTION", "selectFeaClass", "INTERSECT" };
                    selectResultNot = "1";
                    break;
                // IntersectNoBoundary, NoIntersectNoBoundary and TouchesDisjointIsRight pass
                // WITHIN_A_DISTANCE with a distance of -0.1. The other cases pass 0 with a direct
                // relationship keyword.
                case enumAreaAreaRelation.IntersectNoBoundary:
                    triggerArgs = new[] { gdbPath, checkObjectName, checkObjectQueryDefinition, gdbPath + "\\" + relatedObject.Name,
                        relateObjectQueryDefinition, "-0.1", tempGdbPath, "REMOVE_FROM_SELECTION", "selectFeaClass", "WITHIN_A_DISTANCE" };
                    selectResultNot = "1";
                    break;
                // NoIntersect uses the same INTERSECT keyword as Intersect. It differs only by
                // passing NEW_SELECTION instead of REMOVE_FROM_SELECTION and by setting
                // selectResultNot to "2".
                case enumAreaAreaRelation.NoIntersect:
                    triggerArgs = new[] { gdbPath, checkObjectName, checkObjectQueryDefinition, gdbPath + "\\" + relatedObject.Name,
                        relateObjectQueryDefinition, "0", tempGdbPath, "NEW_SELECTION", "selectFeaClass", "INTERSECT" };
                    selectResultNot = "2";
                    break;
                case enumAreaAreaRelation.NoIntersectNoBoundary:
                    triggerArgs = new[] { gdbPath, checkObjectName, checkObjectQueryDefinition, gdbPath + "\\" + relatedObject.Name,
                        relateObjectQueryDefinition, "-0.1", tempGdbPath, "NEW_SELECTION", "selectFeaClass", "WITHIN_A_DISTANCE" };
                    selectResultNot = "2";
                    break;
                case enumAreaAreaRelation.Contains:
                    triggerArgs = new[] { gdbPath, checkObjectName, checkObjectQueryDefinition, gdbPath + "\\" + relatedObject.Name,
                        relateObjectQueryDefinition, "0", tempGdbPath, "REMOVE_FROM_SELECTION", "selectFeaClass", "CONTAINS" };
                    selectResultNot = "1";
                    break;
                case enumAreaAreaRelation.BeContains:
                    triggerArgs = new[] { gdbPath, checkObjectName, checkObjectQueryDefinition, gdbPath + "\\" + relatedObject.Name,
                        relateObjectQueryDefinition, "0", tempGdbPath, "REMOVE_FROM_SELECTION", "selectFeaClass", "WITHIN" };
                    selectResultNot = "1";
                    break;
                // NoContain differs from Contains in the same way, and NoBeContain below differs
                // from BeContains (WITHIN) in the same way.
                case enumAreaAreaRelation.NoContain:
                    triggerArgs = new[] { gdbPath, checkObjectName, checkObjectQueryDefinition, gdbPath + "\\" + relatedObject.Name,
                        relateObjectQueryDefinition, "0", tempGdbPath, "NEW_SELECTION", "selectFeaClass", "CONTAINS" };
                    selectResultNot = "2";
                    break;
                case enumAreaAreaRelation.NoBeContain:
                    triggerArgs = new[] { gdbPath, checkObjectName, checkObjectQueryDefinition, gdbPath + "\\" + relatedObject.Name,
                        relateObjectQueryDefinition, "0", tempGdbPath, "NEW_SELECTION", "selectFeaClass", "WITHIN" };
                    selectResultNot = "2";
                    break;
                // Both BeWholeContains members build identical arguments, WITHIN_CLEMENTINI with
                // REMOVE_FROM_SELECTION. The chosen member changes only the relation name shown in
                // messages.
                case enumAreaAreaRelation.BeWholeContainsDisjointIsError:
                    triggerArgs = new[] { gdbPath, checkObjectName, checkObjectQueryDefinition, gdbPath + "\\" + relatedObject.Name,
                        relateObjectQueryDefinition, "0", tempGdbPath, "REMOVE_FROM_SELECTION", "selectFeaClass", "WITHIN_CLEMENTINI" };
                    selectResultNot = "1";
                    break;
                case enumAreaAreaRelation.BeWholeContainsDisjointIsRight:
                    triggerArgs = new[] { gdbPath, checkObjectName, checkObjectQueryDefinition, gdbPath + "\\" + relatedObject.Name,
                        relateObjectQueryDefinition, "0", tempGdbPath, "REMOVE_FROM_SELECTION", "selectFeaClass", "WITHIN_CLEMENTINI" };
                    selectResultNot = "1";
                    break;
                // Disjoint builds the same arguments as NoIntersect, so both yield the same
                // selection and differ only in the relation name in messages.
                case enumAreaAreaRelation.Disjoint:
                    triggerArgs = new[] { gdbPath, checkObjectName, checkObjectQueryDefinition, gdbPath + "\\" + relatedObject.Name,
                       relateObjectQueryDefinition, "0", tempGdbPath, "NEW_SELECTION", "selectFeaClass", "INTERSECT" };
                    selectResultNot = "2";
                    break;
                // TouchesDisjointIsError uses BOUNDARY_TOUCHES with REMOVE_FROM_SELECTION.
                // TouchesDisjointIsRight below uses WITHIN_A_DISTANCE at -0.1 with NEW_SELECTION,
                // yet both report with selectResultNot "1".
                case enumAreaAreaRelation.TouchesDisjointIsError:
                    triggerArgs = new[] { gdbPath, checkObjectName, checkObjectQueryDefinition, gdbPath + "\\" + relatedObject.Name,
                       relateObjectQueryDefinition, "0", tempGdbPath, "REMOVE_FROM_SELECTION", "selectFeaClass", "BOUNDARY_TOUCHES" };
                    selectResultNot = "1";
                    break;
                case enumAreaAreaRelation.TouchesDisjointIsRight:
                    triggerArgs = new[] { gdbPath, checkObjectName, checkObjectQueryDefinition, gdbPath + "\\" + relatedObject.Name,
                        relateObjectQueryDefinition, "-0.1", tempGdbPath, "NEW_SELECTION", "selectFeaClass", "WITHIN_A_DISTANCE" };
                    selectResultNot = "1";
                    break;
                // Each member that sets selectResultNot to "1" is listed in the ParameterEnable
                // attribute of MinAreaOrLength, and each that sets "2" is listed in that of
                // FilterAreaWidth. Together the two lists split all fourteen members.
                case enumAreaAreaRelation.Equal:
                    triggerArgs = new[] { gdbPath, checkObjectName, checkObjectQueryDefinition, gdbPath + "\\" + relatedObject.Name,
                       relateObjectQueryDefinition, "0", tempGdbPath, "REMOVE_FROM_SELECTION", "selectFeaClass", "ARE_IDENTICAL_TO" };
                    selectResultNot = "1";
                    break;
            }

            //开始调用PYTHON处理
            if (triggerArgs == null)
            {
                // Reached when SpatialRelation matches no case. The pair is skipped with a logged
                // error but no record, and the dataset loop moves on to the next pair.
                Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Exception, enumMessageType.Error,
               "构建参数失败，请检查面面关系类型参数是否符合要求", 95);
                return;
            }
            // The same selectbylocation script is used here and for every filter pass in
            // GetFilterResult. The code below looks for its output as selectFeaClass in
            // tempGdbPath.
            string sbByeLocationPathName = pythonGp.GetPythonFile("selectbylocation");
            pythonGp.ExcutePython(sbByeLocationPathName, triggerArgs);

            //图层过滤
            using (ComReleaser comReleaser = new ComReleaser())
            {
                // checkFeatureClassName always names the latest result. With two filter datasets
                // the chain is selectFeaClass, then selectFeaClass_Fil1, then selectFeaClass_Fil2,
                // and each pass reads the previous output.
                string checkFeatureClassName = "selectFeaClass";
                int index = 1;
                string outputFeatureClassName = "selectFeaClass";
                //循环过滤图层
                foreach (GeoObjectValue.DatasetObjectValue de in FilterObject.DatasetObjects)
                {
                    // index advances only after a successful pass, and any failed pass ends the
                    // whole pair, so the output names never skip a number.
                    outputFeatureClassName = $"selectFeaClass_Fil{index}";
                    if (GetFilterResult(tempGdbPath, checkFeatureClassName, de, outputFeatureClassName))
                    {
                        checkFeatureClassName = outputFeatureClassName;
                        index += 1;
                        continue;
                    }
                    else
                    {
                        // GetFilterResult returns false only when its script call throws. The pair
                        // then ends with nothing added to RecordCollection.
                        Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Exception, enumMessageType.Error,
                     "图层过滤失败", 95);
                        return;
                    }
                }

                IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(tempGdbPath);
                // The result is read back by opening the temporary geodatabase as a workspace of
                // its own, using a factory chosen from its path.
                IWorkspace tempWorkspace = workspaceFactory.OpenWorkspace(tempGdbPath);
                // A missing result feature class ends the pair without adding records or writing a
                // log entry.
                if (!tempWorkspace.ExistsDataset(checkFeatureClassName, esriDatasetType.esriDTFeatureClass))
                {
                    return;
                }
                IFeatureClass selectFeatureClass = tempWorkspace.OpenFeatureClass(checkFeatureClassName);

                // These three objects are released when the using block ends, after
                // WriteErrorResult has read from them.
                comReleaser.ManageLifetime(workspaceFactory);
                comReleaser.ManageLifetime(tempWorkspace);
                comReleaser.ManageLifetime(selectFeatureClass);
                //对选择集结果进行生成，将每一个要素组合集合
                FeatureLayer featureLayer = new FeatureLayer();
                featureLayer.FeatureClass = selectFeatureClass;
                IFeatureSelection pFtrSelection = featureLayer as IFeatureSelection;
                // A null query filter with esriSelectionResultNew selects every feature in the
                // result feature class. Every feature left after the script and filter passes
                // becomes an error candidate.
                pFtrSelection.SelectFeatures(null, esriSelectionResultEnum.esriSelectionResultNew, false);
                ISelectionSet pResLocationSelection = pFtrSelection.SelectionSet;

                //对每一个要素进行循环
                IFeatureClass checkObjectFeatureClass = checkWorkspace.OpenFeatureClass(checkObject.Name);

                Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Information, enumMessageType.Information,
                    "开始循环输出检查结果", 80);

                // The message tail depends on selectResultNot. Both variants end with the Display
                // name of SpatialRelation as returned by EnumTool.GetDisplayName.
                string partErrorDescriptionInfo = string.Empty;
                //错误信息描述
                switch (selectResultNot)
                {
                    case "1":
                        partErrorDescriptionInfo = "的要素未在图层" + relatedObject.Name + "中找到相关要素,相关关系为：" + DRAMELIO.Check.GP.Enum.EnumTool.GetDisplayName(SpatialRelation);
                        break;
                    case "2":
                        partErrorDescriptionInfo = "的要素在图层" + relatedObject.Name + "中存在相关要素,相关关系为：" + DRAMELIO.Check.GP.Enum.EnumTool.GetDisplayName(SpatialRelation);
                        break;
                }

                // MinAreaOrLength is passed as the minimum size. Its default of -1 equals the
                // sentinel in WriteErrorResult, which turns the size filter off.
                var recordcollections = WriteErrorResult(checkObjectFeatureClass, selectFeatureClass, pResLocationSelection,
                    relatedObject.Name, partErrorDescriptionInfo, CurrentCheckDataSource, CurrentCheckRule,
                    MaxAllowResultNum, MinAreaOrLength);
                // Records are appended, so the results of every pair in the rule accumulate until
                // Execute writes them.
                RecordCollection.Add(recordcollections);
            }
        }


        /// <summary>
        /// 调用python进行图层过滤
        /// </summary>
        /// <param name="gdbPath">进程目录</param>
        /// <param name="selectFeaClassName">检查要素类名称</param>
        /// <param name="filterObject">过滤图层</param>
        /// <param name="resultFeaClassName">结果要素类名称</param>
        /// <returns></returns>
        protected virtual bool GetFilterResult(string gdbPath, string selectFeaClassName, GeoObjectValue.DatasetObjectValue filterObject, string resultFeaClassName)
        {
            // Any exception from creating PythonGP, locating the script or running it is swallowed
            // and reported as false. No other path returns false.
            try
            {
                //创建GP类
                PythonGP pythonGp = new PythonGP("", true);

                //开始按图层接近选择
                //1.查询参数创建
                string gdbPath1 = gdbPath;
                string selectFeaClassName1 = selectFeaClassName;

                string filLayerName = filterObject.Name;
                //查询参数
                string queryDefinition1 = filterObject.Wherecause;
                if (string.IsNullOrWhiteSpace(queryDefinition1))
                {
                    queryDefinition1 = "empty";
                }
                // The filter where clause gets the same space-to-"empty" encoding that
                // AreaAreaCheck uses for the check and related clauses.
                queryDefinition1 = queryDefinition1.Replace(" ", "empty");
                // The filter pass reuses the ten-argument layout. Its input comes from the
                // temporary geodatabase with no clause ("empty"), the filter layer is read from
                // the check data source path and FilterBuffer becomes the distance. The output
                // goes back into the same temporary geodatabase under resultFeaClassName.
                string[] triggerArgs = { gdbPath1, selectFeaClassName1, "empty", this.CurrentCheckDataSource.FullPath + "\\" + filLayerName, queryDefinition1,
                    FilterBuffer.ToString(), gdbPath, "REMOVE_FROM_SELECTION", resultFeaClassName, "INTERSECT" };
                string sbByeLocationPathName = pythonGp.GetPythonFile("selectbylocation");
                pythonGp.ExcutePython(sbByeLocationPathName, triggerArgs);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 输出错误的结果
        /// </summary>
        /// <param name="checkObjectFeatureClass">检查对象要素类</param>
        /// <param name="selectFeatureClass">内存中输入输出结果的要素类</param>
        /// <param name="filterSelectionSetOnCheckData">需要输出的整个结果集</param>
        /// <param name="relatedObjectFeatureClassName">相关要素名称</param>
        /// <param name="partErrorDescriptionInfo">错误信息描述前部</param>
        /// <param name="currentCheckDataSource">检查数据</param>
        /// <param name="currentCheckRule">检查规则</param>
        /// <param name="MaxAllowResultNum">允许输出的最大错误个数</param>
        /// <param name="minAreaOrLength">输出错误面的最小面积</param>
        /// <returns></returns>
        private static CheckRecordCollection WriteErrorResult(IFeatureClass checkObjectFeatureClass, IFeatureClass selectFeatureClass,
            ISelectionSet filterSelectionSetOnCheckData, string relatedObjectFeatureClassName,
            string partErrorDescriptionInfo, ICheckDataSource currentCheckDataSource,
            ICheckRule currentCheckRule, int MaxAllowResultNum, double minAreaOrLength = -1)
        {
            // An empty selection returns an empty collection, so the caller adds nothing for that
            // pair.
            CheckRecordCollection recordcollections = new CheckRecordCollection();
            if (filterSelectionSetOnCheckData.Count > 0)
            {
                //实例化最大数据条目输出类
                var maxRecord = new DRAMELIO.Check.FeatureRelation.MaxOutputResult();
                IEnumIDs pEnm = filterSelectionSetOnCheckData.IDs;
                // Reset positions the enumerator before the first ID. Next then returns -1 after
                // the last ID, which ends the loop.
                pEnm.Reset();
                int qryID = -1;
                while ((qryID = pEnm.Next()) != -1)
                {
                    // Each ID is an ObjectID of the result feature class, so the feature is
                    // fetched from selectFeatureClass rather than from the original check feature
                    // class.
                    IFeature pyID = selectFeatureClass.GetFeature(qryID);

                    //结果面积大于最小面积
                    if (minAreaOrLength != -1)
                    {
                        // With a limit of 10, a result feature whose CalGeometryValue is 8 is
                        // skipped and one of 12 is reported. With -1 the measure is never
                        // computed.
                        double value = DRAMELIO.Check.FeatureRelation.ResultFilter.CalGeometryValue(pyID.Shape);
                        if (value < minAreaOrLength)
                        {
                            continue;
                        }
                    }

                    //输出错误原要素
                    string strMessage = $"图层{checkObjectFeatureClass.GetName()}中ID为{pyID.GetValue("checkFeaId")}" + partErrorDescriptionInfo;
                    // The message names the original feature through the checkFeaId field of the
                    // result feature. The record carries the shape of the result feature.
                    CheckRecord checkRecord = CheckRecord.Create(currentCheckDataSource, currentCheckRule, DRAMELIO.Check.enumRecordType.Line, DRAMELIO.Check.enumFaultType.LocationDisaccord,
                        strMessage, 1, pyID.Shape);
                    recordcollections.Add(checkRecord);
                    //输出系统错误
                    if (pyID != null) ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(pyID);

                    // The helper is called after each written record with the full selection
                    // count, not the number written. Once it returns a record, the collection
                    // holds the records written so far followed by that one systematic record, and
                    // the loop stops.
                    var recordcollection1 = maxRecord.OutputSystematicErrorResult(currentCheckDataSource, currentCheckRule,
                        checkObjectFeatureClass.GetName(), relatedObjectFeatureClassName, MaxAllowResultNum, filterSelectionSetOnCheckData.Count);

                    //如果返回null，说明不满足系统性错误，跳过记录继续输出
                    if (recordcollection1 != null)
                    {
                        recordcollections.Add(recordcollection1);
                        break;
                    }
                }
                if (pEnm != null) ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(pEnm);
            }
            return recordcollections;
        }


        /// <summary>
        /// 获取检查对象的工作空间
        /// </summary>
        /// <param name="workspace">要获取的工作空间</param>
        /// <returns></returns>
        protected virtual bool GetCheckObjectWorkspace(out IWorkspace workspace)
        {
            // workspace is set to null first so that the out parameter is assigned on the catch
            // path as well.
            workspace = null;
            try
            {
                IWorkspaceFactory workspaceFactory =
                    WorkspaceFactoryUtil.CreateFromPath(this.CurrentCheckDataSource.FullPath);
                workspace = workspaceFactory.OpenWorkspace(this.CurrentCheckDataSource.FullPath);

                // Only the factory is released here. The opened workspace goes to the caller,
                // which gives it to a ComReleaser.
                if (workspaceFactory != null) ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(workspaceFactory);

                return true;
            }
            catch (Exception ex)
            {
                // The error is logged with progress 0, and the caller turns the false result into
                // an aborted check.
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Error, enumMessageType.Error, "获取检查对象工作空间失败，" + ex.Message, 0);
                return false;
            }
        }

        /// <summary>
        /// 获取相关对象的工作空间
        /// </summary>
        /// <param name="workspace">要获取的工作空间</param>
        /// <returns></returns>
        protected virtual bool GetRelatedObjectWorkspace(out IWorkspace workspace)
        {
            workspace = null;
            try
            {
                IWorkspaceFactory workspaceFactory =
                    WorkspaceFactoryUtil.CreateFromPath(this.CurrentCheckDataSource.FullPath);
                // The related workspace is opened from the check data source path, not from
                // RelatedObject. This matches the related feature class path that AreaAreaCheck
                // builds from the same data source path.
                workspace = workspaceFactory.OpenWorkspace(this.CurrentCheckDataSource.FullPath);
                if (workspaceFactory != null) ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(workspaceFactory);
                return true;
            }
            catch (Exception ex)
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Error, enumMessageType.Error, "获取相关对象工作空间失败，" + ex.Message, 0);
                return false;
            }
        }

        /// <summary>
        /// 获取过滤图层对象的工作空间
        /// </summary>
        /// <param name="workspace">要获取的工作空间</param>
        /// <returns></returns>
        protected virtual bool GetFilterObjectWorkspace(out IWorkspace workspace)
        {
            workspace = null;
            try
            {
                IWorkspaceFactory workspaceFactory =
                    WorkspaceFactoryUtil.CreateFromPath(this.CurrentCheckDataSource.FullPath);
                // The filter workspace likewise comes from the check data source path.
                // GetFilterResult also builds filter layer paths from
                // CurrentCheckDataSource.FullPath.
                workspace = workspaceFactory.OpenWorkspace(this.CurrentCheckDataSource.FullPath);
                if (workspaceFactory != null) ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(workspaceFactory);
                return true;
            }
            catch (Exception ex)
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Error, enumMessageType.Error, "获取过滤对象工作空间失败，" + ex.Message, 0);
                return false;
            }
        }
        #endregion


        #region 基类重载

        /// <summary>
        /// 检查规则基类
        /// </summary>
        /// <param name="checkRule">检查规则</param>
        /// <param name="checkDataSources">检查数据源集合</param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources,
            out string errorMsg)
        {
            // Validity depends only on ParseRuleParameter, and its message is passed out
            // unchanged.
            if (base.ParseRuleParameter(checkRule, out errorMsg))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 面面空间关系检查
        /// </summary>
        /// <param name="checkDataSource">检查数据源</param>
        /// <param name="allCheckDataSources">检查数据源集合</param>
        /// <param name="ruleCollection">检查规则集合</param>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            // 清空预期记录集
            RecordCollection.Clear();
            // Rules run one after another against the same checkDataSource. CurrentCheckRule and
            // CurrentCheckDataSource are set only when a rule parses successfully.
            foreach (ICheckRule checkRule in ruleCollection)
            {
                string msg;
                bool resultval;
                if (ParseRuleParameter(checkRule, out msg))
                {
                    CurrentCheckRule = checkRule;
                    CurrentCheckDataSource = checkDataSource;
                    // Clearing for each rule keeps every rule's written records limited to that
                    // rule's own run.
                    RecordCollection.Clear();
                    resultval = AreaAreaRelationCheckFunc();
                }
                else
                {
                    // On a parse failure, CurrentCheckDataSource still holds whatever the last
                    // successful rule set. The rule is skipped without writing any records.
                    Log(CurrentCheckDataSource, checkRule, enumOperatorState.Error, enumMessageType.Error, msg, 100);
                    continue;
                }

                //算法运行完后的处理
                if (resultval)
                {
                    // RecordCount includes the zero-feature notices from
                    // CheckDataWhereClauseValidity. A rule whose datasets were all skipped
                    // therefore does not get the no-error record.
                    if (RecordCollection.RecordCount == 0)
                    {
                        string recordMessage = "面面关系检查未发现错误";
                        var checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Result, enumFaultType.None,
                            recordMessage, 0, null);
                        RecordCollection.Add(checkRecord);
                    }
                    // 检查结果处理
                    CheckRecordWriter.Write(RecordCollection);
                    // 清空预期记录集
                    RecordCollection.Clear();
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Finish, enumMessageType.Information, "面面关系检查结束", 100);
                }
                else
                {
                    //错误信息
                    if (RecordCollection.RecordCount == 0)
                    {
                        // The generic message is added only when the failed run left no records.
                        // Prior-check records or partial results are written in its place.
                        string recordMessage = "异常结束，请参考日志获取异常信息";
                        var checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Result, enumFaultType.None,
                            recordMessage, 1, null);
                        RecordCollection.Add(checkRecord);
                    }

                    // 检查结果处理
                    CheckRecordWriter.Write(RecordCollection);
                    // 清空预期记录集
                    RecordCollection.Clear();
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Finish, enumMessageType.Information, "面面关系检查结束", 100);
                }
            }
            //删除所有临时目录
            string[] directories = System.IO.Directory.GetDirectories(CheckOperator.TempDirectory);
            foreach (string d in directories)
            {
                PythonGP.DeleteTempGDB(d);
            }
        }
        #endregion
    }
}
