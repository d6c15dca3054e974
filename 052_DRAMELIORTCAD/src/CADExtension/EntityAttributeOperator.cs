/*
 * Builds lists of display rows for CAD entities, where each row holds a name, a value and a
 * category. EntityAttributes picks a reader by the entity's runtime class name. Each reader reads
 * the entity again from its ObjectId, formats its geometric values as strings, and appends them
 * after the common rows from Attribute, which also turns XData into rows. Coordinates go into a
 * "坐标" row that holds a List<Point3d>. The Region and BlockReference readers call back into
 * EntityAttributes on exploded or nested entities and merge those coordinate lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using DRAMELIO.Frame.UI.CADExtension;
using DRAMELIO.Frame.Utility.ZhEn;

namespace DRAMELIO.RT.CAD.CADExtension
{
    /// <summary>
    /// CAD实体的属性提取
    /// </summary>
    public class EntityAttribute
    {
        /// <summary>
        /// 显示名称
        /// </summary>
        public string DisplayName { get; set; }
        /// <summary>
        /// 数据
        /// </summary>
        public object Value { get; set; }
        /// <summary>
        /// 属性所属分类
        /// </summary>
        public string Category { get; set; }
        /// <summary>
        /// 属性描述
        /// </summary>
        public string Description { get; set; }
    }

    /// <summary>
    /// Static readers that turn an ObjectId into a flat list of EntityAttribute rows. Each reader's
    /// list starts with the common rows from Attribute. The geometry row always uses DisplayName
    /// "坐标" with a List&lt;Point3d&gt; value, because the Region and block readers find it by that
    /// name.
    /// </summary>
    public static class EntityAttributeOperator
    {
        /// <summary>
        /// 读取CAD实体的属性
        /// </summary>
        /// <param name="objectId"></param>
        /// <returns></returns>
        public static List<EntityAttribute> EntityAttributes(this ObjectId objectId)
        {
            // The table is rebuilt on every call. Its keys are exact runtime class names, and
            // "Unknown" is the fallback key for any name not listed.
            Dictionary<string, Func<ObjectId, List<EntityAttribute>>> dic = new Dictionary<string, Func<ObjectId, List<EntityAttribute>>>();
            dic.Add("DBPoint", PointAttr);
            dic.Add("Line", LineAttr);
            dic.Add("Polyline", PolylineAttr);
            dic.Add("Polyline2d", Polyline2dAttr);
            dic.Add("Polyline3d", Polyline3dAttr);
            dic.Add("Arc", ArcAttr);
            dic.Add("Circle", CircleAttr);
            dic.Add("Ellipse", EllipseAttr);
            dic.Add("Spline", SplineAttr);
            dic.Add("Region", RegionAttr);
            dic.Add("DBText", DBTextAttr);
            dic.Add("MText", MTextAttr);
            dic.Add("BlockReference", BlockReferenceAttr);
            dic.Add("Unknown", Attribute);
            // The entity is read here only to learn its type. A non-entity id yields an empty
            // list, not null.
            Entity entity = objectId.ReadObjectId() as Entity;
            if (entity == null)
            {
                return new List<EntityAttribute>();
            }
            // GetType().Name is the unqualified class name, so a Line gives "Line". A class whose
            // own name is not a key goes to Attribute, even if it derives from a listed type.
            var type = entity.GetType().Name;
            if (dic.ContainsKey(type))
            {
                // The chosen reader reads the entity again from the id, so this instance is
                // disposed before dispatch.
                entity.Dispose();
                return dic[type](objectId);
            }
            else
                return dic["Unknown"](objectId);
        }
        /// <summary>
        /// 一般属性
        /// </summary>
        /// <param name="objectId"></param>
        /// <returns></returns>
        public static List<EntityAttribute> Attribute(ObjectId objectId)
        {
            // Returns null for a non-entity id. The typed readers call it only after their own
            // cast succeeded, and then add to the returned list.
            Entity entity = objectId.ReadObjectId() as Entity;
            if (entity == null) return null;
            // Rows for block references are grouped under "块属性"; rows for every other entity go
            // under "基本属性".
            string tile = entity is BlockReference ? "块属性" : "基本属性";
            Translate zhen = new Translate();
            // The lookup key is the lowercased class name, so "Circle" becomes "circle". A
            // non-blank Zh text replaces the type name; otherwise the raw class name is shown.
            DRAMELIO.Frame.Utility.ZhEn.TranslateData tdata = zhen.GetData(entity.GetType().Name.ToLower());
            string type = entity.GetType().Name;
            if (tdata != null && !string.IsNullOrWhiteSpace(tdata.Zh))
            {
                type = tdata.Zh;
            }
            // Five common rows in fixed order. The typed readers append their own rows after
            // these.
            var list = new List<EntityAttribute>() {
                new EntityAttribute(){DisplayName="objectId",Value=objectId.ToString(),Category=tile},
                new EntityAttribute(){DisplayName="实体类型",Value=type,Category=tile},
                new EntityAttribute(){DisplayName="图层",Value=entity.Layer,Category=tile},
                new EntityAttribute(){DisplayName="线型",Value=entity.Linetype,Category=tile},
                new EntityAttribute(){DisplayName="线宽",Value=entity.LineWeight.ToString(),Category=tile},
            };
            // Without XData, only the five common rows are returned.
            if (entity.XData == null) return list;
            // Each XData item becomes one row under "扩展属性".
            var resultBuffer = entity.XData.EntityReaultBuffer();
            list.AddRange(resultBuffer);
            entity.Dispose();
            return list;
        }
        /// <summary>
        /// 读取实体块结果集
        /// </summary>
        /// <param name="resultBuffer"></param>
        /// <returns></returns>
        private static List<EntityAttribute> EntityReaultBuffer(this ResultBuffer resultBuffer)
        {
            // A null buffer gives an empty list, so AddRange in Attribute still works.
            var list = new List<EntityAttribute>();
            if (resultBuffer == null) return list;
            var enumerator = resultBuffer.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var buffer = enumerator.Current;
                // Items whose value prints as an empty string produce no row.
                if ("".Equals(buffer.Value.ToString()))
                {
                    continue;
                }
                // The display name is the numeric type code as text, so code 1000 shows as "1000".
                list.Add(new EntityAttribute()
                {
                    DisplayName = string.Format("{0}", buffer.TypeCode),
                    Value = buffer.Value.ToString(),
                    Category = "扩展属性"
                });
            }
            return list;
        }
        /// <summary>
        /// 点
        /// </summary>
        /// <param name="objectId"></param>
        /// <returns></returns>
        private static List<EntityAttribute> PointAttr(ObjectId objectId)
        {
            // Each typed reader reads the id again and casts it to its own type. A mismatch
            // returns null rather than an empty list.
            DBPoint rec = objectId.ReadObjectId() as DBPoint;
            if (rec == null) return null;

            // The point's position is added after the common rows as a one-element coordinate
            // list.
            var list = Attribute(objectId);
            list.Add(new EntityAttribute()
            {
                DisplayName = "坐标",
                Value = new List<Point3d> { rec.Position },
                Category = "坐标"
            });
            rec.Dispose();
            return list;
        }
        /// <summary>
        /// 线
        /// </summary>
        /// <param name="objectId"></param>
        /// <returns></returns>
        private static List<EntityAttribute> LineAttr(ObjectId objectId)
        {
            Line rec = objectId.ReadObjectId() as Line;
            if (rec == null) return null;
            // The "#0.00" format gives two decimals and at least one integer digit, so 0.5 becomes
            // "0.50" and 12.345 becomes "12.35".
            var tmpList = new List<EntityAttribute>() {
                        new EntityAttribute(){ DisplayName="长度", Value=rec.Length.ToString("#0.00"), Category="基本属性" },
                        new EntityAttribute(){ DisplayName="角度", Value=rec.Angle.ToString("#0.00"), Category="基本属性" },
                        new EntityAttribute(){ DisplayName="坐标", Value=new List<Point3d> { rec.StartPoint,rec.EndPoint }, Category="坐标" },
            };

            var list = Attribute(objectId);
            list.AddRange(tmpList);
            rec.Dispose();
            return list;
        }
        /// <summary>
        /// 二维多段线
        /// </summary>
        /// <param name="objectId"></param>
        /// <returns></returns>
        private static List<EntityAttribute> PolylineAttr(ObjectId objectId)
        {
            Polyline rec = objectId.ReadObjectId() as Polyline;
            if (rec == null) return null;
            List<Point3d> points = new List<Point3d>();
            // Vertices are collected by index from 0 to NumberOfVertices - 1, in drawing order.
            for (int i = 0; i < rec.NumberOfVertices; i++)
            {
                points.Add(rec.GetPoint3dAt(i));
            }
            // The vertex count row here uses NumberOfVertices directly, unlike Polyline2dAttr.
            var tmpList = new List<EntityAttribute>() {
                        new EntityAttribute(){ DisplayName="闭合",Value=string.Format("{0}",rec.Closed),Category="基本属性" },
                        new EntityAttribute(){ DisplayName="顶点数",Value=string.Format("{0}",rec.NumberOfVertices),Category="基本属性" },
                        new EntityAttribute(){ DisplayName="长度", Value=rec.Length.ToString("#0.00"), Category="基本属性" },
                        new EntityAttribute(){ DisplayName="面积", Value=rec.Area.ToString("#0.00"), Category="基本属性" },
                        new EntityAttribute(){ DisplayName="坐标", Value=points, Category="坐标" },
            };

            var list = Attribute(objectId);
            list.AddRange(tmpList);
            rec.Dispose();
            return list;
        }
        /// <summary>
        /// 二维多段线
        /// </summary>
        /// <param name="objectId"></param>
        /// <returns></returns>
        private static List<EntityAttribute> Polyline2dAttr(ObjectId objectId)
        {
            Polyline2d rec = objectId.ReadObjectId() as Polyline2d;
            if (rec == null) return null;

            // The common rows are read before the transaction. If no transaction is obtained, only
            // those rows are returned.
            List<EntityAttribute> list = Attribute(objectId);
            using (var trans = objectId.Database.TransactionManager.StartTransaction())
            {
                if (trans == null) return list;
                List<Point3d> points = new List<Point3d>();
                // Enumerating a Polyline2d yields vertex ObjectIds, which are opened read-only
                // through the local transaction.
                foreach (ObjectId vtxId in rec)
                {
                    Vertex2d vtx = trans.GetObject(vtxId, OpenMode.ForRead) as Vertex2d;
                    // Spline control vertices, and ids that do not read as Vertex2d, are left out
                    // of the point list.
                    if (vtx == null || vtx.VertexType == Vertex2dType.SplineControlVertex) continue;
                    points.Add(vtx.Position);
                    vtx.Dispose();
                }

                // The vertex count row is points.Count after the skip above. For example, 7 vertex
                // ids of which 3 are control vertices give "4".
                var tmpList = new List<EntityAttribute>() {
                        new EntityAttribute(){ DisplayName="闭合",Value=string.Format("{0}",rec.Closed),Category="基本属性" },
                        new EntityAttribute(){ DisplayName="顶点数",Value=string.Format("{0}",points.Count),Category="基本属性" },
                        new EntityAttribute(){ DisplayName="长度", Value=rec.Length.ToString("#0.00"), Category="基本属性" },
                        new EntityAttribute(){ DisplayName="面积", Value=rec.Area.ToString("#0.00"), Category="基本属性" },
                        new EntityAttribute(){ DisplayName="坐标", Value=points, Category="坐标" },
                };

                list.AddRange(tmpList);
                rec.Dispose();
                return list;
            }
        }
        /// <summary>
        /// 三维多段线
        /// </summary>
        /// <param name="objectId"></param>
        /// <returns></returns>
        private static List<EntityAttribute> Polyline3dAttr(ObjectId objectId)
        {
            Polyline3d rec = objectId.ReadObjectId() as Polyline3d;
            if (rec == null) return null;
            List<Point3d> points = new List<Point3d>();
            // Vertices are opened through a transaction started on the polyline's own database.
            using (var trans = rec.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId vtxId in rec)
                {
                    // Each vertex is cast to PolylineVertex3d. Unlike the 2D readers, no vertex
                    // count row is produced.
                    var vtx = trans.GetObject(vtxId, OpenMode.ForRead) as PolylineVertex3d;
                    points.Add(vtx.Position);
                    vtx.Dispose();
                }
                // The commit comes after all vertices are read. The later property reads use rec,
                // which came from ReadObjectId and not from this transaction.
                trans.Commit();
                var tmpList = new List<EntityAttribute>() {
                        new EntityAttribute(){ DisplayName="闭合",Value=string.Format("{0}",rec.Closed),Category="基本属性" },
                        new EntityAttribute(){ DisplayName="长度", Value=rec.Length.ToString("#0.00"), Category="基本属性" },
                        new EntityAttribute(){ DisplayName="面积", Value=rec.Area.ToString("#0.00"), Category="基本属性" },
                        new EntityAttribute(){ DisplayName="坐标", Value=points, Category="坐标" },
                };

                // The common rows are added after the geometric rows are built, but they still
                // come first in the returned list.
                var list = Attribute(objectId);
                list.AddRange(tmpList);
                trans.Dispose();
                rec.Dispose();
                return list;
            }
        }
        /// <summary>
        /// 圆弧
        /// </summary>
        /// <param name="objectId"></param>
        /// <returns></returns>
        private static List<EntityAttribute> ArcAttr(ObjectId objectId)
        {
            Arc rec = objectId.ReadObjectId() as Arc;
            if (rec == null) return null;
            // Coordinates are ordered center, start point, end point.
            List<Point3d> points = new List<Point3d> { rec.Center, rec.StartPoint, rec.EndPoint };
            var tmpList = new List<EntityAttribute>() {
                        new EntityAttribute(){ DisplayName="圆心", Value=string.Format("({0:#0.000},{1:#0.000},{2:#0.000})",rec.Center.X, rec.Center.Y, rec.Center.Z),Category="基本属性" },
                        new EntityAttribute(){ DisplayName="半径", Value=rec.Radius.ToString("#0.00"), Category="基本属性" },
                        new EntityAttribute(){ DisplayName="弧长", Value=rec.Length.ToString("#0.00"), Category="基本属性" },
                        new EntityAttribute(){ DisplayName="面积", Value=rec.Area.ToString("#0.00"), Category="基本属性" },
                        new EntityAttribute(){ DisplayName="坐标", Value=points, Category="坐标" },
            };

            var list = Attribute(objectId);
            list.AddRange(tmpList);
            rec.Dispose();
            return list;
        }
        /// <summary>
        /// 圆
        /// </summary>
        /// <param name="objectId"></param>
        /// <returns></returns>
        private static List<EntityAttribute> CircleAttr(ObjectId objectId)
        {
            Circle rec = objectId.ReadObjectId() as Circle;
            if (rec == null) return null;
            // Circle rows are center, radius, diameter, circumference and area, all rounded to two
            // decimals except the center.
            var tmpList = new List<EntityAttribute>() {
                        new EntityAttribute(){ DisplayName="圆心", Value=string.Format("({0:#0.000},{1:#0.000},{2:#0.000})",rec.Center.X, rec.Center.Y, rec.Center.Z),Category="基本属性" },
                        new EntityAttribute(){ DisplayName="半径", Value=rec.Radius.ToString("#0.00"), Category="基本属性" },
                        new EntityAttribute(){ DisplayName="直径", Value=rec.Diameter.ToString("#0.00"), Category="基本属性" },
                        new EntityAttribute(){ DisplayName="周长", Value=rec.Circumference.ToString("#0.00"), Category="基本属性" },
                        new EntityAttribute(){ DisplayName="面积", Value=rec.Area.ToString("#0.00"), Category="基本属性" },
                        new EntityAttribute(){ DisplayName="坐标", Value=new List<Point3d> { rec.Center }, Category="坐标" },
            };

            var list = Attribute(objectId);
            list.AddRange(tmpList);
            rec.Dispose();
            return list;
        }
        /// <summary>
        /// 椭圆
        /// </summary>
        /// <param name="objectId"></param>
        /// <returns></returns>
        private static List<EntityAttribute> EllipseAttr(ObjectId objectId)
        {
            Ellipse rec = objectId.ReadObjectId() as Ellipse;
            if (rec == null) return null;
            // Ellipse rows give the major and minor radii. As with the circle, the coordinate list
            // holds only the center.
            var tmpList = new List<EntityAttribute>() {
                        new EntityAttribute(){ DisplayName="圆心", Value=string.Format("({0:#0.000},{1:#0.000},{2:#0.000})",rec.Center.X, rec.Center.Y, rec.Center.Z),Category="基本属性" },
                        new EntityAttribute(){ DisplayName="长半轴", Value=rec.MajorRadius.ToString("#0.00"), Category="基本属性" },
                        new EntityAttribute(){ DisplayName="短半轴", Value=rec.MinorRadius.ToString("#0.00"), Category="基本属性" },
                        new EntityAttribute(){ DisplayName="面积", Value=rec.Area.ToString("#0.00"), Category="基本属性" },
                        new EntityAttribute(){ DisplayName="坐标", Value=new List<Point3d> { rec.Center }, Category="坐标" },
            };

            var list = Attribute(objectId);
            list.AddRange(tmpList);
            rec.Dispose();
            return list;
        }
        /// <summary>
        /// 样条曲线
        /// </summary>
        /// <param name="objectId"></param>
        /// <returns></returns>
        private static List<EntityAttribute> SplineAttr(ObjectId objectId)
        {
            Spline rec = objectId.ReadObjectId() as Spline;
            if (rec == null) return null;
            List<Point3d> points = new List<Point3d>();
            // Only fit points are gathered. A spline with NumFitPoints 0 gives "0" and an empty
            // coordinate list.
            for (int i = 0; i < rec.NumFitPoints; i++)
            {
                points.Add(rec.GetFitPointAt(i));
            }
            var tmpList = new List<EntityAttribute>() {
                        new EntityAttribute(){ DisplayName="拟合点数",Value=string.Format("{0}",rec.NumFitPoints),Category="基本属性" },
                        new EntityAttribute(){ DisplayName="闭合",Value=string.Format("{0}",rec.Closed),Category="基本属性" },
                        new EntityAttribute(){ DisplayName="面积", Value=rec.Area.ToString("#0.00"), Category="基本属性" },
                        new EntityAttribute(){ DisplayName="坐标", Value=points, Category="坐标" },
            };

            var list = Attribute(objectId);
            list.AddRange(tmpList);
            rec.Dispose();
            return list;
        }
        /// <summary>
        /// 区域边界
        /// </summary>
        /// <param name="objectId"></param>
        /// <returns></returns>
        private static List<EntityAttribute> RegionAttr(ObjectId objectId)
        {
            Region rec = objectId.ReadObjectId() as Region;
            if (rec == null) return null;
            var tmpList = new List<EntityAttribute>() {
                        new EntityAttribute(){ DisplayName="周长", Value=rec.Perimeter.ToString("#0.00"), Category="基本属性" },
            };
            // If reading Area throws, the area comes from EntityExtension.GetArea instead. That
            // value uses the default ToString, so 12.3456 stays "12.3456" rather than "12.35".
            try
            {
                tmpList.Add(new EntityAttribute() { DisplayName = "面积", Value = rec.Area.ToString("#0.00"), Category = "基本属性" });
            }
            catch
            {
                double area = EntityExtension.GetArea(rec, rec.Database);
                tmpList.Add(new EntityAttribute() { DisplayName = "面积", Value = area.ToString(), Category = "基本属性" });
            }
            List<Point3d> points = new List<Point3d>();
            // Explode fills the collection with new pieces that are not yet in the database.
            DBObjectCollection doc = new DBObjectCollection();
            rec.Explode(doc);
            // The owner block record is opened for write so that pieces can be appended for a
            // short time.
            var trans = rec.Database.TransactionManager.StartTransaction();
            BlockTableRecord owner = trans.GetObject(rec.OwnerId, OpenMode.ForWrite) as BlockTableRecord;
            foreach (var item in doc)
            {
                bool isChange = false;
                Entity entity = item as Entity;
                if (entity == null) continue;
                // Pieces without an ObjectId are appended to the owner and registered with the
                // transaction, so they get an id that EntityAttributes can read. isChange marks
                // them for erasure afterwards.
                if (owner != null && entity.ObjectId.IsNull)
                {
                    owner.AppendEntity(entity);
                    trans.AddNewlyCreatedDBObject(entity, true);
                    isChange = true;
                }
                // This calls back through the dispatcher, so each piece, such as a Line or Arc,
                // reports its own coordinates.
                var list1 = entity.ObjectId.EntityAttributes();
                var index1 = list1 == null ? 0 : list1.FindIndex(attr => attr.DisplayName == "坐标");
                // When a piece has no "坐标" row, FindIndex gives -1. The piece is erased if it was
                // appended, disposed, and skipped.
                if (index1 < 0)
                {
                    if (isChange)
                        entity.Erase(true);
                    entity.Dispose();
                    continue;
                }
                // Each piece's points are appended in explode order, so shared corners repeat. For
                // example, four exploded lines give eight points.
                points.AddRange(list1[index1].Value as List<Point3d>);
                // Appended pieces are erased after reading, so committing leaves no extra entities
                // in the owner.
                if (isChange)
                    entity.Erase(true);
            }
            // The commit covers both the appends and the erasures.
            trans.Commit();
            trans.Dispose();

            // The final order is common rows, perimeter, area, then the merged coordinates.
            var list = Attribute(objectId);
            list.AddRange(tmpList);
            list.Add(new EntityAttribute() { DisplayName = "坐标", Value = points, Category = "坐标" });
            doc.Dispose();
            rec.Dispose();
            return list;
        }
        /// <summary>
        /// 单行文字
        /// </summary>
        /// <param name="objectId"></param>
        /// <returns></returns>
        private static List<EntityAttribute> DBTextAttr(ObjectId objectId)
        {
            DBText rec = objectId.ReadObjectId() as DBText;
            if (rec == null) return null;
            // When GetFont returns non-blank text, it is added in parentheses, so style "S1" with
            // font "f1" becomes "S1(f1)".
            string style = rec.TextStyleName;
            style = string.IsNullOrWhiteSpace(rec.TextStyleId.GetFont()) ? style : style + "(" + rec.TextStyleId.GetFont() + ")";
            var tmpList = new List<EntityAttribute>() {
                        new EntityAttribute(){ DisplayName="文本内容",Value=rec.TextString,Category="基本属性" },
                        new EntityAttribute(){ DisplayName="文字高度", Value=rec.Height.ToString("#0.00"), Category="基本属性" },
                        new EntityAttribute(){ DisplayName="文本样式",Value=style,Category="基本属性" },
                        new EntityAttribute(){ DisplayName="坐标", Value=new List<Point3d> { rec.Position }, Category="坐标" },
            };

            var list = Attribute(objectId);
            list.AddRange(tmpList);
            rec.Dispose();
            return list;
        }
        /// <summary>
        /// 多行文字
        /// </summary>
        /// <param name="objectId"></param>
        /// <returns></returns>
        private static List<EntityAttribute> MTextAttr(ObjectId objectId)
        {
            MText rec = objectId.ReadObjectId() as MText;
            if (rec == null) return null;
            string style = rec.TextStyleName;
            // Same style and font formatting as DBTextAttr.
            style = string.IsNullOrWhiteSpace(rec.TextStyleId.GetFont()) ? style : style + "(" + rec.TextStyleId.GetFont() + ")";
            var tmpList = new List<EntityAttribute>() {
                        new EntityAttribute(){ DisplayName="文本内容",Value=rec.Text,Category="基本属性" },
                        new EntityAttribute(){ DisplayName="文字高度", Value=rec.Height.ToString("#0.00"), Category="基本属性" },
                        new EntityAttribute(){ DisplayName="文本样式",Value=style,Category="基本属性" },
                        new EntityAttribute(){ DisplayName="坐标", Value=new List<Point3d> { rec.Location }, Category="坐标" },
            };

            var list = Attribute(objectId);
            list.AddRange(tmpList);
            rec.Dispose();
            return list;
        }
        /// <summary>
        /// 块参照
        /// </summary>
        /// <param name="objectId"></param>
        /// <returns></returns>
        private static List<EntityAttribute> BlockReferenceAttr(ObjectId objectId)
        {
            BlockReference blockModel = objectId.ReadObjectId() as BlockReference;
            if (blockModel == null) return null;

            // The common rows carry category "块属性" because the entity is a BlockReference, and the
            // block name follows them.
            var list = Attribute(objectId);
            list.Add(new EntityAttribute()
            {
                DisplayName = "名称",
                Value = blockModel.Name,
                Category = "块属性"
            });
            // Each attribute reference becomes a row with Tag as its name and TextString as its
            // value. If any id does not read as an AttributeReference, the method returns null and
            // drops the rows gathered so far.
            foreach (ObjectId attRefId in blockModel.AttributeCollection)
            {
                AttributeReference attRef = attRefId.ReadObjectId() as AttributeReference;
                if (attRef == null) return null;
                list.Add(new EntityAttribute()
                {
                    DisplayName = attRef.Tag,
                    Value = attRef.TextString,
                    Category = "块属性"
                });
                attRef.Dispose();
            }
            List<Point3d> points = new List<Point3d>();
            // Each id from ReadBlockReference goes through EntityAttributes, so nested blocks
            // recurse and their points are flattened into one list.
            foreach (ObjectId item in objectId.ReadBlockReference())
            {
                var list1 = item.EntityAttributes();
                // Entities without a "坐标" row give -1 and add no points.
                var index1 = list1 == null ? 0 : list1.FindIndex(attr => attr.DisplayName == "坐标");
                if (index1 < 0) continue;
                points.AddRange(list1[index1].Value as List<Point3d>);
            }
            // The block's insertion position is added last, after all nested points.
            points.Add(blockModel.Position);
            list.Add(new EntityAttribute() { DisplayName = "坐标", Value = points, Category = "坐标" });
            blockModel.Dispose();
            return list;
        }
    }
}
