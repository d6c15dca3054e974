#pragma warning disable 1591

namespace DRAMELIO.Frame.Business.Properties {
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
                    resourceMan = new global::System.Resources.ResourceManager("DRAMELIO.Frame.Business.Properties.Resources", typeof(Resources).Assembly);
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
        
        internal static DevExpress.Utils.Svg.SvgImage 编辑文件 {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("编辑文件", resourceCulture)));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage 开始启动 {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("开始启动", resourceCulture)));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage 预览查看 {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("预览查看", resourceCulture)));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage 地图识别 {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("地图识别", resourceCulture)));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage 展开打开 {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("展开打开", resourceCulture)));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage 折叠关闭 {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("折叠关闭", resourceCulture)));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage 打开文件 {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("打开文件", resourceCulture)));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage 文件保存 {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("文件保存", resourceCulture)));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage 添加文件 {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("添加文件", resourceCulture)));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage 地图漫游 {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("地图漫游", resourceCulture)));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage 地图放大 {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("地图放大", resourceCulture)));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage 地图选择 {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("地图选择", resourceCulture)));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage 地图缩小 {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("地图缩小", resourceCulture)));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage 地图全图 {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("地图全图", resourceCulture)));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage 地图图层 {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("地图图层", resourceCulture)));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage 地图测量 {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("地图测量", resourceCulture)));
            }
        }
    }
}
