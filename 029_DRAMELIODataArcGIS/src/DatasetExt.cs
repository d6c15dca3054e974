/*
 * Gives a dataset a Chinese display name chosen by its esriDatasetType, returning null for a null
 * dataset and, for types not listed, the enum name followed by a suffix.
 */
using ESRI.ArcGIS.Geodatabase;

namespace DRAMELIO.Data.ArcGIS {
	public static class DatasetExt {
		public static string TypeName(this IDataset dataset) {
			if (dataset == null) return null;
			switch (dataset.Type) {
				case esriDatasetType.esriDTFeatureClass:
					return "要素类";
				case esriDatasetType.esriDTFeatureDataset:
					return "要素集";
				case esriDatasetType.esriDTTable:
					return "数据表";
				case esriDatasetType.esriDTRasterDataset:
					return "栅格数据集";
				case esriDatasetType.esriDTRelationshipClass:
					return "关系类";
				case esriDatasetType.esriDTTopology:
					return "拓扑数据集";
				case esriDatasetType.esriDTGeometricNetwork: 
					return "几何网络数据集";
				default:
					return dataset.Type.ToString() + "类型数据集";
			}
		}
	}
}
