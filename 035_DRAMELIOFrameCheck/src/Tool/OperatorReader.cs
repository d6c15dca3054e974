/*
 * Discovers operator libraries on disk and describes them for the check framework.
 * GetOperatorInfos scans a folder for matching DLLs and reads each one through the shared
 * OperatorDllReader, which is disposed once after the scan ends. Libraries whose Ids clash are
 * split out into RepeatOperatorInfos, and the OperatorInfos property caches the scan result.
 * GetParamInfos then loads a single library from its bytes, finds the type marked with
 * OperatorAttribute and turns each ParameterAttribute property into a ParamInfo. Each ParamInfo
 * gets a control type chosen from the parameter kind and value type, plus copied default,
 * dependency and range attributes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using DRAMELIO.Check;
using DRAMELIO.Frame.Base.Entity;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.Base.Ulit;
using DRAMELIO.Frame.Check.Converter;

namespace DRAMELIO.Frame.Check.Tool
{
    public static class OperatorReader
    {
        /// <summary>
        /// Cache behind OperatorInfos; a null or empty list counts as not loaded.
        /// </summary>
        private static List<OperatorInfo> _operatorInfos;
        public static List<OperatorInfo> OperatorInfos
        {
            get
            {
                // An empty scan result never counts as cached, so each read rescans the folder
                // while no operator is found.
                if (_operatorInfos != null && _operatorInfos.Count > 0) return _operatorInfos;
                else
                {
                    // Calls the overload that builds the duplicate-Id message. The message is
                    // dropped here, but the scan still replaces RepeatOperatorInfos.
                    _operatorInfos = GetOperatorInfos(out string s);
                    return _operatorInfos;
                }
            }
            set => _operatorInfos = value;
        }

        /// <summary>
        /// Maps each clashing operator Id to the libraries found with it. Each scan replaces the
        /// whole map rather than updating it in place.
        /// </summary>
        public static Dictionary<string, List<OperatorInfo>> RepeatOperatorInfos { get; private set; }


        /// <summary>
        /// Runs the same scan as the overload below but builds no warning text; clashing Ids are
        /// reported through RepeatOperatorInfos.
        /// </summary>
        [Obsolete("20240821后弃用", false)]
        public static List<OperatorInfo> GetOperatorInfos(out List<OperatorInfo> repeats, string directory = "")
        {
            repeats = new List<OperatorInfo>();
            var tempRepeatOperator = new Dictionary<string, List<OperatorInfo>>();
            if (string.IsNullOrWhiteSpace(directory)) directory = AppInfo.OperatorFileDir;
            if (!Directory.Exists(directory)) Directory.CreateDirectory(directory);


            // Subfolders are searched too. Only names starting with DRAMELIO are taken, and
            // libraries whose names start with DRAMELIO.Data. or DRAMELIO.Check. are skipped.
            var dllFiles =
                Directory.GetFiles(directory, "DRAMELIO*.dll", SearchOption.AllDirectories)
                    .Where(v => !Path.GetFileName(v).StartsWith("DRAMELIO.Data.", StringComparison.OrdinalIgnoreCase) &&
                                !Path.GetFileName(v).StartsWith("DRAMELIO.Check.", StringComparison.OrdinalIgnoreCase));

            var result = new List<OperatorInfo>();
            foreach (var dllFile in dllFiles)
            {
                var operatorInfo = GetOperatorInfo(dllFile, false);
                if (operatorInfo == null || result.Contains(operatorInfo)) continue;
                var oldOperatorInfos = result.FindAll(v => v.Id.Equals(operatorInfo.Id)).ToList();
                if (oldOperatorInfos.Count > 0)
                {
                    oldOperatorInfos.Add(operatorInfo);
                    tempRepeatOperator[operatorInfo.Id] = oldOperatorInfos;
                }
                else
                {
                    result.Add(operatorInfo);
                }
            }

            OperatorDllReader.Dispose();

            GC.Collect();
            GC.WaitForPendingFinalizers();
            RepeatOperatorInfos = new Dictionary<string, List<OperatorInfo>>(tempRepeatOperator);
            return result;
        }


        public static List<OperatorInfo> GetOperatorInfos(out string exceptionMsg, string directory = "")
        {
            exceptionMsg = "";
            var tempRepeatOperator = new Dictionary<string, List<OperatorInfo>>();
            // An empty directory argument falls back to the configured operator folder. A missing
            // folder is created, so Directory.GetFiles finds nothing instead of throwing.
            if (string.IsNullOrWhiteSpace(directory)) directory = AppInfo.OperatorFileDir;
            if (!Directory.Exists(directory)) Directory.CreateDirectory(directory);


            var dllFiles =
                Directory.GetFiles(directory, "DRAMELIO*.dll", SearchOption.AllDirectories)
                    .Where(v => !Path.GetFileName(v).StartsWith("DRAMELIO.Data.", StringComparison.OrdinalIgnoreCase) &&
                                !Path.GetFileName(v).StartsWith("DRAMELIO.Check.", StringComparison.OrdinalIgnoreCase));

            var result = new List<OperatorInfo>();
            foreach (var dllFile in dllFiles)
            {
                // isDispose is false so the reader stays loaded across the loop and is disposed
                // once after it.
                var operatorInfo = GetOperatorInfo(dllFile, false);
                // Null results are skipped: a missing file, a library without an operator, or a
                // load failure recognized below. Contains relies on OperatorInfo's own equality.
                if (operatorInfo == null || result.Contains(operatorInfo)) continue;
                // The first file found with a given Id stays in the result, and each later one
                // with that Id is kept out. Example: a.dll and b.dll both have Id X, so a.dll is
                // returned and the entry for X becomes [a.dll, b.dll].
                var tempOperatorInfos = result.FindAll(v => v.Id.Equals(operatorInfo.Id)).ToList();
                if (tempOperatorInfos.Count > 0)
                {
                    tempOperatorInfos.Add(operatorInfo);
                    tempRepeatOperator[operatorInfo.Id] = tempOperatorInfos;
                }
                else
                {
                    result.Add(operatorInfo);
                }
            }

            // The reader is disposed once here rather than per file. The forced collection and
            // finalizer wait run afterward, so objects left from the scan are cleaned up before
            // returning.
            OperatorDllReader.Dispose();

            GC.Collect();
            GC.WaitForPendingFinalizers();
            // Copied into a new dictionary so the published map is swapped in whole.
            RepeatOperatorInfos = new Dictionary<string, List<OperatorInfo>>(tempRepeatOperator);
            if (RepeatOperatorInfos.Count > 0)
            {
                var describe = "检查算子：";
                RepeatOperatorInfos.Keys.ToList().ForEach(v =>
                {
                    // Each clashing file name is wrapped in red color tags for the display text,
                    // and a warning naming the same files is logged for each Id.
                    var str = string.Join("</color>]、[<color=red>", RepeatOperatorInfos[v].ConvertAll(o =>
                        Path.GetFileName(o.FilePath)));
                    describe += "[<color=red>" + str + "</color>]；";
                    LogHelper.Warn("检查算子：[" + str + "]，无法正常加载，算子Id不能相同。", "Warn");
                });

                // Count > 0 means at least one entry was appended, so the last character is the
                // separator after it. That separator is cut before the closing sentence is added.
                describe = describe.Substring(0, describe.Length - 1) + "，\r\n算子Id存在重复，无法正常加载！";
                exceptionMsg = describe;
            }

            return result;
        }


        /// <summary>
        /// Reads one library through the shared OperatorDllReader. Pass isDispose false when
        /// reading several files in a row, and dispose the reader once afterward.
        /// </summary>
        public static OperatorInfo GetOperatorInfo(string filePath, bool isDispose = true)
        {
            if (!File.Exists(filePath)) return null;

            var operatorInfo = new OperatorInfo();

            try
            {
                OperatorDllReader.LoadFile(filePath);
                operatorInfo = OperatorDllReader.Proxy.GetOperator();

                if (operatorInfo == null) return null;

                // Path and name come from the file on disk, not from the library.
                operatorInfo.FilePath = filePath;
                operatorInfo.FileName = Path.GetFileNameWithoutExtension(filePath);
            }
            catch (Exception ex)
            {
                // A type-load failure that carries loader exceptions logs the first one and yields
                // null. One without loader exceptions falls through to the placeholder below.
                if (ex is ReflectionTypeLoadException exception)
                {
                    if (exception.LoaderExceptions.Length != 0)
                    {
                        LogHelper.Error(
                            "读取" + Path.GetFileName(filePath) + "异常（基础算子缺失，或dll文件被锁定）：" +
                            exception.LoaderExceptions[0].Message, "Error");

                        return null;
                    }
                }
                else if (ex.Message.Contains("未能加载"))
                {
                    // A failure matched by this message text is logged and yields null, like the
                    // branch above.
                    LogHelper.Error("读取" + Path.GetFileName(filePath) + "异常(基础算子缺失，或dll文件被锁定)", ex,
                        "Error");
                    return null;
                }
                else
                {
                    LogHelper.Error("读取" + Path.GetFileName(filePath) + "异常", ex, "Error");
                }

                // Any other exception produces a placeholder under an error category. Its Id is a
                // fresh 32-hex-digit Guid, so in practice it cannot clash with another Id, and its
                // name is the file name.
                operatorInfo.Id = Guid.NewGuid().ToString("N");
                operatorInfo.Name = Path.GetFileNameWithoutExtension(filePath);
                operatorInfo.Category = "异常算子";
                return operatorInfo;
            }

            // Reached only on the success path, because the catch block has already returned.
            if (isDispose) OperatorDllReader.Dispose();
            return operatorInfo;
        }

        /// <summary>
        /// Extension on OperatorInfo that returns the operator's parameter descriptions, reading
        /// them from the library file when needed.
        /// </summary>
        public static List<ParamInfo> GetParamInfos(this OperatorInfo operatorInfo)
        {
            if (operatorInfo == null) return null;

            var fileInfo = new FileInfo(operatorInfo.FilePath);
            // Cached ParamInfos are reused only while the list is non-empty and the file's write
            // time still equals the time stored at the last read. Otherwise the library is read
            // again.
            if (operatorInfo.ParamInfos != null && operatorInfo.ParamInfos.Count > 0 &&
                fileInfo.LastWriteTime.Equals(operatorInfo.LastModifyTime)) return operatorInfo.ParamInfos;

            var byteArr = File.ReadAllBytes(operatorInfo.FilePath);
            // Loading from the byte array leaves the file itself unlocked, so it can be replaced
            // while the program runs.
            var assembly = Assembly.Load(byteArr);
            // A library may use another operator library beside it (074 uses 075's classes); the
            // bytes-loaded copy finds it there, loaded from bytes too.
            ResolveEventHandler resolve = (s, e) =>
            {
                var file = Path.Combine(Path.GetDirectoryName(operatorInfo.FilePath), new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(file) ? Assembly.Load(File.ReadAllBytes(file)) : null;
            };
            // The handler is attached only for GetTypes and removed in finally. It therefore
            // cannot stay on the domain after an exception or the early return.
            AppDomain.CurrentDomain.AssemblyResolve += resolve;
            try
            {
                List<Type> types = assembly.GetTypes().ToList();
                // The first type carrying OperatorAttribute, counting inherited attributes, is
                // taken as the operator. With none, null is returned and LastModifyTime is left
                // unchanged.
                var type = types.Find(s => s.GetCustomAttributes(typeof(OperatorAttribute), true).Length >
                                           0);
                if (type == null) return null;
                operatorInfo.ParamInfos = GetParamInfo(type);
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= resolve;
            }
            // Stamped only after a successful read, so the cache check above matches next time.
            operatorInfo.LastModifyTime = fileInfo.LastWriteTime;
            return operatorInfo.ParamInfos;
        }

        /// <summary>
        /// Builds one ParamInfo per public property that carries ParameterAttribute, named after
        /// that property. Properties the attribute builder rejects are skipped. Any exception is
        /// logged and gives null rather than a partial list.
        /// </summary>
        public static List<ParamInfo> GetParamInfo(Type operatorType)
        {
            if (operatorType == null) return null;
            try
            {
                var result = new List<ParamInfo>();
                var propertyInfos = operatorType.GetProperties().ToList();
                var validProperties =
                    propertyInfos.FindAll(s => s.GetCustomAttributes(typeof(ParameterAttribute), false).Length != 0);
                foreach (var propertyInfo in validProperties)
                {
                    var attributes = Attribute.GetCustomAttributes(propertyInfo, false).ToList();

                    var tempParam = GetParamInfo(attributes, propertyInfo.PropertyType);
                    if (tempParam == null) continue;
                    tempParam.Name = propertyInfo.Name;
                    result.Add(tempParam);
                }

                return result;
            }
            catch (Exception e)
            {
                LogHelper.Error(operatorType.Name + ",读取属性失败", e, "Error");
                return null;
            }
        }


        /// <summary>
        /// Picks a builder by ParameterType, then copies the shared metadata from
        /// ParameterAttribute and applies the optional default, enable and range attributes. A
        /// ParameterType with no branch here yields null, so that property is left out.
        /// </summary>
        private static ParamInfo GetParamInfo(List<Attribute> attributes, Type propertyType)
        {
            ParamInfo paramInfo = null;
            var parameterAttribute =
                (ParameterAttribute)attributes.Find(s => s is ParameterAttribute);

            if (parameterAttribute == null) return null;
            if (parameterAttribute.ParameterType == enumParameterType.NormalValue)
            {
                paramInfo = GetNormalValue(parameterAttribute, propertyType);
            }
            else if (parameterAttribute.ParameterType == enumParameterType.ConfigValue)
            {
                paramInfo = GetConfigValue();
            }
            else if (parameterAttribute.ParameterType == enumParameterType.ConfigFile)
            {
                paramInfo = GetConfigFile();
            }
            else if (parameterAttribute.ParameterType == enumParameterType.ConfigFolder)
            {
                paramInfo = GetConfigFolder();
            }
            else if (parameterAttribute.ParameterType == enumParameterType.CheckObject)
            {
                var geoObjectDefaultValue =
                    (GeoObjectDefaultValueAttribute)attributes.Find(s => s is GeoObjectDefaultValueAttribute);
                paramInfo = GetCheckObject(geoObjectDefaultValue);
            }
            else if (parameterAttribute.ParameterType == enumParameterType.TemplateFile)
            {
                paramInfo = GetTemplateFile();
            }
            else if (parameterAttribute.ParameterType == enumParameterType.SpecialObject)
            {
                var geoObjectDefaultValue =
                    (GeoObjectDefaultValueAttribute)attributes.Find(s => s is GeoObjectDefaultValueAttribute);
                paramInfo = GetCheckObject(geoObjectDefaultValue);
                // SpecialObject reuses the check-object settings and only replaces the control
                // type chosen there.
                paramInfo.EnumControlType = EnumControlType.SpecialObject;
            }

            if (paramInfo == null) return null;
            // ObjectType comes from the attribute's ValueType, not from the property's declared
            // type.
            paramInfo.ObjectType = parameterAttribute.ValueType;
            paramInfo.Index = parameterAttribute.DisplayOrder;
            paramInfo.Alias = parameterAttribute.Name;
            paramInfo.GroupIndex = parameterAttribute.CategoryDisplayOrder;
            paramInfo.GroupName = parameterAttribute.Category;
            paramInfo.Description = parameterAttribute.Description;
            paramInfo.IsEnable = true;
            // A fresh dependency map is created each time and filled from the
            // ParameterEnableAttribute entries below.
            paramInfo.DependParameter = new Dictionary<string, object>();
            var defaultValueAttribute =
                (ParameterDefaultValueAttribute)attributes.Find(s => s is ParameterDefaultValueAttribute);

            if (defaultValueAttribute != null)
            {
                paramInfo.DefaultValue = defaultValueAttribute.DefaultValue;

                // For template files the default value also serves as the file format filter; a
                // null default gives an empty filter.
                if (paramInfo.EnumControlType == EnumControlType.TemplateFile)
                {
                    paramInfo.FormatFilter = defaultValueAttribute.DefaultValue?.ToString() ?? "";
                }
            }

            var enableAttributes = attributes.FindAll(s => s is ParameterEnableAttribute);
            foreach (var attribute in enableAttributes)
            {
                if (!(attribute is ParameterEnableAttribute parameterEnableAttribute)) continue;
                // Only the first enable attribute returned for each dependent property is kept.
                // Example: two attributes on Mode with values 1 then 2 leave Mode → 1.
                if (paramInfo.DependParameter.ContainsKey(parameterEnableAttribute.DependentParameterPropName)) continue;
                if (parameterEnableAttribute.DependentValue.ToString() == "0")
                {
                    Console.WriteLine("0");
                }

                paramInfo.DependParameter.Add(parameterEnableAttribute.DependentParameterPropName,
                    parameterEnableAttribute.DependentValue);
            }

            var parameterValueRange =
                (ParameterValueRangeAttribute)attributes.Find(s => s is ParameterValueRangeAttribute);
            // Range bounds, and whether each bound is inclusive, are copied only when the
            // attribute is present.
            if (parameterValueRange != null)
            {
                paramInfo.MinValue = parameterValueRange.MinValue;
                paramInfo.MaxValue = parameterValueRange.MaxValue;
                paramInfo.AllowEqualMax = parameterValueRange.AllowEqualMax;
                paramInfo.AllowEqualMin = parameterValueRange.AllowEqualMin;
            }

            return paramInfo;
        }

        /// <summary>
        /// Maps the attribute's ValueType to an editor control. The property's own type is used
        /// only to pick between the two enum combo variants.
        /// </summary>
        private static ParamInfo GetNormalValue(ParameterAttribute parameterAttribute, Type propertyType)
        {
            var paramInfo = new ParamInfo();
            if (parameterAttribute.ValueType == typeof(double) ||
                parameterAttribute.ValueType == typeof(double) ||
                parameterAttribute.ValueType == typeof(float) ||
                parameterAttribute.ValueType == typeof(decimal) ||
                parameterAttribute.ValueType == typeof(decimal))
            {
                paramInfo.EnumControlType = EnumControlType.Decimal;
            }
            else if (parameterAttribute.ValueType == typeof(bool))
            {
                paramInfo.EnumControlType = EnumControlType.Boolean;
            }
            else if (parameterAttribute.ValueType.BaseType == typeof(Enum))
            {
                var fieldInfos = parameterAttribute.ValueType.GetFields();
                var datas = new List<ComBoxData>();
                foreach (var fieldInfo in fieldInfos)
                {
                    var attrs = (DisplayAttribute[])(fieldInfo?.GetCustomAttributes(typeof(DisplayAttribute), false));
                    // value__ is the enum's backing instance field, which GetFields also returns;
                    // only the named members become choices.
                    if (fieldInfo.Name.Equals("value__"))
                    {
                        continue;
                    }

                    // For an enum field, the converter turns the member name into the enum value
                    // itself. If it cannot convert from string, the name string is kept as the
                    // value.
                    var converter = TypeDescriptor.GetConverter(fieldInfo.FieldType);
                    object value = fieldInfo.Name;
                    if (converter.CanConvertFrom(typeof(string)))
                    {
                        value = converter.ConvertFromString(fieldInfo.Name);
                    }

                    // The first DisplayAttribute's Name labels the choice; without one, the member
                    // name is used.
                    datas.Add(new ComBoxData
                    {
                        Description = attrs.Length != 0 ? attrs[0].Name : fieldInfo.Name,
                        Value = value
                    });
                }

                // Range still holds enum values; a string property or string ValueType only
                // switches the control to the string-valued combo.
                paramInfo.EnumControlType = (propertyType == typeof(string) || parameterAttribute.ValueType == typeof(string)) ? EnumControlType.ComboxStringValues : EnumControlType.ComboxValues;
                paramInfo.Range = datas;
            }
            else if (parameterAttribute.ValueType == typeof(int) ||
                     parameterAttribute.ValueType == typeof(int) ||
                     parameterAttribute.ValueType == typeof(short) ||
                     parameterAttribute.ValueType == typeof(long))
            {
                paramInfo.EnumControlType = EnumControlType.IntValue;
            }
            else if (parameterAttribute.ValueType == typeof(string) || parameterAttribute.ValueType == typeof(string))
            {
                paramInfo.EnumControlType = EnumControlType.SingleValue;
            }
            else if (parameterAttribute.ValueType.Name.Equals(typeof(Dictionary<,>).Name) ||
                     (
                         parameterAttribute.ValueType.Name == typeof(List<>).Name &&
                         parameterAttribute.ValueType.GetGenericArguments()[0].Name.Equals(
                             typeof(KeyValuePair<,>).Name))
                    )
            {
                // Matched by generic type name only, so any Dictionary<,>, such as
                // Dictionary<string, List<string>>, or a List<KeyValuePair<,>> qualifies. It gets
                // the control named after FieldNameDictionaryValue, the type
                // FieldCollectionConverter reads from and writes to text.
                paramInfo.EnumControlType = EnumControlType.FieldNameDictionaryValue;
            }
            else
            {
                // An unsupported type is logged and marked Unknown but still returned, so the
                // parameter stays listed.
                LogHelper.Error($"不支持的规则参数类型{parameterAttribute.ValueType}", "Error");
                paramInfo.EnumControlType = EnumControlType.Unknown;
            }

            return paramInfo;
        }


        private static ParamInfo GetConfigValue()
        {
            return new ParamInfo
            {
                EnumControlType = EnumControlType.ConfigValue
            };
        }

        private static ParamInfo GetConfigFile()
        {
            return new ParamInfo
            {
                EnumControlType = EnumControlType.OpenFile
            };
        }

        private static ParamInfo GetConfigFolder()
        {
            return new ParamInfo
            {
                EnumControlType = EnumControlType.OpenFolder
            };
        }

        private static ParamInfo GetTemplateFile()
        {
            return new ParamInfo
            {
                EnumControlType = EnumControlType.TemplateFile
            };
        }

        /// <summary>
        /// Without a GeoObjectDefaultValueAttribute, the defaults allow filtering, several layers
        /// and all geometry types.
        /// </summary>
        private static ParamInfo GetCheckObject(GeoObjectDefaultValueAttribute geoObjectDefaultValue)
        {
            var checkObject = new ParamInfo
            {
                AllowFilter = true,
                AllowMulLayer = true,
                GeoTypeFilter = EnumGeoType.AllGeoType
            };
            if (geoObjectDefaultValue != null)
            {
                checkObject.AllowFilter = geoObjectDefaultValue.AllowFilter;
                checkObject.AllowMulLayer = geoObjectDefaultValue.AllowMulti;
                // With the attribute, Table is always included and each dataset flag adds its
                // geometry type. Example: DatasetType Polygon | Point gives Table | Polygon |
                // Point.
                var geoType = EnumGeoType.Table;
                if (geoObjectDefaultValue.DatasetType.HasFlag(enumDatasetType.Polygon))
                {
                    geoType |= EnumGeoType.Polygon;
                }

                if (geoObjectDefaultValue.DatasetType.HasFlag(enumDatasetType.Polyline))
                {
                    geoType |= EnumGeoType.Polyline;
                }

                if (geoObjectDefaultValue.DatasetType.HasFlag(enumDatasetType.Point))
                {
                    geoType |= EnumGeoType.Point;
                }

                if (geoObjectDefaultValue.DatasetType.HasFlag(enumDatasetType.GeoMosaicDataset))
                {
                    geoType |= EnumGeoType.GeoMosaicDataset;
                }

                if (geoObjectDefaultValue.DatasetType.HasFlag(enumDatasetType.RasterDataset))
                {
                    geoType |= EnumGeoType.RasterDataset;
                }

                checkObject.GeoTypeFilter = geoType;
            }

            // Allowing several layers selects the multi-object control; otherwise the
            // single-object one is used.
            checkObject.EnumControlType =
                checkObject.AllowMulLayer ? EnumControlType.CheckObjects : EnumControlType.CheckObject;

            return checkObject;
        }

        private static ParamInfo GetSpecialObject()
        {
            return new ParamInfo
            {
                EnumControlType = EnumControlType.CheckObjects,
            };
        }


        /// <summary>
        /// Reads the VersionAttribute entries on an operator type into log entries. The exact-type
        /// match in the filter leaves out subclasses of VersionAttribute.
        /// </summary>
        private static List<OperatorLogInfo> GetLogInfo(Type operatorType)
        {
            if (operatorType == null) return null;
            try
            {
                var allAttributes = operatorType.GetCustomAttributes(false).ToList();
                var attributes =
                    allAttributes.FindAll(s => s.GetType() == typeof(VersionAttribute));
                var list = new List<OperatorLogInfo>();
                foreach (var temp in attributes)
                {
                    if (!(temp is VersionAttribute versionAttribute)) continue;

                    var operatorLogInfo = new OperatorLogInfo
                    {
                        Author = versionAttribute.Author,
                        Description = versionAttribute.Description
                    };
                    // Time must be eight digits in year-month-day order. If parsing fails, dt
                    // keeps default(DateTime), and that value becomes UpdateDate.
                    DateTime.TryParseExact(versionAttribute.Time, "yyyyMMdd", CultureInfo.InvariantCulture,
                        DateTimeStyles.AdjustToUniversal, out DateTime dt);
                    operatorLogInfo.UpdateDate = dt;
                    list.Add(operatorLogInfo);
                }

                return list;
            }
            catch (Exception e)
            {
                // Any exception while reading the attributes is logged and gives null instead of a
                // partial list.
                LogHelper.Error(operatorType.Name + ",读取算子日志失败", e, "Error");
                return null;
            }
        }
    }
}
