# -*- coding: utf-8 -*-
# 点线关系检查
# One argument each: database, check layer, check where clause, related layer, related where
# clause, relation (重叠 / 相离), node range (全部节点 / 内部节点 / 端点, "None": points need not match line nodes),
# node correspondence (一一对应 / 被包含对应 / 包含对应, "None"), check buffer, filter layers ("name:where;name:where"),
# filter buffer, result limit. In a where clause "!?" stands for a space, "None" for no clause.
# Printed: "检查图层意见OID" and the faulty check features, "相关图层意见OID" and the faulty related features,
# "错误意见" and the failure, if any. A fault at a line node is printed "<line id>,<node id>", the node being a point of
# checkPointFC (nodes of check lines) or relatedPointFC (nodes of related lines), written into the database.
import sys
import arcpy
from gptools import where, drop_filtered, print_opinions


def ids_of(layer, fields=("OID@",)):
    return [",".join(str(v) for v in row) for row in arcpy.da.SearchCursor(layer, list(fields))]


def write_nodes(db, line_layer, node_range, name):
    """Writes the nodes of the lines (in the node range) as points of db\\name, each with the id of its line."""
    arcpy.CreateFeatureclass_management(db, name, "POINT", spatial_reference=arcpy.Describe(line_layer).spatialReference)
    arcpy.AddField_management(db + "\\" + name, "LINEOID", "LONG")
    with arcpy.da.InsertCursor(db + "\\" + name, ["SHAPE@XY", "LINEOID"]) as cursor:
        for oid, shape in arcpy.da.SearchCursor(line_layer, ["OID@", "SHAPE@"]):
            for part in shape:
                points = list(part)
                if node_range == "内部节点":
                    points = points[1:-1]
                elif node_range == "端点":
                    points = [points[0], points[-1]]
                for p in points:
                    cursor.insertRow([(p.X, p.Y), oid])
    return arcpy.MakeFeatureLayer_management(db + "\\" + name, name + "_layer")


def main(args):
    (db, check_name, check_where, related_name, related_where, relation, node_range, condition, check_buffer, filters,
     filter_buffer, limit) = args[:12]
    arcpy.env.overwriteOutput = True
    buffer = float(check_buffer)

    def layer(name, clause, alias):
        return arcpy.MakeFeatureLayer_management(db + "\\" + name, alias, where(clause))

    def unmatched(lyr, other, fields=("OID@",)):
        arcpy.SelectLayerByLocation_management(lyr, "INTERSECT", other, buffer, "NEW_SELECTION", "INVERT")
        drop_filtered(db, lyr, filters, float(filter_buffer))
        return ids_of(lyr, fields)

    check_is_line = arcpy.Describe(db + "\\" + check_name).shapeType == "Polyline"
    related_is_line = arcpy.Describe(db + "\\" + related_name).shapeType == "Polyline"
    check_ids, related_ids = [], []
    if relation == "相离":
        check_layer = layer(check_name, check_where, "check_layer")
        arcpy.SelectLayerByLocation_management(check_layer, "INTERSECT", layer(related_name, related_where, "related_layer"), buffer, "NEW_SELECTION")
        drop_filtered(db, check_layer, filters, float(filter_buffer))
        check_ids = ids_of(check_layer)
    elif node_range == "None" or check_is_line == related_is_line:
        check_ids = unmatched(layer(check_name, check_where, "check_layer"), layer(related_name, related_where, "related_layer"))
    else:
        # One layer holds the points, the other the lines whose nodes the points must match.
        nodes = write_nodes(db, layer(check_name if check_is_line else related_name, check_where if check_is_line else related_where, "line_layer"),
                            node_range, "checkPointFC" if check_is_line else "relatedPointFC")
        if condition in ("一一对应", "被包含对应"):
            # Every check feature has its counterpart: each node of a check line a point, each check point a node.
            if check_is_line:
                check_ids = unmatched(nodes, layer(related_name, related_where, "related_layer"), ("LINEOID", "OID@"))
            else:
                check_ids = unmatched(layer(check_name, check_where, "check_layer"), nodes)
        else:
            check_ids = unmatched(layer(check_name, check_where, "check_layer"), layer(related_name, related_where, "related_layer"))
        if condition in ("一一对应", "包含对应"):
            # Every related feature has its counterpart the same way.
            nodes = arcpy.MakeFeatureLayer_management(db + "\\" + ("checkPointFC" if check_is_line else "relatedPointFC"), "nodes_layer")
            if related_is_line:
                related_ids = unmatched(nodes, layer(check_name, check_where, "check_layer2"), ("LINEOID", "OID@"))
            else:
                related_ids = unmatched(layer(related_name, related_where, "related_layer2"), nodes)
    print_opinions(check_ids, related_ids, limit)


if __name__ == "__main__":
    try:
        main(sys.argv[1:])
    except Exception as e:
        print("错误意见")
        print("点线关系检查失败：%s" % e)
