namespace DRAMELIO.RT.Data.Properties {
    /// <summary>
    ///   一个强类型的资源类，用于查找本地化的字符串等。
    /// </summary>
    // 此类是由 StronglyTypedResourceBuilder
    // 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
    // 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
    // (以 /str 作为命令选项)，或重新生成 VS 项目。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   返回此类使用的缓存的 ResourceManager 实例。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DRAMELIO.RT.Data.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   使用此强类型资源类，为所有资源查找
        ///   覆盖当前线程的 CurrentUICulture 属性。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static global::DevExpress.Utils.Svg.SvgImage add {
            get {
                object obj = ResourceManager.GetObject("add", resourceCulture);
                return ((global::DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static global::DevExpress.Utils.Svg.SvgImage osgb {
            get {
                object obj = ResourceManager.GetObject("osgb", resourceCulture);
                return ((global::DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static global::DevExpress.Utils.Svg.SvgImage 三维模型 {
            get {
                object obj = ResourceManager.GetObject("三维模型", resourceCulture);
                return ((global::DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static global::DevExpress.Utils.Svg.SvgImage 其它图层 {
            get {
                object obj = ResourceManager.GetObject("其它图层", resourceCulture);
                return ((global::DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static global::DevExpress.Utils.Svg.SvgImage 几何数据 {
            get {
                object obj = ResourceManager.GetObject("几何数据", resourceCulture);
                return ((global::DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static global::DevExpress.Utils.Svg.SvgImage 副屏_打开 {
            get {
                object obj = ResourceManager.GetObject("副屏_打开", resourceCulture);
                return ((global::DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static global::DevExpress.Utils.Svg.SvgImage 单体数据 {
            get {
                object obj = ResourceManager.GetObject("单体数据", resourceCulture);
                return ((global::DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static global::DevExpress.Utils.Svg.SvgImage 影像 {
            get {
                object obj = ResourceManager.GetObject("影像", resourceCulture);
                return ((global::DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static global::DevExpress.Utils.Svg.SvgImage 标注图层 {
            get {
                object obj = ResourceManager.GetObject("标注图层", resourceCulture);
                return ((global::DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static global::DevExpress.Utils.Svg.SvgImage 检查意见 {
            get {
                object obj = ResourceManager.GetObject("检查意见", resourceCulture);
                return ((global::DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static global::DevExpress.Utils.Svg.SvgImage 点云数据 {
            get {
                object obj = ResourceManager.GetObject("点云数据", resourceCulture);
                return ((global::DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static global::DevExpress.Utils.Svg.SvgImage 矢量数据 {
            get {
                object obj = ResourceManager.GetObject("矢量数据", resourceCulture);
                return ((global::DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
        
        internal static global::DevExpress.Utils.Svg.SvgImage 精度检测 {
            get {
                object obj = ResourceManager.GetObject("精度检测", resourceCulture);
                return ((global::DevExpress.Utils.Svg.SvgImage)(obj));
            }
        }
    }
}
