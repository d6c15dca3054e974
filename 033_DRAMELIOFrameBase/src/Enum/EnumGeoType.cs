/*
 * Kinds of geographic data as single-bit flags, from None (1) up to GeoMosaicDataset (256), with a
 * second set of names for the same bits and AllGeoType as their union. AllGeoType is
 * 2+4+8+16+32+64+128+256 = 510, every bit except None's, so (AllGeoType & t) == t holds for every
 * kind except None.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Frame.Base.Enum {
    [System.Flags]
    public enum EnumGeoType {
        /// <summary>
        /// None is the bit 1 rather than 0, so it can be ORed with other kinds, and a zero value
        /// names nothing.
        /// </summary>
        [Display(Name = "无", Description = "", GroupName = "地理数据类型")]
        None = 1 << 0,

        [Display(Name = "点", Description = "点", GroupName = "地理数据类型")]
        Point = 1 << 1,

        [Display(Name = "线", Description = "线", GroupName = "地理数据类型")]
        Polyline = 1 << 2,

        [Display(Name = "面", Description = "面", GroupName = "地理数据类型")]
        Polygon = 1 << 3,

        [Display(Name = "注记", Description = "注记", GroupName = "地理数据类型")]
        Annotation = 1 << 4,

        [Display(Name = "栅格", Description = "栅格", GroupName = "地理数据类型")]
        Raster = 1 << 5,

        [Display(Name = "表", Description = "表", GroupName = "地理数据类型")]
        Table = 1 << 6,

        [Display(Name = "要素数据集", Description = "要素数据集", GroupName = "地理数据类型")]
        Dataset = 1 << 7,

        [Display(Name = "镶嵌数据集", Description = "镶嵌数据集", GroupName = "地理数据类型")]
        GeoMosaicDataset = 1 << 8,

        #region 别名（图层选择器的写法）

        /// <summary>
        /// Each alias below reuses a primary bit; for example GeoFeatureClassPoint is Point (2).
        /// Combining an alias with its primary changes nothing, since 2 | 2 is 2.
        /// </summary>
        [Display(Name = "点", Description = "点", GroupName = "地理数据类型")]
        GeoFeatureClassPoint = Point,

        [Display(Name = "线", Description = "线", GroupName = "地理数据类型")]
        GeoFeatureClassLine = Polyline,

        [Display(Name = "面", Description = "面", GroupName = "地理数据类型")]
        GeoFeatureClassRegion = Polygon,

        [Display(Name = "注记", Description = "注记", GroupName = "地理数据类型")]
        GeoFeatureClassText = Annotation,

        /// <summary>
        /// Raster (32) has two aliases, GeoFileClassImage and RasterDataset, and all three parse to
        /// the same bit.
        /// </summary>
        [Display(Name = "栅格", Description = "栅格", GroupName = "地理数据类型")]
        GeoFileClassImage = Raster,

        [Display(Name = "栅格", Description = "栅格", GroupName = "地理数据类型")]
        RasterDataset = Raster,

        [Display(Name = "表", Description = "表", GroupName = "地理数据类型")]
        GeoTable = Table,

        [Display(Name = "要素数据集", Description = "要素数据集", GroupName = "地理数据类型")]
        GeoDataSet = Dataset,

        #endregion

        /// <summary>
        /// 全部地理数据类型（None除外）
        /// </summary>
        [Display(Name = "全部", Description = "全部地理数据类型", GroupName = "地理数据类型")]
        AllGeoType = Point | Polyline | Polygon | Annotation | Raster | Table | Dataset | GeoMosaicDataset
    }
}
