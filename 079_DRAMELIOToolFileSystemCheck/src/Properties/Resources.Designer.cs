#pragma warning disable 1591

namespace DRAMELIO.Tool.FileSystemCheck.Properties {
    /// <summary>
    ///   强类型资源类（界面图标）
    /// </summary>
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("DRAMELIO.Tool.FileSystemCheck.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static DevExpress.Utils.Svg.SvgImage 删除分段 {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("删除分段", resourceCulture)));
            }
        }

        internal static DevExpress.Utils.Svg.SvgImage 删除文件 {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("删除文件", resourceCulture)));
            }
        }

        internal static DevExpress.Utils.Svg.SvgImage 导入枚举值 {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("导入枚举值", resourceCulture)));
            }
        }

        internal static DevExpress.Utils.Svg.SvgImage 插入分段 {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("插入分段", resourceCulture)));
            }
        }

        internal static DevExpress.Utils.Svg.SvgImage 文件保存 {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("文件保存", resourceCulture)));
            }
        }

        internal static DevExpress.Utils.Svg.SvgImage 枚举值编辑 {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("枚举值编辑", resourceCulture)));
            }
        }

        internal static DevExpress.Utils.Svg.SvgImage 添加规则 {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("添加规则", resourceCulture)));
            }
        }
    }
}
