/*
 * Project types as distinct powers of two, from NC (1) to HyperElasticWire (2048), each with a
 * Chinese or English Display name; no member is 0.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Frame.Base.Enum {
    
    /// <summary>
    /// 项目类型
    /// </summary>
    public enum EnumProjectType {
        /// <summary>
        /// For the first nine members, Description holds a short code rather than prose, while
        /// Base, CZHH and HyperElasticWire repeat their own names there.
        /// </summary>
        [Display(Name = "地理国情监测", Description = "N1")]
        NC=1<<0,
        
        [Display(Name = "数字线划地图", Description = "D2")]
        DLG=1<<1,
        
        [Display(Name = "五万动态更新", Description = "F2")]
        FT=1<<2,
        
        [Display(Name = "国土遥感监测", Description = "R4")]
        LM=1<<3,
        
        [Display(Name = "城市空间监测", Description = "G4")]
        TS=1<<4,
        
        [Display(Name = "实景三维模型", Description = "T3")]
        RT=1<<5,
        
        [Display(Name = "基础地理实体", Description = "E3")]
        GE=1<<6,
        
        [Display(Name = "自然资源确权", Description = "C4")]
        RC=1<<7,

        [Display(Name = "水系资源调查", Description = "W5")]
        RS = 1 << 8,

        [Display(Name = "Base", Description = "Base")]
        Base = 1 << 9,

        [Display(Name = "CZHH", Description = "CZHH")]
        CZHH = 1 << 10,

        [Display(Name = "HyperElasticWire", Description = "HyperElasticWire")]
        HyperElasticWire = 1 << 11
    }
}
