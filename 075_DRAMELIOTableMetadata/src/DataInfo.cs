namespace DRAMELIO.Table.Metadata
{
    /// <summary>
    /// 数据简单信息
    /// </summary>
    public class DataInfo
    {

        /// <summary>
        /// 编号
        /// </summary>
        public string Id;

        /// <summary>
        /// 名称
        /// </summary>
        public string Name;

        /// <summary>
        /// 检查类型，包括外部及内部检查
        /// </summary>
        public string CheckType;
              
        /// <summary>
        /// 需要检查数据内容清单
        /// </summary>
        public string Content;

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark;

    }


}
