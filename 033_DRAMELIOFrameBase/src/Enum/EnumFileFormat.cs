/*
 * Data formats as one bit each in a long, from Undefined (bit 0) to Gpkg (bit 32). A set of
 * accepted formats is therefore an OR of members, and a membership test is (set & format) != 0.
 * Members are grouped by region into geodatabases, raster and picture files, vector and table
 * files, 3D models and point clouds, with Tiff placed between the model and point-cloud groups.
 * Each member's Display gives its file pattern as Name and a Chinese description.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Frame.Base.Enum {
    [System.Flags]
    public enum EnumFileFormat : long {
        /// <summary>
        /// Undefined is 1, not 0, so default(EnumFileFormat) matches no member and an empty set of
        /// formats is 0.
        /// </summary>
        [Display(Name = "未定义", Description = "未知数据格式", GroupName = "数据格式")]
        Undefined = 1 << 0,

        [Display(Name = "Folder", Description = "文件夹", GroupName = "数据格式")]
        Folder = 1 << 1,

        /// <summary>
        /// Gdb (4) and FileGDB (1L &lt;&lt; 31) both display as *.gdb but are separate bits, so a
        /// test for one does not match the other.
        /// </summary>
        [Display(Name = "*.gdb", Description = "文件地理数据库", GroupName = "数据格式")]
        Gdb = 1 << 2,

        [Display(Name = "*.mdb", Description = "个人地理数据库", GroupName = "数据格式")]
        Mdb = 1 << 3,

        #region 栅格影像格式

        #region *.*

        /// <summary>
        /// Tif (16) and Tiff (1 &lt;&lt; 28) are likewise distinct bits that share the same
        /// description.
        /// </summary>
        [Display(Name = "*.tif", Description = "Tiff栅格影像数据", GroupName = "数据格式")]
        Tif = 1 << 4,

        [Display(Name = "*.img", Description = "ENVI栅格数据", GroupName = "数据格式")]
        Img = 1 << 5,

        [Display(Name = "*.dat", Description = "ENVI栅格数据", GroupName = "数据格式")]
        Dat = 1 << 6,

        [Display(Name = "*.dem", Description = "数字高程模型", GroupName = "数据格式")]
        Dem = 1 << 7,

        [Display(Name = "Grid", Description = "Esri Grid ", GroupName = "数据格式")]
        Grid = 1 << 8,

        [Display(Name = "*.asc", Description = "Esri  ASCII Grid ", GroupName = "数据格式")]
        ASCII = 1 << 9,

        [Display(Name = "*.bil", Description = "波段按行交叉格式", GroupName = "数据格式")]
        BIL = 1 << 10,

        [Display(Name = "*.bip", Description = "波段按像元交叉格式", GroupName = "数据格式")]
        BIP = 1 << 11,

        [Display(Name = "*.bsq", Description = "波段顺序格式", GroupName = "数据格式")]
        BSQ = 1 << 12

        #endregion

        #region *.*

        ,
        [Display(Name = "*.bmp", Description = "Windows 位图图像", GroupName = "数据格式")]
        BMP = 1 << 13,

        [Display(Name = "*.gif", Description = "图形交换格式", GroupName = "数据格式")]
        GIF = 1 << 14,

        [Display(Name = "*.jpg", Description = "图形交换格式", GroupName = "数据格式")]
        JPG = 1 << 15,

        [Display(Name = "*.jpeg", Description = "图形交换格式", GroupName = "数据格式")]
        JPEG = 1 << 16,

        [Display(Name = "*.png", Description = "可移植网络图形", GroupName = "数据格式")]
        PNG = 1 << 17,

        #endregion

        #endregion

        #region 矢量图形格式

        #region *.*

        /// <summary>
        /// Example: Shp | Dwg | Dxf is 262144 + 524288 + 1048576 = 1835008.
        /// </summary>
        [Display(Name = "*.shp", Description = "Shape File文件", GroupName = "数据格式")]
        Shp = 1 << 18,

        [Display(Name = "*.dwg", Description = "AutoCAD图形文件", GroupName = "数据格式")]
        Dwg = 1 << 19,

        [Display(Name = "*.dxf", Description = "AutoCAD图形交换文件", GroupName = "数据格式")]
        Dxf = 1 << 20,

        [Display(Name = "*.prj", Description = "投影参数文件", GroupName = "数据格式")]
        Prj = 1 << 21,

        #endregion

        #region *.*

        [Display(Name = "*.xml", Description = "XML标记文件", GroupName = "数据格式")]
        Xml = 1 << 22,

        [Display(Name = "*.xls", Description = "Excel文件(xls)", GroupName = "数据格式")]
        Xls = 1 << 23,

        [Display(Name = "*.xlsx", Description = "Excel文件(xlsx)", GroupName = "数据格式")]
        Xlsx = 1 << 24,

        #endregion

        #region DRAMELIO 三维模型文件

        #region *.*

        [Display(Name = "*.obj", Description = "3D模型文件(obj)", GroupName = "数据格式")]
        Obj = 1 << 25,

        [Display(Name = "*.osgb", Description = "通用三维场景格式(osgb)", GroupName = "数据格式")]
        Osgb = 1 << 26,

        [Display(Name = "*.fbx", Description = "Autodesk三维数据交换格式(fbx)", GroupName = "数据格式")]
        Fbx = 1 << 27,

        #endregion

        #endregion

        #endregion

        [Display(Name = "*.tiff", Description = "Tiff栅格影像数据", GroupName = "数据格式")]
        Tiff = 1 << 28,

        #region DRAMELIO 点云文件

        #region *.*

        [Display(Name = "*.las", Description = "las点云数据(las)", GroupName = "数据格式")]
        Las = 1 << 29,

        /// <summary>
        /// Grd at 1 &lt;&lt; 30 (1073741824) is the highest bit an int shift can set as a positive
        /// value.
        /// </summary>
        [Display(Name = "*.grd", Description = "grd数据(grd)", GroupName = "数据格式")]
        Grd = 1 << 30,

        /// <summary>
        /// 检查器按工作空间打开的格式；位数超过int，故枚举基础类型为long
        /// </summary>
        [Display(Name = "*.gdb", Description = "文件地理数据库", GroupName = "数据格式")]
        FileGDB = 1L << 31,

        /// <summary>
        /// Gpkg is 1L &lt;&lt; 32 = 4294967296, and FileGDB above also shifts a long. As an int, 1
        /// &lt;&lt; 31 is -2147483648, which would sign-extend when widened to long, and an int
        /// shift by 32 wraps to 1. Casting a value to int turns Gpkg into 0.
        /// </summary>
        [Display(Name = "*.gpkg", Description = "GeoPackage数据库", GroupName = "数据格式")]
        Gpkg = 1L << 32
    }

    #endregion

    #endregion
}
