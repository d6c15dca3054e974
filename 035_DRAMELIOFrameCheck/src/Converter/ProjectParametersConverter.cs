/*
 * Reads projection parameters for a data name from a JSON name mapping file. ParseCentralMeridian
 * reuses OutDataConverter.GetOutterMappingName and returns the first mapped value, or empty.
 * ParseZone only logs and returns empty.
 */
using DRAMELIO.Check;
using System;

namespace DRAMELIO.Frame.Check.Converter
{
    public class ProjectParametersConverter : IProjectParametersParseTool
    {
        public string ParseCentralMeridian(string configFileFullName, string checkDataName)
        {
            try
            {
                Base.Log.LogHelper.Info("解析'" + checkDataName + "'的中央经度，配置路径" + configFileFullName, Base.Log.DebugCategory.Info);
                OutDataConverter outDataConverter = new OutDataConverter();
               var mvalues = outDataConverter.GetOutterMappingName(configFileFullName,checkDataName);
               // Several entries for the same name resolve to the first one in file order. A
               // missing mapping file already gives an empty list here, followed by the warning
               // below.
               if (mvalues.Count > 0)
               {
                   return mvalues[0];
               }
               else
               {
                   Base.Log.LogHelper.Warn("未查询到'" + checkDataName + "'的中央经线参数。", Base.Log.DebugCategory.Warn);
                   return string.Empty;
               }
            }
            catch (Exception ex)
            {
                Base.Log.LogHelper.Error("中央经线参数解析错误:", ex, Base.Log.DebugCategory.Error);
                return string.Empty;
            }
            
        }


        public string ParseZone(string configFileFullName, string checkDataName)
        {
            Base.Log.LogHelper.Fatal("未实现投影带参数解析错误。", Base.Log.DebugCategory.Fatal);
            return string.Empty;
        }
    }
}
