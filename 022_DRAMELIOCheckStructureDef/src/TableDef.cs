/*
 * Describes a table dataset and adds the name of the feature dataset that holds it. The type
 * defaults to Table, and FeatureClassDef passes its own type through.
 */
using System.ComponentModel.DataAnnotations;
using ESRI.ArcGIS.Geodatabase;

namespace DRAMELIO.Check.StructureDef
{
    public class TableDef : DatasetDef
    {
        public string FeatureDatasetName { get; set; }
        public TableDef(string featureDatasetName, string name, string aliasName,
            enumDatasetType type = enumDatasetType.Table)
            : base(name, aliasName, type)
        {
            this.FeatureDatasetName = featureDatasetName;
        }
    }
}
