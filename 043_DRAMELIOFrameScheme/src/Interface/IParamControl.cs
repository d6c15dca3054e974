using System;
using DRAMELIO.Frame.Base.Entity;
using DRAMELIO.Frame.Scheme.Args;

namespace DRAMELIO.Frame.Scheme.Interface
{
    /// <summary>
    /// 规则参数控件接口
    /// </summary>
    public interface IParamControl
    {
        /// <summary>
        /// 参数原名称
        /// </summary>
        string ParamName { get; set; }

        /// <summary>
        /// 参数名称
        /// </summary>
        string ParamAlias { get; set; }

        /// <summary>
        /// 参数值
        /// </summary>
        RuleValue RuleValue { get; set; }

        /// <summary>
        /// 参数说明
        /// </summary>
        string ParamTip { get; set; }

        /// <summary>
        /// 参数信息
        /// </summary>
        ParamInfo ParamInfo { get; set; }

        /// <summary>
        /// 参数值修改事件
        /// </summary>
        event EventHandler<RuleValueChangedEventArgs> ValueChanged;

        /// <summary>
        /// 参数验证
        /// </summary>
        bool Verify();

        /// <summary>
        /// 设置参数为默认值
        /// </summary>
        void SetDefault(object defaultValue);
    }
}
