/*
 * Runs a data-check task described by a JSON file. Main binds the ArcGIS Engine license and reads
 * the task named by its single argument. Execute then runs each rule in order: it loads the rule's
 * operator plug-in, wires in converters and executes it against the task's one check object.
 * Progress, messages and operator log events are each wrapped in a RunInfo, serialized to JSON and
 * pushed upward by one route: through MessageEvent when IsSingleThread is set, otherwise as one
 * console line each. AppInfo holds the shared state: the current task id and, while a rule runs,
 * the current check object.
 */
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Exception;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Base.Run;
using DRAMELIO.Frame.Check;
using DRAMELIO.Frame.Check.Converter;
using DRAMELIO.Frame.Check.Instance;
using DRAMELIO.Frame.Check.Tool;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace DRAMELIO.Frame.Run
{
    public class Program
    {
        /// <summary>
        /// Receives each pushed item as one serialized RunInfo JSON string.
        /// </summary>
        public delegate void MessageEventHandler(string message);
        
        /// <summary>
        /// Chooses the output route for every pushed item and whether Main ends the process. When
        /// true, items go to MessageEvent and Main returns instead of calling Environment.Exit, so
        /// a host calling Main in-process must set this and subscribe first.
        /// </summary>
        public static bool IsSingleThread { get; set; }

        /// <summary>
        /// Raised only in single-thread mode; with no subscriber the items are dropped, since each
        /// writer invokes it with the null-conditional operator.
        /// </summary>
        public static event MessageEventHandler MessageEvent;

        /// <summary>
        /// Runs Main's thread in a single-threaded COM apartment, the threading model the ArcGIS
        /// Engine COM components expect.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            //imodule控制台启动时必须初始化arcEngine许可
            WriteMessage("启动检查进程:" + System.Diagnostics.Process.GetCurrentProcess().ProcessName);
            // Any exception escaping the license check, task loading or Execute is reported as a
            // Fatal message plus an Error task state at 100, and on that path Environment.Exit is
            // not called.
            try
            {
                // The license binding comes first, so no task is read when the ArcGIS runtime
                // cannot be bound.
                CheckLicense();

                //检查输入参数数量是否为1（检查任务文件名称，无扩展名，不含路径）
                if (args == null || args.Length != 1)
                {
                    // A bad argument count sends two items: a Fatal message and the Error task
                    // state, marked 100 so the receiver treats the task as ended.
                    WriteMessage("输入参数数量不等于1，无法启动自动检查器！", EnumResultType.Fatal);
                    WriteCheckProgress(EnumTaskState.Error, "检查器启动参数数量不正确！", 100);
                    return;
                }

                // Task files live under the user's local application data folder, in
                // DRAMELIO\Tasks, named by the single argument with .json appended, so the
                // argument must be a bare name without path or extension.
                string taskDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\DRAMELIO\";

                //确认输入任务的配置文件存在
                string configFile = taskDir + @"\Tasks\" + args[0] + @".json";
                // A missing task file ends the run the same way as a bad argument count, without
                // throwing.
                if (!File.Exists(configFile))
                {
                    WriteMessage("执行配置文件不存在:" + configFile, EnumResultType.Fatal);
                    WriteCheckProgress(EnumTaskState.Error, "执行配置文件不存在！", 100);
                    return;
                }
                var encoding = configFile.GetFileEncoding();
                // The file is read as UTF-8 whatever its bytes hold. It must deserialize to a
                // CheckInfo whose CheckObject and CheckRules are set, since both are read straight
                // after.
                var checkInfo = JsonConvert.DeserializeObject<CheckInfo>(File.ReadAllText(configFile, System.Text.Encoding.UTF8));
                WriteMessage(string.Format("开始检查数据{0}，共{1}条规则。", checkInfo.CheckObject.Name, checkInfo.CheckRules.Count));
                var codingInfo = new AppInfo(checkInfo.ProjectType);
                // Stored statically so CheckOperator_CheckStateChanged can stamp each operator log
                // entry with the task id.
                AppInfo.CurTaskId = checkInfo.TaskTd;
                Execute(checkInfo);
                WriteMessage("检查器执行正常结束。");
                // In process mode the exit code is 0 after a normal finish; in single-thread mode
                // the host keeps running.
                if (!IsSingleThread)
                    Environment.Exit(0);
            }
            catch (Exception ex)
            {
                // The stack trace travels inside the message text, so the receiver gets the
                // failure location without a separate field.
                WriteMessage("检查器执行异常,原因" + ex.Message + ",位置" + ex.StackTrace, EnumResultType.Fatal);
                WriteCheckProgress(EnumTaskState.Error, "检查异常：" + ex.Message, 100);
            }
        }

        #region 许可证验证

        /// <summary>
        /// 许可证检查
        /// </summary>
        public static void CheckLicense()
        {
            try
            {
                //许可绑定
                ESRI.ArcGIS.RuntimeManager.Bind(ESRI.ArcGIS.ProductCode.Engine);
                FrmLicense form = new FrmLicense();
            }
            catch (System.DllNotFoundException dllExp)
            {
                // A missing native library during binding is rethrown as
                // GisProductNotFoundException, which Main's catch reports as Fatal.
                throw new GisProductNotFoundException(dllExp, "");
            }
        }
        #endregion

        #region 算子相关

        /// <summary>
        /// 加载算子
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="handler"></param>
        /// <returns></returns>
        public static DRAMELIO.Check.CheckOperator LoadDll(string filePath, EventHandler<DRAMELIO.Check.CheckStateChangedEventArgs> handler)
        {
            var assembly = Assembly.LoadFrom(filePath);
            List<Type> types = assembly.GetTypes().ToList();
            // The first type carrying OperatorAttribute, not counting inherited attributes, is
            // taken. When no type has it, type is null and Activator.CreateInstance throws, which
            // Execute's per-rule catch reports as a rule failure.
            var type = types.Find(s => s.GetCustomAttributes(typeof(DRAMELIO.Check.OperatorAttribute), false).Length > 0);
            // The type needs a public parameterless constructor and must derive from
            // CheckOperator, or the creation or the cast throws.
            var check = (DRAMELIO.Check.CheckOperator)Activator.CreateInstance(type);
            // The handler is attached before returning, so state events from the operator's first
            // step reach the caller.
            if (handler != null)
                check.CheckStateChanged += handler;
            //清空算子读取器缓存
            OperatorDllReader.Dispose();
            return check;
        }
        #endregion

        #region 构造检查信息载体
        /// <summary>
        /// 构建检查数据源对象
        /// </summary>
        /// <param name="checkObjects"></param>
        /// <returns></returns>
        public static CheckDataSourceCollection CreateDataSources(List<CheckObject> checkObjects)
        {
            // Builds one data source per check object, in input order, with the same format rules
            // as CreateDataSource.
            var resList = new List<CheckDataSource>();
            foreach (var c in checkObjects)
            {
                DRAMELIO.Check.enumCheckDataSourceType type;
                var format = c.Path.GetFormat();
                // File geodatabases and GeoPackages are opened as workspaces; every other format
                // is treated as a single file. The format name is passed upper-cased, a file
                // geodatabase as GDB, the name the operators read.
                if (format == EnumFileFormat.FileGDB || format == EnumFileFormat.Gpkg)
                    type = DRAMELIO.Check.enumCheckDataSourceType.ENSE_CHECK_DSTYPE_WORKSPACE;
                else
                    type = DRAMELIO.Check.enumCheckDataSourceType.ENSE_CHECK_DBTYPE_FILE;
                // Example: a .gpkg path becomes a workspace named GPKG and a file geodatabase a
                // workspace named GDB. Any other format becomes a file source named by its
                // upper-cased enum name.
                var dataSource = new DRAMELIO.Frame.Check.Instance.CheckDataSource(c.Id, c.Path, type, format == EnumFileFormat.FileGDB ? "GDB" : format.ToString().ToUpper());
                resList.Add(dataSource);
            }
            var dataSources = new CheckDataSourceCollection(resList);
            return dataSources;
        }

        /// <summary>
        /// 构建检查数据源对象
        /// </summary>
        /// <param name="dataObject"></param>
        /// <returns></returns>
        public static CheckDataSource CreateDataSource(CheckObject dataObject)
        {
            DRAMELIO.Check.enumCheckDataSourceType type;
            // Maps the path's format exactly as CreateDataSources does; Execute calls this once
            // per rule, so each rule gets its own data source object.
            var format = dataObject.Path.GetFormat();
            if (format == EnumFileFormat.FileGDB || format == EnumFileFormat.Gpkg)
                type = DRAMELIO.Check.enumCheckDataSourceType.ENSE_CHECK_DSTYPE_WORKSPACE;
            else
                type = DRAMELIO.Check.enumCheckDataSourceType.ENSE_CHECK_DBTYPE_FILE;
            var dataSource = new DRAMELIO.Frame.Check.Instance.CheckDataSource(dataObject.Id, dataObject.Path, type, format == EnumFileFormat.FileGDB ? "GDB" : format.ToString().ToUpper());
            return dataSource;
        }

        /// <summary>
        /// 构建检查规则对象集合
        /// </summary>
        /// <param name="checkRules"></param>
        /// <returns></returns>
        public static CheckRuleCollection CreateCheckRuleCollection(List<Base.Object.CheckRule> checkRules)
        {
            // Each rule's Parameter must be a JSON array of name/value entries, which become
            // CheckParameters in array order.
            var ruleCollection = new CheckRuleCollection();
            foreach (var t in checkRules)
            {
                var configList = JsonConvert.DeserializeObject<List<Base.Entity.RuleValue>>(t.Parameter);
                var collection = new CheckParameterCollection();
                foreach (var config in configList)
                {
                    // A null value becomes an empty string, and a non-string value is turned into
                    // text with ToString.
                    string value = (config.Value ?? "").ToString();
                    // Line breaks are removed, not replaced, so "a\r\nb" reaches the operator as
                    // "ab".
                    value = value.Replace("\r", "");
                    value = value.Replace("\n", "");
                    collection.Add(new CheckParameter(config.Name, value));
                }
                // The operator id travels with the rule, but Execute still picks the operator
                // itself from OperatorReader.
                ruleCollection.Add(new DRAMELIO.Frame.Check.Instance.CheckRule(t.Id, t.Name, collection, t.OperatorId));
            }
            return ruleCollection;
        }
        #endregion

        #region private function
        /// <summary>
        /// 批量检查
        /// </summary>
        private static void Execute(CheckInfo checkInfo)
        {
            //全局配置
            DRAMELIO.Check.ExecuteEnvironment.SetTempDirectory(AppInfo.TempDataDir);
            // These converters are set globally before any operator runs and are shared by all
            // rules of the task.
            DRAMELIO.Check.ExecuteEnvironment.SetLocationGeometryConverter(new GeometryEntityConverter());
            DRAMELIO.Check.ExecuteEnvironment.SetGeoObjectValueConverter(new GeoObjectValueConverter());
            DRAMELIO.Check.ExecuteEnvironment.SetFieldCollectionConverter(new FieldCollectionConverter());

            // A copy of the registered operator list is taken once and searched for every rule.
            var operatorInfos = new List<Base.Entity.OperatorInfo>(OperatorReader.OperatorInfos);
            var ids = checkInfo.CheckRules.ConvertAll(v => v.OperatorId);
            ids = ids.Distinct().ToList();
            // One is added so progress never reaches 100 inside the loop. With 4 rules the divisor
            // is 5: rule 1 reports floor(1/5*100) = 20 and rule 4 reports 80, and only the final
            // Finished state carries 100.
            var checkRuleCount = checkInfo.CheckRules.Count + 1;
            int index = 0;
            WriteMessage("开始检查数据[" + checkInfo.CheckObject.Name + "]...");
            foreach (var checkRule in checkInfo.CheckRules)
            {
                index++;
                double checkProgress = Math.Floor(index * 1.0 / checkRuleCount * 100);
                // The task progress is sent before the rule starts, so it counts rules begun, not
                // rules completed.
                WriteCheckProgress(Base.Enum.EnumTaskState.Checking, "检查中", checkProgress);
                //规则正在执行检查中
                WriteRuleProgress(Base.Enum.EnumRuleState.Checking, checkRule.Id, 0);
                try
                {
                    WriteMessage("开始检查规则[" + checkRule.Name + "]...");
                    //根据检查对象创建检查数据源对象
                    var operatorInfo = operatorInfos.Find(s => s.Id.Equals(checkRule.OperatorId, StringComparison.CurrentCultureIgnoreCase));
                    // A rule whose operator id is not registered is reported as Failed and
                    // skipped. The continue still runs the finally block, so Finished follows for
                    // that rule too.
                    if (operatorInfo == null)
                    {
                        WriteMessage("规则[" + checkRule.Name + "]的检查算子不存在。", Base.Enum.EnumResultType.Error);
                        WriteRuleProgress(Base.Enum.EnumRuleState.Failed, checkRule.Id, 100);
                        continue;
                    }
                    // Source and rule collection are rebuilt per rule, each with a single entry,
                    // so one operator run covers exactly one rule on the task's one check object.
                    var dataSource = CreateDataSource(checkInfo.CheckObject);
                    var rules = CreateCheckRuleCollection(new List<Base.Object.CheckRule> { checkRule });
                    //关闭会产生垃圾日志文件，查不到原因
                    DRAMELIO.Check.CheckOperator._LogParameterInformations = false;
                    // The plug-in assembly is loaded and a fresh operator instance created for
                    // every rule, even when several rules share one operator file;
                    // Assembly.LoadFrom returns the already loaded assembly for the same path
                    // rather than loading it twice, and finds the operator libraries it uses
                    // beside it.
                    var check = LoadDll(operatorInfo.FilePath, new EventHandler<DRAMELIO.Check.CheckStateChangedEventArgs>(CheckOperator_CheckStateChanged));
                    // Every parse and build tool is set on the operator before Execute, and each
                    // rule gets new tool instances.
                    check.SetCheckRecordWriter(new CheckRecordWriter());
                    check.SetConfigValueParseTool(new ConfigValueConverter());
                    check.SetFaultDescriptionBuildTool(new FaultDescriptionConverter());
                    check.SetSpacialDataParseTool(new SpacialDataConverter());
                    check.SetTemplateDataParseTool(new TemplateDataConverter());
                    check.SetOutterDataParseTool(new OutDataConverter());
                    check.SetProjectParameterParseTool(new ProjectParametersConverter());

                    // Set only for the span of this operator's Execute and cleared in the finally
                    // block, so the static holds the object just while a rule runs.
                    AppInfo.CurCheckObject = checkInfo.CheckObject;
                    check.Execute(new CheckDataSourceCollection(new List<CheckDataSource> { dataSource }), rules);
                    WriteMessage("完成规则[" + checkRule.Name + "]的检查。");
                }
                catch (Exception ex)
                {
                    // A failing rule does not stop the loop: the error is logged with its stack
                    // trace and the remaining rules still run.
                    WriteMessage("规则[" + checkRule.Name + "]检查异常:" + ex.Message +",位置"+ex.StackTrace, Base.Enum.EnumResultType.Error);
                    // A failed rule sends two states: Failed here and then Finished from the
                    // finally block.
                    WriteRuleProgress(Base.Enum.EnumRuleState.Failed, checkRule.Id, 100);
                }
                finally
                {
                    // Every rule ends with a Finished state at 100, whether it succeeded, failed
                    // or was skipped.
                    WriteRuleProgress(Base.Enum.EnumRuleState.Finished, checkRule.Id, 100);
                    AppInfo.CurCheckObject = null;
                    // A full collection followed by a wait for finalizers after each rule lets
                    // objects left by the operator be finalized before the next rule loads.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
            }
            WriteMessage("完成检查数据[" + checkInfo.CheckObject.Name + "]的检查。");
            // Sent after the loop even when every rule failed, since per-rule errors are caught
            // inside it.
            WriteCheckProgress(Base.Enum.EnumTaskState.Finished, "检查完成。", 100);
        }

        

        /// <summary>
        /// 应用程序非UI线程未处理异常处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Only Exception payloads are reported, as Fatal; any other object is ignored.
            if (e.ExceptionObject is Exception ex)
            {
                WriteMessage("检查器非UI线程异常,原因" + ex.Message + ",位置" + ex.StackTrace, EnumResultType.Fatal);
            }
        }
        #endregion

        #region 下层主动向上级软件推送信息
        /// <summary>
        /// 推送任务进度信息
        /// </summary>
        /// <param name="taskState"></param>
        /// <param name="message"></param>
        /// <param name="progressValue"></param>
        private static void WriteCheckProgress(EnumTaskState taskState, string message, double progressValue)
        {
            // Task state items carry the state, a text and a progress value from 0 to 100.
            var runInfo = new RunInfo()
            {
                Type = EnumRunType.TaskState,
                Data = new RunCheckState(taskState, message, progressValue)
            };
            string info = JsonConvert.SerializeObject(runInfo);
            // Same route as every writer here: the event in single-thread mode, otherwise one JSON
            // object per console line.
            if (IsSingleThread)
            {
                MessageEvent?.Invoke(info);
            }
            else
            {
                Console.WriteLine(info);
            }
        }

        /// <summary>
        /// 推送规则进度信息
        /// </summary>
        /// <param name="enumRuleState"></param>
        /// <param name="ruleId"></param>
        /// <param name="progressValue"></param>
        private static void WriteRuleProgress(EnumRuleState enumRuleState, string ruleId, double progressValue)
        {
            // Rule state items identify the rule only by its id.
            var runInfo = new RunInfo()
            {
                Type = EnumRunType.RuleState,
                Data = new RunRuleState(enumRuleState, ruleId, progressValue)
            };
            string info = JsonConvert.SerializeObject(runInfo);
            if (IsSingleThread)
            {
                MessageEvent?.Invoke(info);
            }
            else
            {
                Console.WriteLine(info);
            }
        }

        /// <summary>
        /// 推送消息信息
        /// </summary>
        /// <param name="message"></param>
        /// <param name="enumLogType"></param>
        private static void WriteMessage(string message, EnumResultType enumLogType = EnumResultType.Info)
        {
            // Messages default to Info unless a level is passed.
            var runInfo = new RunInfo()
            {
                Type = Base.Run.EnumRunType.Message,
                Data = new RunMessage(message, enumLogType)
            };
            string info = JsonConvert.SerializeObject(runInfo);
            if (IsSingleThread)
            {
                MessageEvent?.Invoke(info);
            }
            else
            {
                Console.WriteLine(info);
            }
        }

        /// <summary>
        /// 页面绑定算子进度信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void CheckOperator_CheckStateChanged(object sender, DRAMELIO.Check.CheckStateChangedEventArgs e)
        {
            // Events without a rule are dropped. When a rule is present, e.CheckDataSource must be
            // set too, because its Id and Name are read.
            if (e.CheckRule != null)
            {
                // The timestamp is local time, and the task id comes from AppInfo.CurTaskId set in
                // Main.
                var checkLogOutput = new CheckLog()
                {
                    CreateTime = DateTime.Now,
                    RuleId = e.CheckRule.Id,
                    RuleName = e.CheckRule.Name,
                    Message = e.Message,
                    Progress = e.Progress,
                    LogType = EnumResultType.Info,
                    TaskId = AppInfo.CurTaskId,
                    ObjectId = e.CheckDataSource.Id,
                    ObjectName = e.CheckDataSource.Name
                };
                // Error, Warning and Performance map to Error, Warning and Timer; any other
                // message type keeps the Info default set above.
                switch (e.MessageType)
                {
                    case DRAMELIO.Check.enumMessageType.Error:
                        checkLogOutput.LogType = EnumResultType.Error;
                        break;
                    case DRAMELIO.Check.enumMessageType.Warning:
                        checkLogOutput.LogType = EnumResultType.Warning;
                        break;
                    case DRAMELIO.Check.enumMessageType.Performance:
                        checkLogOutput.LogType = EnumResultType.Timer;
                        break;
                }
                // Log items are pushed by the same route as the other writers.
                var runInfo = new RunInfo()
                {
                    Type = EnumRunType.Log,
                    Data = new RunLog(checkLogOutput)
                };
                string info = JsonConvert.SerializeObject(runInfo);
                if (IsSingleThread)
                {
                    MessageEvent?.Invoke(info);
                }
                else
                {
                    Console.WriteLine(info);
                }
            }
        }
        #endregion
    }
}
