using ESRI.ArcGIS.Geodatabase;

namespace DRAMELIO.Check.PriorCheck
{
    public static class enumDatasetTypeExt
    {
        public static esriDatasetType ToEsriDatasetType(this enumDatasetType datasetType)
        {
            // Maps to a feature class when datasetType carries any of the point, line
            // and polygon bits. Any other value is compared against the
            // exact TABLE and RASTER values, and otherwise falls through to esriDTAny.
            if ((datasetType & (enumDatasetType.FEATURECLASSPOINT | enumDatasetType.FEATURECLASSLINE | enumDatasetType.FEATURECLASSPOLYGON)) != 0)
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
