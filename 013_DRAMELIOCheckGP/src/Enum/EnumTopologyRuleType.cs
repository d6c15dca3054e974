/*
 * Numbers topology rules consecutively from 0 to 32, unlike the bit-valued enums alongside it, so
 * OR-ing two values can collide with a third: MustNotHaveGapsByArea (1) | MustNotOverlapByArea (2)
 * gives 3, which is MustBeCoveredByFeatureClassOfByAreaArea. Other takes 0, which is also the
 * value of default(EnumTopologyRuleType) and of any field of this type left unassigned, so an
 * unset rule reads as Other. Each Display Name is an English rule title ending in the geometry
 * pair it applies to, such as (Line-Area) for lines checked against polygons, and Description
 * holds the Chinese explanation. MUST_NOT_OVERLAP (32) repeats both attributes of
 * MustNotOverlapByArea (2), so Name alone cannot distinguish them. All values are literal
 * constants of this enum and are not taken from esriTopologyRuleType.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Check.GP.Enum
{
    /// <summary>
    /// 拓扑关系枚举
    /// </summary>
    public enum EnumTopologyRuleType
    {
        /// <summary>
        /// 其它拓扑关系
        /// </summary>
        [Display(Name = "Other", Description = "其它拓扑关系")]
        Other = 0,
      
        /// <summary>
        /// 単一面之中或两个相邻面之间不得存在空白
        /// </summary>
        [Display(Name = "Must Not Have Gaps (Area)", Description = "单一面之中或两个相邻面之间不得存在空白")]
        MustNotHaveGapsByArea = 1,

        /// <summary>
        /// 面的内部不得重叠
        /// </summary>
        [Display(Name = "Must Not Overlap (Area)", Description = "面的内部不得重叠")]
        MustNotOverlapByArea = 2,
        
        /// <summary>
        /// Value 3. Its Name is the rule in which areas need only be covered by the other area
        /// class taken as a whole, whereas MustBeCoveredByAreaArea (5) requires a single feature to
        /// contain each area. The two Names share the prefix "Must Be Covered By ", so a Name match
        /// must be exact rather than a prefix or substring test.
        /// </summary>
        [Display(Name = "Must Be Covered By Feature Class Of (Area-Area)", Description = "")]
        MustBeCoveredByFeatureClassOfByAreaArea = 3,

        /// <summary>
        /// 必须相互覆盖
        /// </summary>
        [Display(Name = "Must Cover Each Other (Area-Area)", Description = "必须相互覆盖")]
        MustCoverEachOtherByAreaArea = 4,

        /// <summary>
        /// 必须被另一个面要素类的一个要素包含
        /// </summary>
        [Display(Name = "Must Be Covered By (Area-Area)", Description = "必须被另一个面要素类的一个要素包含")]
        MustBeCoveredByAreaArea = 5,

        /// <summary>
        /// 面要素类和面要素类之间不能重叠
        /// </summary>
        [Display(Name = "Must Not Overlap With (Area-Area)", Description = "面要素类和面要素类之间不能重叠")]
        MustNotOverlapWithByAreaArea = 6,

        /// <summary>
        /// 线必须被面要素的边界覆盖
        /// </summary>
        [Display(Name = "Must Be Covered By Boundary Of (Line-Area)", Description = "线必须被面要素的边界覆盖")]
        MustBeCoveredByBoundaryOfByLineArea = 7,

        /// <summary>
        /// 点必须位于面要素的边界上
        /// </summary>
        [Display(Name = "Must Be Covered By Boundary Of (Point-Area)", Description = "点必须位于面要素的边界上")]
        MustBeCoveredByBoundaryOfByPointArea = 8,

        /// <summary>
        /// 点必须位于面要素内部
        /// </summary>
        [Display(Name = "Must Be Properly Inside (Point-Area)", Description = "点必须位于面要素内部")]
        MustBeProperlyInsideByPointArea = 9,

        /// <summary>
        /// 线要素类中要素间不能重叠
        /// </summary>
        [Display(Name = "Must Not Overlap (Line)", Description = "线要素类中要素间不能重叠")]
        MustNotOverlapByLine = 10,

        /// <summary>
        /// 线要素类中要素间不能彼此相交或重叠（线可以共享端点）
        /// </summary>
        [Display(Name = "Must Not Intersect (Line)", Description = "线要素类中要素间不能彼此相交或重叠（线可以共享端点）")]
        MustNotIntersectByLine = 11,

        /// <summary>
        /// 悬挂点（线要素类中线端点必须和其他线相接）
        /// </summary>
        [Display(Name = "Must Not Have Dangles (Line)", Description = "悬挂点（线要素类中线端点必须和其他线相接）")]
        MustNotHaveDanglesByLine = 12,

        /// <summary>
        /// 线在每个端点处至少连接两条其他线
        /// </summary>
        [Display(Name = "Must Not Have Pseudo-Nodes (Line)", Description = "线在每个端点处至少连接两条其他线")]
        MustNotHavePseudoNodesByLine = 13,

        /// <summary>
        /// 必须被另一个要素类中的线覆盖
        /// </summary>
        [Display(Name = "Must Be Covered By Feature Class Of (Line-Line)", Description = "必须被另一个要素类中的线覆盖")]
        MustBeCoveredByFeatureClassOfByLineLine = 14,

        /// <summary>
        /// 线要素类和线要素类之间不能重叠
        /// </summary>
        [Display(Name = "Must Not Overlap With (Line-Line)", Description = "线要素类和线要素类之间不能重叠")]
        MustNotOverlapWithByLineLine = 15,

        /// <summary>
        /// 一个要素类中的点必须被另一个要素类中的线覆盖
        /// </summary>
        [Display(Name = "Must Be Covered By (Point-Line)", Description = "一个要素类中的点必须被另一个要素类中的线覆盖")]
        MustBeCoveredByPointLine = 16,

        /// <summary>
        /// 一个要素类中的点必须被另一要素类中线的端点覆盖
        /// </summary>
        [Display(Name = "Must Be Covered By Endpoint Of (Point-Line)", Description = "一个要素类中的点必须被另一要素类中线的端点覆盖")]
        MustBeCoveredByEndpointOfByPointLine = 17,

        /// <summary>
        /// 面要素的边界必须被另一要素类中的线覆盖
        /// </summary>
        [Display(Name = "Boundary Must Be Covered By (Area-Line)", Description = "面要素的边界必须被另一要素类中的线覆盖")]
        BoundaryMustBeCoveredByAreaLine = 18,

        /// <summary>
        /// 面要素的边界必须被另一个面要素类中要素边界覆盖
        /// </summary>
        [Display(Name = "Boundary Must Be Covered By Boundary Of (Area-Area)", Description = "面要素的边界必须被另一个面要素类中要素边界覆盖")]
        BoundaryMustBeCoveredByBoundaryOfByAreaArea = 19,

        /// <summary>
        /// 线要素不得与自身重叠
        /// </summary>
        [Display(Name = "Must Not Self-Overlap (Line)", Description = "线要素不得与自身重叠")]
        MustNotSelfOverlapByLine = 20,

        /// <summary>
        /// 线要素不得交叉或与自身重叠
        /// </summary>
        [Display(Name = "Must Not Self-Intersect (Line)", Description = "线要素不得交叉或与自身重叠")]
        MustNotSelfIntersectByLine = 21,

        /// <summary>
        /// 一个要素类中的线必须仅在端点处接触相同要素类的其他线
        /// </summary>
        [Display(Name = "Must Not Intersect Or Touch Interior (Line)", Description = "一个要素类中的线必须仅在端点处接触相同要素类的其他线")]
        MustNotIntersectOrTouchInteriorByLine = 22,

        /// <summary>
        /// 线要素的端点必须被另一要素类中的点要素覆盖
        /// </summary>
        [Display(Name = "Endpoint Must Be Covered By (Line-Point)", Description = "线要素的端点必须被另一要素类中的点要素覆盖")]
        EndpointMustBeCoveredByLinePoint = 23,

        /// <summary>
        /// 一个要素类中的面必须至少包含另一个要素类中的一个点
        /// </summary>
        [Display(Name = "Contains Point (Area-Point)", Description = "一个要素类中的面必须至少包含另一个要素类中的一个点")]
        ContainsPointByAreaPoint = 24,

        /// <summary>
        /// 线必须只包含一个部分
        /// </summary>
        [Display(Name = "Must Be Single Part (Line)", Description = "线必须只包含一个部分")]
        MustBeSinglePartByLine = 25,

        /// <summary>
        /// 一个要素类中的点必须与另一个要素类中的点重合
        /// </summary>
        [Display(Name = "Must Coincide With (Point-Point)", Description = "一个要素类中的点必须与另一个要素类中的点重合")]
        MustCoincideWithByPointPoint = 26,

        /// <summary>
        /// 点要素类要素间不能重叠
        /// </summary>
        [Display(Name = "Must Be Disjoint (Point)", Description = "点要素类要素间不能重叠")]
        MustBeDisjointByPoint = 27,

        /// <summary>
        /// 一个要素类中的线要素不得与另一个要素类中的线要素相交或重叠（线可以共享端点）
        /// </summary>
        [Display(Name = "Must Not Intersect With (Line-Line)", Description = "一个要素类中的线要素不得与另一个要素类中的线要素相交或重叠（线可以共享端点）")]
        MustNotIntersectWithByLineLine = 28,

        /// <summary>
        /// 一个要素类中的线必须仅在端点处接触其他要素类的其他线
        /// </summary>
        [Display(Name = "Must Not Intersect or Touch Interior With (Line-Line)", Description = "一个要素类中的线必须仅在端点处接触其他要素类的其他线")]
        MustNotIntersectOrTouchInteriorWithByLineLine = 29,

        /// <summary>
        /// 线必须包含在面要素的边界内
        /// </summary>
        [Display(Name = "Must Be Inside (Line-Area)", Description = "线必须包含在面要素的边界内")]
        MustBeInsideByLineArea = 30,

        /// <summary>
        /// 每个面必须包含一个点要素，并且每个点要素必须位于单个面内
        /// </summary>
        [Display(Name = "Contains One Point (Area-Point)", Description = "每个面必须包含一个点要素，并且每个点要素必须位于单个面内")]
        ContainsOnePointByAreaPoint = 31,

        /// <summary>
        /// 面的内部不得重叠（同MustNotOverlapByArea，调用处的写法）
        /// </summary>
        [Display(Name = "Must Not Overlap (Area)", Description = "面的内部不得重叠")]
        MUST_NOT_OVERLAP = 32
    }
}
