/*
 * Holds dataset definitions read from an Excel workbook. LoadFromExcel imports the sheet named by
 * DEF_TABLENAME, turns each row into a DatasetDef through DatasetDef.Create and appends it to the
 * list that Add, Contains and enumeration also use. Each row needs a dataset name and a type
 * display name. The type text is mapped to enumDatasetType, which decides whether the row becomes
 * a table, feature class or relationship class definition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using DRAMELIO.Data.Office;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Data.ArcGIS;

namespace DRAMELIO.Check.StructureDef
{
    public class DatasetDefCollection : IEnumerable<DatasetDef>
    {

        /// <summary>
        /// Cells are read by these header texts, so the sheet's headers must match them exactly; a
        /// missing column makes the DataRow indexer throw.
        /// </summary>
        const string DEF_TABLENAME = "数据集结构定义";
        const string COL_FDS_NAME = "要素数据集名称";
        const string COL_DS_NAME = "图层名称";
        const string COL_DS_ALIASNAME = "图层别名";
        const string COL_DS_DTYPE = "图层类型";

        List<DatasetDef> mDatasetDefs;
        private DatasetDefCollection()
        {
            mDatasetDefs = new List<DatasetDef>();
        }


        public void LoadFromExcel(string excelFileFullName)
        {
            DataTable table = ExcelHelper.ImportExcel(excelFileFullName, DEF_TABLENAME, true);
            if (table == null)
                throw new Exception(excelFileFullName + "中不存在表数据集结构定义");
            // Row numbers in error messages are i + 1, counting data rows from one. A failing row
            // stops the load, and rows read before it stay in the list.
            for (int i = 0; i < table.Rows.Count; i++)
            {
                DataRow row = table.Rows[i];
                string fdsName = row[COL_FDS_NAME] == null ? "": row[COL_FDS_NAME].ForceToString(true);
                string dsName = row[COL_DS_NAME] == null ? "" : row[COL_DS_NAME].ForceToString(true);
                if (string.IsNullOrWhiteSpace(dsName))
                {
                    throw new Exception(string.Format("{0}第{1}行{2}为空", excelFileFullName, i + 1, COL_DS_NAME));
                }
                string dsAliasName = row[COL_DS_ALIASNAME] == null ? "" : row[COL_DS_ALIASNAME].ForceToString(true);
                string dsTypeDN = row[COL_DS_DTYPE] == null ? "" : row[COL_DS_DTYPE].ForceToString(true);
                if (string.IsNullOrWhiteSpace(dsTypeDN))
                {
                    throw new Exception(string.Format("{0}第{1}行{2}为空", excelFileFullName, i + 1, COL_DS_DTYPE));
                }

                // The type cell holds a display name, not the enum identifier;
                // DiaplayNameToEnumValue maps it back to enumDatasetType.
                enumDatasetType dsType = dsTypeDN.DiaplayNameToEnumValue<enumDatasetType>();

                DatasetDef def = DatasetDef.Create(fdsName, dsName, dsAliasName, dsType);
                if (def != null)
                    mDatasetDefs.Add(def);
            }

        }

        public void LoadFromGeodatabase(string geodatabaseFullName)
        {

        }

        /// <summary>
        /// Matches Name exactly and case-sensitively, and stops at the first match.
        /// </summary>
        public bool Contains(string name)
        {
            return this.mDatasetDefs.Find(v => v.Name.Equals(name)) != null;
        }

        public void Add(string featureDatasetName, string name, string aliasName, enumDatasetType datasetType)
        {
            DatasetDef def = DatasetDef.Create(featureDatasetName, name, aliasName, datasetType);
            if (def != null)
                mDatasetDefs.Add(def);
        }

        public IEnumerator<DatasetDef> GetEnumerator()
        {
            return mDatasetDefs.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return mDatasetDefs.GetEnumerator();
        }
    }


}
