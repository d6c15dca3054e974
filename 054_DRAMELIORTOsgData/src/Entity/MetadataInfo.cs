/*
 * Reads a metadata XML file into a spatial reference string and a three-part origin, and flags the
 * origin as illegal when any of its parts is missing or not a number. The constructor lower-cases
 * the whole file before parsing, so element names are matched in lower case and the SRS text is
 * stored in lower case too. GetSpatialReference then builds a GDAL/OGR spatial reference from SRS,
 * by EPSG code when one can be parsed and as WKT otherwise.
 */
using System;
using System.Xml;
using System.IO;
using OSGeo.OSR;
using DRAMELIO.Frame.Base.Log;

namespace DRAMELIO.RT.OsgData.Entity
{
    /// <summary>
    /// 表示源数据元数据信息
    /// </summary>
    public class MetadataInfo
    {
        /// <summary>
        /// True when any of the three origin values was missing or could not be parsed as a number.
        /// </summary>
        public bool OriginIsIllegal { get; private set; }
        /// <summary>
        /// 源数据空间参考
        /// </summary>
        public string SRS = "";
        /// <summary>
        /// 源数据原点坐标X
        /// </summary>
        public double SRSOriginX = 0;
        /// <summary>
        /// 源数据原点坐标Y
        /// </summary>
        public double SRSOriginY = 0;
        /// <summary>
        /// 源数据原点坐标Z
        /// </summary>
        public double SRSOriginZ = 0;
        /// <summary>
        /// 源数据文件位置
        /// </summary>
        public string FilePath = "";

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="metadataFilePath"></param>
        public MetadataInfo(string metadataFilePath)
        {
            FilePath = metadataFilePath;
            try
            {
                XmlDocument doc = new XmlDocument();
                // A null resolver keeps the document from fetching external resources such as DTDs
                // while loading.
                doc.XmlResolver = null;
                doc.LoadXml(File.ReadAllText(metadataFilePath).ToLower());
                var modelmetadataNode = doc.SelectSingleNode("modelmetadata");
                SRS = modelmetadataNode != null && modelmetadataNode.SelectSingleNode("srs") != null ? modelmetadataNode.SelectSingleNode("srs").InnerText : ""; 
                var strSRSOrigin = modelmetadataNode != null && modelmetadataNode.SelectSingleNode("srsorigin") != null ? modelmetadataNode.SelectSingleNode("srsorigin").InnerText : "";
                // Splits on ASCII or full-width commas; e.g. "100，200,5" gives X=100, Y=200, Z=5,
                // while "100,200" leaves Z at 0 and sets OriginIsIllegal.
                var strArr = strSRSOrigin.Split(new char[] { ',', '，' }, StringSplitOptions.RemoveEmptyEntries);
                double SRSOriginVal;
                if (strArr.Length != 0 && double.TryParse(strArr[0],out SRSOriginVal))
                    SRSOriginX = SRSOriginVal;
                else
                    OriginIsIllegal = true;

                if (strArr.Length > 1 && double.TryParse(strArr[1], out SRSOriginVal))
                    SRSOriginY = SRSOriginVal;
                else
                    OriginIsIllegal = true;

                if (strArr.Length > 2 && double.TryParse(strArr[2], out SRSOriginVal))
                    SRSOriginZ = SRSOriginVal;
                else
                    OriginIsIllegal = true;
            }
            catch (Exception ex)
            {
                // A failed read or parse is logged and swallowed, so the object still exists with
                // whatever fields were set before the failure.
                LogHelper.Error("osgb元数据文件[" + metadataFilePath + "]读取失败", ex, "Error");
            }
        }

        /// <summary>
        /// Uses the EPSG code when ParseWkid finds one, and otherwise hands the SRS text to the WKT
        /// import.
        /// </summary>
        public SpatialReference GetSpatialReference()
        {
            SpatialReference spatialReference = new SpatialReference(null);
            var wkid = ParseWkid(SRS);
            if(wkid>-1)
            {
                spatialReference.ImportFromEPSG(wkid);
                return spatialReference;
            }
            else
            {
                spatialReference.ImportFromWkt(ref SRS);
                return spatialReference;
            }
        }

        /// <summary>
        /// Case-insensitive, so the lower-cased SRS still matches; e.g. "epsg:4547" gives 4547,
        /// while "epsg:4547:x" or "epsg:abc" gives -1.
        /// </summary>
        private int ParseWkid(string str)
        {
            if (str.IndexOf("EPSG", StringComparison.OrdinalIgnoreCase) < 0)
                return -1;

            var res = str.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);

            if (res.Length != 2)
                return -1;

            int wkid;
            if (!int.TryParse(res[1], out wkid))
                return -1;

            return wkid;
        }
    }
}
