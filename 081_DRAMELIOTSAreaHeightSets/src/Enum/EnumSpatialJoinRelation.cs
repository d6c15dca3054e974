/*
 * Lists the spatial relationships a target layer can have with a related layer.
 * GpTools.SpatialJoin passes the Display Name of the chosen member, read through
 * Tools.EnumTool.GetDisplayName, as the tool's match_option. Because of that, each Name must be a
 * keyword the tool accepts, while Description only holds a Chinese label.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.TS.AreaHeightSets.Enum
{
    /// <summary>
    /// 目标图层与相关图层的叠加关系 
    /// </summary>
    public enum EnumSpatialJoinRelation
    {
        /// <summary>
        /// The numbers are set explicitly from 0 to 15, so a stored integer keeps meaning the same
        /// relation even if members are reordered.
        /// </summary>
        [Display(Name = "INTERSECT", Description = "相交")]
        InterSect = 0,
        [Display(Name = "INTERSECT_3D", Description = "相交3D")]
        Intersect3D=1,
        [Display(Name = "WITHIN_A_DISTANCE", Description = "在目标要素的指定距离之内")]
        WithinADistance=2,
        [Display(Name = "WITHIN_A_DISTANCE_3D", Description = "在目标要素的指定距离之内3D")]
        WithinADistance_3D=3,
        [Display(Name = "CONTAINS", Description = "包含")]
        Contains=4,
        [Display(Name = "COMPLETELY_CONTAINS", Description = "完全包含")]
        CompletelyContains=5,
        [Display(Name = "CONTAINS_CLEMENTINI", Description = "完全包含")]
        ContainsClementini=6,
        [Display(Name = "WITHIN", Description = "被包含")]
        Within=7,
        [Display(Name = "COMPLETELY_WITHIN", Description = "完全被包含")]
        CompletelyWithin=8,
        /// <summary>
        /// This Name uses the same "_CLEMENTINI" spelling as the others, and it is what gets sent to
        /// the tool.
        /// </summary>
        [Display(Name = "WITHIN_CLEMENTINI", Description = "完全被包含")]
        WithinClementini=9,
        [Display(Name = "ARE_IDENTICAL_TO", Description = "相同")]
        Equal =10,
        [Display(Name = "BOUNDARY_TOUCHES", Description = "边界相接")]
        BoundaryTouches=11,
        /// <summary>
        /// The Description is empty here and for the next two members; only Name reaches the tool.
        /// </summary>
        [Display(Name = "SHARE_A_LINE_SEGMENT_WITH", Description = "")]
        ShareALineSegmentWith=12,
        [Display(Name = "CROSSED_BY_THE_OUTLINE_OF", Description = "")]
        CrossedByTheOutLineOf=13,
        [Display(Name = "HAVE_THEIR_CENTER_IN", Description = "")]
        HaveTheirCenterIn=14,
        [Display(Name = "CLOSEST", Description = "相近")]
        Closest=15,
    }
}
