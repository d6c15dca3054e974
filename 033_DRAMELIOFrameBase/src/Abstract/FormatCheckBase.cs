using System.Collections.Generic;

namespace DRAMELIO.Frame.Base.Abstract
{
    /// <summary>
    /// 格式标准检查基类（各项目按各自的交付标准检查待检数据的格式、命名）
    /// </summary>
    public abstract class FormatCheckBase
    {
        /// <summary>
        /// 执行格式标准检查
        /// </summary>
        /// <param name="checkFiles">需要检查的文件列表</param>
        /// <param name="matchFile">符合标准的文件列表</param>
        /// <param name="mismatchFile">不符合标准的文件列表（文件 - 不符合原因）</param>
        /// <param name="errorMessage">错误信息</param>
        /// <returns>全部符合标准返回true，否则返回false</returns>
        public abstract bool Execute(List<string> checkFiles, out List<string> matchFile, out Dictionary<string, string> mismatchFile, out string errorMessage);
    }
}
