/*
 * Maps the one-letter codes P, L, A, R and T to Point, Polyline, Polygon, Raster and Table,
 * matching case exactly. Any other character, lowercase letters included, yields all five flags
 * combined; for example 'p' or 'X' both do.
 */
namespace DRAMELIO.Check
{
    public static class CharExtension
    {
        /// <summary>
        /// 把枚举型扩展为从字符型转换数据集类型
        /// </summary>
        /// <param name="ch"></param>
        /// <returns></returns>
        public static enumDatasetType ToDatasetType(this char ch)
        {
            if (ch == 'P')
                return enumDatasetType.Point;
            else if (ch == 'L')
                return enumDatasetType.Polyline;
            else if (ch == 'A')
                return enumDatasetType.Polygon;
            else if (ch == 'R')
                return enumDatasetType.Raster;
            else if (ch == 'T')
                return enumDatasetType.Table;
            else return enumDatasetType.Point | enumDatasetType.Polyline | enumDatasetType.Polygon | enumDatasetType.Raster | enumDatasetType.Table;
        }
    }
}
