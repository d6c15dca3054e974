/*
 * Checks a school polygon layer against a national spreadsheet of higher-education institutions.
 * Execute runs once per data source and walks each rule. For each rule it parses the parameters
 * and calls CollegesCheck. CollegesCheck reads the spreadsheet rows for the data source's region,
 * collects the NAME values of features coded 08H211 and compares the two lists by substring
 * matching. Findings accumulate in RecordCollection, which Execute writes through
 * CheckRecordWriter and clears, so CollegesCheck relies on Execute having set
 * CurrentCheckDataSource and CurrentCheckRule and parsed the rule first.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Check;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Data.Office;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace DRAMELIO.TS.Colleges
{
    /// <summary>
    /// 高校完整性检查算子
    /// </summary>
    [OperatorAttribute("李明", "高等院校检查", "82fb56cb-bd39-4780-9ede-175e319e83d8", "F01", "/", Category = "城市空间监测", Remark = "检查学校层高等院校是否完整，以及是否一致。")]
    [VersionAttribute("李明", "20240612", "高等院校完整，一致性检查。")]
    class CollegesOp : CheckOperator
    {
        /// <summary>
        /// 学校检查的表格名称
        /// </summary>
        private string _CollegesSheetName = "Sheet1";

        /// <summary>
        /// 检查对象（学校图层）。
        /// </summary>
        [ParameterAttribute(name: "检查对象", valueType: typeof(GeoObjectValue), category: "常规设置", description: "学校面图层", parameterType: enumParameterType.SingleFeatureClass, CategoryDisplayOrder = 1, DisplayOrder = 1)]
        [GeoObjectDefaultValue(false,true,enumDatasetType.GeoPolygon)]
        public GeoObjectValue CheckObject { get; set; }

        /// <summary>
        /// 学校配置文件
        /// </summary>
        [ParameterAttribute(name: "全国高等院校列表文件", valueType: typeof(string), category: "常规设置", description: "包含全国高等院校数据的excel文件",parameterType:enumParameterType.File, CategoryDisplayOrder = 1, DisplayOrder = 2)]
        public string CollegesConfigFile { get; set; }


        /// <summary>
        /// 是否检查多余采集
        /// </summary>
        [ParameterAttribute(name: "是否检查多余采集", valueType: typeof(bool), category: "常规设置", description: "勾选后，检查数据中采集的学校与高校名单对比后多余采集的学校", parameterType: enumParameterType.Boolean, CategoryDisplayOrder = 1, DisplayOrder = 3)]
        [ParameterDefaultValue(true)]
        public bool IsCheckExcessive { get; set; }

        /// <summary>
        /// Returns false when the spreadsheet is missing or anything throws; errors are logged
        /// rather than raised, and findings go into RecordCollection instead of being returned.
        /// </summary>
        public bool CollegesCheck()
        {
            try
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Unknown, enumMessageType.Info, "高等院校完整性检查开始执行...", 10);


                if (!File.Exists(CollegesConfigFile))
                {
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Unknown, enumMessageType.Error, CollegesConfigFile + "文件不存在", 90);
                    return false;
                }

                //获取高校名称列表(后续同时判断市级、县级)
                DataTable allCollegesTable = ExcelHelper.ImportExcel(CollegesConfigFile, _CollegesSheetName, true);
                // The first six characters of the data source name are taken as the region code,
                // so a shorter name throws and ends in the catch below. A code ending in 00 counts
                // as a city, e.g. 320100 gives City and 320102 stays County.
                string regionCode = CurrentCheckDataSource.Name.Substring(0, 6);
                enumRegionLevel regionLevel = enumRegionLevel.County;
                if (regionCode.EndsWith("00"))
                {
                    regionLevel = enumRegionLevel.City;
                }
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Unknown, enumMessageType.Info, "获取行政区代码" + regionCode + "下所有高校...", 30);
                //筛选出所在地是所在市下到县
                var filteredRows = new List<DataRow>();
                // Rows are first matched on the parent city code, e.g. 320102 gives 320100; only
                // when no row matches the city does the filter fall back to the region code
                // itself, so a county whose city has rows is compared against the whole city's
                // list.
                var cityCode = regionCode.Substring(0, 4) + "00";
                filteredRows.AddRange(allCollegesTable.Select("所在地行政区代码 = " + cityCode).ToList());
                if (filteredRows.Count < 1)
                {
                    filteredRows.AddRange(allCollegesTable.Select("所在地行政区代码 = " + regionCode).ToList());
                }

                //使用ComReleaser 在模块中跟踪创建的COM组件对象，在需要时一齐删除
                using (ComReleaser cr = new ComReleaser())
                {
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Unknown, enumMessageType.Info, "打开图层，查询采集高校...", 50);

                    //打开图层，查询CC=08H211 所有高校，形成文本列表
                    IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                    IWorkspace workspace = workspaceFactory.OpenWorkspace(CurrentCheckDataSource.FullPath);
                    cr.ManageLifetime(workspace);//要保证局部变量workspace在程序结束时也被删除，实现ManageLifetime方法，并调用传值
                    cr.ManageLifetime(workspaceFactory);

                    List<string> collegeNames = new List<string>();
                    foreach (var value in CheckObject.DatasetObjects)
                    {
                        //获取数据集
                        IFeatureClass pFC = workspace.OpenFeatureClass(value.Name);//value.name获取到名称后，可以直接获取图层。以名称的方式获取图层。
                        // A feature class without a NAME field is skipped; it is registered with
                        // the releaser before the skip, so its handle is still freed when the
                        // using block ends.
                        var nameFieldIndex = pFC.FindField("NAME");
                        cr.ManageLifetime(pFC);
                        if (nameFieldIndex < 0) continue;
                        IQueryFilter queryFilter = new QueryFilterClass();
                        // The per-dataset filter is wrapped in parentheses so an OR inside it
                        // cannot widen the CC = '08H211' restriction.
                        if (!string.IsNullOrWhiteSpace(value.Wherecause))
                        {
                            queryFilter.WhereClause = "CC = '08H211' and (" + value.Wherecause + ")";
                        }
                        else
                        {
                            queryFilter.WhereClause = "CC = '08H211'";
                        }

                        // A recycling cursor reuses one feature object for every row, so each name
                        // is copied into a string inside the loop before NextFeature is called
                        // again.
                        IFeatureCursor featureCursor = pFC.Search(queryFilter, true);
                        IFeature pFeature = null;
                        while ((pFeature = featureCursor.NextFeature()) != null)
                        {
                            // A null NAME becomes an empty string and still enters the list, so it
                            // takes part in the excess comparison.
                            string name = pFeature.Value[nameFieldIndex]?.ToString() ?? "";
                            collegeNames.Add(name);
                        }

                        if (pFeature != null)
                        {
                            ComReleaser.ReleaseCOMObject(pFeature);
                        }
                        if (featureCursor != null)
                        {
                            // The cursor is released at the end of each dataset instead of waiting
                            // for the releaser.
                            ComReleaser.ReleaseCOMObject(featureCursor);
                        }
                    }

                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Unknown, enumMessageType.Info, "高校完整性，一致性对比检查...", 70);

                    // Both comparisons use this region list, and String.Contains matches
                    // ordinally, so case, spacing or character-width differences prevent a match.
                    var filterColleges = filteredRows.Select(t=>t["学校名称"].ToString()).ToList();
                    // County-level data sources skip the missing-college check and can only
                    // produce excess findings.
                    if (regionLevel == enumRegionLevel.City)
                    {
                        //两两对比，同时根据 市级、县级去筛选
                        var notFindColleges = filterColleges.Where(t => collegeNames.Find(f => f.Contains(t)) == null).ToList();
                        // A listed college counts as captured when any captured name contains it,
                        // e.g. the entry "ABC" is matched by a captured name "ABC East Campus".
                        foreach (var college in notFindColleges)//漏采
                        {
                            var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.FileError, college + "未采集。", 1, null);
                            this.RecordCollection.Add(record);
                        }
                    }
                    if (IsCheckExcessive)
                    {
                        //查找多采，只有以下两种情况:录错名称、采集了其它范围情况下的学校
                        var allColleges = allCollegesTable.AsEnumerable().Select(t=>t["学校名称"].ToString()).ToList();
                        // A captured name is reported when it contains no name from the
                        // region's rows or no name from the whole national sheet.
                        var notFindColleges = collegeNames.Where(t => filterColleges.Find(m => t.Contains(m)) == null || allColleges.Find(m => t.Contains(m)) == null).Select(t=>t).ToList();
                        // If the region filter found no rows, every captured name is reported
                        // here, because no region name can be contained in it.
                        foreach (var college in notFindColleges)//多采
                        {
                            var record = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.FileError, "该区域内未在高校名单中找到"+ college+"，疑是高校名称填写错误、分校情况、多采集情况。", 1, null);
                            this.RecordCollection.Add(record);
                        }
                    }

                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Unknown, enumMessageType.Info, "对比完成，即将输出结果...", 80);

                }
                // True only means the comparison ran; findings may still have been recorded.
                return true;
            }
            catch (Exception ex)
            {
                Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Unknown, enumMessageType.Error, "检查失败。原因：" + ex.Message + ";位置：" + ex.StackTrace, 90);
                return false;
            }
        }

    /// <summary>
    /// Validity depends only on whether the rule's parameters parse; errorMsg carries the parser's
    /// message.
    /// </summary>
    public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
    {
        if (!this.ParseRuleParameter(checkRule, out errorMsg))
        {
            return false;
        }
        return true;
    }

    public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            // Records left from an earlier call are discarded without being written.
            this.RecordCollection.Clear();
            this.CurrentCheckDataSource = checkDataSource;

            bool isCheckRight = false;

            try
            {
                foreach (ICheckRule checkRule in ruleCollection)
                {
                    // Reset to true for each rule, so the outcome after the loop reflects the last
                    // rule processed; a parse failure leaves it true and adds an error record
                    // instead.
                    isCheckRight = true;
                    this.CurrentCheckRule = checkRule;
                    this.CurrentCheckDataSource = checkDataSource;
                    // The previous rule's records are written before they are cleared at the start
                    // of each rule.
                    if (this.RecordCollection.RecordCount > 0) this.CheckRecordWriter.Write(this.RecordCollection);
                    this.RecordCollection.Clear();

                    Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Unknown, enumMessageType.Info, "规则" + this.CurrentCheckRule.Name + "开始检查...", 0);

                    string errorMsg;
                    if (this.ParseRuleParameter(checkRule, out errorMsg)) //规则参数解析
                    {
                        //开始检查
                        isCheckRight = this.CollegesCheck();
                    }
                    else
                    {
                        string message = "参数解析异常，原因：" + errorMsg;
                        ICheckRecord record = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error, enumFaultType.FileError, message, 1, null);
                        this.RecordCollection.Add(record);
                        Log(this.CurrentCheckDataSource, checkRule, enumOperatorState.Error, enumMessageType.Warning, message, 90);
                    }
                }
            }
            catch (Exception ex)  
            {
                // An exception here stops the loop, so any remaining rules are not checked.
                // CollegesCheck catches its own exceptions, so this handler sees failures from
                // parsing, logging or writing.
                string message = this.CurrentCheckRule.Name + "检查异常，原因：" + ex.Message;
                ICheckRecord record = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.FatalError, enumFaultType.FileError, message + "。", 1, null);
                this.RecordCollection.Add(record);
                Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Error, enumMessageType.Error, message + "，位置：" + ex.StackTrace + "。", 90);
            }

            // A summary record is added only when the last rule left RecordCollection empty: an OK
            // record on success, or a generic error pointing to the log on failure.
            if (isCheckRight)
            {
                if (this.RecordCollection.RecordCount == 0)
                {
                    string message = "没有错误";
                    ICheckRecord record = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.OK, enumFaultType.FileError, message, 0, null);
                    this.RecordCollection.Add(record); 
                }

            }
            else
            {
                if (this.RecordCollection.RecordCount == 0)
                {
                    string message =  "检查异常结束，请参考日志获取异常信息";
                    ICheckRecord record = CheckRecord.Create(this.CurrentCheckDataSource, this.CurrentCheckRule, enumRecordType.Error, enumFaultType.FileError, message, 1, null);
                    this.RecordCollection.Add(record);
                }
            }

            Log(this.CurrentCheckDataSource, this.CurrentCheckRule, enumOperatorState.Finished, enumMessageType.Info, "规则" + this.CurrentCheckRule.Name + "检查结束", 100);

            // The last rule's records are written here, because the loop writes a rule's records
            // only when the next rule begins.
            this.CheckRecordWriter.Write(this.RecordCollection);
            this.RecordCollection.Clear();  // 防止记录重复输出

        }
    }

    /// <summary>
    /// Region levels with display names; CollegesCheck assigns only City or County, taken from the
    /// last two digits of the region code.
    /// </summary>
    public enum enumRegionLevel
    {
        [Display(Name = "省")]
        Province=1,

        [Display(Name = "市")]
        City=2,

        [Display(Name = "县")]
        County =3,
    }
}
