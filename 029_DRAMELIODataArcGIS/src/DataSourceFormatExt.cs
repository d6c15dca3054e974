/*
 * Maps a data source format to the workspace type used to open it: raster formats collapse to
 * Raster, spreadsheets to EXCEL, geodatabase and shapefile formats one to one, and others throw.
 */
using System;

namespace DRAMELIO.Data.ArcGIS {
	public static class DataSourceFormatExt {
		/// <summary>
		/// 将数据源类型转换为打开工作空间时用到的类型
		/// </summary>
		/// <param name="format"></param>
		/// <returns></returns>
		public static enumWorkspaceType ToWorkspaceType(this enumDataSourceFormat format) {
			// HasFlag holds when every bit of format lies inside the raster mask, so a combination
			// of raster formats also returns Raster.
			if (((enumDataSourceFormat.IMG | enumDataSourceFormat.TIF | enumDataSourceFormat.JPG | enumDataSourceFormat.TIFF | enumDataSourceFormat.GRID | enumDataSourceFormat.BIL)).HasFlag(format)) {
				return enumWorkspaceType.Raster;
			}
			switch (format) {
				case enumDataSourceFormat.GDB:
					return enumWorkspaceType.FGDB;
				case enumDataSourceFormat.MDB:
					return enumWorkspaceType.PGDB;
				case enumDataSourceFormat.SDE:
					return enumWorkspaceType.SDE;
				case enumDataSourceFormat.SHP:
					return enumWorkspaceType.SHP;
				case enumDataSourceFormat.XLS:
				case enumDataSourceFormat.XLSX:
					return enumWorkspaceType.EXCEL;
				default:
					throw new Exception(string.Format("不支持{0}格式的数据源", format));

			}
		}
	}
}
