namespace DRAMELIO.Frame.Data
{
    /// <summary>
    /// 联表条件（联表方式和两行是否匹配）
    /// </summary>
    public class JoinQueryInfos
    {
        /// <summary>
        /// 联表方式
        /// </summary>
        public JoinType JoinType { get; private set; }

        /// <summary>
        /// 两行是否匹配
        /// </summary>
        public bool IsMatch { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="joinType">联表方式</param>
        /// <param name="joinWhere">联表条件</param>
        public JoinQueryInfos(JoinType joinType, bool joinWhere)
        {
            JoinType = joinType;
            IsMatch = joinWhere;
        }
    }
}
