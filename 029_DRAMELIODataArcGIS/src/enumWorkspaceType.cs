/*
 * Lists workspace kinds as power-of-two values, each with a display name, followed by many alias
 * names that reuse the base kinds' values.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Data.ArcGIS
{
    /// <summary>
    /// 工作空间类别
    /// </summary>
    public enum enumWorkspaceType
    {
        /// <summary>
        /// 文件格式数据库
        /// </summary>
        [Display(Name = "文件地理数据库")]
        FGDB = 1,
        /// <summary>
        /// 个人数据库
        /// </summary>
        [Display(Name = "个人地理数据库")]
        PGDB = 2,
        /// <summary>
        /// SDE数据库
        /// </summary>
        [Display(Name = "SDE地理数据库")]
        SDE = 4,
        /// <summary>
        /// ShapeFile数据格式
        /// </summary>
        [Display(Name = "ShapeFile文件")]
        SHP = 8,
        /// <summary>
        /// 栅格数据库
        /// </summary>
        [Display(Name = "栅格文件")]
        Raster = 16,
        /// <summary>
        /// 内存数据文件
        /// </summary>
        [Display(Name = "内存数据文件")]
        MemoryGDB = 32,
        /// <summary>
        /// 电子表格
        /// </summary>
        [Display(Name = "EXCEL数据文件")]
        EXCEL = 64,
        /// <summary>
        /// 文件格式数据库(同FGDB)
        /// </summary>
        [Display(Name = "文件地理数据库")]
        FileGeodatabase = FGDB,
        /// <summary>
        /// 个人数据库(同PGDB)
        /// </summary>
        [Display(Name = "个人地理数据库")]
        PersonalGeodatabase = PGDB,
        /// <summary>
        /// Each of these names parses to FGDB, but ToString on that value yields one of the names
        /// sharing it, which need not be the one parsed.
        /// </summary>
        [Display(Name = "文件地理数据库")]
        FILEGDB = FGDB, FileGDB = FGDB, FileGdb = FGDB, GDB = FGDB, Gdb = FGDB, gdb = FGDB, GeoDataBase = FGDB,
        /// <summary>
        /// Local and File also equal FGDB, so a value from them cannot be told apart from a file
        /// geodatabase.
        /// </summary>
        [Display(Name = "文件地理数据库")]
        FileSystemFileGeodatabase = FGDB, Local = FGDB, File = FGDB,
        /// <summary>
        /// igcAccessWKS and LocalGdb resolve to PGDB, the personal geodatabase value.
        /// </summary>
        [Display(Name = "个人地理数据库")]
        PersonalGDB = PGDB, igcAccessWKS = PGDB, LocalGdb = PGDB,
        [Display(Name = "ShapeFile文件")]
        Shapefile = SHP,
        /// <summary>
        /// FileRaster equals Raster, so it gets no separate handling anywhere the value is
        /// compared.
        /// </summary>
        [Display(Name = "栅格文件")]
        FileRaster = Raster
    }
}
