using ESRI.ArcGIS.Geodatabase;

namespace DRAMELIO.Frame.GeoData
{
    /// <summary>
    /// Shp文件属性数据类
    /// </summary>
    public class EsriFieldInfo
    {
        /// <summary>
        /// Name
        /// </summary>    
        public string Name { get; set; }
        /// <summary>
        /// Alias
        /// </summary>     
        public string Alias { get; set; }
        /// <summary>
        /// FieldType
        /// </summary>       
        public esriFieldType FieldType { get; set; }
        /// <summary>
        /// Length
        /// </summary>     
        public int Length { get; set; }
    }
}
