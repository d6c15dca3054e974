using System;

using DRAMELIO.Check;

namespace DRAMELIO.Frame.Check.Converter
{
    /// <summary>
    /// 检查错误描述转换器
    /// </summary>
    public class FaultDescriptionConverter : IFaultDescriptionBuildTool
    {
        /// <summary>
        /// 自动生成缺陷描述
        /// </summary>
        /// <param name="descriptionPattern">描述样式</param>
        /// <param name="checkObjName">检查对象名称</param>
        /// <param name="refobjName">参考对象名称</param>
        /// <param name="checkFeatureId">检查对象id</param>
        /// <param name="refFeatureId">参考对象id</param>
        /// <param name="location">地物缺陷定位点</param>
        /// <returns>描述信息</returns>
        public string GenerareDescription(string descriptionPattern, string checkObjName, string refobjName, string checkFeatureId, string refFeatureId, string location)
        {
            // Only the pattern and the feature id are used, joined with no separator, e.g.
            // "Overlap" + "12" gives "Overlap12".
            return descriptionPattern + checkFeatureId;
        }

        /// <summary>
        /// 自动生成缺陷描述
        /// </summary>
        /// <param name="checkRule">检查规则</param>
        /// <param name="checkObjName">检查对象名称</param>
        /// <param name="refobjName">参考对象名称</param>
        /// <param name="checkFeatureId">检查对象id</param>
        /// <param name="refFeatureId">参考对象id</param>
        /// <param name="location">地物缺陷定位点</param>
        /// <returns>描述信息</returns>
        public string GenerareDescription(ICheckRule checkRule, string checkObjName, string refobjName, string checkFeatureId, string refFeatureId, string location)
        {
            // The rule name is followed directly by the feature id; the other arguments are not
            // used.
            return checkRule.Name + checkFeatureId;
        }
    }
}
