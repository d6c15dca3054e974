using System;
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Data.ArcGIS
{
    /// <summary>
    /// 资料格式
    /// </summary>
    [Flags]
    public enum enumDataSourceFormat
    {
        /// <summary>
        /// 文件夹格式
        /// </summary>
        [Display(Name = "空格式类型:常规文件夹,常规值")]
        NULL = 1,
        /// <summary>
        /// 文件地理数据
        /// </summary>
        [Display(Name = "ESRI File Geodatabase格式")]
        GDB = 2,
        [Display(Name = "ESRI File Geodatabase格式")]
        FILEGDB = GDB,
        [Display(Name = "ESRI File Geodatabase格式")]
        FGDB = GDB,
        /// <summary>
        /// 个人地理数据
        /// </summary>
        [Display(Name = "ESRI Personal Geodatabase格式")]
        MDB = 4,
        /// <summary>
        /// SDE数据
        /// </summary>
        [Display(Name = "ESRI SDE 文件格式")]
        SDE = 8,
        /// <summary>
        /// ShapeFile地理矢量数据
        /// </summary>
        [Display(Name = "ShapeFile格式")]
        SHP = 16,
        /// <summary>
        /// 电子表格
        /// </summary>
        [Display(Name = "MS Excel文件格式")]
        XLS = 32,
        /// <summary>
        /// 电子表格
        /// </summary>
        [Display(Name = "MS Excel文件格式")]
        XLSX = 64,
        /// <summary>
        /// WORD文档
        /// </summary>
        [Display(Name = "MS WORD文件格式")]
        DOC = 128,
        /// <summary>
        /// WORD文档
        /// </summary>
        [Display(Name = "MS WORD文件格式")]
        DOCX = 256,
        /// <summary>
        /// 文本表格
        /// </summary>
        [Display(Name = "文本表格格式")]
        TEXT_TABLE = 512,
        /// <summary>
        /// IMG影像
        /// </summary>
        [Display(Name = "IMG影像格式")]
        IMG = 1024,
        /// <summary>
        /// TIF影像
        /// </summary>
        [Display(Name = "TIF影像格式")]
        TIF = 2048,
        /// <summary>
        /// JPG图片
        /// </summary>
        [Display(Name = "TIF图片格式")]
        JPG = 4096,
        /// <summary>
        /// TIFF图片
        /// </summary>
        [Display(Name = "TIFF图片格式")]
        TIFF = 8192,
        /// <summary>
        /// ArcGRID格式
        /// </summary>
        [Display(Name = "ESRI GRID格式")]
        GRID = 16384,
        /// <summary>
        /// BIL格式
        /// </summary>
        [Display(Name = "BIL格式")]
        BIL = 32768,
        [Display(Name = "ESRI GRID格式")]
        Grid = GRID,
        [Display(Name = "栅格格式")]
        RasterAPI = IMG | TIF | JPG | TIFF | GRID | BIL,
    }
}
