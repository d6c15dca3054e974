/*
 * A plain data holder for a dataset's name, its alias name and its geodatabase dataset type. It
 * has no behaviour of its own.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Check.StructureDef.ESRI
{
    public class DatasetInfomation
    {
        public string Name { get; set; }
        public string AliasName { get; set; }
        public global::ESRI.ArcGIS.Geodatabase.esriDatasetType Type { get; set; }
    }
}
