/*
 * Column keys for statistics tables, each tagged with a Display attribute that pairs an English
 * Name with a Chinese Description label.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
namespace DRAMELIO.LM.Statistics
{
    public enum EnumColumnName
    {
        [Display(Name = "Num", Description = "序号")]
        Num,

        [Display(Name = "Type", Description = "类型")]
        Type,

        [Display(Name = "Describe", Description = "描述")]
        Describe,

        [Display(Name = "Layer", Description = "图层")]
        Layer,

        [Display(Name = "ErrorMissCount", Description = "错漏数")]
        ErrorMissCount,

        [Display(Name = "SpotSum", Description = "图斑总数")]
        SpotSum,

        [Display(Name = "ErrorRatio", Description = "错漏率")]
        ErrorRatio,

        [Display(Name = "Condition", Description = "条件")]
        Condition,

        /// <summary>
        /// The Display Name here drops the Field suffix, so it is "FaultAreaType" and differs from
        /// the enum member name.
        /// </summary>
        [Display(Name = "FaultAreaType", Description = "错漏类型字段")]
        FaultAreaTypeField,

        /// <summary>
        /// The same applies here: the Display Name is "LayerName", not the member identifier.
        /// </summary>
        [Display(Name = "LayerName", Description = "图层名称字段")]
        LayerNameField,

        [Display(Name = "StandardValues", Description = "标准值")]
        StandardValues,
    }
}
