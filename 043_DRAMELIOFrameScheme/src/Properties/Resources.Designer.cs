#pragma warning disable 1591

namespace DRAMELIO.Frame.Scheme.Properties {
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
                    resourceMan = new global::System.Resources.ResourceManager("DRAMELIO.Frame.Scheme.Properties.Resources", typeof(Resources).Assembly);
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
        
        internal static DevExpress.Utils.Svg.SvgImage checklist {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("checklist", resourceCulture)));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage copy {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("copy", resourceCulture)));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage copy_rule {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("copy_rule", resourceCulture)));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage disabled_rule {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("disabled_rule", resourceCulture)));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage enabled_rule {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("enabled_rule", resourceCulture)));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage invisible {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("invisible", resourceCulture)));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage word {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("word", resourceCulture)));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage 方案_全局参数 {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("方案_全局参数", resourceCulture)));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage 折叠 {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("折叠", resourceCulture)));
            }
        }
        
        internal static DevExpress.Utils.Svg.SvgImage 展开 {
            get {
                return ((DevExpress.Utils.Svg.SvgImage)(ResourceManager.GetObject("展开", resourceCulture)));
            }
        }
    }
}
