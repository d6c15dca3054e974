/*
 * Copies features from a source feature class into a personal or file geodatabase.
 * ExportByFeatureBufferNew validates its inputs and opens or creates the target workspace and
 * feature class. It gives the target the source's geometry type and spatial reference, plus
 * optional tracking and source fields, then hands the row copy to ExportByBuffer. ExportByBuffer
 * locks the target exclusively and switches it to load-only mode. It streams matching rows through
 * one reused feature buffer and an insert cursor, then restores the lock and load mode even when
 * copying fails.
 */
using System;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Data.ArcGIS.Extension;

namespace DRAMELIO.Data.Geo.Extension
{
    public static class FeatureClassExt
    {
        /// <summary>
        /// An optional query filter is passed straight to the source Search call. When
        /// isAddFCNameAndOIDFields is true, the two field names become text columns holding each
        /// row's source class name and OID.
        /// </summary>
        public static void ExportByFeatureBufferNew(this IFeatureClass featureClass, IQueryFilter queryFilter, string targetWorkspaceFullName, string targetFeatureDatasetName, string targetFeatureClassName,
            enumWorkspaceType targetWorkspaceType, bool isRetainSourceFields = true, bool isAddFCNameAndOIDFields = false, string sourceOIDFieldName = "", string sourceFCFieldName = "", bool keepZDefault = true, bool keepMDefault = true)
        {
            // Any other workspace type throws before the source is touched or anything is created.
            if (targetWorkspaceType != enumWorkspaceType.PersonalGeodatabase
              && targetWorkspaceType != enumWorkspaceType.FileGeodatabase)
            {
                throw new Exception(
                  $"系统只支持导出FeatureClass对象到Personal Geodatabase和File Geodatabase,不支持导出到{targetWorkspaceType}类型的工作空间中");
            }

            if (featureClass == null)
                throw new Exception("待导出的要素类不能为空");
            // Both names are required here because ExportByBuffer fills the tracking fields only
            // when both are non-blank.
            if (isAddFCNameAndOIDFields)
                if (string.IsNullOrWhiteSpace(sourceFCFieldName) || string.IsNullOrWhiteSpace(sourceOIDFieldName))
                    throw new Exception("sourceOIDFieldName、sourceFCFieldName不能为空");

            try
            {
                var shapeType = featureClass.ShapeType;
                var spatialReference = (featureClass as IGeoDataset).SpatialReference;
                // The Z and M flags come from the source shape field's GeometryDef; passing false
                // for keepZDefault or keepMDefault forces that flag off on the target even when
                // the source has it, while true copies the source flag unchanged.
                var zeroHasZ = featureClass.Fields.Field[featureClass.FindField(featureClass.ShapeFieldName)].GeometryDef.HasZ;
                var zeroHasM = featureClass.Fields.Field[featureClass.FindField(featureClass.ShapeFieldName)].GeometryDef.HasM;
                if (!keepZDefault)
                {
                    zeroHasZ = false;
                }
                if (!keepMDefault)
                {
                    zeroHasM = false;
                }

                // Every object registered with the releaser is released when this block ends, so
                // the workspace and new feature class are only usable inside it.
                using (var comReleaser = new ComReleaser())
                {
                    var workspaceFactory = WorkspaceFactoryUtil.Create(targetWorkspaceType);
                    comReleaser.ManageLifetime(workspaceFactory);
                    // The null-conditional calls let a null factory or workspace fall through to a
                    // null feature class, which the check below turns into an exception.
                    var workspace = workspaceFactory?.OpenOrCreateWorkspace(targetWorkspaceFullName);
                    comReleaser.ManageLifetime(workspace);
                    var newFeatureClass = workspace?.OpenOrCreateFeatureClass(targetFeatureClassName,
                        targetFeatureDatasetName, shapeType,
                        spatialReference, zeroHasZ, zeroHasM, false);
                    if (newFeatureClass == null)
                        throw new Exception("创建导入要素类失败");
                    comReleaser.ManageLifetime(newFeatureClass);
                    if (isAddFCNameAndOIDFields)
                    {
                        // The source OID is stored as text. Both tracking fields are added before
                        // the retained source fields, so a source field with the same name is
                        // skipped by the FindField check below.
                        IFieldEdit oidField = new FieldClass
                        {
                            Name = sourceOIDFieldName,
                            Type = esriFieldType.esriFieldTypeString,
                            IsNullable = true,
                            Editable = true
                        };
                        newFeatureClass.AddField(oidField);
                        IFieldEdit fcField = new FieldClass
                        {
                            Name = sourceFCFieldName,
                            Type = esriFieldType.esriFieldTypeString,
                            IsNullable = true,
                            Editable = true
                        };
                        newFeatureClass.AddField(fcField);
                    }
                    if (isRetainSourceFields)
                    {
                        // Each field is cloned so the source schema is not modified, and it is
                        // made nullable and editable so copied values can be written to it.
                        var fieldList = ((ITable)featureClass).GetCustomFields(null, null);
                        foreach (var field in fieldList)
                        {
                            // A name already in the target is skipped, such as a field created
                            // with the class or a tracking field, so AddField is never given a
                            // duplicate name.
                            if (newFeatureClass.Fields.FindField(field.Name) < 0)
                            {
                                var fieldEdit = ((IClone)field).Clone() as IFieldEdit;
                                fieldEdit.IsNullable = true;
                                fieldEdit.Editable = true;
                                newFeatureClass.AddField(fieldEdit);
                            }
                        }
                    }
                    //批量导出
                    featureClass.ExportByBuffer(queryFilter, newFeatureClass, sourceOIDFieldName, sourceFCFieldName);
                }
            }
            catch (Exception ex)
            {
                // Only the caught exception's message is carried into the new exception.
                throw new Exception($"导出要素类失败，原因：{ex.Message}");
            }
            finally
            {
                // Runs on both success and failure, after the releaser has freed the COM objects.
                GC.Collect();
            }
        }

