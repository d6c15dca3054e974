/*
 * Deletes whole geodatabase datasets by name, and deletes rows from tables or feature classes by
 * query. The dataset methods parse a path with DataPathInfo and open its workspace through
 * OpenData. They then walk either the subsets of a named feature dataset or every dataset in the
 * workspace, and release the COM enumerators afterwards. The row methods build a where clause and
 * hand it to DeleteSearchedRows; the feature-class overloads cast to ITable and reuse them.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace DRAMELIO.Frame.GeoData
{
    public class DeleteData
    {
        /// <summary>
        /// The private constructor blocks instances; every member is static.
        /// </summary>
        private DeleteData()
        {

        }

        /// <summary>
        /// Returns true only when a dataset with the path's data name is found, reports CanDelete,
        /// and is deleted; an unknown workspace type or no match gives false.
        /// </summary>
        public static bool Delete(string fileName)
        {
            DataPathInfo dataPathInfo = new DataPathInfo(fileName);
            if (dataPathInfo.WorkspaceType == WorkspaceType.Unknown)
            {
                return false;
            }
            bool result = false;
            IWorkspace workspace = OpenData.OpenWorkspace(dataPathInfo.WorkspacePath, false);
            IEnumDataset enumDataset;
            IDataset dataset;
            if (!string.IsNullOrWhiteSpace(dataPathInfo.DatasetPath))
            {
                // When the path names a feature dataset, only that feature dataset's subsets are
                // searched, matched by name against DatasetPath.
                enumDataset = workspace.get_Datasets(esriDatasetType.esriDTFeatureDataset);
                while ((dataset = enumDataset.Next()) != null)
                {
                    if (dataset.Name == dataPathInfo.DatasetPath)
                    {
                        IEnumDataset subsets = dataset.Subsets;
                        while ((dataset = subsets.Next()) != null)
                        {
                            if (dataset.Name == dataPathInfo.DataName && dataset.CanDelete())
                            {
                                dataset.Delete();
                                result = true;
                                // Only the first matching dataset is deleted.
                                break;
                            }
                        }
                        ComReleaser.ReleaseCOMObject(subsets);
                        // The search stops at the first feature dataset with that name, even if
                        // the target was not among its subsets.
                        break;
                    }
                }
            }
            else
            {
                enumDataset = workspace.get_Datasets(esriDatasetType.esriDTAny);
                while ((dataset = enumDataset.Next()) != null)
                {
                    if (dataset.Name == dataPathInfo.DataName && dataset.CanDelete())
                    {
                        dataset.Delete();
                        result = true;
                        break;
                    }
                }
            }
            ComReleaser.ReleaseCOMObject(enumDataset);
            return result;
        }


        /// <summary>
        /// A predicate over dataset names, built from the where clause.
        /// </summary>
        private delegate bool CheckHandler(string str);

        /// <summary>
        /// Returns how many datasets were deleted; any clause form it does not recognise gives 0
        /// with nothing deleted.
        /// </summary>
        public static int Delete(string filePath, string where)
        {
            int count = 0;
            // The length test runs before spaces are stripped; "name='a'" is exactly 8 characters,
            // the shortest useful clause.
            if (string.IsNullOrWhiteSpace(where) || where.Length < 8)
            {
                return count;
            }
            where = where.Replace(" ", "");
            // Only the "name" prefix is matched case-insensitively; the operators "like" and "in"
            // below must be lower case.
            if (!where.ToLower().StartsWith("name"))
            {
                return count;
            }
            where = where.Substring(4);

            CheckHandler handler = null;
            if (where.StartsWith("="))
            {
                // The value is whatever lies between the first and last single quote, so
                // "='Roads'" gives Roads; spaces inside it were already removed, so 'Main Road'
                // compares as MainRoad.
                int idx = where.IndexOf('\'', 0);
                int edx = where.LastIndexOf('\'');
                var str = where.Substring(idx + 1, edx - idx - 1);
                handler = (s) => { return s == str; };
            }
            else if (where.StartsWith("!="))
            {
                int idx = where.IndexOf('\'', 0);
                int edx = where.LastIndexOf('\'');
                var str = where.Substring(idx + 1, edx - idx - 1);
                handler = (s) => { return s != str; };
            }
            else if (where.StartsWith("like"))
            {
                // Only a leading and/or trailing % is understood; a pattern with no % at either
                // end leaves handler null, so the call returns 0.
                int idx = where.IndexOf('\'', 0);
                int edx = where.LastIndexOf('\'');
                string str = where.Substring(idx + 1, edx - idx - 1);
                // For example '%rd%' becomes a Contains("rd") test, '%rd' an EndsWith test and
                // 'rd%' a StartsWith test.
                if (str.StartsWith("%") && str.EndsWith("%"))
                {
                    str = str.Substring(1, str.Length - 2);
                    handler = (s) => { return s.Contains(str); };
                }
                else if (str.StartsWith("%"))
                {
                    str = str.Substring(1);
                    handler = (s) => { return s.EndsWith(str); };
                }
                else if (str.EndsWith("%"))
                {
                    str = str.Substring(0, str.Length - 1);
                    handler = (s) => { return s.StartsWith(str); };
                }
            }
            else if (where.StartsWith("in"))
            {
                int idx = where.IndexOf('(', 0);
                int edx = where.LastIndexOf(')');
                // The length edx-idx-2 also drops the character just before ')', normally the
                // closing quote: "in('a','b')" gives "'a','b", which splitting on quotes and
                // commas turns into a and b.
                string str=where.Substring(idx+1,edx-idx-2);
                var ss = str.Split(new char[] { '\'', ',' }, System.StringSplitOptions.RemoveEmptyEntries).ToList();
                handler = (s) => { return ss.Contains(s); };
            }

            if (handler == null)
            {
                return count;
            }

            // A last segment is appended so that the given path is read as the container; only the
            // parsed WorkspacePath and DatasetPath are used below.
            filePath = Path.Combine(filePath, "temp");
            DataPathInfo dataPathInfo = new DataPathInfo(filePath);
            if (dataPathInfo.WorkspaceType == WorkspaceType.Unknown)
            {
                return count;
            }
            IWorkspace workspace = OpenData.OpenWorkspace(dataPathInfo.WorkspacePath, false);
            IEnumDataset enumDataset;
            IDataset dataset;
            if (!string.IsNullOrWhiteSpace(dataPathInfo.DatasetPath))
            {
                enumDataset = workspace.get_Datasets(esriDatasetType.esriDTFeatureDataset);
                while ((dataset = enumDataset.Next()) != null)
                {
                    if (dataset.Name == dataPathInfo.DatasetPath)
                    {
                        IEnumDataset subsets = dataset.Subsets;
                        // Unlike the single-name Delete, this does not stop at a match: every
                        // matching, deletable subset is deleted and counted.
                        while ((dataset = subsets.Next()) != null)
                        {
                            if (handler.Invoke(dataset.Name) && dataset.CanDelete())
                            {
                                dataset.Delete();
                                count++;
                            }
                        }
                        ComReleaser.ReleaseCOMObject(subsets);
                        break;
                    }
                }
            }
            else
            {
                enumDataset = workspace.get_Datasets(esriDatasetType.esriDTAny);
                while ((dataset = enumDataset.Next()) != null)
                {
                    if (handler.Invoke(dataset.Name) && dataset.CanDelete())
                    {
                        dataset.Delete();
                        count++;
                    }
                }
            }
            ComReleaser.ReleaseCOMObject(enumDataset);
            return count;
        }

        public static void DeleteAllRows(ITable table)
        {
            // A null filter makes DeleteSearchedRows remove every row in the table.
            table.DeleteSearchedRows(null);
        }

        public static void DeleteRows(ITable table, string whereStr)
        {
            IQueryFilter queryFilter = new QueryFilterClass();
            queryFilter.WhereClause = whereStr;
            table.DeleteSearchedRows(queryFilter);
        }

        public static void DeleteRows(ITable table, string fieldName, List<string> inValues)
        {
            // A null or empty list returns without deleting anything, so no "in ()" clause is ever
            // sent.
            if (string.IsNullOrWhiteSpace(fieldName) ||
                inValues == null || inValues.Count==0)
            {
                return;
            }
            StringBuilder strBuilder = new StringBuilder(fieldName + " in (");
            foreach (string item in inValues)
            {
                // Single quotes are doubled to keep each value a valid SQL string literal, for
                // example O'Brien becomes 'O''Brien'; a null item formats as the empty literal ''.
                strBuilder.AppendFormat("'{0}',", item == null ? null : item.Replace("'", "''"));
            }
            // This overwrites the trailing comma, turning "NAME in ('a','b'," into "NAME in
            // ('a','b')".
            strBuilder[strBuilder.Length - 1] = ')';
            IQueryFilter queryFilter = new QueryFilterClass();
            queryFilter.WhereClause = strBuilder.ToString();
            table.DeleteSearchedRows(queryFilter);
        }

        public static void DeleteRows(ITable table, string fieldName, List<double> inValues)
        {//仅适用于数值型字段
            if (string.IsNullOrWhiteSpace(fieldName) ||
                inValues == null || inValues.Count==0)
            {
                return;
            }
            StringBuilder strBuilder = new StringBuilder(fieldName + " in (");
            foreach (double value in inValues)
            {
                // Values are written in full with invariant formatting, so 3.7 stays 3.7.
                string newValue = value.ToString("R", CultureInfo.InvariantCulture);
                // Values go in unquoted, so [1, 2.5] gives "F in (1,2.5)".
                strBuilder.AppendFormat("{0},", newValue);
            }
            strBuilder[strBuilder.Length - 1] = ')';
            IQueryFilter queryFilter = new QueryFilterClass();
            queryFilter.WhereClause = strBuilder.ToString();
            table.DeleteSearchedRows(queryFilter);
        }

        public static void DeleteAllFeatures(IFeatureClass featureClass)
        {
            // The feature class is viewed as an ITable so that the row-deletion logic is shared;
            // the other feature overloads below do the same.
            DeleteAllRows(featureClass as ITable);
        }

        public static void DeleteFeatures(IFeatureClass featureClass, string whereStr)
        {
            DeleteRows(featureClass as ITable, whereStr);
        }

        public static void DeleteFeatures(IFeatureClass featureClass, string fieldName, List<string> inValues)
        {
            DeleteRows(featureClass as ITable, fieldName, inValues);
        }

        public static void DeleteFeatures(IFeatureClass featureClass, string fieldName, List<double> inValues)
        {
            DeleteRows(featureClass as ITable, fieldName, inValues);
        }
    }
}
