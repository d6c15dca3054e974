/*
 * Writes the rows of a DataTable into a personal geodatabase (.mdb). Each row's geometry column
 * holds a byte array, which is decoded and routed by shape type into a point, polyline or polygon
 * feature class; rows whose geometry is DBNull go to a plain attribute table instead. ExportMdb
 * copies a template when the target is absent and then calls InsertMdb. InsertMdb and ExportNewMdb
 * hand off to each other depending on whether the file already exists: existing files are filled
 * through buffered insert cursors, and new files through one edit session. The file also holds
 * dictionary-driven bulk-insert extensions for feature classes and tables, and a shapefile export
 * through a feature data converter.
 */
namespace DRAMELIO.Frame.GeoData
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using ESRI.ArcGIS.ADF;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geometry;
    using ESRI.ArcGIS.DataSourcesFile;
    using ESRI.ArcGIS.esriSystem;
    using DRAMELIO.Frame.Base.Extend;

    /// <summary>
    /// Class ExportData.导出数据。
    /// </summary>
    public static class ExportData
    {
        /// <summary>
        /// 导出数据并追加到已有数据中。
        /// </summary>
        /// <param name="exportFile">导出文件。</param>
        /// <param name="table">数据。</param>
        /// <param name="geometryCN">几何列名。</param>
        /// <param name="processConrol">外部控制。</param>
        /// <exception cref="System.Exception">导出文件不正确<br />
        /// 或数据为null<br />
        /// 或几何数据列为空</exception>
        public static void InsertMdb(string exportFile, DataTable table, string geometryCN = "Entity", Action<int> processConrol = null, int curProcess = 0)
        {
            // These are declared outside the try so the catch block can release whatever COM
            // objects were obtained before a failure.
            IWorkspace workspace = null;
            IFields exportFields = null;
            IList<IFeatureClass> features = new List<IFeatureClass>();

            try
            {
                // Validation runs in this order: null table, blank geometry column name,
                // extension, then file existence. ExportNewMdb checks the extension first instead.
                if (table == null)
                {
                    throw new Exception("mdb导出失败，导出数据为null！");
                }

                if (string.IsNullOrWhiteSpace(geometryCN))
                {
                    throw new Exception("mdb导出失败，几何数据列为指定！");
                }

                // The extension comparison uses string inequality, so it is case-sensitive:
                // "a.mdb" passes, while "a.MDB" is rejected.
                if (System.IO.Path.GetExtension(exportFile) != ".mdb")
                {
                    throw new Exception("mdb导出失败，导出文件格式错误（" + exportFile + "）！");
                }

                // A missing file goes to the new-database path. curProcess is not passed on, so
                // progress there counts from the default of 0.
                if (!System.IO.File.Exists(exportFile))
                {
                    ExportNewMdb(table, exportFile, geometryCN, processConrol);
                    return;
                }

                workspace = OpenData.OpenWorkspace(exportFile, false);

                // The table is copied because CreateFileInfos removes the geometry column from the
                // table it is given. The caller's table must keep that column for the geometry
                // decoding done later by InsertDataByCursor.
                List<EsriFieldInfo> fieldInfos = CreateFileInfos(table.Copy(), new List<string>() { geometryCN });
                // One field set with a "Shape" geometry field is built once and reused for all
                // three feature classes; the actual shape type is supplied when each class is
                // created.
                exportFields = CreateData.CreateField(fieldInfos, "Shape",  esriGeometryType.esriGeometryNull);           
                features = WorkspaceExt.GetFeatureClass(workspace);
                List<string> tableNames = QueryData.GetTableNames(exportFile); 

                // An existing class is reused only if both its alias and its shape type match and
                // its fields contain every field info. Otherwise a new class is created whose name
                // is the base name followed by the current timestamp, so it does not collide with
                // the existing one.
                IFeatureClass point = features.ToList().Find(v => "错误记录点".Equals(v.AliasName) && esriGeometryType.esriGeometryPoint == v.ShapeType);
                if (point == null || !QueryData.ContainFieldInfos(point.Fields, fieldInfos))
                {
                    point = CreateData.CreateFeatureClassMdb(workspace, "错误记录点" + DateTimeExt.TimeStamp(DateTime.Now).ToString(), exportFields, esriGeometryType.esriGeometryPoint);
                }

                IFeatureClass line = features.ToList().Find(v => "错误记录线".Equals(v.AliasName) && esriGeometryType.esriGeometryPolyline == v.ShapeType);
                if (line == null || !QueryData.ContainFieldInfos(line.Fields, fieldInfos))
                {
                    line = CreateData.CreateFeatureClassMdb(workspace, "错误记录线" + DateTimeExt.TimeStamp(DateTime.Now).ToString(), exportFields, esriGeometryType.esriGeometryPolyline);
                }

                IFeatureClass polygon = features.ToList().Find(v => "错误记录面".Equals(v.AliasName) && esriGeometryType.esriGeometryPolygon == v.ShapeType);
                if (polygon == null || !QueryData.ContainFieldInfos(polygon.Fields, fieldInfos))
                {
                    polygon = CreateData.CreateFeatureClassMdb(workspace, "错误记录面" + DateTimeExt.TimeStamp(DateTime.Now).ToString(), exportFields, esriGeometryType.esriGeometryPolygon);
                }

                ITable error;
                // Unlike the feature classes, the table is looked up by table name rather than
                // alias. It is opened by the path formed from the file path, a backslash and the
                // table name, and a fresh timestamped table is created when its fields do not
                // match.
                if (!tableNames.Contains("错误记录表")
                    || !QueryData.ContainFieldInfos(OpenData.OpenTable(exportFile + "\\错误记录表").Fields, fieldInfos))
                {
                    error = CreateData.CreateTable(workspace, fieldInfos, "错误记录表" + DateTimeExt.TimeStamp(DateTime.Now).ToString());
                }
                else
                {
                    error = OpenData.OpenTable(exportFile + "\\错误记录表");
                }

                // On this path rows are written through insert cursors without an edit session;
                // rows with DBNull geometry go to the error table.
                InsertDataByCursor(workspace, point, line, polygon, error, table, geometryCN, processConrol, curProcess);

                // The feature class list came from the workspace enumeration, so it is released
                // here. InsertDataByCursor itself releases only its buffers and cursors.
                foreach (IFeatureClass fea in features)
                {
                    if (fea == null)
                    {
                        continue;
                    }

                    ComReleaser.ReleaseCOMObject(fea);
                }

                ComReleaser.ReleaseCOMObject(exportFields);
                ComReleaser.ReleaseCOMObject(workspace);
            }
            catch (Exception ex)
            {
                // The failure path releases the same objects and wraps the error. Nested calls
                // stack the prefix: an error raised in InsertMdb called from ExportMdb reaches the
                // caller with the prefix twice.
                foreach (IFeatureClass fea in features)
                {
                    if (fea == null)
                    {
                        continue;
                    }

                    ComReleaser.ReleaseCOMObject(fea);
                }

                ComReleaser.ReleaseCOMObject(exportFields);
                ComReleaser.ReleaseCOMObject(workspace);

                throw new Exception("mdb导出失败，" + ex.Message, ex);
            }
        }

        /// <summary>
        /// 导出为新mdb文件
        /// </summary>
        /// <param name="exportData">导出数据集</param>
        /// <param name="exportPath">导出路径</param>
        /// <param name="geometryColumn">几何数据列名</param>
        /// <param name="processConrol">外部控制。</param>
        /// <exception cref="System.Exception">导出文件不正确<br />
        /// 或数据为null<br />
        /// 或几何数据列为空</exception>
        public static void ExportNewMdb(DataTable exportData, string exportPath, string geometryColumn = "Entity", Action<int> processConrol = null, int curProcess = 0)
        {
            try
            {
                // The extension is checked before existence, so a wrong extension fails even when
                // the file exists.
                if (System.IO.Path.GetExtension(exportPath) != ".mdb")
                {
                    throw new Exception("mdb导出失败，导出文件格式错误（" + exportPath + "）！");
                }

                // An existing file goes to InsertMdb. The two methods test File.Exists in opposite
                // directions, so a single call crosses over at most once.
                if (System.IO.File.Exists(exportPath))
                {
                    InsertMdb(exportPath, exportData, geometryColumn, processConrol);
                    return;
                }

                if (exportData == null)
                {
                    throw new Exception("mdb导出失败，导出数据为null！");
                }

                if (string.IsNullOrWhiteSpace(geometryColumn))
                {
                    throw new Exception("mdb导出失败，几何数据列为指定！");
                }

                // CreateGeoDb builds the new database file; a null workspace is turned into an
                // exception carrying the path.
                IWorkspace workspace = CreateData.CreateGeoDb(exportPath);
                if (workspace == null)
                    throw new Exception("mdb导出失败，数据库创建失败（" + exportPath + "）！");

                DataTable exportTable = exportData.Copy();
                if (exportTable.Columns.Contains(geometryColumn))
                {
                    exportTable.Columns.Remove(geometryColumn);
                }

                // The field list comes from a fresh copy of the input with the geometry column
                // removed. If the named column is absent, the Remove call inside CreateFileInfos
                // throws.
                List<EsriFieldInfo> fieldInfos = CreateFileInfos(exportData.Copy(), new List<string>() { geometryColumn });
                IFields exportFields = CreateData.CreateField(fieldInfos, "Shape", esriGeometryType.esriGeometryNull);
                // The database is new, so the base names are used without a timestamp suffix;
                // InsertMdb later finds these classes by alias.
                IFeatureClass point = CreateData.CreateFeatureClassMdb(workspace, "错误记录点", exportFields, esriGeometryType.esriGeometryPoint);
                IFeatureClass line = CreateData.CreateFeatureClassMdb(workspace, "错误记录线", exportFields, esriGeometryType.esriGeometryPolyline);
                IFeatureClass polygon = CreateData.CreateFeatureClassMdb(workspace, "错误记录面", exportFields, esriGeometryType.esriGeometryPolygon);
                ITable error = CreateData.CreateTable(workspace, fieldInfos, "错误记录表");

                // This path uses InsertData, which wraps all rows in one edit operation and
                // releases every object passed to it, including the workspace.
                InsertData(workspace, point, line, polygon, error, exportData, geometryColumn, processConrol);
            }
            catch (Exception ex)
            {
                throw new Exception("mdb导出失败，" + ex.Message, ex);
            }
        }

        /// <summary>
        /// 导出数据到mdb数据库
        /// </summary>
        /// <param name="exportData">导出数据集</param>
        /// <param name="exportPath">导出mdb文件路径</param>
        /// <param name="templateFile">导出模板文件</param>
        /// <param name="geometryColumn">几何数据列名</param>
        /// <param name="processConrol">外部控制。</param>
        /// <exception cref="System.Exception">导出文件不正确<br />
        /// 或未指定模板文件<br />
        /// 或数据为null<br />
        /// 或几何数据列为空</exception>
        public static void ExportMdb(DataTable exportData, string exportPath, string templateFile, string geometryColumn = "Entity", Action<int> processConrol = null, int curProcess = 0)
        {
            try
            {
                // The template must exist even when the export file already exists, because this
                // check comes before the existence test.
                if (string.IsNullOrWhiteSpace(templateFile) || !System.IO.File.Exists(templateFile))
                {
                    throw new Exception("mdb导出失败，未找到模板文件：" + templateFile + "。");
                }

                // The template is copied only when the target is absent, so an existing file is
                // appended to rather than replaced. InsertMdb then reuses the template's classes
                // where alias, shape type and fields match.
                if (!System.IO.File.Exists(exportPath))
                {
                    System.IO.File.Copy(templateFile, exportPath);
                }

                InsertMdb(exportPath, exportData, geometryColumn, processConrol, curProcess);
            }
            catch (Exception ex)
            {
                throw new Exception("mdb导出失败，" + ex.Message, ex);
            }
        }

        /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="workspace">工作空间</param>
        /// <param name="featureClassPoint">点要素类</param>
        /// <param name="featureClassPolyline">线要素类</param>
        /// <param name="featureClassPolygon">面要素类</param>
        /// <param name="errorTable">错误记录表</param>
        /// <param name="exportData">导出数据</param>
        /// <param name="geometryColumn">几何数据列名</param>
        /// <param name="processConrol">外部控制。</param>
        private static void InsertData(
            IWorkspace workspace,
            IFeatureClass featureClassPoint,
            IFeatureClass featureClassPolyline,
            IFeatureClass featureClassPolygon,
            ITable errorTable,
            DataTable exportData, 
            string geometryColumn = "Entity",
            Action<int> processConrol = null,
            int curProcess = 0)
        {
            // Missing targets or empty input make this return silently, without an exception and
            // without the final progress callback.
            if(workspace == null
                || featureClassPoint == null
                || featureClassPolyline == null
                || featureClassPolygon == null
                || errorTable == null)
                return;

            if (exportData == null
                || exportData.Rows.Count < 1
                || string.IsNullOrWhiteSpace(geometryColumn))
                return;

            // The callback receives the running count before each row. With curProcess 10 and 3
            // rows, it is called with 10, 11 and 12, then with 13 after the loop.
            int curCount = curProcess;
            IWorkspaceEdit workspaceEdit = (IWorkspaceEdit)workspace;
            // Edit session with undo/redo enabled. The whole load is one edit operation, so any
            // failing row aborts every row written so far.
            workspaceEdit.StartEditing(true);
            workspaceEdit.StartEditOperation();
            try
            {
            foreach (DataRow dataRow in exportData.Rows)
            {
                if (processConrol != null)
                    processConrol(curCount++);

                // A non-null geometry value is cast to byte[]; any other type throws
                // InvalidCastException, which triggers the abort below.
                if (!(dataRow[geometryColumn] is DBNull))
                {
                    IGeometry geo = ConvertData.ToGeometry((byte[])dataRow[geometryColumn]);
                    // Geometries that are not point, polyline or polygon are neither inserted nor
                    // sent to the error table; they only advance the progress count.
                    switch (geo.GeometryType)
                    {
                        case esriGeometryType.esriGeometryPoint:
                            InsertFeature(featureClassPoint, dataRow, geometryColumn);
                            break;
                        case esriGeometryType.esriGeometryPolyline:
                            InsertFeature(featureClassPolyline, dataRow, geometryColumn);
                            break;
                        case esriGeometryType.esriGeometryPolygon:
                            InsertFeature(featureClassPolygon, dataRow, geometryColumn);
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    InsertITable(errorTable, dataRow);
                }
            }

            workspaceEdit.StopEditOperation();
            workspaceEdit.StopEditing(true);
            }
            catch
            {
                // The operation is aborted and editing stops without saving, so nothing from this
                // call is kept, and the original exception is rethrown.
                workspaceEdit.AbortEditOperation();
                workspaceEdit.StopEditing(false);
                throw;
            }
            finally
            {
            // The finally block releases every object passed in, including the workspace. Callers
            // must not use these objects after this method returns.
            ComReleaser.ReleaseCOMObject(featureClassPoint);
            ComReleaser.ReleaseCOMObject(featureClassPolygon);
            ComReleaser.ReleaseCOMObject(featureClassPolyline);
            ComReleaser.ReleaseCOMObject(errorTable);
            ComReleaser.ReleaseCOMObject(workspaceEdit);
            ComReleaser.ReleaseCOMObject(workspace);
            }

            // The final total is reported only after a successful load, because an exception skips
            // this line.
            if (processConrol != null)
                processConrol(curProcess + exportData.Rows.Count);
        }

        /// <summary>
        /// 插入要素。
        /// </summary>
        /// <param name="featureClass">要素数据集。</param>
        /// <param name="dataRow">源数据。</param>
        /// <param name="geometryCN">几何数据列名</param>
        private static void InsertFeature(IFeatureClass featureClass, DataRow dataRow, string geometryCN)
        {
            // Each feature is created and stored on its own, unbuffered. The geometry bytes are
            // decoded again here, independently of the decode done in InsertData.
            IFeature newFeature = featureClass.CreateFeature();
            newFeature.Shape = ConvertData.ToGeometry((byte[])dataRow[geometryCN]);
            for (int i = 0; i < dataRow.Table.Columns.Count; i++)
            {
                // Columns are matched to fields by name, and columns with no matching field are
                // skipped.
                int index = newFeature.Fields.FindField(dataRow.Table.Columns[i].ColumnName);
                if (index < 0)
                {
                    continue;
                }
                else if (dataRow.Table.Columns[i].DataType == typeof(byte[]) && !(dataRow[i] is DBNull))
                {
                    IMemoryBlobStream memoryBlobStream = new MemoryBlobStreamClass();
                    IMemoryBlobStreamVariant memoryBlobStreamVariant = (IMemoryBlobStreamVariant)memoryBlobStream;
                    memoryBlobStreamVariant.ImportFromVariant(dataRow[i]);
                    newFeature.set_Value(index, memoryBlobStream);
                }
                else
                {
                    newFeature.set_Value(index, dataRow[i]);
                }
            }

            // Store writes the feature inside the caller's edit operation.
            newFeature.Store();         
        }

        /// <summary>
        /// 插入属性行。
        /// </summary>
        /// <param name="table">属性数据集。</param>
        /// <param name="dataRow">源数据。</param>
        private static void InsertITable(ITable table, DataRow dataRow)
        {
            // A row is created and then filled by matching column names to field indexes;
            // unmatched columns are skipped.
            IRow row = table.CreateRow();
            for (int i = 0; i < dataRow.Table.Columns.Count; i++)
            {
                int index = table.FindField(dataRow.Table.Columns[i].ColumnName);
                if (index < 0)
                    continue;
                else if (dataRow.Table.Columns[i].DataType == typeof(byte[]) && !(dataRow[i] is DBNull))
                {
                    IMemoryBlobStream memoryBlobStream = new MemoryBlobStreamClass();
                    IMemoryBlobStreamVariant memoryBlobStreamVariant = (IMemoryBlobStreamVariant)memoryBlobStream;
                    memoryBlobStreamVariant.ImportFromVariant(dataRow[i]);
                    row.set_Value(index, memoryBlobStream);
                    // Store is called after each assigned field, so the row's final stored state
                    // is the one after the last matching column.
                    row.Store();
                }
                else
                {
                    row.set_Value(index, dataRow[i]);
                    row.Store();
                }
            }
        }

        /// <summary>
        /// 创建数据字段。
        /// </summary>
        /// <param name="datafFieldInfos">数据集。</param>
        /// <param name="removeColumn">需要去除的列名称。</param>
        /// <returns>数据字段。</returns>
        private static List<EsriFieldInfo> CreateFileInfos(DataTable datafFieldInfos, List<string> removeColumn)
        {
            List<EsriFieldInfo> esriFieldInfos = new List<EsriFieldInfo>();
            // A null table or a table with no columns yields an empty list.
            if (datafFieldInfos == null || datafFieldInfos.Columns.Count < 1)
                return esriFieldInfos;

            if (removeColumn != null && removeColumn.Count > 0)
            {
                foreach (string value in removeColumn)
                {
                    // Columns are removed from the table passed in, which is why callers pass a
                    // copy. DataColumnCollection.Remove throws if a named column is not present.
                    datafFieldInfos.Columns.Remove(value);
                }
            }

            for (int i = 0; i < datafFieldInfos.Columns.Count; i++)
            {
                // Name comes from ColumnName and alias from Caption, which defaults to the column
                // name. The type comes from ConvertData.ToEsriFieldType, and the length is fixed
                // at 255 for every field.
                EsriFieldInfo fInfo = new EsriFieldInfo()
                {
                    Name = datafFieldInfos.Columns[i].ColumnName,
                    Alias = datafFieldInfos.Columns[i].Caption,
                    FieldType = ConvertData.ToEsriFieldType(datafFieldInfos.Columns[i].DataType),
                    Length = 255
                };

                esriFieldInfos.Add(fInfo);
            }

            return esriFieldInfos;
        }

        /// <summary>
        /// 游标插入数据
        /// </summary>
        /// <param name="workspace">工作空间</param>
        /// <param name="featureClassPoint">点要素类</param>
        /// <param name="featureClassPolyline">线要素类</param>
        /// <param name="featureClassPolygon">面要素类</param>
        /// <param name="errorTable">错误记录表</param>
        /// <param name="exportData">导出数据</param>
        /// <param name="geometryColumn">几何数据列名</param>
        /// <param name="processConrol">外部控制。</param>
        private static void InsertDataByCursor(
            IWorkspace workspace,
            IFeatureClass featureClassPoint,
            IFeatureClass featureClassPolyline,
            IFeatureClass featureClassPolygon,
            ITable errorTable,
            DataTable exportData,
            string geometryColumn = "Entity",
            Action<int> processConrol = null,
            int curProcess = 0)
        {
            if (workspace == null
                || featureClassPoint == null
                || featureClassPolyline == null
                || featureClassPolygon == null
                || errorTable == null)
                return;

            if (exportData == null
                || exportData.Rows.Count < 1
                || string.IsNullOrWhiteSpace(geometryColumn))
                return;

            // Progress works as in InsertData: pre-increment counts starting at curProcess, then
            // curProcess plus the row count at the end.
            int curCount = curProcess;
            // The ComReleaser releases the buffers and cursors when the block ends. The feature
            // classes and the table are left to the caller.
            using (ComReleaser comReleaser = new ComReleaser())
            {
                IFeatureBuffer pointBuffer = featureClassPoint.CreateFeatureBuffer();
                comReleaser.ManageLifetime(pointBuffer);
                // Insert(true) opens a buffered cursor: inserted features may be held in memory
                // until Flush below.
                IFeatureCursor pointCursor = featureClassPoint.Insert(true);
                comReleaser.ManageLifetime(pointCursor);

                IFeatureBuffer polylineBuffer = featureClassPolyline.CreateFeatureBuffer();
                comReleaser.ManageLifetime(polylineBuffer);
                IFeatureCursor polylineCursor = featureClassPolyline.Insert(true);
                comReleaser.ManageLifetime(polylineCursor);

                IFeatureBuffer polygonBuffer = featureClassPolygon.CreateFeatureBuffer();
                comReleaser.ManageLifetime(polygonBuffer);
                IFeatureCursor polygonCursor = featureClassPolygon.Insert(true);
                comReleaser.ManageLifetime(polygonCursor);

                foreach (DataRow dataRow in exportData.Rows)
                {
                    if (processConrol != null)
                        processConrol(curCount++);

                    // Rows with no geometry bypass the cursors and are written to the error table
                    // one row at a time.
                    if (dataRow[geometryColumn] is DBNull)
                    {
                        InsertITable(errorTable, dataRow);
                        continue;
                    }

                    // The geometry column must hold a byte[]; any other non-null type throws here
                    // and leaves the method.
                    IGeometry geo = ConvertData.ToGeometry((byte[])dataRow[geometryColumn]);

                    // Every column is visited. The geometry column contributes the decoded
                    // geometry as the shape, and each other column sets its same-named field on
                    // the buffer that matches the shape type.
                    for (int i = 0; i < exportData.Columns.Count; i++)
                    {
                        object value = exportData.Columns[i].ColumnName == geometryColumn ? geo : dataRow[i];

                        if (esriGeometryType.esriGeometryPoint == geo.GeometryType)
                        {
                            InsertFeatureByCursor(value, exportData.Columns[i].ColumnName, pointBuffer, pointCursor);
                        }
                        else if (esriGeometryType.esriGeometryPolyline == geo.GeometryType)
                        {
                            InsertFeatureByCursor(value, exportData.Columns[i].ColumnName, polylineBuffer, polylineCursor);
                        }
                        else if (esriGeometryType.esriGeometryPolygon == geo.GeometryType)
                        {
                            InsertFeatureByCursor(value, exportData.Columns[i].ColumnName, polygonBuffer, polygonCursor);
                        }
                    }

                    // One buffer per shape type is reused across rows. After its fields are set it
                    // is inserted, and other geometry types are not inserted anywhere.
                    if (esriGeometryType.esriGeometryPoint == geo.GeometryType)
                    {
                        pointCursor.InsertFeature(pointBuffer);
                    }
                    else if (esriGeometryType.esriGeometryPolyline == geo.GeometryType)
                    {
                        polylineCursor.InsertFeature(polylineBuffer);
                    }
                    else if (esriGeometryType.esriGeometryPolygon == geo.GeometryType)
                    {
                        polygonCursor.InsertFeature(polygonBuffer);
                    }
                }

                // Flush writes any features still held by the buffered cursors before the releaser
                // disposes them.
                pointCursor.Flush();
                polylineCursor.Flush();
                polygonCursor.Flush();
            }

            if (processConrol != null)
                processConrol(curProcess + exportData.Rows.Count);
        }

        /// <summary>
        /// 游标方式插入属性和几何
        /// </summary>
        /// <param name="value">属性/几何</param>
        /// <param name="fieldName">列名</param>
        /// <param name="featureBuffer">要素缓存区</param>
        /// <param name="insertCursor">要素游标</param>
        private static void InsertFeatureByCursor(object value, string fieldName, IFeatureBuffer featureBuffer, IFeatureCursor insertCursor)
        {
            // A geometry value becomes the buffer's shape and is never looked up as a field.
            if (value is IGeometry)
            {
                featureBuffer.Shape = (IGeometry)value;
                return;
            }
            
            // Byte arrays with a matching field are wrapped in a memory blob stream, as in
            // InsertFeature.
            if (value is Byte[])
            {
                int number = featureBuffer.Fields.FindField(fieldName);
                if (number < 0)
                {
                    return;
                }

                IMemoryBlobStream memoryBlobStream = new MemoryBlobStreamClass();
                IMemoryBlobStreamVariant memoryBlobStreamVariant = memoryBlobStream as IMemoryBlobStreamVariant;
                memoryBlobStreamVariant.ImportFromVariant(value);
                featureBuffer.set_Value(number, memoryBlobStream);
                return;
            }

            // All other values, DBNull included, are set directly; an unmatched field name is
            // ignored.
            int num = featureBuffer.Fields.FindField(fieldName);
            if (num < 0)
            {
                return;
            }

            featureBuffer.set_Value(num, value);
            return;
        }

        /// <summary>
        /// 批量插入要素
        /// </summary>
        /// <param name="featureClass">目标要素类</param>
        /// <param name="geometries">几何</param>
        /// <param name="attributes">属性</param>
        public static void InsertFeatures(this IFeatureClass featureClass,List<IGeometry> geometries,List<Dictionary<string,
            object>> attributes)
        {
            // The name-to-index map is built only from the keys of the first dictionary. Keys that
            // appear only in later dictionaries, or that have no matching field, are never
            // written.
            Dictionary<string, int> dit = new Dictionary<string, int>();
            // Null or empty attributes return before any lock is taken, and nothing is inserted
            // even if geometries were given.
            if (attributes == null || attributes.Count == 0)
            {
                return;
            }
            foreach (KeyValuePair<string, object> kv in attributes[0])
            {
                int num = featureClass.FindField(kv.Key);
                if (num == -1)
                {
                    continue;
                }
                dit.Add(kv.Key, num);
            }
            ISchemaLock schemaLock = (ISchemaLock)featureClass;
            try
            {
                // The exclusive lock is held only during the load. The finally block then switches it
                // back to shared whether the load succeeded or failed.
                schemaLock.ChangeSchemaLock(esriSchemaLock.esriExclusiveSchemaLock);
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    IFeatureBuffer featureBuffer = featureClass.CreateFeatureBuffer();
                    comReleaser.ManageLifetime(featureBuffer);
                    IFeatureCursor insertCursor = featureClass.Insert(true);
                    comReleaser.ManageLifetime(insertCursor);
                    // The loop is driven by the geometry count and indexes attributes by the same
                    // position. With 3 geometries and 2 dictionaries, the call throws at the third
                    // item.
                    for (int i = 0; i < geometries.Count; i++)
                    {
                        featureBuffer.Shape = geometries[i];
                        foreach (KeyValuePair<string, object> kv in attributes[i])
                        {
                            if (dit.ContainsKey(kv.Key))
                            {
                                featureBuffer.set_Value(dit[kv.Key], kv.Value);
                            }
                        }
                        // One buffer is reused for every feature, so a field not present in a
                        // later dictionary keeps the value set for an earlier feature.
                        insertCursor.InsertFeature(featureBuffer);
                    }
                    // Flush pushes the buffered inserts to the feature class before the cursor is
                    // released.
                    insertCursor.Flush();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and rethrown to the caller.
                Base.Log.LogHelper.Error("写入要素异常:", ex, "Error");
                throw;
            }
            finally
            {
                schemaLock.ChangeSchemaLock(esriSchemaLock.esriSharedSchemaLock);
            }
        }

        /// <summary>
        /// 批量插入属性
        /// </summary>
        /// <param name="table">别表</param>
        /// <param name="attributes">属性数据</param>
        public static void InsertTable(this ITable table, List<Dictionary<string, object>> attributes)
        {
            // As in InsertFeatures, only the first dictionary's keys that match a field are
            // written for every row.
            Dictionary<string, int> dit = new Dictionary<string, int>();
            if (attributes == null || attributes.Count == 0)
            {
                return;
            }
            foreach (KeyValuePair<string, object> kv in attributes[0])
            {
                int num = table.FindField(kv.Key);
                if (num == -1)
                {
                    continue;
                }
                dit.Add(kv.Key, num);
            }
            ISchemaLock schemaLock = (ISchemaLock)table;
            try
            {
                // The exclusive lock is held during the load and is switched back to shared in the
                // finally block.
                schemaLock.ChangeSchemaLock(esriSchemaLock.esriExclusiveSchemaLock);
                using (ComReleaser comReleaser = new ComReleaser())
                {
                    IRowBuffer rowBuffer = table.CreateRowBuffer();
                    comReleaser.ManageLifetime(rowBuffer);
                    ICursor insertCursor = table.Insert(true);
                    comReleaser.ManageLifetime(insertCursor);
                    // Every dictionary becomes one row. The shared row buffer keeps the previous
                    // value for any mapped field that a dictionary omits.
                    foreach (Dictionary<string, object> loop in attributes)
                    {
                        foreach (KeyValuePair<string, object> kv in loop)
                        {
                            if (dit.ContainsKey(kv.Key))
                            {
                                rowBuffer.set_Value(dit[kv.Key], kv.Value);
                            }
                        }
                        insertCursor.InsertRow(rowBuffer);
                    }
                    // Flush writes the buffered rows before the cursor is released.
                    insertCursor.Flush();
                }
            }
            catch (Exception ex)
            {
                // As in InsertFeatures, errors are logged and rethrown.
                Base.Log.LogHelper.Error("写入表异常:", ex, "Error");
                throw;
            }
            finally
            {
                schemaLock.ChangeSchemaLock(esriSchemaLock.esriSharedSchemaLock);
            }
        }

        /// <summary>
        /// Copies the features that pass the filter into a shapefile. It returns true on success
        /// and false if the conversion throws; failures during setup propagate.
        /// </summary>
        public static bool Export(IFeatureClass pSourceFeatureClass, IQueryFilter pQueryFilter, string filePath)
        {
            // The converter works on dataset names rather than open objects, so the source's full
            // name and workspace are taken from its IDataset interface.
            IDataset pSourceDataSet = pSourceFeatureClass as IDataset;
            IFeatureClassName pInFClassName = pSourceDataSet.FullName as IFeatureClassName;
            IWorkspace pInputWorkspace = pSourceDataSet.Workspace;
            IWorkspaceFactory pOutWorkspaceFactory = new ShapefileWorkspaceFactoryClass();
            // The output workspace is the directory of filePath. The shapefile name is the file
            // name including its extension: "out\roads.shp" gives directory "out" and name
            // "roads.shp".
            IWorkspace pOutWorkspace = pOutWorkspaceFactory.OpenFromFile(System.IO.Path.GetDirectoryName(filePath), 0);
            IDataset pOutDataset = pOutWorkspace as IDataset;
            IWorkspaceName pOutWSName = pOutDataset.FullName as IWorkspaceName;
            IFeatureClassName pOutFCName = new FeatureClassNameClass();
            IDatasetName pOutDSName = pOutFCName as IDatasetName;
            pOutDSName.WorkspaceName = pOutWSName;
            pOutDSName.Name = System.IO.Path.GetFileName(filePath);
            // The field checker adapts the source fields to the shapefile workspace and writes the
            // adjusted set to pOutFields. The reported field errors are not examined.
            IFieldChecker pFieldChecker = new FieldCheckerClass();
            pFieldChecker.InputWorkspace = pInputWorkspace;
            pFieldChecker.ValidateWorkspace = pOutWorkspace;
            IFields pFields = pSourceFeatureClass.Fields;
            IFields pOutFields = null;
            IEnumFieldError pEnumFieldError = null;
            pFieldChecker.Validate(pFields,out pEnumFieldError,out pOutFields);
            IFeatureDataConverter pFeatureConvertor = new FeatureDataConverterClass();
            try
            {
                // Arguments are: no output feature dataset, no output geometry definition, an
                // empty configuration keyword, a flush interval of 1000 features and a parent
                // window handle of 0.
                pFeatureConvertor.ConvertFeatureClass(pInFClassName, pQueryFilter, null, pOutFCName, null, pOutFields, "", 1000, 0);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
