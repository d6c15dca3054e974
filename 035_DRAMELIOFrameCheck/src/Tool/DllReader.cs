/*
 * Loads an operator assembly into a separate AppDomain through a MarshalByRefObject proxy, so the
 * assembly can be inspected and then dropped by unloading that domain. OperatorDllReader holds the
 * domain and proxy in shared static fields. These are created lazily by LoadFile or GetParamInfos
 * and cleared by Dispose. AssemblyProxy runs inside the child domain and reads the operator type's
 * attributes: its id, version, author, parameters and version log entries.
 */
using System;
using DRAMELIO.Check;
using System.IO;
using System.Reflection;
using System.Security.Policy;
using System.Collections.Generic;
using System.Linq;
using DRAMELIO.Frame.Base.Entity;
using DRAMELIO.Frame.Base.Helper;
using DRAMELIO.Frame.Base.Log;

namespace DRAMELIO.Frame.Check.Tool
{


    public class OperatorDllReader 
    {

        private static AppDomain _appDomain;
        public static AssemblyProxy Proxy;

        /// <summary>
        /// Throws FileNotFoundException for a blank or missing path. A locked file is unlocked
        /// first, so the load below can open it. Calling it again replaces the assembly the proxy
        /// holds.
        /// </summary>
        public static void LoadFile(string fullName)
        {
            if (string.IsNullOrWhiteSpace(fullName)||!File.Exists(fullName)) throw  new FileNotFoundException("文件"+fullName+"不存在");
            if (FileUnlockHelper.IsFileLock(fullName))
            {
                FileUnlockHelper.Unlock(fullName);
                LogHelper.Info("解锁文件:"+Path.GetFileName(fullName),"Info");
            }
            if (_appDomain==null) CreateAppDomain();
            Proxy.LoadFile(fullName);
        }

        /// <summary>
        /// Creates the domain if needed, loads the file and reads its parameters. With isDispose
        /// true, the default, the domain is unloaded straight after, so Proxy is null on return.
        /// Passing false keeps the domain alive for further proxy calls.
        /// </summary>
        public  static List<ParamInfo> GetParamInfos(string path,bool isDispose=true)
        {
            if (_appDomain == null)
            {
                CreateAppDomain();
            }
            LoadFile(path);
            if (_appDomain == null) return null;
            var info= Proxy.GetParamInfos();
            if (isDispose) Dispose();
            return info;
        }


        private static void CreateAppDomain()
        {
            // The child domain shares the current base directory and private bin path, so it can
            // resolve the assembly that defines AssemblyProxy.
            var setup = new AppDomainSetup
                            {
                                ApplicationName = "DllReader",
                                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                                PrivateBinPath = AppDomain.CurrentDomain.SetupInformation.PrivateBinPath
                            };
            _appDomain = AppDomain.CreateDomain("DllReader", null, setup);
            var name = Assembly.GetAssembly(typeof(AssemblyProxy)).FullName;
            // CreateInstanceAndUnwrap returns a transparent proxy, so every later call on Proxy
            // executes inside the child domain.
            Proxy = (AssemblyProxy)_appDomain.CreateInstanceAndUnwrap(name, typeof(AssemblyProxy).FullName??string.Empty);
        }

        /// <summary>
        /// Does nothing when no domain exists. Otherwise it unloads the domain and nulls both
        /// static fields, so the next load creates a fresh domain.
        /// </summary>
        public static void Dispose()
        {
            if (_appDomain == null) return;
            AppDomain.Unload(_appDomain);
            _appDomain = null;
            Proxy = null;
        }
    }

    public class AssemblyProxy:MarshalByRefObject
    {
        public Assembly Assembly;

        public void LoadFile(string fullName)
        {
            Assembly=Assembly.LoadFrom(fullName);
        }

        /// <summary>
        /// Runs the delegate against the loaded assembly inside the child domain. The delegate and
        /// its result cross the domain boundary, so both must be serializable or
        /// MarshalByRefObject.
        /// </summary>
        public  T Work<T>(Func<Assembly,T> action )
        {
            return action.Invoke(Assembly);
        }


        public OperatorInfo GetOperator()
        {
            var info = new OperatorInfo();
            var attributes = Assembly.GetCustomAttributes(true).ToList();
            var guidAttribute = attributes.Find(s => s is System.Runtime.InteropServices.GuidAttribute) as System.Runtime.InteropServices.GuidAttribute;
            // Takes the assembly's GuidAttribute with hyphens removed. Without one, it falls back
            // to a random GUID in "N" format, which has the same 32-character shape but changes on
            // every call.
            info.Id = guidAttribute != null ? guidAttribute.Value.Replace("-", "") : Guid.NewGuid().ToString("N");
            var assemblyName = Assembly.GetName();
            var version = assemblyName.Version;
            info.Version = version.ToString();
            var typeList = Assembly.GetTypes().ToList();
            // Uses the first type carrying OperatorAttribute, and returns null when the assembly
            // has none.
            var operatorType = typeList.Find(s => s.GetCustomAttributes(typeof(OperatorAttribute), true).Length>0);
            if (operatorType == null) return null;
            var operatorAtt = (OperatorAttribute)operatorType.GetCustomAttributes(typeof(OperatorAttribute), false)[0];
            info.Author = operatorAtt.Author;
            info.Category = operatorAtt.Category;
            info.Name = operatorAtt.Name;
            info.FeatureId = operatorAtt.FeatureID;
            info.Remark = operatorAtt.Remark;
            info.LogInfos = GetLogInfo(operatorType);
            return info;
        }


        /// <summary>
        /// Uses the same first-operator-type lookup as GetOperator and passes that type to
        /// OperatorReader.GetParamInfo.
        /// </summary>
        public List<ParamInfo> GetParamInfos()
        {
            var typeList = Assembly.GetTypes().ToList();
            var operatorType = typeList.Find(s => s.GetCustomAttributes(typeof(OperatorAttribute), true).Length >0);
            if (operatorType == null) return null;
            return OperatorReader.GetParamInfo(operatorType);
        }
        
        private static List<OperatorLogInfo> GetLogInfo(Type operatorType)
        {
            if (operatorType == null) return null;
            try
            {
                var attributes = operatorType.GetCustomAttributes(false).ToList();
                // Matches VersionAttribute by exact type, so attributes of subclasses are not
                // collected.
                var versionAtt =
                    attributes.FindAll(s =>s.GetType()==typeof(VersionAttribute)).Select(s=>((VersionAttribute)s));

                var infos = new List<OperatorLogInfo>();
                foreach (var version in versionAtt)
                {
                    var logInfo= new OperatorLogInfo
                                              {
                                                  Author = version.Author,
                                                  Description = version.Description
                                              };
                    DateTime time;
                    // Time is parsed as an eight-digit year-month-day string. When parsing fails,
                    // TryParseExact leaves time at DateTime.MinValue, and that value is stored.
                    DateTime.TryParseExact(version.Time,"yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture,
                                      System.Globalization.DateTimeStyles.AdjustToUniversal, out time);
                    logInfo.UpdateDate =time;
                    infos.Add(logInfo);
                }
                return infos;
            }
            catch (Exception ex)
            {
                // Any failure while reading the attributes is logged under the type name and
                // yields null rather than a partial list.
                LogHelper.Error(operatorType.Name+",读取算子日志失败", ex, "Error");
                return null;
            }
        }
    }
}
