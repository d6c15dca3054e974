using DRAMELIO.Check;

namespace DRAMELIO.Frame.Check.Instance
{
    /// <summary>
    /// 检查规则
    /// </summary>
    public class CheckRule : ICheckRule
    {
        /// <summary>
        /// 第二种构造函数
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="parameterCollection"></param>
        /// <param name="operatorId"></param>
        public CheckRule(string id, string name, ICheckParameterCollection parameterCollection, string operatorId)
        {
            // CheckEntryId, FaultType, FaultCount and FaultDescriptionPattern are not set here, so
            // they keep their default values: null, the enum's zero value, 0 and null.
            Id = id;
            Name = name;
            ParameterCollection = parameterCollection;
            OperatorId = operatorId;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="parameterCollection"></param>
        /// <param name="operatorId"></param>
        /// <param name="checkEntryId"></param>
        /// <param name="defaultFaultType"></param>
        /// <param name="defaultFaultCount"></param>
        /// <param name="faultDescriptionPattern"></param>
        public CheckRule(string id, string name, ICheckParameterCollection parameterCollection, string operatorId, string checkEntryId, enumFaultType defaultFaultType, int defaultFaultCount, string faultDescriptionPattern)
        {
            // The full constructor also sets the entry ID and the default fault type, count and
            // description pattern.
            Id = id;
            Name = name;
            ParameterCollection = parameterCollection;
            OperatorId = operatorId;
            CheckEntryId = checkEntryId;
            FaultType = defaultFaultType;
            FaultCount = defaultFaultCount;
            FaultDescriptionPattern = faultDescriptionPattern;
        }

        /// <summary>
        /// 算子ID
        /// </summary>
        public string OperatorId { get; }

        /// <summary>
        /// 入口项ID
        /// </summary>
        public string CheckEntryId { get; }

        /// <summary>
        /// ID
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// 规则状态
        /// </summary>
        public enumCheckRuleState State { get; set; }

        /// <summary>
        /// 故障类型
        /// </summary>
        public enumFaultType FaultType { get; }

        /// <summary>
        /// 默认返回的故障数量 
        /// </summary>
        public int FaultCount { get; }

        /// <summary>
        /// 默认故障描述
        /// 
        /// 支持带数据项定位的模式串，数据项中用‘<>’括起来的部分会被替换
        /// 例如：
        /// 在*<->的东北约*<>度，*<>，*<>处
        /// 数据项定位支持层级结构，中间用‘$‘隔开
        /// 若用‘<_>’覆盖，则会被缺省的故障描述替换
        /// </summary>
        public string FaultDescriptionPattern { get; }

        /// <summary>
        /// 检查参数集
        /// </summary>
        public ICheckParameterCollection ParameterCollection { get; }
    }
}
