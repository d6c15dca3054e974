/*
 * Wraps a set of geoprocessing tools (geometry check, field calculation, select, explode, erase,
 * intersect, symmetric difference, spatial join, union, identity, copy, topology building and
 * raster map algebra) behind methods that return true or false. Every tool method follows one
 * path: clear the shared LogMsg list, build a time-stamped output path under the temp folder, open
 * the inputs, log the parameters, and hand the tool to ExecuteTool. ExecuteTool runs it on the one
 * shared Geoprocessor and appends its messages. Failures are written out as ERROR messages, and
 * COM objects are released in finally blocks. Topology chains CopyTo and several topology tools,
 * and GetTopologyErrors reads the result back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataManagementTools;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.GeoAnalyst;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.SpatialAnalyst;
using ESRI.ArcGIS.AnalysisTools;
using DRAMELIO.Check.GP.Entity;
using DRAMELIO.Check.GP.Enum;
using DRAMELIO.Data.ArcGIS;
using Path = System.IO.Path;

namespace DRAMELIO.Check.GP
{
    /// <summary>
    /// Holds one Geoprocessor for the lifetime of the instance. Init must have run before any tool
    /// method, because ExecuteTool dereferences _gp. Release frees it after the base class has
    /// released its own resources.
    /// </summary>
    public class SystemGp : GpBase
    {
        /// <summary>
        /// The single geoprocessor every tool in this class runs on. Environment values set on it,
        /// such as XYTolerance in SpatialJoin, stay in effect for every later tool run through this
        /// instance, because this class never resets them.
        /// </summary>
        private Geoprocessor _gp;

        /// <summary>
        /// 传入最小最大进度
        /// </summary>
        /// <param name="minProcess">最小进度</param>
        /// <param name="maxProcess">最大进度</param>
        /// <param name="tempFolder">临时目录</param>
        /// <param name="enabledDebug">启用调试模式</param>
        /// <param name="logEvent">报告日志事件</param>
        public SystemGp(Log logEvent, int minProcess = 0, int maxProcess = 0, string tempFolder = "", bool enabledDebug = true) : base(logEvent, minProcess, maxProcess, tempFolder, enabledDebug)
        {
        }

        /// <summary>
        /// The base class is initialised first, then the geoprocessor is created.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            // If this first construction throws, the exception is dropped and the null-coalescing
            // assignment below tries once more. An exception from that second attempt is not
            // caught here and reaches the caller.
            try
            {
                _gp = new Geoprocessor();
            }
            catch
            {
            }

            _gp ??= new Geoprocessor();
            // Lets tools replace existing outputs. Two calls of the same method within one second
            // build the same time-stamped path, so without this the second call would hit an
            // existing output.
            _gp.OverwriteOutput = true;
        }

        /// <summary>
        /// Base resources are released first, then the geoprocessor COM object.
        /// </summary>
        public override void Release()
        {
            base.Release();
            ReleaseObj(_gp);
        }

        /// <summary>
        /// 检查几何
        /// </summary>
        /// <param name="inputLayers"></param>
        /// <param name="outputTable"></param>
        /// <param name="isGC"></param>
        /// <returns></returns>
        public bool CheckGeometry(List<GeoObjectValue> inputLayers, out string outputTable, bool isGC = true)
        {
            // Runs the geometry check over every feature layer opened from every input, all packed
            // into one value table. outputTable first names a new folder and is then extended with
            // the output table name. It returns false and writes ERROR messages when the inputs
            // are empty, the tool fails or any step throws.
            CheckGeometry operation = null;
            IGpValueTableObject inputLayersValueTableObject = null;

            LogMsg.Clear();
            var fcList = new List<IFeatureLayer>();  //输入图层列表

            // Seconds since 1970, measured with local time and rounded by Convert.ToInt32, keep
            // output names distinct between calls made in different seconds; for n seconds the
            // folder is CheckGeometry_n under the temp folder.
            outputTable = $@"{_tempFolder}\CheckGeometry_{Convert.ToInt32((DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds)}";

            try
            {
                // The output location here is a plain folder, not a geodatabase, unlike the .gdb
                // outputs the other tools create.
                if (!Directory.Exists(outputTable)) Directory.CreateDirectory(outputTable);

                //创建输入图层ValueTable
                inputLayersValueTableObject = new GpValueTableObjectClass();
                // One column, because each row holds just one input layer object.
                inputLayersValueTableObject.SetColumns(1);

                var inputNames = "";
                var layerNameList = new List<string>();
                foreach (var geoData in inputLayers)
                {
                    //打开图层
                    var curFcList = OpenFeatureClass(geoData);
                    // The enumerator is walked only to build the readable input description for
                    // the log. The layers actually used come from curFcList above.
                    var enumeratorDatasetObject = geoData.DatasetObjects.GetEnumerator();
                    enumeratorDatasetObject.Reset();

                    var curDataName = "";
                    while (enumeratorDatasetObject.MoveNext())
                    {
                        var showStr = string.IsNullOrWhiteSpace(enumeratorDatasetObject.Current.Wherecause) ? enumeratorDatasetObject.Current.Name : $"{enumeratorDatasetObject.Current.Name}({enumeratorDatasetObject.Current.Wherecause})";
                        // Names in one input are joined with 、 after the data path, and each name
                        // gets its filter in brackets. For example, with path P and datasets a and
                        // b where b has filter x, the result is P：a、b(x).
                        curDataName = string.IsNullOrWhiteSpace(curDataName) ? $"{geoData.DefineDataFullPath}：{showStr}" : $"{curDataName}、{showStr}";
                    }

                    // Each new input wraps the text so far in brackets. Three inputs A, B, C give
                    // [[A]、[B]]、[C], so nesting grows with the number of inputs.
                    inputNames = string.IsNullOrWhiteSpace(inputNames) ? curDataName : $"[{inputNames}]、[{curDataName}]";

                    //添加到输入图层列表
                    foreach (var fc in curFcList)
                    {
                        // The check is case-insensitive because names are compared upper-cased.
                        // For example, Roads followed by roads renames the second layer to
                        // roads_1, so the value table never holds two layers with the same name.
                        if (layerNameList.Contains(fc.Name.ToUpper())) //如果图层名字重复
                        {
                            fc.Name = fc.Name + "_1";
                        }

                        layerNameList.Add(fc.Name.ToUpper());

                        object fcObject = fc;
                        fcList.Add(fc);
                        // The layer is boxed into an object because AddRow takes it by reference.
                        // It is also kept in fcList so the finally block can release it.
                        inputLayersValueTableObject.AddRow(ref fcObject);
                    }
                }

                // Raised when no input produced a layer, including an empty inputLayers list. The
                // catch block turns it into a logged false result.
                if (fcList.Count < 1) throw new Exception("输入图层不能为空");

                // The table name carries the layer count. For example, three layers give
                // CheckGeometry_3 inside the time-stamped folder.
                outputTable = $@"{outputTable}\CheckGeometry_{fcList.Count}";

                LogMsg.Add("输入要素：" + inputNames);
                LogMsg.Add("输出表：" + outputTable);

                operation = new CheckGeometry
                {
                    in_features = inputLayersValueTableObject,
                    out_table = outputTable ?? "",
                };
                // ExecuteTool has already appended the tool messages to LogMsg, so they only need
                // to be written out here.
                if (!ExecuteTool(operation)) //如果执行失败
                {
                    OutPutLogMsgTo(enumMessageType.ERROR);
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                LogMsg.Add("GP执行异常：" + e.Message + "，位置：" + e.StackTrace);
                OutPutLogMsgTo(enumMessageType.ERROR);

                return false;
            }
            finally
            {
                // The finally block runs on success, failure and exceptions alike, so every COM
                // object created here is released whichever way the method exits.
                ReleaseObj(operation);
                ReleaseObj(inputLayersValueTableObject);

                fcList.ForEach(v => ReleaseObj(v));

                // Forcing a collection and waiting for finalizers lets the runtime wrappers of COM
                // objects dropped during this call be finalised before the method returns. Callers
                // chaining many tools can pass false to skip the pause.
                if (isGC)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }

                // In debug mode the messages are written once more as DEBUG, so a failed run shows
                // them under both ERROR and DEBUG.
                if (EnabledDebug)
                    OutPutLogMsgTo(enumMessageType.DEBUG);
            }
        }

        /// <summary>
        /// 新建字段值
        /// </summary>
        /// <param name="inputGeoData"></param>
        /// <param name="calculateFieldName"></param>
        /// <param name="expression"></param>
        /// <param name="expression_type"></param>
        /// <param name="codeBlock"></param>
        /// <param name="isGC"></param>
        /// <returns></returns>
        public bool CalculateField(GeoObjectValue inputGeoData, string calculateFieldName, string expression, EnumExpressionType expression_type = EnumExpressionType.PYTHON_9_3, string codeBlock = "", bool isGC = true)
        {
            // Calculates one field over the first table opened from inputGeoData, with an optional
            // code block. The input must hold at least one dataset object. The same guard message
            // is thrown whether the count is zero or the first entry is null.
            var calculateField = new CalculateField();
            ITable inputData = null;
            LogMsg.Clear();

            try
            {
                if (inputGeoData.DatasetObjCount < 1) throw new Exception("输入图层不能为空");
                var inputLayerData = GetFirstGeoData(inputGeoData);
                if (inputLayerData == null) throw new Exception("输入图层不能为空");

                LogMsg.Add("开始执行GP CalculateField...");
                // The log shows the first dataset name, the same entry whose filter is logged on
                // the next line.
                LogMsg.Add("输入数据：" + inputGeoData.DefineDataFullPath + "\\" + inputGeoData.DatasetNames[0]);
                if (inputLayerData != null && !string.IsNullOrWhiteSpace(inputLayerData.Wherecause)) LogMsg.Add("过滤条件：" + inputLayerData.Wherecause);
                LogMsg.Add($"计算字段：{calculateFieldName}");
                LogMsg.Add($"执行表达式：{expression}");
                LogMsg.Add($"解析程序：{EnumTool.GetDisplayName(expression_type)}");
                if (!string.IsNullOrWhiteSpace(codeBlock)) LogMsg.Add($"代码块：{codeBlock}");

                //打开输入要素数据
                inputData = OpenTable(inputGeoData)[0];
                // Only the first table opened from the input is calculated. Any further dataset
                // objects in inputGeoData are ignored.
                calculateField.in_table = inputData;
                calculateField.field = calculateFieldName;
                calculateField.expression = expression;
                // The display name of the enum member becomes the tool's expression type keyword,
                // so the enum's display attributes must match what CalculateField accepts.
                calculateField.expression_type = EnumTool.GetDisplayName(expression_type);
                if (!string.IsNullOrWhiteSpace(codeBlock)) calculateField.code_block = codeBlock;

                if (!ExecuteTool(calculateField)) //如果执行失败
                {
                    OutPutLogMsgTo(enumMessageType.ERROR);
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                LogMsg.Add($"GP执行异常：{e.Message}，位置：{e.StackTrace}");
                OutPutLogMsgTo(enumMessageType.ERROR);

                return false;
            }
            finally
            {
                ReleaseObj(calculateField);
                ReleaseObj(inputData);

                if (isGC)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }

                if (EnabledDebug)
                    OutPutLogMsgTo(enumMessageType.DEBUG);
            }
        }

        /// <summary>
        /// 选择
        /// </summary>
        /// <param name="filterWhere"></param>
        /// <param name="inputGeoData"></param>
        /// <param name="outputData"></param>
        /// <param name="customOutputLayerName"></param>
        /// <param name="isGC"></param>
        public bool Select(GeoObjectValue inputGeoData, string filterWhere, out string outputData, string customOutputLayerName = "", bool isGC = true)
        {
            // Selects features from the first layer of the input into a new class inside a new
            // time-stamped file geodatabase, and returns that class path through outputData.
            var select = new Select();
            IFeatureLayer inputData = null;

            LogMsg.Clear();
            outputData = $@"{_tempFolder}\Select_{Convert.ToInt32((DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds)}.gdb";

            try
            {
                if (inputGeoData.DatasetObjCount < 1) throw new Exception("输入图层不能为空");
                var inputLayerData = GetFirstGeoData(inputGeoData);
                if (inputLayerData == null) throw new Exception("输入图层不能为空");

                // Without a custom name the class is named after the input. For example, layer
                // roads gives …\Select_n.gdb\Select_roads. With a custom name, that name is used
                // as given.
                outputData = string.IsNullOrWhiteSpace(customOutputLayerName) ? outputData + $"\\Select_{inputLayerData.Name}" : outputData + "\\" + customOutputLayerName;

                LogMsg.Add("开始执行GP Select");

                // The geodatabase part of the output path is created first, because the tool
                // writes a class into it and does not create the container.
                CreateGeoDataBase(Path.GetDirectoryName(outputData));
                LogMsg.Add($"输入数据：{inputGeoData.DefineDataFullPath}\\{inputLayerData.Name}");
                // The dataset object's own filter and the caller's filter are ANDed for the log
                // text. For example, filter a=1 and caller condition b=2 give (a=1) AND (b=2).
                var whereCause = string.IsNullOrWhiteSpace(inputLayerData.Wherecause) ? filterWhere : $"({inputLayerData.Wherecause}) AND ({filterWhere})";
                LogMsg.Add("过滤条件：" + whereCause);
                LogMsg.Add("输出数据：" + outputData);

                //打开输入要素数据
                inputData = OpenFeatureClass(inputGeoData)[0];
                select.in_features = inputData;
                select.where_clause = filterWhere;
                select.out_feature_class = outputData ?? "";

                if (!ExecuteTool(select)) //如果执行失败
                {
                    OutPutLogMsgTo(enumMessageType.ERROR);
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                LogMsg.Add("GP执行异常：" + e.Message + "，位置：" + e.StackTrace);
                OutPutLogMsgTo(enumMessageType.ERROR);

                return false;
            }
            finally
            {
                ReleaseObj(select);
                ReleaseObj(inputData);

                if (isGC)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }

                if (EnabledDebug)
                    OutPutLogMsgTo(enumMessageType.DEBUG);
            }
        }

        /// <summary>
        /// 多部件转单部件
        /// </summary>
        /// <param name="inputGeoData"></param>
        /// <param name="outputData"></param>
        /// <param name="customOutputLayerName"></param>
        /// <param name="isGC"></param>
        public bool MultipartToSinglepart(GeoObjectValue inputGeoData, out string outputData, string customOutputLayerName = "", bool isGC = true)
        {
            // Splits multipart features of the first input layer into single parts, writing into a
            // new time-stamped geodatabase in the same way as Select.
            var multToSing = new MultipartToSinglepart();
            IFeatureLayer inputData = null;

            LogMsg.Clear();
            outputData = $@"{_tempFolder}\MulToSing_{Convert.ToInt32((DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds)}.gdb";

            try
            {
                LogMsg.Add("开始执行GP MultipartToSinglepart");
                if (inputGeoData.DatasetObjCount < 1) throw new Exception("输入图层不能为空");

                var inputLayerData = GetFirstGeoData(inputGeoData);
                if (inputLayerData == null) throw new Exception("输入图层不能为空");

                // The default class name is MulToSing_ followed by the input dataset name. A
                // custom name replaces it entirely.
                outputData = string.IsNullOrWhiteSpace(customOutputLayerName) ? outputData + $"\\MulToSing_{inputLayerData.Name}" : outputData + "\\" + customOutputLayerName;

                CreateGeoDataBase(Path.GetDirectoryName(outputData));
                LogMsg.Add($"输入数据：{inputGeoData.DefineDataFullPath}\\{inputLayerData.Name}");
                if (!string.IsNullOrWhiteSpace(inputLayerData.Wherecause)) LogMsg.Add("过滤条件：" + inputLayerData.Wherecause);
                LogMsg.Add("输出数据：" + outputData);

                //打开输入要素数据
                inputData = OpenFeatureClass(inputGeoData)[0];
                multToSing.in_features = inputData;
                multToSing.out_feature_class = outputData ?? "";

                if (!ExecuteTool(multToSing)) //如果执行失败
                {
                    OutPutLogMsgTo(enumMessageType.ERROR);
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                LogMsg.Add("GP执行异常：" + e.Message + "，位置：" + e.StackTrace);
                OutPutLogMsgTo(enumMessageType.ERROR);

                return false;
            }
            finally
            {
                ReleaseObj(multToSing);
                ReleaseObj(inputData);

                if (isGC)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }

                if (EnabledDebug)
                    OutPutLogMsgTo(enumMessageType.DEBUG);
            }
        }

        /// <summary>
        /// 擦除
        /// </summary>
        /// <param name="inputGeoData"></param>
        /// <param name="eraseGeoData"></param>
        /// <param name="outputData"></param>
        /// <param name="customOutputLayerName"></param>
        /// <param name="tolerance">输入数据集中擦除要素间顶点使用的搜索距离。可选。</param>
        /// <param name="isGC"></param>
        public bool Erase(GeoObjectValue inputGeoData, GeoObjectValue eraseGeoData, out string outputData, string customOutputLayerName = "", double tolerance = -1, bool isGC = true)
        {
            // Erases the first layer of eraseGeoData from the first layer of inputGeoData. Both
            // inputs must yield a dataset object, and each has its own guard message. The result
            // goes into a new time-stamped geodatabase.
            var erase = new Erase();
            IFeatureLayer inputData = null;
            IFeatureLayer eraseData = null;

            LogMsg.Clear();
            outputData = $@"{_tempFolder}\Erase_{Convert.ToInt32((DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds)}.gdb";

            try
            {
                LogMsg.Add("开始执行GP Erase");
                var inputLayerData = GetFirstGeoData(inputGeoData);
                if (inputLayerData == null) throw new Exception("输入图层不能为空");
                var eraseLayerData = GetFirstGeoData(eraseGeoData);
                if (eraseLayerData == null) throw new Exception("擦除图层不能为空");

                // The default output name joins both dataset names. For example, parcels and roads
                // give Erase_parcels_roads.
                outputData = string.IsNullOrWhiteSpace(customOutputLayerName) ? outputData + $"\\Erase_{inputLayerData.Name}_{eraseLayerData.Name}" : outputData + "\\" + customOutputLayerName;

                CreateGeoDataBase(Path.GetDirectoryName(outputData));

                var inputName = string.IsNullOrWhiteSpace(inputLayerData.Wherecause) ? $"{inputLayerData.Name}" : $"{inputLayerData.Name}({inputLayerData.Wherecause})";
                var eraseName = string.IsNullOrWhiteSpace(eraseLayerData.Wherecause) ? $"{eraseLayerData.Name}" : $"{eraseLayerData.Name}({eraseLayerData.Wherecause})";
                LogMsg.Add("输入数据：" + inputName);
                LogMsg.Add("擦除数据：" + eraseName);
                LogMsg.Add($"输出数据：{outputData}");

                // A negative tolerance, the default -1, means the tool's own default is kept. Zero
                // or more is logged here and passed to the tool below.
                if (tolerance >= 0) LogMsg.Add($"xy容差：{tolerance}");

                //打开输入要素数据
                inputData = OpenFeatureClass(inputGeoData)[0];
                eraseData = OpenFeatureClass(eraseGeoData)[0];
                // Two layers with the same name, compared without regard to case, would collide
                // inside the tool. The erase layer is renamed, for example roads and ROADS make
                // the second ROADS_erase.
                if (eraseData.Name.Equals(inputData.Name, StringComparison.OrdinalIgnoreCase)) //如果名称一致
                {
                    eraseData.Name = $"{eraseData.Name}_erase"; //重设置下名称，避免要素名称一样出错
                }

                erase.in_features = inputData;
                erase.erase_features = eraseData;
                erase.out_feature_class = outputData;
                if (tolerance >= 0) erase.cluster_tolerance = tolerance;
                if (!ExecuteTool(erase)) //如果执行失败
                {
                    OutPutLogMsgTo(enumMessageType.ERROR);
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                LogMsg.Add("GP执行异常：" + e.Message + "，位置：" + e.StackTrace);
                OutPutLogMsgTo(enumMessageType.ERROR);

                return false;
            }
            finally
            {
                ReleaseObj(erase);
                ReleaseObj(inputData);
                ReleaseObj(eraseData);

                if (isGC)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }

                if (EnabledDebug)
                    OutPutLogMsgTo(enumMessageType.DEBUG);
            }
        }

        /// <summary>
        /// 相交
        /// </summary>
        /// <param name="inputGeoData"></param>
        /// <param name="outputData"></param>
        /// <param name="connectAttribute">输入连接字段的方式</param>
        /// <param name="outputType">输出类型(输入几何类型默认)</param>
        /// <param name="customOutputLayerName">自定义输出名字</param>
        /// <param name="xyTolerance">容差，默认根据圖層XY容差確定默認值</param>
        /// <param name="isGC"></param>
        public bool Intersect(List<GeoObjectValue> inputGeoData, out string outputData, EnumConnectAttribute connectAttribute = EnumConnectAttribute.ALL, EnumOutputType outputType = EnumOutputType.INPUT, string customOutputLayerName = "", double xyTolerance = -1, bool isGC = true)
        {
            // Intersects every layer opened from every input, passed as one value table in the
            // same way as CheckGeometry, and writes the result into a new time-stamped
            // geodatabase. The join mode and output type enum members go to the tool by their
            // member names.
            var intersect = new Intersect();
            IGpValueTableObject inputLayersValueTableObject = null;
            var fcList = new List<IFeatureLayer>();  //输入图层列表

            LogMsg.Clear();
            outputData = $@"{_tempFolder}\Intersect_{Convert.ToInt32((DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds)}.gdb";

            try
            {
                LogMsg.Add("开始执行GP Intersect");

                //创建输入图层ValueTable
                inputLayersValueTableObject = new GpValueTableObjectClass();
                inputLayersValueTableObject.SetColumns(1);

                var inputNames = "";
                var layerNameList = new List<string>();
                foreach (var geoData in inputGeoData)
                {
                    //打开图层
                    var curFcList = OpenFeatureClass(geoData);
                    var enumeratorDatasetObject = geoData.DatasetObjects.GetEnumerator();
                    enumeratorDatasetObject.Reset();

                    var curDataName = "";
                    while (enumeratorDatasetObject.MoveNext())
                    {
                        var showStr = string.IsNullOrWhiteSpace(enumeratorDatasetObject.Current.Wherecause) ? enumeratorDatasetObject.Current.Name : $"{enumeratorDatasetObject.Current.Name}({enumeratorDatasetObject.Current.Wherecause})";
                        curDataName = string.IsNullOrWhiteSpace(curDataName) ? $"{geoData.DefineDataFullPath}：{showStr}" : $"{curDataName}、{showStr}";
                    }

                    inputNames = string.IsNullOrWhiteSpace(inputNames) ? curDataName : $"[{inputNames}]、[{curDataName}]";

                    //添加到输入图层列表
                    foreach (var fc in curFcList)
                    {
                        if (layerNameList.Contains(fc.Name.ToUpper())) //如果图层名字重复
                        {
                            fc.Name = fc.Name + "_1";
                        }

                        layerNameList.Add(fc.Name.ToUpper());

                        object fcObject = fc;
                        fcList.Add(fc);
                        inputLayersValueTableObject.AddRow(ref fcObject);
                    }
                }

                // Thrown when no input produced a layer, including an empty list. Although the
                // text speaks of the output, it guards the inputs.
                if (fcList.Count < 1) throw new Exception("输出图层不能为空");

                // The default name records how many layers were intersected. For example, four
                // layers give Intersect_4.
                outputData = string.IsNullOrWhiteSpace(customOutputLayerName) ? $@"{outputData}\Intersect_{fcList.Count}" : outputData + "\\" + customOutputLayerName;

                CreateGeoDataBase(Path.GetDirectoryName(outputData));

                LogMsg.Add("输入数据：" + inputNames);
                LogMsg.Add("输出数据：" + outputData);

                intersect.in_features = inputLayersValueTableObject;
                LogMsg.Add($"连接属性：{connectAttribute}");
                // ToString uses the enum member name, so member names must equal the tool
                // keywords.
                intersect.join_attributes = connectAttribute.ToString();
                if (xyTolerance >= 0)
                {
                    LogMsg.Add($"容差：{xyTolerance}");
                    intersect.cluster_tolerance = xyTolerance;
                }
                LogMsg.Add($"输出类型：{outputType}");
                intersect.output_type = outputType.ToString();
                intersect.out_feature_class = outputData ?? "";

                if (!ExecuteTool(intersect)) //如果执行失败
                {
                    OutPutLogMsgTo(enumMessageType.ERROR);
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                LogMsg.Add("GP执行异常：" + e.Message + "，位置：" + e.StackTrace);
                OutPutLogMsgTo(enumMessageType.ERROR);

                return false;
            }
            finally
            {
                ReleaseObj(intersect);
                ReleaseObj(inputLayersValueTableObject);

                fcList.ForEach(v => ReleaseObj(v));

                if (isGC)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }

                if (EnabledDebug)
                    OutPutLogMsgTo(enumMessageType.DEBUG);

                // Unlike the other tools, this method also empties LogMsg after writing it out, so
                // a caller reading LogMsg afterwards finds it empty.
                LogMsg.Clear();
            }
        }

        /// <summary>
        /// 对称差
        /// </summary>
        /// <param name="inputGeoData"></param>
        /// <param name="updateGeoData"></param>
        /// <param name="outputData"></param>
        /// <param name="connectAttribute">输入连接字段的方式</param>
        /// <param name="customOutputLayerName">自定义输出名字</param>
        /// <param name="xyTolerance">容差，默认根据圖層XY容差確定默認值</param>
        /// <param name="isGC"></param>
        public bool SymDiff(GeoObjectValue inputGeoData, GeoObjectValue updateGeoData, out string outputData, EnumConnectAttribute connectAttribute, string customOutputLayerName = "", double xyTolerance = -1, bool isGC = true)
        {
            // Runs a symmetric difference between the first layers of the input and update data.
            // It needs a caller-chosen join mode, and the result goes into a new time-stamped
            // geodatabase.
            var symDiff = new SymDiff();
            IFeatureLayer inputData = null;
            IFeatureLayer updateData = null;

            LogMsg.Clear();
            outputData = $@"{_tempFolder}\SymDiff_{Convert.ToInt32((DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds)}.gdb";

            try
            {
                LogMsg.Add("开始执行GP SymDiff");
                var inputLayerData = GetFirstGeoData(inputGeoData);
                if (inputLayerData == null) throw new Exception("输入图层不能为空");
                var updateLayerData = GetFirstGeoData(updateGeoData);
                if (updateLayerData == null) throw new Exception("更新图层不能为空");

                outputData = string.IsNullOrWhiteSpace(customOutputLayerName) ? outputData + $"\\SymDiff_{inputLayerData.Name}_{updateLayerData.Name}" : outputData + "\\" + customOutputLayerName;

                CreateGeoDataBase(Path.GetDirectoryName(outputData));

                var inputName = string.IsNullOrWhiteSpace(inputLayerData.Wherecause) ? $"{inputLayerData.Name}" : $"{inputLayerData.Name}({inputLayerData.Wherecause})";
                var updateName = string.IsNullOrWhiteSpace(updateLayerData.Wherecause) ? $"{updateLayerData.Name}" : $"{updateLayerData.Name}({updateLayerData.Wherecause})";
                LogMsg.Add("输入要素：" + inputName);
                LogMsg.Add("更新要素：" + updateName);
                LogMsg.Add($"连接属性：{connectAttribute}");
                LogMsg.Add("输出要素：" + outputData);

                if (xyTolerance >= 0) { LogMsg.Add($"xy容差：{xyTolerance}"); }

                inputData = OpenFeatureClass(inputGeoData)[0];
                updateData = OpenFeatureClass(updateGeoData)[0];
                // Layers with equal names are told apart by suffixing the update layer with
                // _update before the tool runs.
                if (updateData.Name.Equals(inputData.Name, StringComparison.OrdinalIgnoreCase)) //如果名称一致
                {
                    updateData.Name = $"{updateData.Name}_update"; //重设置下名称，避免要素名称一样出错
                }

                symDiff.in_features = inputData;
                symDiff.update_features = updateData;
                symDiff.join_attributes = connectAttribute.ToString();
                if (xyTolerance >= 0) symDiff.cluster_tolerance = xyTolerance;
                symDiff.out_feature_class = outputData ?? "";

                if (!ExecuteTool(symDiff)) //如果执行失败
                {
                    OutPutLogMsgTo(enumMessageType.ERROR);
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                LogMsg.Add("GP执行异常：" + e.Message + "，位置：" + e.StackTrace);
                OutPutLogMsgTo(enumMessageType.ERROR);

                return false;
            }
            finally
            {
                ReleaseObj(symDiff);
                ReleaseObj(inputData);
                ReleaseObj(updateData);

                if (isGC)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }

                if (EnabledDebug)
                    OutPutLogMsgTo(enumMessageType.DEBUG);
            }
        }

        /// <summary>
        /// 空间连接
        /// </summary>
        /// <param name="targetGeoData"></param>
        /// <param name="joinGeoData"></param>
        /// <param name="outputData"></param>
        /// <param name="oneToOne"></param>
        /// <param name="saveAlTargetFeature"></param>
        /// <param name="customOutputLayerName">自定义输出名字</param>
        /// <param name="searchRadius">搜索半径，默认不限</param>
        /// <param name="distanceFieldName">距离字段，默认不限</param>
        /// <param name="xyTolerance">容差，默认根据圖層XY容差確定默認值</param>
        /// <param name="isGC"></param>
        public bool SpatialJoin(GeoObjectValue targetGeoData, GeoObjectValue joinGeoData, bool oneToOne, bool saveAlTargetFeature, EnumSpatialRelation spatialJoinRelation, out string outputData, string customOutputLayerName = "", double searchRadius = -1, string distanceFieldName = null, double xyTolerance = -1, bool isGC = true, string distanceUnit = "meters")
        {
            // Joins the first layer of joinGeoData onto the first layer of targetGeoData. The two
            // booleans choose one-to-one versus one-to-many and keep-all versus keep-common. The
            // spatial relation enum supplies the match option, and the result goes into a new
            // time-stamped geodatabase.
            var spatialJoin = new SpatialJoin();
            IFeatureLayer inputData = null;
            IFeatureLayer joinData = null;

            LogMsg.Clear();
            outputData = $@"{_tempFolder}\SpatialJoin_{Convert.ToInt32((DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds)}.gdb";

            try
            {
                LogMsg.Add("开始执行GP SpatialJoin");
                var inputLayerData = GetFirstGeoData(targetGeoData);
                if (inputLayerData == null) throw new Exception("目标数据不能为空");
                var updateLayerData = GetFirstGeoData(joinGeoData);
                if (updateLayerData == null) throw new Exception("连接数据不能为空");

                outputData = string.IsNullOrWhiteSpace(customOutputLayerName) ? outputData + $"\\SpatialJoin_{inputLayerData.Name}_{updateLayerData.Name}" : outputData + "\\" + customOutputLayerName;

                CreateGeoDataBase(Path.GetDirectoryName(outputData));

                var targetName = string.IsNullOrWhiteSpace(inputLayerData.Wherecause) ? $"{inputLayerData.Name}" : $"{inputLayerData.Name}({inputLayerData.Wherecause})";
                var updateName = string.IsNullOrWhiteSpace(updateLayerData.Wherecause) ? $"{updateLayerData.Name}" : $"{updateLayerData.Name}({updateLayerData.Wherecause})";
                // These strings are only used for the log. The tool receives the same keywords
                // through the assignments further down.
                var oneToOneStr = oneToOne ? "JOIN_ONE_TO_ONE" : "JOIN_ONE_TO_MANY";
                var keepAlTargetFeatureStr = saveAlTargetFeature ? "KEEP_ALL" : "KEEP_COMMON";
                LogMsg.Add($"目标要素：{targetName}");
                LogMsg.Add($"连接要素：{updateName}");
                LogMsg.Add("输出数据：" + outputData);
                LogMsg.Add("一对一：" + oneToOneStr);
                LogMsg.Add("保留所有目标要素：" + keepAlTargetFeatureStr);
                LogMsg.Add("空间关系：" + EnumTool.GetDisplayDescription(spatialJoinRelation));

                if (searchRadius >= 0) LogMsg.Add($"搜索半径：{searchRadius}");
                if (!string.IsNullOrWhiteSpace(distanceFieldName)) LogMsg.Add($"距离字段：{distanceFieldName}");
                if (xyTolerance >= 0) LogMsg.Add($"xy容差：{xyTolerance}");

                inputData = OpenFeatureClass(targetGeoData)[0];
                joinData = OpenFeatureClass(joinGeoData)[0];
                // Here the opened join layer is compared with the target's dataset object name,
                // and on a match the join layer gets a _join suffix.
                if (joinData.Name.Equals(inputLayerData.Name, StringComparison.OrdinalIgnoreCase)) //如果名称一致
                {
                    joinData.Name = $"{joinData.Name}_join"; //重设置下名称，避免要素名称一样出错
                }

                spatialJoin.target_features = inputData;
                spatialJoin.join_features = joinData;
                spatialJoin.join_operation = oneToOne ? "JOIN_ONE_TO_ONE" : "JOIN_ONE_TO_MANY";
                spatialJoin.join_type = saveAlTargetFeature ? "KEEP_ALL" : "KEEP_COMMON";
                // The display name must be the tool's match option keyword, while the log above
                // uses the display description.
                spatialJoin.match_option = EnumTool.GetDisplayName(spatialJoinRelation);
                spatialJoin.out_feature_class = outputData;

                // The radius is sent as text with its unit. For example, 100 with the default unit
                // gives 100 meters, and an empty unit gives just 100. A negative radius leaves the
                // tool's default.
                if (searchRadius >= 0) spatialJoin.search_radius = string.IsNullOrWhiteSpace(distanceUnit) ? $"{searchRadius}" : $"{searchRadius} {distanceUnit}";
                if (!string.IsNullOrWhiteSpace(distanceFieldName)) spatialJoin.distance_field_name = distanceFieldName;
                // The tolerance is set as an environment value of the shared geoprocessor, not as
                // a tool parameter. It therefore stays set for later tools run through this
                // instance.
                if (xyTolerance >= 0) _gp.SetEnvironmentValue("XYTolerance", xyTolerance); //设置容差

                if (!ExecuteTool(spatialJoin)) //如果执行失败
                {
                    OutPutLogMsgTo(enumMessageType.ERROR);
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                LogMsg.Add("GP执行异常：" + e.Message + "，位置：" + e.StackTrace);
                OutPutLogMsgTo(enumMessageType.ERROR);

                return false;
            }
            finally
            {
                ReleaseObj(spatialJoin);
                ReleaseObj(inputData);
                ReleaseObj(joinData);

                if (isGC)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }

                if (EnabledDebug)
                    OutPutLogMsgTo(enumMessageType.DEBUG);
            }
        }

        /// <summary>
        /// 联合
        /// </summary>
        /// <param name="inputGeoData"></param>
        /// <param name="outputData"></param>
        /// <param name="connectAttribute">输入连接字段的方式</param>
        /// <param name="customOutputLayerName">自定义输出名字</param>
        /// <param name="xyTolerance">容差，默认根据圖層XY容差確定默認值</param>
        /// <param name="allowGaps">是否允许间隙存在</param>
        /// <param name="isGC"></param>
        public bool Union(List<GeoObjectValue> inputGeoData, out string outputData, EnumConnectAttribute connectAttribute, string customOutputLayerName = "", double xyTolerance = -1, bool allowGaps = true, bool isGC = true)
        {
            // Unions every layer opened from every input, passed as one value table. The join mode
            // and gap choice are passed on, and the result goes into a new time-stamped
            // geodatabase.
            var union = new Union();
            IGpValueTableObject inputLayersValueTableObject = null;
            var fcList = new List<IFeatureLayer>();  //输入图层列表

            LogMsg.Clear();
            outputData = $@"{_tempFolder}\Union_{Convert.ToInt32((DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds)}.gdb";

            try
            {
                LogMsg.Add("开始执行GP Union");

                //创建输入图层ValueTable
                inputLayersValueTableObject = new GpValueTableObjectClass();
                inputLayersValueTableObject.SetColumns(1);

                var inputNames = "";
                var layerNameList = new List<string>();
                foreach (var geoData in inputGeoData)
                {
                    //打开图层
                    var curFcList = OpenFeatureClass(geoData);
                    var enumeratorDatasetObject = geoData.DatasetObjects.GetEnumerator();
                    enumeratorDatasetObject.Reset();

                    var curDataName = "";
                    while (enumeratorDatasetObject.MoveNext())
                    {
                        var showStr = string.IsNullOrWhiteSpace(enumeratorDatasetObject.Current.Wherecause) ? enumeratorDatasetObject.Current.Name : $"{enumeratorDatasetObject.Current.Name}({enumeratorDatasetObject.Current.Wherecause})";
                        curDataName = string.IsNullOrWhiteSpace(curDataName) ? $"{geoData.DefineDataFullPath}：{showStr}" : $"{curDataName}、{showStr}";
                    }

                    inputNames = string.IsNullOrWhiteSpace(inputNames) ? curDataName : $"[{inputNames}]、[{curDataName}]";

                    //添加到输入图层列表
                    foreach (var fc in curFcList)
                    {
                        if (layerNameList.Contains(fc.Name.ToUpper())) //如果图层名字重复
                        {
                            fc.Name = fc.Name + "_1";
                        }

                        layerNameList.Add(fc.Name.ToUpper());

                        object fcObject = fc;
                        fcList.Add(fc);
                        inputLayersValueTableObject.AddRow(ref fcObject);
                    }
                }

                if (fcList.Count < 1) throw new Exception("输入数据不能为空");

                // The default name records the layer count. For example, two layers give Union_2.
                outputData = string.IsNullOrWhiteSpace(customOutputLayerName) ? $@"{outputData}\Union_{fcList.Count}" : outputData + "\\" + customOutputLayerName;

                CreateGeoDataBase(Path.GetDirectoryName(outputData));

                LogMsg.Add("输入数据：" + inputNames);
                LogMsg.Add("输出数据：" + outputData);
                LogMsg.Add($"连接属性：{connectAttribute}");
                if (xyTolerance >= 0) LogMsg.Add($"xy容差：{xyTolerance}");
                LogMsg.Add($"允许间隙存在：{allowGaps}");

                union.in_features = inputLayersValueTableObject;
                union.out_feature_class = outputData ?? "";
                union.join_attributes = connectAttribute.ToString();
                if (xyTolerance >= 0) union.cluster_tolerance = xyTolerance;
                // With allowGaps false the tool is asked to fill enclosed gaps, so the output has
                // no empty areas surrounded by features.
                union.gaps = allowGaps ? "GAPS" : "NO_GAPS";
                if (!ExecuteTool(union)) //如果执行失败
                {
                    OutPutLogMsgTo(enumMessageType.ERROR);
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                LogMsg.Add("GP执行异常：" + e.Message + "，位置：" + e.StackTrace);
                OutPutLogMsgTo(enumMessageType.ERROR);

                return false;
            }
            finally
            {
                ReleaseObj(union);
                ReleaseObj(inputLayersValueTableObject);
                fcList.ForEach(v => ReleaseObj(v));

                if (isGC)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }

                if (EnabledDebug)
                    OutPutLogMsgTo(enumMessageType.DEBUG);
            }
        }

        /// <summary>
        /// 标识
        /// </summary>
        /// <param name="inputGeoData"></param>
        /// <param name="identityGeoData"></param>
        /// <param name="connectAttribute"></param>
        /// <param name="outputData"></param>
        /// <param name="customOutputLayerName"></param>
        /// <param name="xyTolerance">容差，默认根据圖層XY容差確定默認值</param>
        /// <param name="saveRelation">保留要素间的关系(主要是为了在 Model Builder 课件和脚本程序中可视地显示要素间的关系)</param>
        /// <param name="isGC"></param>
        public bool Identity(GeoObjectValue inputGeoData, GeoObjectValue identityGeoData, EnumConnectAttribute connectAttribute, out string outputData, string customOutputLayerName = "", double xyTolerance = -1, bool saveRelation = false, bool isGC = true)
        {
            // Computes the identity of the first input layer against the first identity layer. It
            // can keep relationships, and the result goes into a new time-stamped geodatabase.
            var identity = new Identity();
            IFeatureLayer inputData = null;
            IFeatureLayer identifyData = null;

            LogMsg.Clear();
            outputData = $@"{_tempFolder}\Identity_{Convert.ToInt32((DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds)}.gdb";

            try
            {
                LogMsg.Add("开始执行GP Identity");
                var inputLayerData = GetFirstGeoData(inputGeoData);
                if (inputLayerData == null) throw new Exception("输入数据不能为空");
                var identityLayerData = GetFirstGeoData(identityGeoData);
                if (identityLayerData == null) throw new Exception("标识要素不能为空");

                outputData = string.IsNullOrWhiteSpace(customOutputLayerName) ? outputData + $"\\Identity_{inputLayerData.Name}_{identityLayerData.Name}" : outputData + "\\" + customOutputLayerName;

                CreateGeoDataBase(Path.GetDirectoryName(outputData));

                var inputName = string.IsNullOrWhiteSpace(inputLayerData.Wherecause) ? $"{inputLayerData.Name}" : $"{inputLayerData.Name}({inputLayerData.Wherecause})";
                var identifyName = string.IsNullOrWhiteSpace(identityLayerData.Wherecause) ? $"{identityLayerData.Name}" : $"{identityLayerData.Name}({identityLayerData.Wherecause})";
                LogMsg.Add("输入要素：" + inputName);
                LogMsg.Add("标识要素：" + identifyName);
                LogMsg.Add("输出要素：" + outputData);
                LogMsg.Add($"连接属性：{connectAttribute}");

                if (xyTolerance >= 0) LogMsg.Add($"xy容差：{xyTolerance}");
                LogMsg.Add($"保留关系：{saveRelation}");

                inputData = OpenFeatureClass(inputGeoData)[0];
                identifyData = OpenFeatureClass(identityGeoData)[0];
                // A name clash, compared without regard to case, is resolved by suffixing the
                // identity layer with _identity.
                if (identifyData.Name.Equals(inputData.Name, StringComparison.OrdinalIgnoreCase)) //如果名称一致
                {
                    identifyData.Name = $"{identifyData.Name}_identity"; //重设置下名称，避免要素名称一样出错
                }
                identity.in_features = inputData;
                identity.identity_features = identifyData;
                identity.out_feature_class = outputData ?? "";
                identity.join_attributes = connectAttribute.ToString();

                if (xyTolerance >= 0) identity.cluster_tolerance = xyTolerance;
                // The boolean maps to the tool's two relationship keywords.
                identity.relationship = saveRelation ? "KEEP_RELATIONSHIPS" : "NO_RELATIONSHIPS";

                if (!ExecuteTool(identity)) //如果执行失败
                {
                    OutPutLogMsgTo(enumMessageType.ERROR);
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                LogMsg.Add("GP执行异常：" + e.Message + "，位置：" + e.StackTrace);
                OutPutLogMsgTo(enumMessageType.ERROR);

                return false;
            }
            finally
            {
                ReleaseObj(identity);
                ReleaseObj(inputData);
                ReleaseObj(identifyData);

                if (isGC)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }

                if (EnabledDebug)
                    OutPutLogMsgTo(enumMessageType.DEBUG);
            }
        }

        /// <summary>
        /// 要素类复制
        /// </summary>
        /// <param name="inputGeoData"></param>
        /// <param name="outputData"></param>
        /// <param name="customLayerNames"></param>
        /// <param name="spatialReference"></param>
        public bool CopyTo(GeoObjectValue inputGeoData, string outputData, Dictionary<string, string> customLayerNames = null, ISpatialReference spatialReference = null)
        {
            // Copies the dataset objects of inputGeoData into outputData, which may be a
            // geodatabase or a feature dataset inside one. customLayerNames maps source names to
            // target names. More than one dataset object is handled by calling this method once
            // per object. Topology relies on this to fill its feature dataset.
            var copy = new Copy();
            var fc = default(IFeatureLayer);
            // An input with no dataset objects returns true before anything is created or logged.
            if (inputGeoData.DatasetObjCount < 1) return true; //如果输入无数据，则视为执行成功

            // If outputData names an existing folder that is neither a gdb nor a feature dataset
            // in one, the copy is sent to a new timestamped temp gdb instead of that folder.
            outputData = Directory.Exists(outputData) && string.IsNullOrWhiteSpace(Path.GetExtension(outputData)) && string.IsNullOrWhiteSpace(Path.GetExtension(Path.GetDirectoryName(outputData))) ? $@"{_tempFolder}\CopyTo_{Convert.ToInt32((DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds)}.gdb" : outputData;
            // LogMsg is recreated when null, because this method is also reached recursively and
            // from Topology before any clear.
            LogMsg = LogMsg ?? new List<string>();
            LogMsg.Clear();

            try
            {
                // A path without an extension is taken as a feature dataset whose parent is the
                // geodatabase. For example, x.gdb\Topu has parent x.gdb.
                if (string.IsNullOrWhiteSpace(Path.GetExtension(outputData)))
                {
                    //如果输出路径是目录，则需要新建数据库
                    var outputDir = Path.GetDirectoryName(outputData);
                    if (!Directory.Exists(outputDir))
                    {
                        // The geodatabase and the feature dataset are created only when the parent
                        // geodatabase does not exist yet. An existing geodatabase is used as it
                        // stands.
                        CreateGeoDataBase(outputDir);
                        using var releaser = new ComReleaser();
                        var workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(outputDir);
                        releaser.ManageLifetime(workspaceFactory);
                        var workspace = workspaceFactory?.OpenWorkspace(outputDir);
                        releaser.ManageLifetime(workspace);
                        var workspaceEdit = workspace as IFeatureWorkspace;
                        releaser.ManageLifetime(workspaceEdit);
                        // The last path segment becomes the feature dataset name. spatialReference
                        // is whatever the caller passed, and it stays null when omitted.
                        workspaceEdit.CreateFeatureDataset(Path.GetFileName(outputData), spatialReference);
                    }
                }
                else
                {
                    //如果输出路径是数据库，则需要新建GDB
                    if (!Directory.Exists(outputData)) CreateGeoDataBase(outputData);
                }

                // With exactly one dataset object the copy runs directly. The source path is the
                // data path joined with the dataset name.
                if (inputGeoData.DatasetObjCount == 1)
                {
                    var inputFeatureClass = GetFirstGeoData(inputGeoData);
                    if (inputFeatureClass == null) throw new Exception("输入数据不能为空");

                    // A name missing from the map keeps the source name. For example, map {roads:
                    // ROADS_1} turns roads into ROADS_1, and lakes stays lakes.
                    var fcName = customLayerNames != null && customLayerNames.ContainsKey(inputFeatureClass.Name) ?
                        customLayerNames[inputFeatureClass.Name] : inputFeatureClass.Name;

                    copy.in_data = inputGeoData.DefineDataFullPath + "\\" + inputFeatureClass.Name;
                    copy.out_data = outputData + "\\" + fcName;

                    if (!ExecuteTool(copy)) //如果执行失败
                    {
                        OutPutLogMsgTo(enumMessageType.ERROR);
                        return false;
                    }

                    return true;
                }

                // Each dataset object is wrapped in its own single-entry input, so the recursive
                // call takes the one-object branch above.
                foreach (var datasetObjectValue in inputGeoData.DatasetObjects) //循环进行要素类复制
                {
                    var newInput = new GeoObjectValue(false, true, enumDatasetType.FEATURECLASS_ALL);
                    newInput.DefineDataFullPath = inputGeoData.DefineDataFullPath;
                    newInput.AddDatasetObjValue(datasetObjectValue.Name, datasetObjectValue.Type, datasetObjectValue.Wherecause);

                    // The recursive call clears and refills the shared LogMsg, and it writes its
                    // own errors out before returning false.
                    if (!CopyTo(newInput, outputData, customLayerNames)) //如果执行失败
                    {
                        LogEvent?.Invoke(enumOperatorState.RUNNING, enumMessageType.ERROR, $"数据[{inputGeoData.DefineDataFullPath}\\{datasetObjectValue.Name}]导出失败...", MinProcess);
                        return false;
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                LogMsg.Add("GP(要素类复制)执行异常：" + e.Message + "，位置：" + e.StackTrace);
                OutPutLogMsgTo(enumMessageType.ERROR);

                return false;
            }
            finally
            {
                ReleaseObj(copy);
                ReleaseObj(fc);

                if (EnabledDebug)
                    OutPutLogMsgTo(enumMessageType.DEBUG);
            }
        }

        /// <summary>
        /// 创建拓扑
        /// </summary>
        /// <param name="inputDataAndTopologyRuleTypes"></param>
        /// <param name="outputData"></param>
        /// <param name="topuDatasetName"></param>
        /// <param name="isGC"></param>
        /// <returns></returns>
        public bool Topology(Dictionary<List<GeoObjectValue>, EnumTopologyRuleType> inputDataAndTopologyRuleTypes, out string outputData, out string topuDatasetName, bool isGC = true)
        {
            // Builds a validated topology in a fresh time-stamped geodatabase. Every input class
            // is copied into one feature dataset named Topu, the classes are added to a topology
            // named topology, one rule is added per dictionary entry, and the topology is
            // validated. On success outputData is the geodatabase path and topuDatasetName is
            // Topu, which fit GetTopologyErrors.
            CreateTopology createTopology = null;
            AddFeatureClassToTopology addFeatureClassToTopology = null;
            AddRuleToTopology addRuleToTopology = null;
            ValidateTopology validateTopology = null;

            outputData = $@"{_tempFolder}\Topu_{Convert.ToInt32((DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds)}.gdb";
            string topuName = "topology";
            topuDatasetName = "Topu";

            LogMsg.Clear();

            // True is returned without any work when the dictionary is empty or its first entry
            // holds no usable data. Only the first entry is inspected here.
            if (inputDataAndTopologyRuleTypes.Count < 1 || inputDataAndTopologyRuleTypes.First().Key.Count < 1 || inputDataAndTopologyRuleTypes.First().Key[0].DatasetObjCount < 1) return true; //如果输入无数据，则视为执行成功
            var newInputDataAndTopologyRuleTypes = new Dictionary<List<GeoObjectValue>, EnumTopologyRuleType>();
            LogMsg = LogMsg ?? new List<string>();
            LogMsg.Clear();

            try
            {
                // Progress is split into eighths by integer division. For example, MinProcess 0
                // and MaxProcess 80 give a step of 10, which is then used to advance MinProcess.
                var minProDelta = (MaxProcess - MinProcess) / 8; //进度条计算

                LogEvent?.Invoke(enumOperatorState.RUNNING, enumMessageType.INFO, $"正在创建临时数据库...", MinProcess);

                //数据准备_新建拓扑数据集
                if (Directory.Exists(outputData)) Directory.Delete(outputData, true);
                CreateGeoDataBase(outputData);
                using (var releaser = new ComReleaser())
                {
                    // The spatial reference of the first class in the first entry is used for the
                    // whole feature dataset, so every copied class is placed under it.
                    var inputFeatureClass = inputDataAndTopologyRuleTypes.First().Key[0];
                    var fcs = OpenFeatureClass(inputFeatureClass.DefineDataFullPath, new List<string> { inputFeatureClass.DatasetNames[0] });
                    releaser.ManageLifetime(fcs[0]);
                    var spatialReference = (fcs[0] as IGeoDataset).SpatialReference;
                    releaser.ManageLifetime(spatialReference);

                    var workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(outputData);
                    releaser.ManageLifetime(workspaceFactory);
                    var workspace = workspaceFactory?.OpenWorkspace(outputData);
                    releaser.ManageLifetime(workspace);
                    var workspaceEdit = workspace as IFeatureWorkspace;
                    releaser.ManageLifetime(workspaceEdit);
                    workspaceEdit.CreateFeatureDataset(topuDatasetName, spatialReference);

                    // From here on outputData points at the feature dataset, and all class,
                    // topology and rule paths below are built under it.
                    outputData = outputData + "\\" + topuDatasetName;
                }

                //准备拓扑要创建的数据
                var existedNames = new List<string>();
                // Each list key is replaced by a new list holding the renamed classes. The new
                // dictionary keeps the original rule for each new key.
                foreach (var kv in inputDataAndTopologyRuleTypes)
                {
                    //如果要素类名字重复，则改了
                    var newKey = new List<GeoObjectValue>();
                    foreach (var dataValue in kv.Key)
                    {
                        LogEvent?.Invoke(enumOperatorState.RUNNING, enumMessageType.INFO, $"开始导出要素类[{string.Join("、", dataValue.DatasetNames)}]到临时数据库...", MinProcess);

                        var newDataValue = new GeoObjectValue(true, true, enumDatasetType.FEATURECLASS_ALL);
                        newDataValue.DefineDataFullPath = dataValue.DefineDataFullPath;
                        var copyValue = new GeoObjectValue(true, true, enumDatasetType.FEATURECLASS_ALL);
                        copyValue.DefineDataFullPath = dataValue.DefineDataFullPath;
                        var copyNames = new Dictionary<string, string>();

                        foreach (var fcName in dataValue.DatasetNames)
                        {
                            // Names are upper-cased and a repeat gets _1. For example, inputs road
                            // and Road become ROAD and ROAD_1, so the feature dataset never
                            // receives two classes with the same name.
                            var newFcName = existedNames.Contains(fcName.ToUpper()) ? fcName.ToUpper() + "_1" : fcName.ToUpper();
                            existedNames.Add(newFcName);
                            newDataValue.AddDatasetObjValue(newFcName, dataValue[fcName].Type);
                            copyValue.AddDatasetObjValue(fcName, dataValue[fcName].Type);
                            copyNames[fcName] = newFcName;
                        }

                        newKey.Add(newDataValue);

                        // copyNames makes CopyTo write each class under its new name, matching the
                        // names recorded in newDataValue.
                        if (!CopyTo(copyValue, outputData, copyNames)) //如果执行失败
                        {
                            return false;
                        }

                        LogMsg.Clear();
                    }

                    // Each new key is a fresh list object. Because list keys compare by reference,
                    // adding them never collides.
                    newInputDataAndTopologyRuleTypes.Add(newKey, inputDataAndTopologyRuleTypes[kv.Key]);
                }

                //创建拓扑
                MinProcess += 3 * minProDelta;
                // MinProcess was advanced by three steps just above. It is changed on the instance
                // itself, so the raised value stays after this call.
                LogEvent?.Invoke(enumOperatorState.RUNNING, enumMessageType.INFO, $"开始创建拓扑...", MinProcess);
                LogMsg.Clear();
                createTopology = new CreateTopology
                {
                    in_dataset = outputData,
                    out_name = topuName
                };
                if (!ExecuteTool(createTopology)) //如果执行失败
                {
                    OutPutLogMsgTo(enumMessageType.ERROR);
                    return false;
                }

                MinProcess += minProDelta;
                LogEvent?.Invoke(enumOperatorState.RUNNING, enumMessageType.INFO, $"开始向拓扑中添加要素类...", MinProcess);
                LogMsg.Clear();

                //向拓扑添加要素
                addFeatureClassToTopology = new AddFeatureClassToTopology();
                // Each class is added to the topology individually, using the renamed names so the
                // paths match what CopyTo wrote.
                foreach (var kv in newInputDataAndTopologyRuleTypes)
                {
                    foreach (var dataValue in kv.Key)
                    {
                        foreach (var fcName in dataValue.DatasetNames)
                        {
                            // Topology and class paths both sit under the feature dataset. For
                            // example, the topology is tmp.gdb\Topu\topology.
                            addFeatureClassToTopology.in_topology = outputData + "\\" + topuName;
                            addFeatureClassToTopology.in_featureclass = outputData + "\\" + fcName;
                            if (!ExecuteTool(addFeatureClassToTopology)) //如果执行失败
                            {
                                OutPutLogMsgTo(enumMessageType.ERROR);
                                return false;
                            }
                        }
                    }
                }

                //向拓扑中添加规则
                addRuleToTopology = new AddRuleToTopology();
                foreach (var kv in newInputDataAndTopologyRuleTypes)
                {
                    // Entries with an empty list are skipped, so they add no rule.
                    if (kv.Key.Count < 1) continue;
                    string fcName1 = null;
                    string fcName2 = null;
                    foreach (var dataValue in kv.Key)
                    {
                        //输入的数据都有一个图层
                        fcName2 = fcName1 != null && fcName2 == null ? outputData + "\\" + dataValue.DatasetNames[0] : null;
                        fcName1 = fcName1 == null ? outputData + "\\" + dataValue.DatasetNames[0] : fcName1;

                        //对于有两图层的输入
                        fcName2 = dataValue.DatasetObjCount > 1 && fcName2 == null ? outputData + "\\" + dataValue.DatasetNames[1] : fcName2;

                        if (fcName1 != null && fcName2 != null)
                        {
                            break;
                        }
                    }

                    // Only the file names are shown in the message, taken from the full paths
                    // built above.
                    var ruleDataNameStr = fcName2 != null ? $"图层[{Path.GetFileName(fcName1)}]和图层[{Path.GetFileName(fcName2)}]" : $"图层[{Path.GetFileName(fcName1)}]";
                    LogEvent?.Invoke(enumOperatorState.RUNNING, enumMessageType.INFO, $"开始添加拓扑规则：{ruleDataNameStr}，{EnumTool.GetDisplayDescription(kv.Value)}...", MinProcess);
                    LogMsg.Clear();
                    addRuleToTopology.in_topology = outputData + "\\" + topuName;
                    addRuleToTopology.rule_type = EnumTool.GetDisplayName(kv.Value);
                    addRuleToTopology.in_featureclass = fcName1;

                    if (fcName2 != null)
                    {
                        addRuleToTopology.in_featureclass2 = fcName2;
                    }
                    else
                    {
                        // An empty string is assigned for single-class rules because the tool
                        // object is reused, and otherwise it would still hold the previous rule's
                        // second class.
                        addRuleToTopology.in_featureclass2 = "";
                    }

                    if (!ExecuteTool(addRuleToTopology)) //如果执行失败
                    {
                        LogEvent?.Invoke(enumOperatorState.RUNNING, enumMessageType.INFO, $"拓扑规则：{ruleDataNameStr}{EnumTool.GetDisplayDescription(kv.Value)}，添加失败。", MinProcess);
                        OutPutLogMsgTo(enumMessageType.ERROR);
                        return false;
                    }

                    LogMsg.Clear();
                }

                //验证拓扑
                MinProcess += 2 * minProDelta;
                // Two more steps are added before validation. With the earlier example the
                // progress goes 30, 40, 60, and then MaxProcess when validation finishes.
                LogEvent?.Invoke(enumOperatorState.RUNNING, enumMessageType.INFO, $"开始验证拓扑...", MinProcess);
                LogMsg.Clear();
                validateTopology = new ValidateTopology();
                validateTopology.in_topology = outputData + "\\" + topuName;
                if (!ExecuteTool(validateTopology)) //如果执行失败
                {
                    LogEvent?.Invoke(enumOperatorState.RUNNING, enumMessageType.INFO, $"验证拓扑失败，详情请查看检查日志。", MinProcess);
                    OutPutLogMsgTo(enumMessageType.ERROR);
                    return false;
                }

                LogEvent?.Invoke(enumOperatorState.RUNNING, enumMessageType.INFO, $"验证拓扑完成！", MaxProcess);
                // The trailing \Topu is dropped, so the caller gets the geodatabase path, and the
                // dataset name comes back separately through topuDatasetName.
                outputData = Path.GetDirectoryName(outputData);
            }
            catch (Exception e)
            {
                LogMsg.Add("GP执行异常：" + e.Message + "，位置：" + e.StackTrace);
                OutPutLogMsgTo(enumMessageType.ERROR);

                return false;
            }
            finally
            {
                ReleaseObj(createTopology);
                ReleaseObj(addRuleToTopology);
                ReleaseObj(addFeatureClassToTopology);
                ReleaseObj(validateTopology);

                if (isGC)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }

                if (EnabledDebug)
                    OutPutLogMsgTo(enumMessageType.DEBUG);
            }

            // Reached only when the try block finishes without an early return.
            return true;
        }

        /// <summary>
        /// 获取拓扑错误
        /// </summary>
        /// <param name="dataPath"></param>
        /// <param name="datasetName"></param>
        public IEnumerable<TopologyError> GetTopologyErrors(string dataPath, string datasetName)
        {
            // This is an iterator, so nothing here runs until the caller enumerates. The
            // ComReleaser is disposed only when enumeration ends or the enumerator is disposed.
            // dataPath must be a geodatabase and datasetName a feature dataset in it, such as the
            // two values returned by Topology.
            using var releaser = new ComReleaser();
            var workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(dataPath);
            releaser.ManageLifetime(workspaceFactory);
            var workspace = workspaceFactory?.OpenWorkspace(dataPath);
            releaser.ManageLifetime(workspace);
            var workspaceEdit = workspace as IFeatureWorkspace;
            releaser.ManageLifetime(workspaceEdit);
            var featureDataset = workspaceEdit.OpenFeatureDataset(datasetName);
            releaser.ManageLifetime(featureDataset);
            var topologyContainer = featureDataset as ITopologyContainer;
            releaser.ManageLifetime(topologyContainer);
            // Errors are collected from every topology in the feature dataset, one rule at a time.
            for (var i = 0; i < topologyContainer.TopologyCount; ++i)
            {
                var topology = topologyContainer.get_Topology(i);
                var geoDataset = topology as IGeoDataset;
                var spatialReference = geoDataset.SpatialReference;
                releaser.ManageLifetime(spatialReference);
                var ruleContainer = topology as ITopologyRuleContainer;
                var enumRule = ruleContainer.Rules;
                releaser.ManageLifetime(enumRule);
                enumRule.Reset();
                IRule rule = null;
                while ((rule = enumRule.Next()) != null)
                {
                    var topologyRule = rule as ITopologyRule;
                    var errorContainer = topology as IErrorFeatureContainer;
                    // The search covers the whole topology extent in the topology's own spatial
                    // reference. It asks for error features but not those marked as exceptions.
                    var enumTopologyErrorFeature = errorContainer.get_ErrorFeatures(spatialReference, topologyRule, geoDataset.Extent, true, false);
                    ITopologyErrorFeature errorFeature = null;
                    while ((errorFeature = enumTopologyErrorFeature.Next()) != null)
                    {
                        // Each error yields the origin and destination object IDs, the rule type
                        // and the error shape.
                        yield return new TopologyError(errorFeature.OriginOID, errorFeature.DestinationOID, topologyRule.TopologyRuleType, (errorFeature as IFeature).Shape);
                    }

                    // The rule and its error enumerator are released after their errors have been
                    // yielded, before the next rule is fetched.
                    ComReleaser.ReleaseCOMObject(rule);
                    ComReleaser.ReleaseCOMObject(enumTopologyErrorFeature);
                }
            }
        }

        /// <summary>
        /// 栅格数据计算
        /// </summary>
        public bool RasterCalculator(List<GeoObjectValue> inputRasterDatas, out string outputData, string expression, string customOutputLayerName = "", bool isGC = true)
        {
            // Evaluates a map algebra expression over every raster opened from the inputs and
            // saves the result as a TIFF in a new time-stamped folder. outputData ends as the full
            // .tif path. It returns false when the Spatial Analyst licence cannot be obtained or
            // any step throws.
            outputData = $@"{_tempFolder}\RasterCalculator_{Convert.ToInt32((DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds)}";

            LogMsg.Clear();

            try
            {
                LogMsg.Add($"开始执行GP {nameof(RasterCalculator)}");

                // The map algebra operation below needs this extension licence, so it is checked
                // out before any raster is opened.
                if (!ApplyExtensionLicense(esriLicenseExtensionCode.esriLicenseExtensionCodeSpatialAnalyst)) throw new Exception("扩展许可【空间分析】申请失败，请检查需要是否可用");

                if (!Directory.Exists(outputData)) Directory.CreateDirectory(outputData);

                //获取所有输入栅格
                var rInputs = new Dictionary<string, IRaster>();
                foreach (var inputRasterData in inputRasterDatas)
                {
                    var dict = OpenRaster(inputRasterData);
                    foreach (var kv in dict)
                    {
                        // Each raster is known to the expression by its file name without
                        // extension. For example, C:\d\dem.tif becomes dem.
                        var curKey = Path.GetFileNameWithoutExtension(kv.Key);
                        var i = 1;
                        // A taken name gets _i appended to the current key. For example, a second
                        // dem becomes dem_1, and a third becomes dem_1_2 because the suffix builds
                        // on the already changed key.
                        while (rInputs.ContainsKey(curKey))
                        {
                            curKey = $"{curKey}_{i}";
                            ++i;
                        }
                        rInputs.Add(curKey, kv.Value);
                    }
                }

                // By default the output is named after the raster count. For example, three
                // rasters give RasterCalculator_3.tif.
                customOutputLayerName = string.IsNullOrWhiteSpace(customOutputLayerName) ? $"RasterCalculator_{rInputs.Count}" : customOutputLayerName;
                using var releaser = new ComReleaser();

                //栅格运算
                var workspace = WorkspaceFactoryUtil.CreateFromPath(outputData).OpenWorkspace(outputData);
                // The output folder is opened as a workspace and given to the analysis environment
                // below, so results of the operation are written there.
                releaser.ManageLifetime(workspace);
                IMapAlgebraOp mapAlgebraOp = new RasterMapAlgebraOpClass();
                releaser.ManageLifetime(mapAlgebraOp);
                var rasterAnalysisEnvironment = (IRasterAnalysisEnvironment)mapAlgebraOp;
                releaser.ManageLifetime(rasterAnalysisEnvironment);
                rasterAnalysisEnvironment.OutWorkspace = workspace;
                foreach (var kv in rInputs)
                {
                    // Binding registers each raster under its key, and the expression refers to
                    // rasters only by these keys.
                    mapAlgebraOp.BindRaster(kv.Value as IGeoDataset, kv.Key);
                }
                // The expression has to use the keys bound above. A name that is not bound makes
                // Execute throw, and the catch turns that into false.
                var result = mapAlgebraOp.Execute(expression);
                releaser.ManageLifetime(result);

                //输出
                outputData = outputData + "\\" + customOutputLayerName + ".tif";
                // The result is written out as a TIFF file under the output folder.
                SaveAsRaster((ESRI.ArcGIS.DataSourcesRaster.Raster)result, outputData, "TIFF"); //格式参考：https://desktop.arcgis.com/zh-cn/arcmap/latest/manage-data/raster-and-images/supported-raster-file-formats.htm
            }
            catch (Exception e)
            {
                LogMsg.Add("GP执行异常：" + e.Message + "，位置：" + e.StackTrace);
                OutPutLogMsgTo(enumMessageType.ERROR);

                return false;
            }
            finally
            {
                if (isGC)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }

                if (EnabledDebug)
                    OutPutLogMsgTo(enumMessageType.DEBUG);
            }

            // Reached only after the try block finished, so true means the raster was saved.
            return true;
        }

        /// <summary>
        /// 执行工具
        /// </summary>
        /// <param name="gpProcess"></param>
        /// <param name="trackCancel"></param>
        /// <returns></returns>
        private bool ExecuteTool(IGPProcess gpProcess, ITrackCancel trackCancel = null)
        {
            // Runs one tool on the shared geoprocessor and returns true only when no exception was
            // thrown and the result reports esriJobSucceeded. In every case the geoprocessor's
            // messages are appended to LogMsg, each prefixed, for the caller to write out.
            IGeoProcessorResult gpResult = null;
            var executeResult = true;
            try
            {
                if (_gp == null) return false;
                // The cast assumes Execute returns a result object. A thrown exception skips the
                // status check in the finally block.
                gpResult = (IGeoProcessorResult)_gp.Execute(gpProcess, trackCancel);
                executeResult = true;
            }
            catch (Exception e)
            {
                LogMsg.Add("GP执行异常：" + e.Message);
                // After an exception the messages the geoprocessor gathered so far are still
                // collected, because they usually explain the failure better than the exception
                // text.
                for (var i = 0; i < _gp.MessageCount; i++)
                {
                    var strMsg = "GP正在执行：" + _gp.GetMessage(i);
                    LogMsg.Add(strMsg ?? "");
                }

                executeResult = false;
            }
            finally
            {
                if (executeResult)
                {
                    // A missing result, or any status other than succeeded, counts as failure even
                    // though nothing was thrown.
                    if (gpResult == null || gpResult.Status != esriJobStatus.esriJobSucceeded)
                    {
                        LogMsg.Add("GP执行异常...");
                        executeResult = false;
                    }

                    // On success the messages are collected too, so a debug log also shows what
                    // the tool reported.
                    for (var i = 0; i < _gp.MessageCount; i++)
                    {
                        var strMsg = "GP正在执行：" + _gp.GetMessage(i);
                        LogMsg.Add(strMsg ?? "");
                    }
                }
            }

            // This value is set only inside the try, catch and finally blocks above.
            return executeResult;
        }
    }
}
