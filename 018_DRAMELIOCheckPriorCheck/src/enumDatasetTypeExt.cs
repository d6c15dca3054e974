using ESRI.ArcGIS.Geodatabase;

namespace DRAMELIO.Check.PriorCheck
{
    public static class enumDatasetTypeExt
    {
        public static esriDatasetType ToEsriDatasetType(this enumDatasetType datasetType)
        {
            // Maps to a feature class only when datasetType carries all three of the point, line
            // and polygon bits. A value holding a single geometry flag is compared against the
            // exact TABLE and RASTER values, and otherwise falls through to esriDTAny.
            if ((datasetType | (enumDatasetType.FEATURECLASSPOINT | enumDatasetType.FEATURECLASSLINE | enumDatasetType.FEATURECLASSPOLYGON)) == datasetType)
                return esriDatasetType.esriDTFeatureClass;
            else if (datasetType == enumDatasetType.TABLE)
                return esriDatasetType.esriDTTable;
            else if (datasetType == enumDatasetType.RASTER)
                return esriDatasetType.esriDTRasterDataset;
            else
                return esriDatasetType.esriDTAny;
        }
    }
}
