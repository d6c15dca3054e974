/*
 * Bit-flag dataset kinds: eleven base members each own one bit from 1 to 1024, FeatureClass and
 * ALL are unions of them, and the remaining names are aliases that reuse those values, so any of
 * these spellings parsed with ToEnumValue becomes the matching bits. Only Point, Polyline,
 * Polygon, Annotation, RelationshipClass and Table carry Display names for ToDisplayName.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Check
{
    /// <summary>
    /// 数据集类型(按位组合)。算子中的各种写法按含义归入以下类型
    /// </summary>
    [System.Flags]
    public enum enumDatasetType
    {
        /// <summary>
        /// 未知
        /// </summary>
        Null = 0,
        /// <summary>
        /// 点要素类
        /// </summary>
        [Display(Name = "点")]
        Point = 1,
        /// <summary>
        /// 线要素类
        /// </summary>
        [Display(Name = "线")]
        Polyline = 2,
        /// <summary>
        /// 面要素类
        /// </summary>
        [Display(Name = "面")]
        Polygon = 4,
        /// <summary>
        /// 注记要素类
        /// </summary>
        [Display(Name = "注记")]
        Annotation = 8,
        /// <summary>
        /// 多点要素类
        /// </summary>
        MultipointFeatureClass = 16,
        /// <summary>
        /// 栅格数据集
        /// </summary>
        Raster = 32,
        /// <summary>
        /// 镶嵌数据集
        /// </summary>
        GeoMosaicDataset = 64,
        /// <summary>
        /// 栅格目录
        /// </summary>
        RasterCatalog = 128,
        /// <summary>
        /// 关系类
        /// </summary>
        [Display(Name = "关系类")]
        RelationshipClass = 256,
        /// <summary>
        /// 属性表
        /// </summary>
        [Display(Name = "属性表")]
        Table = 512,
        /// <summary>
        /// 类型未定的数据集(如仅由名称给出的图层)
        /// </summary>
        Dataset = 1024,
        /// <summary>
        /// 要素类(含类型未定的数据集及属性表)
        /// </summary>
        FeatureClass = Point | Polyline | Polygon | Annotation | MultipointFeatureClass | Table | Dataset,
        /// <summary>
        /// 全部类型
        /// </summary>
        ALL = FeatureClass | Raster | GeoMosaicDataset | RasterCatalog | RelationshipClass,

        // 未知的其他写法
        UnKnown = Null, dtUnknown = Null,

        // 点要素类的其他写法
        ESRI_FeatureClass_Point = Point, FEATURECLASSPOINT = Point, FeaturePoint = Point, GEODATABASE_POINT_FEATURECLASS = Point,
        /// <summary>
        /// Every name in this group equals Point (1), so a test such as (type &amp;
        /// enumDatasetType.Point) != 0 behaves the same for each of them.
        /// </summary>
        GP_FEATURE_CHECK = Point, GP_OPEN_FEATURE_CHECK = Point, PointClass = Point, PointFeatureClass = Point,
        /// <summary>
        /// Chinese names are legal C# identifiers, so Enum.Parse accepts labels like 点 as well.
        /// </summary>
        PointLayer = Point, 点 = Point,

        // 线要素类的其他写法
        FEATURECLASSLINE = Polyline, FeatureLine = Polyline, GP_LINE_CHECK = Polyline, GP_OPEN_LINE_CHECK = Polyline,
        Line = Polyline, LineLayer = Polyline, PolylineClass = Polyline, ROUTE = Polyline,
        /// <summary>
        /// Names sharing a value cannot be told apart after parsing, and ToString of 2 may print
        /// any one of them rather than Polyline.
        /// </summary>
        esriDTLine = Polyline, 线 = Polyline,

        // 面要素类的其他写法
        AREA = Polygon, FEATURECLASSPOLYGON = Polygon, FeaturePolygon = Polygon, GEODATABASE_POLYGON_FEATURECLASS = Polygon,
        GP_OPEN_REGION_CHECK = Polygon, GP_REGION_CHECK = Polygon, GeoPolygon = Polygon, GeoPolygonDataset = Polygon,
        PolygonClass = Polygon, PolygonFeatureClass = Polygon, PolygonLayer = Polygon, TS_CoveredArea = Polygon,
        /// <summary>
        /// 行政区划 is treated as a polygon kind, value 4.
        /// </summary>
        esriDTPolygon = Polygon, geoPolygon = Polygon, 行政区划 = Polygon,

        // 注记要素类的其他写法
        AnnoLayer = Annotation,

        // 栅格数据集的其他写法
        RASTER = Raster, RasterDataset = Raster,

        // 关系类的其他写法
        GeoRelationship = RelationshipClass,

        // 属性表的其他写法
        ADODBTable = Table, FileGDBTable = Table, GDBTable = Table, RecordClass = Table,
        /// <summary>
        /// Table (512) is also part of FeatureClass, so these names pass a FeatureClass mask test.
        /// </summary>
        TABLE = Table, esriDTTable = Table,

        // 要素类的其他写法
        CoverageClass = FeatureClass, ESRI_FeatureDataset = FeatureClass, Fclass_Geometry = FeatureClass, Feature = FeatureClass,
        /// <summary>
        /// These all equal FeatureClass, 1 + 2 + 4 + 8 + 16 + 512 + 1024 = 1567, so a parsed
        /// ShapeFile matches Point, Table or Dataset checks but not Raster (32).
        /// </summary>
        FeatureDataset = FeatureClass, FeatureLayer = FeatureClass, FileGDBFeatureClass = FeatureClass, GDB_FeatureClass = FeatureClass,
        GDB_FeatureDataset = FeatureClass, GEODATABASE_FEATURECLASS = FeatureClass, GeoFeatureDataset = FeatureClass, GeoFeatureLayer = FeatureClass,
        NetFeatureClass = FeatureClass, PseudoFeatureClass = FeatureClass, ShapeFile = FeatureClass, ShapeFileDirectory = FeatureClass,
        /// <summary>
        /// ShapeFile and Shapefile are separate names because Enum.Parse matches exact case unless
        /// told to ignore it.
        /// </summary>
        Shapefile = FeatureClass, Vector = FeatureClass, VectorFeatureClass = FeatureClass, dtFeatureClass = FeatureClass,
        dtShapefile = FeatureClass, enumDatasetTypeFeatureClass = FeatureClass, esriDTFeatureClass = FeatureClass, featureclass = FeatureClass,
        featuredataset = FeatureClass, igcbasicFeatureClass = FeatureClass, 要素数据集 = FeatureClass,

        // 全部类型的其他写法
        All = ALL, Any = ALL, FEATURECLASS_ALL = ALL, GeoDataset = ALL,
        /// <summary>
        /// ALL adds Raster, GeoMosaicDataset, RasterCatalog and RelationshipClass to FeatureClass:
        /// 1567 + 32 + 64 + 128 + 256 = 2047, every bit set.
        /// </summary>
        Geography = ALL, enumDatasetTypeAll = ALL, enumDatasetTypeGeoAll = ALL, esriDTAny = ALL,
        workspace = ALL
    }
}
