/*
 * Validates a list of paths as file geodatabases whose names are a six-character region code, a
 * two-character batch number and a region name. Execute loads a code-to-name table through
 * ReadCodeInfo, which caches it in the static CodeInfoDictionary so later calls skip the file
 * read. Each path runs through ordered checks, and the first one that fails records its reason and
 * moves on to the next path. Paths that pass every check go to matchFile.
 */
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Log;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DRAMELIO.Frame.Base.Abstract;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DRAMELIO.LM.FormatCheck
{
    public class FormatCheck : FormatCheckBase
    {
        /// <summary>
        /// Shared by all instances. Once ReadCodeInfo sets it, or other code assigns it, the JSON
        /// file is no longer read, though Execute still requires the file to exist.
        /// </summary>
        public static Dictionary<string, string> CodeInfoDictionary { get; set; }
        public FormatCheck()
        {
        }

        /// <summary>
        /// 执行格式标准检查
        /// </summary>
        /// <param name="checkFiles">需要检查的文件列表</param>
        /// <param name="matchFile">符合标准的文件列表</param>
        /// <param name="mismatchFile">不符合标准的文件列表</param>
        public override bool Execute(List<string> checkFiles, out List<string> matchFile, out Dictionary<string, string> mismatchFile, out string errorMessage)
        {
            matchFile = new List<string>();
            mismatchFile = new Dictionary<string, string>();
            errorMessage = "";

            // A null or empty list returns true with empty outputs and an empty errorMessage.
            if (checkFiles == null || checkFiles.Count < 1)
                return true;

            if (string.IsNullOrWhiteSpace(AppInfo.ConfigDir) || !File.Exists(AppInfo.ConfigDir + "\\\\全国县级行政区划代码与名称.json"))
                throw new Exception("文件[" + AppInfo.ConfigDir + "\\\\全国县级行政区划代码与名称.json]不存在！");

            LogHelper.Debug("开始读取行政区编码 - 名称信息...", "Debug");
            Dictionary<string, string> codeInfoDic = ReadCodeInfo(AppInfo.ConfigDir + "\\\\全国县级行政区划代码与名称.json");
            LogHelper.Debug("行政区编码 - 名称信息读取成功，开始检查文件格式...", "Debug");

            bool result = true;
            List<string> matchExtensions = new List<string>() { ".gdb" };
            // This header stays in errorMessage even when every file passes.
            errorMessage = "以下检查数据不符合要求：\r\n";
            foreach (var file in checkFiles)
            {
                // Skipping repeated paths keeps mismatchFile.Add from throwing on a duplicate key
                // and reports each path once.
                if (mismatchFile.ContainsKey(file) || matchFile.Contains(file))
                    continue;

                string name = Path.GetFileNameWithoutExtension(file);
                // The comparison is case-sensitive, so ".GDB" is rejected.
                if (!matchExtensions.Contains(Path.GetExtension(file)))
                {
                    mismatchFile.Add(file, "，文件不是gdb");
                    errorMessage += "[" + file + "]，文件不是gdb\r\n";
                    result = false;
                    continue;
                }

                // More than 8 characters guarantees that the code, the batch number and a
                // non-empty name part all exist. For example, "12345601Sample" splits into
                // "123456", "01" and "Sample".
                if (string.IsNullOrWhiteSpace(name) || name.Length <= 8)
                {
                    mismatchFile.Add(file, "，文件名称长度必须大于8");
                    errorMessage += "[" + file + "]，文件名称长度必须大于8\r\n";
                    result = false;
                    continue;
                }

                if (!codeInfoDic.ContainsKey(name.Substring(0, 6)))
                {
                    mismatchFile.Add(file, "，未知的行政区编码[" + name.Substring(0, 6) + "]");
                    errorMessage += "[" + file + "]，未知的行政区编码[" + name.Substring(0, 6) + "]\r\n";
                    result = false;
                    continue;
                }

                // Default int.TryParse also accepts a leading sign or surrounding whitespace, so
                // "-1" or " 1" passes.
                if (!int.TryParse(name.Substring(6,2),out _))
                {
                    mismatchFile.Add(file, "，批次号[" + name.Substring(6,2) + "]只能为整数");
                    errorMessage += "[" + file + "]，批次号[" + name.Substring(6, 2) + "]只能为整数\r\n";
                    result = false;
                    continue;
                }

                // This is an ordinal, case-sensitive comparison against the name mapped to the
                // six-character code.
                if (!name.Substring(8).Equals(codeInfoDic[name.Substring(0, 6)]))
                {
                    mismatchFile.Add(file, "，行政区代码[" + name.Substring(0, 6) + "]与行政区名称[" + name.Substring(8) + "]不匹配");
                    errorMessage += "[" + file + "]，行政区代码[" + name.Substring(0, 6) + "]与行政区名称[" + name.Substring(8) + "]不匹配\r\n";
                    result = false;
                    continue;
                }

                matchFile.Add(file);
            }

            return result;
        }

        /// <summary>
        /// 读取行政区编码 - 名称文件
        /// </summary>
        /// <param name="path">行政区编码 - 名称文件</param>
        private Dictionary<string, string> ReadCodeInfo(string path)
        {
            Dictionary<string, string> codeInfo = new Dictionary<string, string>();

            if (CodeInfoDictionary != null)
                return CodeInfoDictionary;

            if (string.IsNullOrWhiteSpace(path) || !File.Exists(path))
            {
                LogHelper.Error("行政区编码 - 名称文件["+path+"]不存在！", "Error");
                throw new FileNotFoundException("行政区编码 - 名称文件["+path+"]不存在！");
            }
            LogHelper.Debug("行政区编码 - 名称文件["+path+"]信息读取...", "Debug");

            using (FileStream fs = new FileStream(path, FileMode.Open))
            using (StreamReader sr = new StreamReader(fs, System.Text.Encoding.GetEncoding("gb2312")))
            using (JsonTextReader reader = new JsonTextReader(sr))
            {
                // The root must be a JSON array, or the cast throws. The file is decoded as
                // GB2312.
                JArray array = (JArray)JToken.ReadFrom(reader);
                foreach (var ele in array)
                {
                    // A missing Name becomes the key "". A repeated Name keeps the last Value
                    // read.
                    string name = ele["Name"]?.ToString() ?? "";
                    if (codeInfo.ContainsKey(name))
                    {
                        codeInfo[name] = ele["Value"]?.ToString() ?? "";
                    }
                    else
                        codeInfo.Add(name, ele["Value"]?.ToString() ?? "");
                }
            }
            // The table is cached only after a complete, successful parse.
            CodeInfoDictionary = codeInfo;
            return codeInfo;
        }
    }
}
