/*
 * Flat list of fault categories where UnDefine is 0 and each later member takes the next implicit
 * integer in declaration order, e.g. AttRuleError 1 and AttrError 2. There are no aliases, so
 * near-synonyms such as None, NONE and NoFault stay distinct values, and inserting a member shifts
 * every value after it.
 */
namespace DRAMELIO.Check
{
    /// <summary>
    /// 错漏类型(各算子的分类写法均保留为独立成员)
    /// </summary>
    public enum enumFaultType
    {
        /// <summary>
        /// 未定义
        /// </summary>
        UnDefine = 0,

        // 各算子使用的错漏类型
        AttRuleError, AttrError, Attribute, CheckError, CheckExecutionError, Common,
        Custom, Data, DataCheck, DataError, DataFault, DataStruct,
        DataSupply, Default, Excess, F000, Fault, FeatureAttributeError,
        FeatureNotInOtherLayer, FeatureRelation, FileError, General, GeometryError, INTERSECT_POINT,
        Intersected, IrregularData, LineNotReachBoundary, LocationDisaccord, Logic, Missing,
        ModelFault, NONE, NULL, Nil, NoError, NoFault,
        NoFaults, None, Normal, NormalFault, OK, Other,
        Others, Pass, Property, Redundant, RelationError, Required,
        Result, Self, Shape, Standard, Stander, Structure,
        System, Systematic, TOPOLOGY, TaskFailed, Type, UNKNOWN,
        UnReport, Undefined, Unknow, UnknowFaultType, Unknown, _0,
        _1, _4, igcError, igcFaultNone, nocover, shape,
        不确定, 内部异常, 图形, 图形错误, 局部, 拓扑,
        数据错误, 无, 无错误, 空间, 逻辑一致性错误, 错误
    }
}
