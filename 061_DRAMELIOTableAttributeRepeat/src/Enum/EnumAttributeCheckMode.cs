/*
 * Lists two check modes, unique within one layer or unique across all layers, each with a display
 * name.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Table.AttributeRepeat.Enum
{
    public enum EnumAttributeCheckMode
    {
        [Display(Name = "图层内唯一")] Independent = 1,
        [Display(Name = "所有图层唯一")] Merge = 2
    }
}
