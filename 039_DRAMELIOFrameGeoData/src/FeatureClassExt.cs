/*
 * Extension methods over an ArcObjects feature class: reading whether its shape field carries Z or
 * M values, unioning every feature's shape into one geometry, adding a nullable field, and
 * computing the combined extent of all features. MergeFeature streams features through a recycling
 * cursor into a batch bag. Each full batch of 5000 is unioned by GeometryMerge into an outer bag,
 * and the outer bag is then unioned once more. COM objects it creates are tied to a ComReleaser.
 * HasZ and HasM return false instead of throwing for a null class or one without a shape field.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System.Linq;
using System;

namespace DRAMELIO.Frame.GeoData
{
    /// <summary>
    /// 空间数据集要素类扩展
    /// </summary>
    public static class FeatureClassExt
    {
        /// <summary>
        /// 判断要素集是否有Z值
        /// </summary>
        /// <param name="featureClass"></param>
        /// <returns></returns>
        public static bool HasZ(this IFeatureClass featureClass)
        {
            if (featureClass == null)
                return false;
            // Looks up the shape field by name; FindField yields -1 when no such field exists,
            // which is treated as no Z rather than as an error.
            var tempFiledIndex = featureClass.FindField(featureClass.ShapeFieldName);
            if (tempFiledIndex == -1)
                return false;
            // Z-awareness comes from the shape field's geometry definition, not from any
            // individual feature.
            return featureClass.Fields.Field[tempFiledIndex].GeometryDef.HasZ;
        }
        /// <summary>
        /// 判断要素集是否有M值
        /// </summary>
        /// <param name="featureClass"></param>
        /// <returns></returns>
        public static bool HasM(this IFeatureClass featureClass)
        {
            if (featureClass == null)
                return false;
            var tempFiledIndex = featureClass.FindField(featureClass.ShapeFieldName);
            if (tempFiledIndex == -1)
                return false;
            return featureClass.Fields.Field[tempFiledIndex].GeometryDef.HasM;
        }
        /// <summary>
        /// 合并面 
        /// </summary>
        /// <param name="featureClass"></param>
        /// <returns></returns>
        public static IGeometry MergeFeature(this IFeatureClass featureClass)
        {
            using (ComReleaser releaser = new ComReleaser())
            {
                IGeometryBag gb = new GeometryBagClass();
                releaser.ManageLifetime(gb);
                //合并后的几何集合
                IGeometryCollection ogc = gb as IGeometryCollection;
                releaser.ManageLifetime(ogc);
                //5000合并到一起的面的几何集合
                IGeometryCollection ogc1 = new GeometryBagClass();
                releaser.ManageLifetime(ogc1);
                // The second argument asks for a recycling cursor, which reuses one feature object
                // across NextFeature calls; that is why ShapeCopy, not Shape, is added to the
                // batch.
                IFeatureCursor pCursor = featureClass.Search(new QueryFilterClass(), true);
                releaser.ManageLifetime(pCursor);
                IFeature pFeat = null;
                object Missing = System.Type.Missing;
                ISpatialReference sr = null;
                while ((pFeat = pCursor.NextFeature()) != null)
                {

                    ogc1?.AddGeometry(pFeat.ShapeCopy, ref Missing, ref Missing);
                    // Only the first feature's spatial reference is kept; the final union is
                    // projected to it.
                    sr = sr ?? pFeat.Shape.SpatialReference;
                    // The batch is emptied after each union, so this fires each time it holds 5000
                    // shapes; e.g. 12000 features give two batch unions and leave 2000 shapes
                    // behind.
                    if (ogc1?.GeometryCount % 5000 == 0)
                    {
                        // Each batch becomes one merged geometry in the outer bag, so the last
                        // union works on a few pre-merged pieces rather than on every shape.
                        IGeometry ig = GeometryMerge(ogc1, featureClass.ShapeType);
                        ogc1.RemoveGeometries(0, ogc1.GeometryCount);
                        ogc?.AddGeometry(ig, ref Missing, ref Missing);
                        // Forces a collection and waits for finalizers so wrappers left from the
                        // finished batch are released before the next batch is built.
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    }
                }
                // After the loop the batch holds 0 to 4999 shapes; these leftovers join the outer
                // bag as separate items, not pre-merged.
                if (ogc1.GeometryCount < 5000)
                {
                    ogc?.AddGeometryCollection(ogc1);
                }
                // With no features the outer bag is empty and sr stays null, so no projection
                // follows this union.
                IGeometry geos = GeometryMerge(ogc, featureClass.ShapeType);
                if (sr != null)
                {
                    geos?.Project(sr);
                }
                // Both bags are emptied before the releaser disposes them; the returned geometry
                // is the new object built in GeometryMerge.
                ogc1?.RemoveGeometries(0, ogc1.GeometryCount);
                ogc?.RemoveGeometries(0, ogc.GeometryCount);
                GC.Collect();
                GC.WaitForPendingFinalizers();
                return geos;
            }
        }
        /// <summary>
        /// 合并面
        /// </summary>
        /// <param name="geometryCollection"></param>
        /// <param name="geometryType"></param>
        /// <returns></returns>
        private static IGeometry GeometryMerge(IGeometryCollection geometryCollection, esriGeometryType geometryType)
        {
            // Points and multipoints union into a multipoint and lines into a polyline; any other
            // type is built as a polygon.
            ITopologicalOperator to = null;
            if (geometryType == esriGeometryType.esriGeometryPoint || geometryType == esriGeometryType.esriGeometryMultipoint)
            {
                to = new MultipointClass();
                // The geometry bag is passed through its IEnumGeometry interface; ConstructUnion
                // fills the new empty geometry with the union of every item in it.
                to?.ConstructUnion(geometryCollection as IEnumGeometry);
            }
            else if (geometryType == esriGeometryType.esriGeometryPolyline)
            {
                to = new PolylineClass();
                to?.ConstructUnion(geometryCollection as IEnumGeometry);
            }
            else
            {
                to = new PolygonClass();
                to?.ConstructUnion(geometryCollection as IEnumGeometry);
            }
            return to as IGeometry;
        }
        /// <summary>
        /// 为矢量图层添加字段
        /// </summary>
        /// <param name="featureClass"></param>
        /// <param name="fieldName">字段名称</param>
        /// <param name="fieldType">字段类型</param>
        /// <param name="fieldAliasName">别名</param>
        public static void AddField(this IFeatureClass featureClass, string fieldName, esriFieldType fieldType, string fieldAliasName = "")
        {
            using (ComReleaser releaser = new ComReleaser())
            {
                // An existing field with the same name makes this a silent no-op, so calling it
                // twice adds the field once.
                if (featureClass.FindField(fieldName) >= 0)
                    return;

                IField field = new FieldClass();
                releaser.ManageLifetime(field);
                IFieldEdit fieldEdit = (IFieldEdit)field;
                fieldEdit.Name_2 = fieldName;
                fieldEdit.AliasName_2 = fieldAliasName;
                fieldEdit.Type_2 = fieldType;
                // New fields are nullable and editable whatever their type.
                fieldEdit.IsNullable_2 = true;
                fieldEdit.Editable_2 = true;
                featureClass.AddField(field);
            }
        }
        /// <summary>
        /// 获取要素集的范围
        /// </summary>
        /// <param name="featureClass">要素集</param>
        /// <returns></returns>
        public static IEnvelope GetEnvelope(this IFeatureClass featureClass)
        {
            // Recycling cursor over all rows; each feature is released after its extent is used,
            // and the cursor is released once the loop ends.
            IFeatureCursor pFeatureCursor = featureClass.Search(new QueryFilterClass(), true);

            IFeature pFeature = pFeatureCursor.NextFeature();
            IEnvelope pEnvelope = null;
            while (pFeature != null)
            {
                if (pEnvelope == null)
                {
                    // The first feature's Extent becomes the accumulator that later extents are
                    // unioned into; with no features the method returns null.
                    pEnvelope = pFeature.Extent;
                }
                else
                {
                    // A later feature with a null Extent is skipped.
                    if (pFeature.Extent != null)
                    {
                        pEnvelope.Union(pFeature.Extent);
                    }
                }
                ComReleaser.ReleaseCOMObject(pFeature);

                pFeature = pFeatureCursor.NextFeature();
            }
            ComReleaser.ReleaseCOMObject(pFeatureCursor);
            return pEnvelope;
        }
    }
}
