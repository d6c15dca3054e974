/*
 * Builds the base for check operators. Classes marked with OperatorAttribute are found by
 * reflection in DLL files, created once each and kept in a static registry keyed by their ID. A
 * host attaches output and parsing tools through the Set methods, can confirm them with
 * CheckOperatorValidity, then calls Execute with data sources and rules. The base loop records the
 * current data source and hands each one to the subclass's abstract Execute. Subclasses fill their
 * ParameterAttribute properties from a rule with ParseRuleParameter and report progress through
 * Log, which raises CheckStateChanged under one lock shared by every operator.
 */
namespace DRAMELIO.Check
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Security;
    using System.Security.Permissions;
    using System.Text;

    using Newtonsoft.Json;

    public abstract class CheckOperator:IDisposable
    {
         /// <summary>
         /// Static, so this one lock serialises CheckStateChanged notifications from all operator
         /// instances, not just from one.
         /// </summary>
         private static readonly object _mLockObj = new object();
      
        #region 属性
        /// <summary>
        /// A live view of the registry filled by LoadFromFile. Enumerating it while LoadFromFile or
        /// Clear changes the dictionary throws the usual collection-modified
        /// InvalidOperationException.
        /// </summary>
        public static IEnumerable<CheckOperator> Operators
        {
            get { return CheckOperator._OperatorDictionary.Values; }
        }

        /// <summary>
        /// The public Execute sets this before each data source is handed to the subclass and
        /// resets it to null at the end. The short Log overload and ParseRuleParameter read it.
        /// </summary>
        public ICheckDataSource CurrentCheckDataSource { get; protected set; }

        /// <summary>
        /// The base class only ever resets this to null, after each data source. Assigning it is
        /// left to subclasses through the protected setter, and the short Log overload reports
        /// whatever it holds.
        /// </summary>
        public ICheckRule CurrentCheckRule { get; protected set; }

        /// <summary>
        /// LoadFromFile fills the identity properties from the OperatorAttribute. Version comes
        /// from the assembly name, so all operators loaded from one DLL report the same version.
        /// </summary>
        public String Author { get; internal set; }

        public String Name { get; internal set;}

        public String Id { get; internal set; }

        /// <summary>
        /// 算子的版本
        /// </summary>
        public Version Version { get; internal set; }

        public string Description { get; internal set; }

        /// <summary>
        /// Starts as a CheckRecordCollection from the constructor. Reset empties it, and
        /// StopByException replaces its contents with a single warning record.
        /// </summary>
        public virtual ICheckRecordCollection RecordCollection { get; private set; }

        /// <summary>
        /// Static switch covering every operator. When true, ParseRuleParameter logs each matched
        /// parameter's name and its raw, unresolved value as an information message.
        /// </summary>
        public static bool _LogParameterInformations = false;
        #endregion

        #region 算子输出工具
        /// <summary>
        /// Tools injected by the Set methods below, and any of them may be null. ParseRuleParameter
        /// skips template, configuration and outer-data resolution when those tools are null, but
        /// records an error for a special-object parameter when SpacialDataParseTool is missing.
        /// </summary>
        protected ICheckRecordWriter CheckRecordWriter { get; private set; }
        protected ITemplateDataParseTool TemplateDataParseTool { get; private set; }
        protected ISpecialDataParseTool SpacialDataParseTool { get; private set; }
        protected IConfigValueParseTool ConfigValueParseTool { get; private set; }
        protected IFaultDescriptionBuildTool FaultDescriptionBuildTool { get; private set; }

        protected IOutterDataParseTool OutterDataParseTool { get; private set; }
        protected IProjectParametersParseTool ProjParameterParseTool { get; private set; }
        /// <summary>
        /// Static and shared by all operators. ExecuteEnvironment.SetTempDirectory assigns it only
        /// after confirming the directory exists.
        /// </summary>
        public static String TempDirectory  = null;

      
        /// <summary>
        /// LoadFromFile attaches the handler it is given here. CheckOperatorValidity fails while no
        /// handler is attached, and Log drops messages silently in that state.
        /// </summary>
        public event EventHandler<CheckStateChangedEventArgs> CheckStateChanged;
        #endregion

        #region 初始化
        /// <summary>
        /// Gives each operator a record collection at once, so Reset and StopByException can use it
        /// before anything else is set up.
        /// </summary>
        protected CheckOperator()
        {
            this.RecordCollection = new CheckRecordCollection();
        }
        protected void CreateRecordCollection()
        {
            Dictionary<string,string> d = new Dictionary<string, string>();
            string file = d[Id];

            var assembly = Assembly.LoadFrom(file);
            var types = assembly.GetTypes();

            foreach (var t in types)
            {
                var obj = assembly.CreateInstance(t.FullName);
                if (obj is ICheckRecordCollection)
                {
                    this.RecordCollection = obj as ICheckRecordCollection;
                }
            }

            if (this.RecordCollection == null)
            {
                RecordCollection = new CheckRecordCollection();
            }
        }

        /// <summary>
        /// 为算子指定记录输出工具
        /// </summary>
        /// <param name="checkRecordWriter"></param>
        public void SetCheckRecordWriter(ICheckRecordWriter checkRecordWriter)
        {
            // StopByException writes through this writer, so it has to be set before an exception
            // record is created. CheckOperatorValidity reports it when null.
            this.CheckRecordWriter = checkRecordWriter;
        }

        /// <summary>
        /// 为算子指定模板数据解析工具
        /// </summary>
        /// <param name="templateDataParseTool">模板数据解析工具</param>
        public void SetTemplateDataParseTool(ITemplateDataParseTool templateDataParseTool)
        {
            this.TemplateDataParseTool = templateDataParseTool;
        }

        /// <summary>
        /// 为算子指定专题资料解析工具
        /// </summary>
        /// <param name="spacialDataParseTool">专题资料解析工具</param>
        public void SetSpacialDataParseTool(ISpecialDataParseTool spacialDataParseTool)
        {
            this.SpacialDataParseTool = spacialDataParseTool;
        }

        /// <summary>
        /// 为算子指定配置值解析工具
        /// </summary>
        /// <param name="configValueParseTool">配置值解析工具</param>
        public void SetConfigValueParseTool(IConfigValueParseTool configValueParseTool)
        {
            this.ConfigValueParseTool = configValueParseTool;
        }

        /// <summary>
        /// 为算子指定错漏信息构建工具
        /// </summary>
        /// <param name="faultDescriptionBuildTool">错漏信息构建工具</param>
        public void SetFaultDescriptionBuildTool(IFaultDescriptionBuildTool faultDescriptionBuildTool)
        {
            this.FaultDescriptionBuildTool = faultDescriptionBuildTool;
        }

        /// <summary>
        /// 为算子指定外部数据解析工具
        /// </summary>
        /// <param name="outterDataParseTool">外部数据解析工具</param>
        public void SetOutterDataParseTool(IOutterDataParseTool outterDataParseTool)
        {
            this.OutterDataParseTool = outterDataParseTool;
        }

        /// <summary>
        /// 为算子指定工程参数解析工具
        /// </summary>
        /// <param name="projectParametersParseTool">工程参数解析工具</param>
        public void SetProjectParameterParseTool(IProjectParametersParseTool projectParametersParseTool)
        {
            this.ProjParameterParseTool = projectParametersParseTool;
        }
        /// <summary>
        /// Empties only the collected records; tools, event handlers, the current data source and
        /// the current rule are left as they are.
        /// </summary>
        public void Reset()
        {
            this.RecordCollection.Clear();
        }
        #endregion

        #region 算子状态变化事件日志
        /// <summary>
        /// Raises CheckStateChanged with an explicit data source and rule. ParseRuleParameter uses
        /// this overload to tag messages with the rule being parsed rather than CurrentCheckRule.
        /// </summary>
        protected void Log(ICheckDataSource currentCheckDataSource, ICheckRule currentCheckRule, enumOperatorState operatorState, enumMessageType msgType, String msg, Int32 progress = 0)
        {
            // Handlers run inside the shared static lock, so a slow handler delays Log calls from
            // every operator on other threads. The same thread can re-enter, because Monitor locks
            // are reentrant.
            lock (_mLockObj)
            {

                if (this.CheckStateChanged != null)
                {
                    this.CheckStateChanged(this, new CheckStateChangedEventArgs()
                        {
                            OperatorState = operatorState,
                            CheckRule = currentCheckRule,
                            CheckDataSource = currentCheckDataSource,
                            MessageType = msgType,
                            Message = msg,
                            Progress = progress
                        });
                }
            }
        }
        /// <summary>
        /// Like the overload above, but takes the data source and rule from CurrentCheckDataSource
        /// and CurrentCheckRule. What it reports therefore depends on where Execute is in its loop.
        /// </summary>
        protected void Log(enumOperatorState operatorState, enumMessageType msgType, String msg, Int32 progress = 0)
        {
            lock (_mLockObj)
            {
                if (this.CheckStateChanged != null)
                {
                    this.CheckStateChanged(this, new CheckStateChangedEventArgs()
                        {
                            OperatorState = operatorState,
                            CheckRule = this.CurrentCheckRule,
                            CheckDataSource = this.CurrentCheckDataSource,
                            MessageType = msgType,
                            Message = msg,
                            Progress = progress
                        });
                }
            }
        }
        #endregion

        #region 算子参数解析
        /// <summary>
        /// Fills this operator's ParameterAttribute-marked properties from the rule's
        /// ParameterCollection. Each value is looked up, resolved through the template,
        /// configuration or special-data tools as its ParameterType requires, converted to the
        /// property's type and assigned by reflection. Conversion problems are collected and joined
        /// into msg, and the method returns true only when there are none. An exception outside the
        /// inner resolution step stops the loop, is logged and returns false, and properties
        /// assigned before it keep their new values.
        /// </summary>
        protected Boolean ParseRuleParameter(ICheckRule checkRule, out String msg)
        {
            var errorList = new List<string>();
            // GetProperties returns only public properties of the runtime subclass, so only public
            // parameter properties are filled.
            PropertyInfo[] propInfos = this.GetType().GetProperties();
            try
            {
                for (int i = 0; i < propInfos.Length; i++)
                {
                    // Only the first ParameterAttribute is used. Properties without one are not
                    // parameters and are left untouched.
                    object[] atts = propInfos[i].GetCustomAttributes(typeof(ParameterAttribute), true);
                    if (atts == null || atts.Length < 1)
                        continue;
                    ParameterAttribute paramterAtt = atts[0] as ParameterAttribute;
                    String name = propInfos[i].Name;
                    // The lookup tries the property's own name first, then the attribute's Name.
                    // For example, a property Tolerance whose attribute name is 容差 is found under
                    // either key. With neither key present, the property is skipped and keeps its
                    // current value.
                    if (!checkRule.ParameterCollection.Contains(name))
                    {
                        name = paramterAtt.Name;
                    }

                    // 不同语言,这里需要获取类属性的默认名称
                    if (!checkRule.ParameterCollection.Contains(name))
                    {
                        continue;
                    }
                    String parameterValue = checkRule.ParameterCollection[name].Value;
                    
                    // 如果指示要记录参数信息,则记录参数信息
                    if (CheckOperator._LogParameterInformations)
                    {
                        Log(this.CurrentCheckDataSource, checkRule, enumOperatorState.Running, enumMessageType.Infomation,
                            "参数名称:" + paramterAtt.Name + ",参数值:" + parameterValue, 0);
                    }
                    //解析资料路径
                    try
                    {
                        // Template data files are resolved to a full name only when the template
                        // tool is set; otherwise the raw value passes through.
                        if (this.TemplateDataParseTool != null && paramterAtt.ParameterType == enumParameterType.TemplateDataFile)
                        {
                            parameterValue = this.TemplateDataParseTool.ParseFullName(parameterValue);
                        }

                        //配置文件、配置项、配置目录、配置文件
                        if (this.ConfigValueParseTool != null && paramterAtt.ParameterType > enumParameterType.NormalValue && paramterAtt.ParameterType < enumParameterType.IntVariable)
                        {
                            // Reached only for parameter types ordered strictly between
                            // NormalValue and IntVariable in enumParameterType. Both the
                            // configuration and outer-data tools receive the current data source
                            // before ParseValue runs.
                            if (this.ConfigValueParseTool != null)
                            {
                                this.ConfigValueParseTool.UpdateCurrentCheckDataSource(this.CurrentCheckDataSource);
                            }
                            if (this.OutterDataParseTool != null)
                            {
                                this.OutterDataParseTool.UpdateCurrentCheckDataSource(this.CurrentCheckDataSource);
                            }
                            parameterValue = this.ConfigValueParseTool.ParseValue(parameterValue);
                            // ConfigFolder fallback: a blank result, or one naming no existing
                            // directory, becomes the folder that holds the current data source, so
                            // C:\work\a.mdb gives C:\work. With no current data source, the
                            // resolved value stays.
                            if (paramterAtt.ParameterType == enumParameterType.ConfigFolder && (String.IsNullOrWhiteSpace(parameterValue) || !Directory.Exists(parameterValue)))
                            {
                                if (this.CurrentCheckDataSource != null)
                                {
                                    parameterValue = Path.GetDirectoryName(this.CurrentCheckDataSource.FullPath);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A resolution failure does not abort this parameter. Its value becomes
                        // empty, so a non-string NormalValue parameter is then skipped and a
                        // string parameter is set to an empty string.
                        msg = ex.Message;
                        parameterValue = "";
                        Log(this.CurrentCheckDataSource, checkRule, enumOperatorState.Running, enumMessageType.Infomation,
                           "解析参数异常:" + ex.Message, 0);
                    }
                    // The attribute's ValueType only chooses between direct string assignment and
                    // conversion. The conversion target below is the property's declared type.
                    Type pt = paramterAtt.ValueType;
                    if (pt != typeof(String))
                    {
                        if (String.IsNullOrWhiteSpace(parameterValue))
                        {
                            // A blank value for a plain non-string parameter leaves the property
                            // as it is. Blank values of other parameter types still go on to
                            // conversion.
                            if (paramterAtt.ParameterType == enumParameterType.NormalValue)
                                continue;                       
                        }                        
                        object obj = null;                     

                        // 1. 调用指定类型的类型转换器进行转换
                        var tc = System.ComponentModel.TypeDescriptor.GetConverter(propInfos[i].PropertyType);
                        // The converter comes from the property's type, including TypeConverter
                        // attributes such as those on GeoObjectValue and the field-collection
                        // values. For example, an int property given "5" becomes 5 through the
                        // standard Int32 converter. An exception thrown by the converter reaches
                        // the outer handler and ends the whole parse.
                        if (tc.CanConvertFrom(typeof(String)))
                        {
                            obj = tc.ConvertFromString(parameterValue);
                        }
                        // 2. 如果没有合适的类型转换器对该类型转换,则
                        else
                            if (!tc.CanConvertFrom(propInfos[i].PropertyType)
                            && paramterAtt.ParameterType != enumParameterType.SpecialObjectValue)
                        {  
                            // 2.1 尝试使用JSON反序列化转换
                            try
                            {
                                // Fallback for types with no string converter: the text is read as
                                // JSON of the property's type. A JSON error records a message and
                                // skips only this property.
                                obj = JsonConvert.DeserializeObject(parameterValue, propInfos[i].PropertyType);
                            }
                            catch 
                            {
                                errorList.Add(string.Format("参数{0}的值{1}无法转换为类型{2}", name, parameterValue, propInfos[i].PropertyType));
                                continue;
                            }
                        }
                        else
                        {
                            // Reached when the converter accepts the property's own type but not
                            // strings, or for a special-object parameter whose type has no string
                            // converter. In both cases the property is skipped with an error.
                            errorList.Add(string.Format("参数{0}的值{1}无法转换为类型{2}", name, parameterValue, propInfos[i].PropertyType));
                            continue;
                        }
                        // 3. 如果参数类型为专题资料,则需要解析专题资料的路径
                        if (paramterAtt.ParameterType == enumParameterType.SpecialObjectValue)
                        {
                            // Special-object parameters must convert to a GeoObjectValue. Its
                            // DefineDataName is resolved into DefineDataFullPath, which falls back
                            // to the current data source's folder when the result is blank or is
                            // not an existing directory.
                            GeoObjectValue geoObjValue = obj as GeoObjectValue;
                            if (geoObjValue == null)
                            {
                                errorList.Add("参数" + name + "的值" + parameterValue + "无法转换为GeoObjectValue对象");
                                continue;
                            }
                            if (this.SpacialDataParseTool == null)
                            {
                                // The missing tool is recorded as an error, yet the value is still
                                // assigned below with DefineDataFullPath unresolved.
                                errorList.Add("专题资料路径解析工具未设置");
                            }
                            else
                            {
                                geoObjValue.DefineDataFullPath = this.SpacialDataParseTool.ParseFullName(geoObjValue.DefineDataName);
                                if (String.IsNullOrWhiteSpace(geoObjValue.DefineDataFullPath)
                                    || !Directory.Exists(geoObjValue.DefineDataFullPath))
                                {
                                    geoObjValue.DefineDataFullPath = Path.GetDirectoryName(this.CurrentCheckDataSource.FullPath);
                                }
                            }
                            obj = geoObjValue;
                        }
                        // 3. 为参数设置值
                        propInfos[i].SetValue(this, obj, null);
                    }
                    else
                    {
                        // 3. 如果类型为字符串，则直接将解析得到的字符创设置到参数上
                        propInfos[i].SetValue(this, parameterValue, null);
                    }
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                Log(this.CurrentCheckDataSource, checkRule, enumOperatorState.Running, enumMessageType.Infomation,
                  "解析参数异常:" + ex.Message, 0);
                return false;
            }          
            // Each failed parameter adds one message. For example, two failures give "m1;m2" and a
            // false result, while no failures give an empty string and true.
            msg = errorList.Count < 1 ? "" : String.Join(";", errorList);
            return errorList.Count < 1;
        }
        #endregion

        #region 检测算子是否有效
        /// <summary>
        /// 检测算子是否有效
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public Boolean CheckOperatorValidity(out String msg)
        {
            // Collects every missing item, one line each, rather than stopping at the first. The
            // outer-data and project-parameter tools are not required by this check.
            StringBuilder sb = new StringBuilder();
            bool valid = true;
            if (this.CheckRecordWriter == null)
            {
                sb.Append("算子未设置错漏记录输出工具" + Environment.NewLine);
                valid = false;
            }
            if (this.ConfigValueParseTool == null)
            {
                sb.Append("算子未设置配置值解析工具" + Environment.NewLine);
                valid = false;
            }
            if (this.TemplateDataParseTool == null)
            {
                sb.Append("算子未设置模板数据解析工具" + Environment.NewLine);
                valid = false;
            }
            if (this.SpacialDataParseTool == null)
            {
                sb.Append("算子未设置专题数据解析工具" + Environment.NewLine);
                valid = false;
            }
            if (this.CheckStateChanged == null)
            {
                sb.Append("算子未指定状态变化事件监听" + Environment.NewLine);
                valid = false;
            }
            msg = sb.ToString();
            return valid;
        }
        #endregion

        #region 执行算子
        /// <summary>
        /// 执行算子
        /// </summary>
        /// <param name="checkDataSources">检查数据集合</param>
        /// <param name="ruleCollection">检查规则集合</param>
        public virtual void Execute(ICheckDataSourceCollection checkDataSources, ICheckRuleCollection ruleCollection)
        {
            // Loop over all data sources: each becomes CurrentCheckDataSource while the subclass's
            // Execute runs on it. The per-source and final messages report progress 100 but keep
            // the Running state.
            this.Log(enumOperatorState.Running, enumMessageType.Infomation, String.Format("{0}算子开始执行,共{1}个数据,{2}条规则...", this.Name, checkDataSources.Count, ruleCollection.Count), 0);
            foreach (var checkDataSource in checkDataSources)
            {
                this.CurrentCheckDataSource = checkDataSource;
                this.Log(enumOperatorState.Running, enumMessageType.Infomation, "开始检查数据" + checkDataSource.Name + ",数据路径:" + checkDataSource.FullPath + "...", 0);
                // The subclass receives the whole collection and all rules as well as the current
                // source. Exceptions it throws are not caught here and end the loop.
                this.Execute(checkDataSource, checkDataSources, ruleCollection);
                // Cleared so that messages logged between data sources are not tagged with the
                // rule last set by the subclass.
                this.CurrentCheckRule = null;
                this.Log(enumOperatorState.Running, enumMessageType.Infomation, "数据" + checkDataSource.Name + "检查完成!", 100);
            }
            // Cleared so Log calls after the run carry no data source.
            this.CurrentCheckDataSource = null;
            this.Log(enumOperatorState.Running, enumMessageType.Infomation, Name + "算子执行完成!", 100);
        }

        /// <summary>
        /// 检查规则有效性
        /// </summary>
        /// <param name="checkRule">要检查的规则</param>
        /// <param name="errorMsg">无法通过的提示消息</param>
        /// <returns>规则有效返回TRUE,否则返回FALSE</returns>
        public abstract Boolean CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out String errorMsg);

        /// <summary>
        /// 执行算子
        /// </summary>
        /// <param name="checkDataSource">检查数据</param>
        /// <param name="ruleCollection">检查规则集</param>
        public abstract void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection);       

        /// <summary>
        /// Logs exceptionMsg as an Error with state Exception and progress 100. When
        /// createExceptionRecord is true, it also discards every record collected so far and keeps
        /// a single Warning record that points to the log. That record is written at once through
        /// CheckRecordWriter, so the writer must be set on this path.
        /// </summary>
        protected void StopByException(ICheckDataSource checkDataSource, ICheckRule checkRule, String exceptionMsg,Boolean createExceptionRecord=true)
        {
            this.Log(enumOperatorState.Exception, enumMessageType.Error, exceptionMsg, 100);
            if (createExceptionRecord)
            {
                this.RecordCollection .Clear();
                var ruleRecord = CheckRecord.Create(checkDataSource, checkRule, enumRecordType.Warning, enumFaultType.UnDefine, "检查异常退出，详情请查看日志", 0);
                this.RecordCollection.Add(ruleRecord);
                this.CheckRecordWriter.Write(ruleRecord);
            }
            
        }
        #endregion       

        /// <summary>
        /// A virtual method that does nothing in the base class. Neither LoadFromFile nor Clear
        /// calls it on the instances they manage.
        /// </summary>
        public virtual void Dispose()
        {

        }      

        /// <summary>
        /// For example, Name 面积检查 and Id A01 give 面积检查[A01].
        /// </summary>
        public override string ToString()
        {
            return this.Name + "[" + this.Id + "]";
        }

        /// <summary>
        /// Registry keyed by OperatorAttribute.ID. It holds one instance per ID, and every caller
        /// of GetOperator receives that same instance.
        /// </summary>
        static Dictionary<String, CheckOperator> _OperatorDictionary = new Dictionary<String, CheckOperator>();

        /// <summary>
        /// Returns null for an unknown Id. A null Id makes ContainsKey throw ArgumentNullException.
        /// </summary>
        public static CheckOperator GetOperator(String Id)
        {
            return CheckOperator._OperatorDictionary.ContainsKey(Id) ? CheckOperator._OperatorDictionary[Id] : null;
        }

        public static Boolean Contains(String Id)
        {
            return CheckOperator._OperatorDictionary.ContainsKey(Id);
        }

        /// <summary>
        /// 加载算子
        /// </summary>
        public static void LoadFromFile(string checkOperatorLibFile,EventHandler<CheckStateChangedEventArgs> eventHandler)
        {
            // Files that do not exist, or whose upper-cased extension does not contain DLL, are
            // ignored without notice; ops.dll passes.
            if (File.Exists(checkOperatorLibFile) && Path.GetExtension(checkOperatorLibFile).ToUpper().Contains("DLL"))
            {
                try
                {
                    // LoadFile loads the assembly from this exact path. GetTypes throws
                    // ReflectionTypeLoadException when some types cannot be loaded, and that
                    // exception is rethrown below with the sources of its loader exceptions.
                    var assemeblly = Assembly.LoadFile(checkOperatorLibFile);
                    var types = assemeblly.GetTypes();                  

                    foreach (var t in types)
                    {
                        // Inherit is true, but OperatorAttribute is declared with Inherited =
                        // false, so each concrete operator class needs its own attribute to be
                        // found.
                        var atts = t.GetCustomAttributes(typeof(OperatorAttribute), true);
                        if (atts == null || atts.Length < 1)
                            continue;
                        OperatorAttribute att = atts[0] as OperatorAttribute;

                        String id = att.ID;
                        // The first registration wins: a later type with an ID already registered,
                        // from this DLL or any other, is ignored without notice.
                        if (CheckOperator._OperatorDictionary.ContainsKey(id))
                            continue;
                        // Types that are not CheckOperator give null and are skipped. A type
                        // without a usable public parameterless constructor makes CreateInstance
                        // throw MissingMethodException, which is not among the exceptions wrapped
                        // below.
                        CheckOperator co = assemeblly.CreateInstance(t.FullName) as CheckOperator;
                        if (co == null) continue;
                        co.Author = att.Author;
                        co.Name = att.Name;
                        co.Id = att.ID;
                        co.Description = att.Remark;
                        var an = assemeblly.GetName();
                        co.Version = an.Version;
                        // The same handler instance is attached to every operator loaded in this
                        // call.
                        if (eventHandler != null)
                        {
                            co.CheckStateChanged += eventHandler;
                        }
                        CheckOperator._OperatorDictionary[id] = co;
                    }
                }
                catch (ArgumentNullException ex)
                {
                    // Only the listed exception types are wrapped, with a message and the original
                    // kept as the inner exception; any other exception propagates unchanged. A
                    // throw stops processing of the remaining types in this DLL, but operators
                    // registered before it stay in the registry.
                    throw new Exception("算子程序集加载失败,参数" + ex.ParamName + "为空",ex);
                }
                catch (FileNotFoundException ex)
                {
                    throw new Exception("算子程序集加载失败,文件" + ex.FileName + "不存在",ex);
                }
                catch (FileLoadException ex)
                {
                    throw new Exception("算子程序集加载失败,文件" + ex.FileName + "加载失败,异常日志文件:" + ex.FusionLog,ex);
                }
                catch (BadImageFormatException ex)
                {
                    throw new Exception("算子程序集加载失败,算子程序集" + ex.FileName + "无效,异常日志文件:" + ex.FusionLog,ex);
                }
                catch (TypeLoadException ex)
                {
                    throw new Exception("算子类型加载失败,异常消息:" + ex.Message + ", 类型:" + ex.TypeName,ex);
                }
                catch (ReflectionTypeLoadException ex)
                {
                    throw new Exception("算子类型反射失败,异常消息:" + ex.Message + ",加载信息:" + string.Join(",", ex.LoaderExceptions.Select<Exception, String>(e => e.Source)),ex);
                }
            }
        }

        /// <summary>
        /// 加载算子
        /// </summary>
        public static void LoadFromDirectory(string checkOperatorLibDirectory, EventHandler<CheckStateChangedEventArgs> eventHandler)
        {
            if (Directory.Exists(checkOperatorLibDirectory))
            {
                // Searches all subfolders. Because LoadFromFile rethrows, one failing DLL ends the
                // scan and the later files are not loaded.
                string[] dllFiles = Directory.GetFiles(checkOperatorLibDirectory, "*.dll", SearchOption.AllDirectories);

                foreach (var dllFile in dllFiles)
                    LoadFromFile(dllFile, eventHandler);
            }
        }

        /// <summary>
        /// 过时
        /// </summary>
        [System.Obsolete]
        public static event EventHandler<CheckStateChangedEventArgs> OperatorStateChangedEvent
        {
            // Both accessors do nothing, so handlers added to this event are never stored or
            // called. Notifications come only through each operator's CheckStateChanged.
            add {  }
            remove {  }
        }
        /// <summary>
        /// 清除算子库
        /// </summary>
        public static void Clear()
        {
            // Empties the registry without disposing the instances. Loaded assemblies stay loaded,
            // since GC.Collect only reclaims objects nothing references.
            _OperatorDictionary.Clear();
            GC.Collect();
        }
    }
}
