/*
 * Copies tables, feature classes and rasters into a target workspace or feature dataset. Each kind
 * has overloads that step from paths down to opened COM objects. The path form opens the source.
 * The middle form joins the target path and name, splits them with DataPathInfo and opens the
 * workspace. The innermost form creates the new dataset and streams rows or the raster across.
 * Each outer overload releases what it opened after the inner call returns, and objects the caller
 * passes in are left open. Table and feature copies return true once they finish; only the raster
 * copy can return false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.DataSourcesRaster;
using System.IO;

namespace DRAMELIO.Frame.GeoData
{
    /// <summary>
    /// Methods to copy all kinds of data.
    /// </summary>
    public class CopyData
    {
        #region Constructor
        /// <summary>
        /// No Constructor
        /// </summary>
        private CopyData()
        {

        }
        #endregion

        #region public static bool CopyTable
        /// <summary>
        /// Copy table.
        /// </summary>
        /// <param name="fromData">Path</param>
        /// <param name="toPath">Path</param>
        /// <param name="rename">?</param>
        /// <returns>bool</returns>
        public static bool CopyTable(string fromData, string toPath, string rename = null)
        {
            // The source table is opened from its path here and released once the copy returns, so
            // the caller never holds a reference to it.
            var fromTable = OpenData.OpenTable(fromData);

            var result = CopyTable(fromTable, toPath, rename);

            ComReleaser.ReleaseCOMObject(fromTable);

            return result;
        }

        /// <summary>
        /// Copy table.
        /// </summary>
        /// <param name="fromTable">ITable</param>
        /// <param name="toPath">Path</param>
        /// <param name="rename">?</param>
        /// <returns>bool</returns>
        public static bool CopyTable(ITable fromTable, string toPath, string rename = null)
        {
            // An empty or whitespace rename keeps the source table's own name for the copy.
            if (string.IsNullOrWhiteSpace(rename))
            {
                rename = ((IDataset)fromTable).Name;
            }

            // toPath and the name are joined into one path, which DataPathInfo splits back into
            // the workspace path to open and the bare data name passed on.
            var info = new DataPathInfo(System.IO.Path.Combine(toPath, rename));

            var toWorkspace = OpenData.OpenWorkspace(info.WorkspacePath, false);

            var result = CopyTable(fromTable, toWorkspace, info.DataName);

            ComReleaser.ReleaseCOMObject(toWorkspace);

            return result;
        }

        /// <summary>
        /// Copy table.
        /// </summary>
        /// <param name="fromTable">ITable</param>
        /// <param name="toWorkspace">IWorkspace</param>
        /// <param name="rename">?</param>
        /// <returns>bool</returns>
        public static bool CopyTable(ITable fromTable, IWorkspace toWorkspace, string rename = null)
        {
            if (string.IsNullOrWhiteSpace(rename))
            {
                rename = ((IDataset)fromTable).Name;
            }

            var toFeatureWorkspace = toWorkspace as IFeatureWorkspace;
            // The new table is created from the source's field collection as it stands, so its
            // schema, OID field included, follows the source.
            var toTable = toFeatureWorkspace.CreateTable(rename, fromTable.Fields, null, null, null);

            // fieldMatch maps each source field index to the target index of the field with the
            // same name. The OID is skipped because the target assigns its own, and names that
            // FindField can't find (j < 0) are dropped.
            var fieldMatch = new Dictionary<int, int>();

            for (int i = 0; i < fromTable.Fields.FieldCount; i++)
            {
                var name = fromTable.Fields.get_Field(i).Name;
                var j = toTable.FindField(name);

                if (name == fromTable.OIDFieldName || j < 0)
                {
                    continue;
                }

                fieldMatch[i] = j;
            }

            // Search with a null filter returns every row. Recycling is on, so each row object is
            // only valid until the next NextRow call, and its values are copied out straight away.
            var fromCursor = fromTable.Search(null, true);
            // The buffered insert cursor is fed from one reused row buffer. Only the mapped fields
            // are set, and each row overwrites the values the previous row left in them.
            var toCursor = toTable.Insert(true);
            var rowBuffer = toTable.CreateRowBuffer();
            IRow row;

            while ((row = fromCursor.NextRow()) != null)
            {
                foreach (var pair in fieldMatch)
                {
                    rowBuffer.set_Value(pair.Value, row.get_Value(pair.Key));
                }

                toCursor.InsertRow(rowBuffer);

                ComReleaser.ReleaseCOMObject(row);
            }

            // Only the cursors, the buffer and the new table made here are released; fromTable
            // stays open because the caller owns it.
            ComReleaser.ReleaseCOMObject(fromCursor);
            ComReleaser.ReleaseCOMObject(toCursor);
            ComReleaser.ReleaseCOMObject(rowBuffer);
            ComReleaser.ReleaseCOMObject(toTable);

            return true;
        }
        #endregion

        #region public static bool CopyFeature
        /// <summary>
        /// Copy featureclass.
        /// </summary>
        /// <param name="fromData">Path</param>
        /// <param name="toPath">Path</param>
        /// <param name="rename">?</param>
        /// <returns>bool</returns>
        public static bool CopyFeature(string fromData, string toPath, string rename = null)
        {
            // Follows the same open, copy and release pattern as CopyTable(string, ...), with a
            // feature class as the source.
            var fromFeatureClass = OpenData.OpenFeatureClass(fromData);

            var result = CopyFeature(fromFeatureClass, toPath, rename);

            ComReleaser.ReleaseCOMObject(fromFeatureClass);

            return result;
        }

        /// <summary>
        /// Copy featureclass.
        /// </summary>
        /// <param name="fromFeatureClass">IFeatureClass</param>
        /// <param name="toPath">Path</param>
        /// <param name="rename">?</param>
        /// <returns>bool</returns>
        public static bool CopyFeature(IFeatureClass fromFeatureClass, string toPath, string rename = null)
        {
            if (string.IsNullOrWhiteSpace(rename))
            {
                rename = ((IDataset)fromFeatureClass).Name;
            }

            var info = new DataPathInfo(System.IO.Path.Combine(toPath, rename));

            var toWorkspace = OpenData.OpenWorkspace(info.WorkspacePath, false);

            var toFeatureWorkspace = toWorkspace as IFeatureWorkspace;

            // When DataPathInfo reports a dataset part, the class is created inside that feature
            // dataset of the workspace; otherwise it goes at the workspace's top level. The inner
            // call's return value is not used, so this overload returns true after either branch.
            if (info.HasDatasetPath)
            {
                var toFeatureDataset = toFeatureWorkspace.OpenFeatureDataset(info.DatasetPath);

                CopyFeature(fromFeatureClass, toFeatureDataset, info.DataName);

                ComReleaser.ReleaseCOMObject(toFeatureDataset);
            }
            else
            {
                CopyFeature(fromFeatureClass, toWorkspace, info.DataName);
            }

            // toFeatureWorkspace is the same COM object as toWorkspace seen through another
            // interface, so this releases the workspace opened above.
            ComReleaser.ReleaseCOMObject(toFeatureWorkspace);

            return true;
        }

        /// <summary>
        /// Copy featureclass.
        /// </summary>
        /// <param name="fromFeatureClass">IFeatureClass</param>
        /// <param name="toDataset">IFeatureDataset</param>
        /// <param name="rename">?</param>
        /// <returns>bool</returns>
        public static bool CopyFeature(IFeatureClass fromFeatureClass, IFeatureDataset toDataset, string rename = null)
        {
            if (string.IsNullOrWhiteSpace(rename))
            {
                rename = ((IDataset)fromFeatureClass).Name;
            }

            // CopyFields rebuilds the field set for the dataset's workspace factory, so the new
            // class gets an OID name that suits that format.
            var fields = CopyFields(fromFeatureClass, toDataset.Workspace.WorkspaceFactory);

            // The new class keeps the source's shape field name, which CopyFields carries over
            // unchanged. No class extension or configuration keyword is given.
            var toFeatureClass = toDataset.CreateFeatureClass(
                rename,
                fields,
                null,
                null,
                esriFeatureType.esriFTSimple,
                fromFeatureClass.ShapeFieldName,
                null);

            CopyFeatures(fromFeatureClass, toFeatureClass);

            ComReleaser.ReleaseCOMObject(toFeatureClass);

            return true;
        }

        /// <summary>
        /// Copy featureclass.
        /// </summary>
        /// <param name="fromFeatureClass">IFeatureClass</param>
        /// <param name="toWorkspace">IWorkspace</param>
        /// <param name="rename">?</param>
        /// <returns>bool</returns>
        public static bool CopyFeature(IFeatureClass fromFeatureClass, IWorkspace toWorkspace, string rename = null)
        {
            if (string.IsNullOrWhiteSpace(rename))
            {
                rename = ((IDataset)fromFeatureClass).Name;
            }

            var toFeatureWorkspace = toWorkspace as IFeatureWorkspace;
            // The fields come from CopyFields with this workspace's own factory; a shapefile
            // workspace, for example, gets an OID named FID.
            var fields = CopyFields(fromFeatureClass, toWorkspace.WorkspaceFactory);

            var toFeatureClass = toFeatureWorkspace.CreateFeatureClass(
                rename,
                fields,
                null,
                null,
                esriFeatureType.esriFTSimple,
                fromFeatureClass.ShapeFieldName,
                null);

            CopyFeatures(fromFeatureClass, toFeatureClass);

            ComReleaser.ReleaseCOMObject(toFeatureClass);

            return true;
        }
        #endregion

        #region public static bool CopyRaster
        /// <summary>
        /// Copy raster.
        /// </summary>
        /// <param name="fromData">Path</param>
        /// <param name="toData">Path</param>
        /// <param name="rename">?</param>
        /// <returns>bool</returns>
        public static bool CopyRaster(string fromData, string toData, string rename = null)
        {
            var fromRasterDataset = OpenData.OpenRasterDataset(fromData);

            var result = CopyRaster(fromRasterDataset, toData, rename);

            ComReleaser.ReleaseCOMObject(fromRasterDataset);

            return result;
        }

        /// <summary>
        /// Copy raster.
        /// </summary>
        /// <param name="fromRasterDataset">IRasterDataset</param>
        /// <param name="toData">Path</param>
        /// <param name="rename">?</param>
        /// <returns>bool</returns>
        public static bool CopyRaster(IRasterDataset fromRasterDataset, string toData, string rename = null)
        {
            var fromDataset = fromRasterDataset as IDataset;

            if (string.IsNullOrWhiteSpace(rename))
            {
                rename = fromDataset.Name;
            }

            // The data name is passed on together with DataPathInfo's Extension. This lets a
            // suffix in the target name reach the inner overload, which uses it to pick a save-as
            // format.
            var info = new DataPathInfo(System.IO.Path.Combine(toData, rename));

            var toWorkspace = OpenData.OpenWorkspace(info.WorkspacePath, true);

            var result = CopyRaster(fromRasterDataset, toWorkspace, info.DataName + info.Extension);

            ComReleaser.ReleaseCOMObject(toWorkspace);

            return result;
        }

        /// <summary>
        /// Copy raster.
        /// </summary>
        /// <param name="fromRasterDataset">IRasterDataset</param>
        /// <param name="toWorkspace">IWorkspace</param>
        /// <param name="rename">?</param>
        /// <returns>bool</returns>
        public static bool CopyRaster(IRasterDataset fromRasterDataset, IWorkspace toWorkspace, string rename = null)
        {
            var fromDataset = fromRasterDataset as IDataset;

            if (string.IsNullOrWhiteSpace(rename))
            {
                rename = fromDataset.Name;
            }

            // When the name's extension marks a workspace type, it is cut at the first dot, so
            // "a.b.tif" becomes "a". The save-as step below picks its format from the original name.
            var originalName = rename;
            if (rename.Contains("."))
            {
                var info2 = new DataPathInfo(System.IO.Path.Combine(toWorkspace.PathName, rename));

                if (info2.WorkspaceType != WorkspaceType.UNKNOWN)
                {
                    rename = rename.Substring(0, rename.IndexOf('.'));
                }
            }

            var isCopied = false;

            // Dataset.Copy is tried first, but only when the source reports that it can be copied.
            // Any exception it throws is swallowed and leaves toDataset null, so the save-as path
            // below takes over.
            if (fromDataset.CanCopy())
            {
                IDataset toDataset = null;

                try
                {
                    toDataset = fromDataset.Copy(rename, toWorkspace);
                }
                catch
                {
                }

                if (toDataset != null)
                {
                    isCopied = true;

                    ComReleaser.ReleaseCOMObject(toDataset);
                }
            }

            // Save-as is the fallback. The format is GRID unless the original name ends in .tif
            // (TIFF) or .img (IMG), compared case-insensitively; e.g. "Dem.TIF" is saved as TIFF.
            if (!isCopied)
            {
                ISaveAs saveAs = fromRasterDataset as ISaveAs;
                var format = "GRID";

                if (originalName.ToLower().EndsWith(".tif"))
                {
                    format = "TIFF";
                }
                else if (originalName.ToLower().EndsWith(".img"))
                {
                    format = "IMG";
                }

                if (saveAs.CanSaveAs(format))
                {
                    IDataset toDataset = null;

                    try
                    {
                        // GRID output takes the possibly shortened name, while TIFF and IMG keep
                        // the full original name with its extension. For example, "dem.tif" is
                        // written as "dem.tif" in TIFF format.
                        toDataset = saveAs.SaveAs(format == "GRID" ? rename : originalName, toWorkspace, format);
                    }
                    catch
                    {
                    }

                    if (toDataset != null)
                    {
                        isCopied = true;

                        ComReleaser.ReleaseCOMObject(toDataset);
                    }
                }
            }

            // The result is false only when neither Copy nor SaveAs produced a dataset, whether
            // because it wasn't allowed or because it failed.
            return isCopied;
        }
        #endregion

        #region Internal methods(Copy)
        /// <summary>
        /// Copy fields from table to table.
        /// </summary>
        /// <param name="featureClass">From featureclass</param>
        /// <param name="toWorkspaceFactory">To workspacefactory</param>
        /// <returns>pIFields</returns>
        private static IFields CopyFields(IFeatureClass featureClass, IWorkspaceFactory toWorkspaceFactory)
        {
            // Builds a fresh field set in a fixed order: a new OID field first, then the source's
            // shape field, then every other source field in source order. The source's own OID
            // field is left out, so the target gets the newly made one.
            IField field = new FieldClass();
            IFields fields = new FieldsClass();
            IFieldEdit fieldEdit = field as IFieldEdit;
            IFieldsEdit fieldsEdit = fields as IFieldsEdit;

            // A shapefile target gets an OID named FID. Other targets use OBJECTID, with _1
            // appended while the source's FindField reports that name at an index above zero.
            // OBJECTID becomes OBJECTID_1, and then OBJECTID_1_1 if that name is also present.
            if (toWorkspaceFactory is ShapefileWorkspaceFactory)
            {
                fieldEdit.Name = "FID";
            }
            else
            {
                fieldEdit.Name = "OBJECTID";

                while (featureClass.FindField(fieldEdit.Name) > 0)
                {
                    fieldEdit.Name = fieldEdit.Name + "_1";
                }
            }

            fieldEdit.Type = esriFieldType.esriFieldTypeOID;
            fieldEdit.IsNullable = false;
            fieldEdit.Required = false;
            fieldsEdit.AddField(field);

            // The source's shape field object is added unchanged, so the target keeps its geometry
            // type and spatial reference.
            int ShapeIndex = featureClass.FindField(featureClass.ShapeFieldName);
            fieldsEdit.AddField(featureClass.Fields.get_Field(ShapeIndex));

            for (int i = 0; i < featureClass.Fields.FieldCount; i++)
            {
                string name = featureClass.Fields.get_Field(i).Name;

                if (name != featureClass.OIDFieldName && name != featureClass.ShapeFieldName)
                {
                    // The field is looked up again by its own name; with unique names this returns
                    // index i, the same field read above.
                    fieldsEdit.AddField(featureClass.Fields.get_Field(featureClass.FindField(name)));
                }
            }

            return fields;
        }

        /// <summary>
        /// Copy features.
        /// </summary>
        /// <param name="fromFeatureClass">IFeatureClass</param>
        /// <param name="toFeatureClass">IFeatureClass</param>
        private static void CopyFeatures(IFeatureClass fromFeatureClass, IFeatureClass toFeatureClass)
        {
            // Source and target indexes can differ because CopyFields reorders the fields, so
            // values are matched by name. OID and shape are left out of the map: the target
            // assigns its own OID, and the shape is set separately.
            var fieldMatch = new Dictionary<int, int>();

            for (int i = 0; i < fromFeatureClass.Fields.FieldCount; i++)
            {
                var name = fromFeatureClass.Fields.get_Field(i).Name;
                var j = toFeatureClass.FindField(name);

                if (name == fromFeatureClass.OIDFieldName || name == fromFeatureClass.ShapeFieldName || j < 0)
                {
                    continue;
                }

                fieldMatch[i] = j;
            }

            // The search cursor recycles its feature object, so each feature's shape and values
            // are copied into the buffer before NextFeature is called again.
            IFeatureCursor fromCursor = fromFeatureClass.Search(null, true);
            IFeatureCursor toCursor = toFeatureClass.Insert(true);
            IFeatureBuffer featureBuffer = toFeatureClass.CreateFeatureBuffer();
            IFeature feature;

            while ((feature = fromCursor.NextFeature()) != null)
            {
                // The shape is set on the shared buffer for each feature. Fields outside
                // fieldMatch are never set on the buffer, so they keep its defaults.
                featureBuffer.Shape = feature.Shape;

                foreach (var pair in fieldMatch)
                {
                    featureBuffer.set_Value(pair.Value, feature.get_Value(pair.Key));
                }

                toCursor.InsertFeature(featureBuffer);

                ComReleaser.ReleaseCOMObject(feature);
            }

            // The source class is left open; only the cursors and the buffer made here are
            // released.
            ComReleaser.ReleaseCOMObject(fromCursor);
            ComReleaser.ReleaseCOMObject(toCursor);
            ComReleaser.ReleaseCOMObject(featureBuffer);
        }
        #endregion
    }
}
