/*
 * Holds a flat in-memory list of the datasets in one workspace and answers lookups by name and
 * dataset type. Cache walks the workspace's datasets and recurses into feature datasets, so their
 * contents sit in the same list right after their parent. Every query reads that shared list, so
 * Cache must run first; ManageLifeTime or Clear then decide how the held COM objects are released.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;

namespace DRAMELIO.Data.ArcGIS {
	public class DatasetCache {
		/// <summary>
		/// Filled by Cache and emptied by Clear; Cache appends without clearing, so calling it
		/// twice lists each dataset twice.
		/// </summary>
		public List<IDataset> DatasetCollection { get; private set; }
		public string WorkspaceFullName { get; set; }

		public DatasetCache() {
			DatasetCollection = new List<IDataset>();
		}

		internal bool Cache(IWorkspace workspace) {
			if (workspace == null) return false;
			WorkspaceFullName = workspace.PathName;
			IEnumDataset enumDataset = workspace.get_Datasets(esriDatasetType.esriDTAny);
			enumDataset.Reset();
			IDataset dataset = enumDataset.Next();
			while (dataset != null) {
				CacheDataset(dataset);
				dataset = enumDataset.Next();
			}
			// Only the enumerator is released here; the datasets it handed out stay referenced in
			// the list.
			ComReleaser.ReleaseCOMObject(enumDataset);
			System.GC.Collect();
			return true;
		}

		private void CacheDataset(IDataset dataset) {
			DatasetCollection.Add(dataset);
			// Only feature datasets are descended into, depth-first, so a feature class inside one
			// follows its parent in the list.
			if (dataset is IFeatureDataset) {
				IEnumDataset subsets = dataset.Subsets;
				subsets.Reset();
				IDataset item = subsets.Next();
				while (item != null) {
					CacheDataset(item);
					item = subsets.Next();
				}
				ComReleaser.ReleaseCOMObject(subsets);
				System.GC.Collect();
			}
		}

		/// <summary>
		/// Each cached dataset is handed to the ComReleaser for release when it is disposed; the
		/// list itself is not emptied.
		/// </summary>
		public void ManageLifeTime(ComReleaser comReleaser) {
			foreach (var dataset in DatasetCollection) {
				comReleaser.ManageLifetime(dataset);
			}
		}

		public bool DatasetExists(string name, esriDatasetType datasetType) {
			foreach (var item in DatasetCollection) {
				// string.Equals compares ordinally and case-sensitively.
				if (item.Name.Equals(name) && item.Type == datasetType) {
					return true;
				}
			}
			return false;
		}

		public bool DatasetExists(string name) {
			foreach (var item in DatasetCollection) {
				if (item.Name.Equals(name)) {
					return true;
				}
			}
			return false;
		}

		public IDataset QueryDataset(string name, esriDatasetType datasetType) {
			// esriDTAny means no type filter, so the first dataset with that name, of any type, is
			// returned.
			if (datasetType == esriDatasetType.esriDTAny) {
				return QueryDataset(name);
			}
			// Returns null when nothing matches; with repeated names, the first in cache order
			// wins.
			var result = DatasetCollection.Where(v => name.Equals(v.Name) && v.Type == datasetType).FirstOrDefault();
			return result;
		}

		/// <summary>
		/// 查询特定类型的数据集
		/// </summary>
		/// <param name="datasetType">只查询特定类型的数据集。如果该值等于esriDatasetType.esriDTAny，则相当于查询所有数据集</param>
		/// <returns></returns>
		public List<IDataset> QueryDataset(esriDatasetType datasetType) {
			if (datasetType == esriDatasetType.esriDTAny) {
				return QueryDataset();
			}
			List<IDataset> result = new List<IDataset>();
			var datasets = DatasetCollection.Where(v => v.Type == datasetType);
			if (datasets != null) result.AddRange(datasets);
			return result;
		}

		public List<IDataset> QueryDatasetExcludeType(params esriDatasetType[] excludeDatasetTypes) {
			// No exclusions returns a copy of every dataset, while excluding esriDTAny returns an
			// empty list, since every type counts as excluded.
			if (excludeDatasetTypes.Length == 0) return QueryDataset();
			List<IDataset> results = new List<IDataset>();
			for (int i = 0; i < excludeDatasetTypes.Length; i++) {
				if (excludeDatasetTypes[i] == esriDatasetType.esriDTAny) return results;
			}
			var datasets = DatasetCollection.Where(v => {
				for (int i = 0; i < excludeDatasetTypes.Length; i++) {
					if (v.Type == excludeDatasetTypes[i]) return false;
				}
				return true;
			});
			if (datasets != null) results.AddRange(datasets);
			return results;
		}

		public IDataset QueryDataset(string name) {
			var result = DatasetCollection.Where(v => name.Equals(v.Name)).FirstOrDefault();
			return result;
		}

		public List<IDataset> QueryDataset() {
			List<IDataset> result = new List<IDataset>();
			result.AddRange(DatasetCollection);
			return result;
		}

		public IFeatureClass QueryFeatureClass(string name) {
			IDataset dataset = QueryDataset(name, esriDatasetType.esriDTFeatureClass);
			return dataset as IFeatureClass;
		}
		public List<IFeatureClass> QueryFeatureClass() {
			List<IFeatureClass> results = new List<IFeatureClass>();
			var datasets = QueryDataset(esriDatasetType.esriDTFeatureClass);
			var r = datasets.Select(d => d as IFeatureClass);
			results.AddRange(r);
			// QueryDataset returned a fresh copy, so clearing it leaves the cache intact.
			datasets.Clear();
			return results;
		}

		public IFeatureDataset QueryFeatureDataset(string name) {
			IDataset dataset = QueryDataset(name, esriDatasetType.esriDTFeatureDataset);
			return dataset as IFeatureDataset;
		}
		public List<IFeatureDataset> QueryFeatureDataset() {
			List<IFeatureDataset> results = new List<IFeatureDataset>();
			var datasets = QueryDataset(esriDatasetType.esriDTFeatureDataset);
			var r = datasets.Select(d => d as IFeatureDataset);
			results.AddRange(r);
			datasets.Clear();
			return results;
		}

		public ITable QueryTable(string name) {
			IDataset dataset = QueryDataset(name, esriDatasetType.esriDTTable);
			return dataset as ITable;
		}
		public List<ITable> QueryTable() {
			List<ITable> results = new List<ITable>();
			var datasets = QueryDataset(esriDatasetType.esriDTTable);
			var r = datasets.Select(d => d as ITable);
			results.AddRange(r);
			datasets.Clear();
			return results;
		}

		/// <summary>
		/// With relaseObject false the datasets are only dropped from the list, leaving their
		/// release to another owner such as a ComReleaser given to ManageLifeTime.
		/// </summary>
		public void Clear(bool relaseObject = true) {
			if (relaseObject) {
				foreach (IDataset d in DatasetCollection) {
					ComReleaser.ReleaseCOMObject(d);
				}
			}
			System.GC.Collect();
			DatasetCollection.Clear();
		}
	}
}
