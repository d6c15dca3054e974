namespace DRAMELIO.Check
{
    using System;

    /// <summary>
    /// 算子状态变化事件参数
    /// </summary>
    public class CheckStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 算子状态
        /// </summary>
        public enumOperatorState OperatorState { get; set; }

        /// <summary>
        /// 当前检查规则
        /// </summary>
        public ICheckRule CheckRule { get; set; }

        /// <summary>
        /// 当前检查数据源
        /// </summary>
        public ICheckDataSource CheckDataSource { get; set; }

        /// <summary>
        /// 消息类型
        /// </summary>
        public enumMessageType MessageType { get; set; }

        /// <summary>
        /// 消息内容
        /// </summary>
        public String Message { get; set; }

        /// <summary>
        /// 进度(0-100)
        /// </summary>
        public Int32 Progress { get; set; }
    }
}
