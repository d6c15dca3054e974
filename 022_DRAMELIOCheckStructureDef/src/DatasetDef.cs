/*
 * Describes one dataset in a structure definition by its name, alias and dataset type. Create
 * picks the concrete class for a type: a relationship class stays a plain DatasetDef, a table
 * becomes a TableDef, and every other type becomes a FeatureClassDef.
 */
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Data.Office;
using System;
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Check.StructureDef
{
    public class DatasetDef
    {
        /// <summary>
        /// DatasetDefCollection uses this factory. featureDatasetName is dropped for relationship
        /// classes, because only TableDef and its subclass store it.
        /// </summary>
        public static DatasetDef Create(string featureDatasetName, string name, string aliasName, enumDatasetType datasetType)
        {
            if (datasetType == enumDatasetType.RelationshipClass)
            {
                return new DatasetDef(name, aliasName, datasetType);
            }
            else if (datasetType == enumDatasetType.Table)
            {
                return new TableDef(featureDatasetName, name, aliasName, enumDatasetType.Table);
            }
            else
            {
                return new FeatureClassDef(featureDatasetName, name, aliasName, datasetType);
            }

        }

        public string Name { get; private set; }
        /// <summary>
        /// 别名
        /// </summary>
        public string AliasName { get; private set; }
        //<summary>
        //要素类型
        //</summary>
        public enumDatasetType Type { get; private set; }
        public DatasetDef(string name, string aliasName, enumDatasetType type)
        {
            Name = name;
            // A null alias falls back to the name. An empty alias string is kept as it is.
            AliasName = aliasName == null ? name : aliasName;
            Type = type;
        }


    }
}
