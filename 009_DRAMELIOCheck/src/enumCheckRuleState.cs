namespace DRAMELIO.Check
{
    /// <summary>
    /// 检查规则状态(见检查规则的State属性)
    /// </summary>
    public enum enumCheckRuleState
    {
    }
}
