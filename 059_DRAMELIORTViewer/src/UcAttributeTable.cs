/*
 * Loads the attribute rows of a shapefile's first layer into the grid. The constructor builds the
 * designer controls and then reads the file through GDAL/OGR. Each feature becomes a string
 * dictionary keyed by "FID" and the field names. The list of dictionaries is turned into a
 * DataTable and bound to AttributeGrid. If the driver is missing or the file fails to open, the
 * error is logged and shown and the grid keeps no data source.
 */
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.UI;
using OSGeo.OGR;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace DRAMELIO.RT.Viewer
{
    public partial class UcAttributeTable : UserControl
    {
        public UcAttributeTable(string shpPath)
        {
            InitializeComponent();
            // Must follow InitializeComponent, because InitData assigns to AttributeGrid, which
            // that call creates.
            InitData(shpPath);
        }

        /// <summary>
        /// 初始数据
        /// </summary>
        private void InitData(string shpPath)
        {
            //gdal支持shapefile的属性表中文
            OSGeo.GDAL.Gdal.SetConfigOption("SHAPE_ENCODING", "");
            string DriverName = "ESRI Shapefile";
           // 获取ESRI Shapefile驱动
            Driver oDriver = Ogr.GetDriverByName(DriverName);
            if (oDriver == null)
            {
                string Error = "导出shp失败：" + DriverName + "驱动不可用！";
                LogHelper.Error(Error, "Error");
                XtraMessageBoxEx.ShowError(Error, true);
                return;
            }
            //打开数据
            DataSource oDS = oDriver.Open(shpPath, 0);
            // The second argument of Open is 0, so the file is opened read-only.
            if (oDS == null)
            {
                string Error = "打开shp失败：" + shpPath;
                LogHelper.Error(Error, "Error");
                XtraMessageBoxEx.ShowError(Error, true);
                return;
            }
            // Only the first layer is read; any other layers in the data source are ignored.
            Layer oLayer = oDS.GetLayerByIndex(0);

            int FieldCount = oLayer.GetLayerDefn().GetFieldCount();
            List<string> valueKey = new List<string>();
            // Field names are read once up front so each feature can be read by name in the same
            // order.
            for (int j = 0; j < FieldCount; j++)
            {
                string FieldName = oLayer.GetLayerDefn().GetFieldDefn(j).GetName();
                valueKey.Add(FieldName);
            }
            List<Dictionary<string, string>>  valueList = new List<Dictionary<string, string>>();
            Feature feat;
            // GetNextFeature returns null after the last feature, which ends the loop.
            while ((feat = oLayer.GetNextFeature()) != null)
            {
                Dictionary<string, string> item = new Dictionary<string, string>();
                string fid = feat.GetFID().ToString();
                // "FID" is added before the field values, so a field literally named "FID"
                // replaces that value under the same key.
                item.Add("FID", fid);
                foreach (string key in valueKey)
                {
                    string value = feat.GetFieldAsString(key);
                    item[key] = value;
                }
                valueList.Add(item);
            }
            // The layer and data source are released before binding, since the grid only needs the
            // copied strings.
            oLayer.Dispose();
            oDS.Dispose();

            DataTable data = ConvertDataTable(valueList);
            AttributeGrid.DataSource = data;
        }
        /// <summary>
        /// 字典转换成dataTable
        /// </summary>
        /// <param name="valueList"></param>
        /// <returns></returns>
        private DataTable ConvertDataTable(List<Dictionary<string, string>> valueList)
        {
            DataTable dt = new DataTable();
            // With no features the table has no columns, so the grid shows nothing.
            if (valueList.Count == 0)
            {
                return dt;
            }
            // Every dictionary was built from the same valueKey list plus "FID", so the first
            // one's keys serve as columns for all rows.
            foreach (var key in valueList[0].Keys)//取字典的第一条数据的键创建列名
            {
                dt.Columns.Add(key);
            }
            foreach (var dic in valueList)
            {
                DataRow dr = dt.NewRow();
                //根据字典的键为指定的列赋值
                foreach (var key in dic.Keys)
                {
                    dr[key] = dic[key];
                }
                dt.Rows.Add(dr);
            }
            return dt;
        }

    }
}
