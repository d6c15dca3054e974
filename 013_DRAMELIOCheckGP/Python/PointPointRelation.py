# -*- coding: utf-8 -*-
# 点点关系检查
# One argument each: database, check layer, check where clause, related layer, related where
# clause, relation (重叠 / 相离), correspondence (一一对应 / 包含对应 / 被包含对应), check buffer, filter layers
# ("name:where;name:where"), filter buffer, result limit. In a where clause "!?" stands for a space, "None" for no clause.
# Printed: "检查图层意见OID" and the ids of the faulty check points, "相关图层意见OID" and those of the related points,
# "错误意见" and the failure, if any.
import sys
import arcpy
from gptools import where, drop_filtered, print_opinions


def main(args):
    (db, check_name, check_where, related_name, related_where, relation, condition, check_buffer, filters,
     filter_buffer, limit) = args[:11]
    check_layer = arcpy.MakeFeatureLayer_management(db + "\\" + check_name, "check_layer", where(check_where))
    related_layer = arcpy.MakeFeatureLayer_management(db + "\\" + related_name, "related_layer", where(related_where))
    check_ids, related_ids = [], []
    if relation == "相离":
        # A check point within the buffer of a related point breaks the relation.
        arcpy.SelectLayerByLocation_management(check_layer, "INTERSECT", related_layer, float(check_buffer), "NEW_SELECTION")
        drop_filtered(db, check_layer, filters, float(filter_buffer))
        check_ids = [row[0] for row in arcpy.da.SearchCursor(check_layer, ["OID@"])]
    else:
        # 重叠: a point with no counterpart within the buffer; which layer must have counterparts follows the correspondence.
        if condition in ("一一对应", "被包含对应"):
            arcpy.SelectLayerByLocation_management(check_layer, "INTERSECT", related_layer, float(check_buffer), "NEW_SELECTION", "INVERT")
            drop_filtered(db, check_layer, filters, float(filter_buffer))
            check_ids = [row[0] for row in arcpy.da.SearchCursor(check_layer, ["OID@"])]
        if condition in ("一一对应", "包含对应"):
            arcpy.SelectLayerByLocation_management(related_layer, "INTERSECT", arcpy.MakeFeatureLayer_management(db + "\\" + check_name, "all_check_layer", where(check_where)),
                                                   float(check_buffer), "NEW_SELECTION", "INVERT")
            drop_filtered(db, related_layer, filters, float(filter_buffer))
            related_ids = [row[0] for row in arcpy.da.SearchCursor(related_layer, ["OID@"])]
    print_opinions(check_ids, related_ids, limit)


if __name__ == "__main__":
    try:
        main(sys.argv[1:])
    except Exception as e:
        print("错误意见")
        print("点点关系检查失败：%s" % e)
