/*
 * Holds the metadata of one geodatabase field (name, alias, domain, ArcGIS field type, length and
 * whether it is required) and turns the stored type into a Chinese display label. All properties
 * are plain settable values, and the label is the only derived one, so callers fill the properties
 * first and read TypeStr afterwards.
 */
using System;
using ESRI.ArcGIS.Geodatabase;

namespace DRAMELIO.Frame.Scheme.Select
{
    /// <summary>
    /// 字段信息
    /// </summary>
    public class FieldInfo
    {
        /// <summary>
        /// 字段名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 别名
        /// </summary>
        public string Alias { get; set; }

        /// <summary>
        /// 字段值域
        /// </summary>
        public IDomain Domain { get; set; }

        /// <summary>
        /// 字段类型
        /// </summary>
        public esriFieldType Type { get; set; }

        /// <summary>
        /// 字段长度
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// 是否必填
        /// </summary>
        public bool IsRequired { get; set; }

        /// <summary>
        /// Read-only label computed again from Type on every read and never stored, so changing
        /// Type or Length changes the result at once.
        /// </summary>
        public string TypeStr
        {
            get
            {
                // Each case returns directly, so no break statements are needed, and control only
                // falls past the switch when no case matches.
                switch (Type)
                {
                    case esriFieldType.esriFieldTypeSmallInteger:
                        {
                            return "短整型";
                        }
                    case esriFieldType.esriFieldTypeInteger:
                        {
                            return "长整型";
                        }
                    case esriFieldType.esriFieldTypeSingle:
                        {
                            return "单精度型";
                        }
                    case esriFieldType.esriFieldTypeDouble:
                        {
                            return "双精度型";
                        }
                    case esriFieldType.esriFieldTypeString:
                        {
                            // Only string fields show Length; for example, Length 50 yields
                            // "字符串型(50)", and other types ignore Length entirely.
                            return string.Format("字符串型({0})", this.Length);
                        }
                    case esriFieldType.esriFieldTypeDate:
                        {
                            return "日期型";
                        }
                    case esriFieldType.esriFieldTypeOID:
                        {
                            return "OID型";
                        }
                    case esriFieldType.esriFieldTypeGeometry:
                        {
                            return "几何型";
                        }
                    case esriFieldType.esriFieldTypeBlob:
                        {
                            return "Blob型";
                        }
                    case esriFieldType.esriFieldTypeRaster:
                        {
                            return "栅格型";
                        }
                    case esriFieldType.esriFieldTypeGUID:
                        {
                            return "GUID型";
                        }
                    case esriFieldType.esriFieldTypeGlobalID:
                        {
                            return "Esri Global ID型";
                        }
                    case esriFieldType.esriFieldTypeXML:
                        {
                            return "XML文档型";
                        }
                }

                // Fallback for any field type not listed above, so the getter never throws and
                // never returns null.
                return "未知类型";
            }
        }
    }
}