        /// <summary>
        ///     把要素类中的数据批量导出，使用此方法必须导出有Workspace的要素类
        /// </summary>
        internal static void ExportByBuffer(this IFeatureClass sourceFeatureClass, IQueryFilter queryFilter, IFeatureClass targetFeatureClass, string sourceOIDFieldName = "", string sourceFCFieldName = "")
        {
            // Both classes must exist and share a geometry type; a mismatch throws before any lock
            // is taken.
            if (sourceFeatureClass == null)
                throw new Exception("不能将空要素类导入到其他要素类中");
            if (targetFeatureClass == null)
                throw new Exception("不能将要素类导入到空要素类中");
            if (targetFeatureClass.ShapeType != sourceFeatureClass.ShapeType)
                throw new Exception("源要素类和目标要素类几何类型不一致，无法导入");

            var fcLoad = (IFeatureClassLoad)targetFeatureClass;
            var schemaLock = (ISchemaLock)targetFeatureClass;
            try
            {
                // Exclusive schema lock and load-only mode stay on for the whole copy; the finally
                // block turns load-only off and drops back to a shared lock.
                schemaLock.ChangeSchemaLock(esriSchemaLock.esriExclusiveSchemaLock);
                //设置要素类装载属性
                fcLoad.LoadOnlyMode = true;
                using (var comReleaser = new ComReleaser())
                {
                    //创建要素buffer
                    var featureBuffer = targetFeatureClass.CreateFeatureBuffer();
                    comReleaser.ManageLifetime(featureBuffer);
                    //创建要素游标
                    var insertFeatureCursor = targetFeatureClass.Insert(true);
                    comReleaser.ManageLifetime(insertFeatureCursor);
                    //查询出需要导出的记录
                    var featureCursor = sourceFeatureClass.Search(queryFilter, true);
                    comReleaser.ManageLifetime(featureCursor);
                    var feature = featureCursor.NextFeature();
                    var rowCount = 0;
                    while (feature != null)
                    {
                        rowCount++;
                        //要素几何赋值
                        featureBuffer.Shape = feature.ShapeCopy;
                        //非系统字段值添加
                        for (var j = 0; j < feature.Fields.FieldCount; j++)
                        {
                            var field = feature.Fields.Field[j];
                            // Non-custom fields and shape_length/shape_area (compared in lower
                            // case) are never copied.
                            if (!field.IsCustom() || field.Name.ToLower() == "shape_length" ||
                                field.Name.ToLower() == "shape_area") continue;
                            // Fields are matched by name, not position. A source field missing
                            // from the target, or one that is not editable there, is silently
                            // dropped.
                            var index = featureBuffer.Fields.FindField(field.Name);
                            if (index >= 0 && featureBuffer.Fields.Field[index].Editable)
                            {
                                featureBuffer.Value[index] = feature.Value[j];
                            }
                        }

                        // The class name and OID are written as text only when both field names
                        // are non-blank and both exist in the target, e.g. OID 42 becomes "42".
                        if (!string.IsNullOrWhiteSpace(sourceFCFieldName)
                           && !string.IsNullOrWhiteSpace(sourceOIDFieldName)
                        )
                        {
                            var oidIndex = featureBuffer.Fields.FindField(sourceOIDFieldName);
                            var fcIndex = featureBuffer.Fields.FindField(sourceFCFieldName);
                            if (fcIndex >= 0 && oidIndex >= 0)
                            {
                                featureBuffer.Value[fcIndex] = sourceFeatureClass.GetName();
                                featureBuffer.Value[oidIndex] = feature.OID.ToString();
                            }
                        }
                        insertFeatureCursor.InsertFeature(featureBuffer); //插入一条feature
                        // With 2500 matching rows, flushes happen at rows 1000 and 2000, and the
                        // final Flush after the loop writes the last 500.
                        if (rowCount % 1000 == 0)
                        {
                            insertFeatureCursor.Flush(); //每1000次写入数据库
                        }
                        feature = featureCursor.NextFeature();
                    }
                    insertFeatureCursor.Flush();
                    //更新目标要素类地理范围
                    var targetFcManage = targetFeatureClass as IFeatureClassManage;
                    // The extent is recomputed once after all inserts so the target's bounds cover
                    // the loaded features.
                    targetFcManage.UpdateExtent();
                }
            }
            catch (Exception ex)
            {
                // The message names both classes, and ExportByFeatureBufferNew wraps it once more.
                throw new Exception(
                    $"{sourceFeatureClass.GetName()}导出到{targetFeatureClass.GetName()}中失败，原因：{ex.Message}");
            }
            finally
            {
                //关闭要素类装载
                fcLoad.LoadOnlyMode = false;
                //解除架构锁
                schemaLock.ChangeSchemaLock(esriSchemaLock.esriSharedSchemaLock);
                //垃圾回收
                GC.Collect();
            }
        }
    }
}
