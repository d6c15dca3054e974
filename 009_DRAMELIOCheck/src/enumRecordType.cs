/*
 * Folds the many record-type spellings found in operators into four values: check object, fault,
 * warning and success. Alias members reuse the values 1, 2 and 3, while CheckObject (0) has no
 * aliases. A parsed spelling thus keeps only its category. Converting a value back to text returns
 * one of its names, with no guarantee which.
 */
namespace DRAMELIO.Check
{
    /// <summary>
    /// 检查记录类型。算子中的各种写法按含义归入检查对象、错漏、警告、无错误四类
    /// </summary>
    public enum enumRecordType
    {
        /// <summary>
        /// 检查对象记录
        /// </summary>
        CheckObject = 0,
        /// <summary>
        /// 错漏记录(检查发现的问题)
        /// </summary>
        Fault = 1,
        /// <summary>
        /// 警告记录(检查异常、数据或配置缺失等)
        /// </summary>
        Warning = 2,
        /// <summary>
        /// 无错误记录
        /// </summary>
        Success = 3,

        // 错漏记录的其他写法
        Attribute = Fault, Check = Fault, CheckError = Fault,
        /// <summary>
        /// Every alias in this block maps to 1, so Enum.Parse("Error") and Enum.Parse("错误") give
        /// the same Fault value.
        /// </summary>
        CheckHasError = Fault, CheckQuestion = Fault, CommonFaultlRecord = Fault, Confirm1 = Fault,
        /// <summary>
        /// Names that differ only in case, such as ERROR and Error or FAULT and Fault, are separate
        /// members with the same value, so a case-sensitive parse accepts each one.
        /// </summary>
        Data = Fault, ERROR = Fault, Err = Fault, Error = Fault,
        ErrorCheckRecord = Fault, ErrorData = Fault, ErrorFeature = Fault, Execute = Fault,
        FAULT = Fault, FaultRespective = Fault, Feature = Fault, InvalidRecord = Fault, MESSAGE = Fault,
        Issue = Fault, Line = Fault, Polygon = Fault, PosError = Fault,
        Position = Fault, ProblemRecord = Fault, RT_Error = Fault, Recordset = Fault,
        ResultType = Fault, RuleFault = Fault,
        Suspect = Fault, Type = Fault, e_fault = Fault, e_log = Fault,
        igcBugType = Fault, igcFaultType = Fault, 地理位置不符 = Fault, 属性不符 = Fault,
        格式不匹配 = Fault, 检查记录 = Fault, 检查错误 = Fault, 检测 = Fault,
        过程 = Fault, 错判 = Fault, 错误 = Fault, 错误记录 = Fault,

        // 警告记录的其他写法
        CheckException = Warning, DATASOURCE = Warning, Description = Warning, EXCEPTION = Warning,
        /// <summary>
        /// Every alias in this block maps to 2. Here None parses to Warning, whereas the same name
        /// in enumParameterType means NormalValue.
        /// </summary>
        ErrorAlert = Warning, ErrorCheckRun = Warning, Exception = Warning, ExceptionCheckRecord = Warning,
        ExceptionType = Warning, ExecuteLog = Warning, ExecutingException = Warning, Fail = Warning,
        Failed = Warning, Fatal = Warning, FatalError = Warning, FileError = Warning,
        Log = Warning, Message = Warning, Abnormity = Warning, Metadata = Warning,
        None = Warning, OPERATOR = Warning, OperationMsg = Warning, Other = Warning,
        ProcessIncomplete = Warning, RT_Warning = Warning, ResultInfo = Warning, RuleFaultAndError = Warning,
        RuleNotice = Warning, System = Warning, SystemError = Warning, Unknown = Warning,
        WARNING = Warning, Warn = Warning, paramError = Warning, 日志 = Warning,
        系统运行错误 = Warning, 系统错误 = Warning, 警告 = Warning, 验证信息 = Warning,

        // 无错误记录的其他写法
        CheckCompleteWithNoError = Success, CheckPass = Success, Correct = Success, CorrectCheck = Success,
        /// <summary>
        /// Every alias here maps to 3. NORMAL and Normal give Success in this enum but NormalValue
        /// in enumParameterType, so the meaning of such a spelling depends on the enum it is parsed
        /// into.
        /// </summary>
        ErrorFree = Success, Fine = Success, IdentificationTips = Success, Info = Success,
        Information = Success, NORMAL = Success, NO_ERROR = Success, NoError = Success,
        Normal = Success, NormalCheckRecord = Success, Note = Success, OK = Success,
        Ok = Success, OutputMsg = Success, Pass = Success, Proccol = Success,
        Qualified = Success, RT_NoError = Success, S = Success, Rule = Success, Result = Success, Right = Success,
        RuleResult = Success, Tip = Success, e_noerror = Success, igcCorrectType = Success,
        合格记录 = Success, 提示记录 = Success, 无错误 = Success, 检查正常 = Success,
        检查结果 = Success, 检查结果记录 = Success, 正常 = Success, 正常记录 = Success,
        结果 = Success, 通过 = Success
    }
}
