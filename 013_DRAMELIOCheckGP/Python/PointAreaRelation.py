# -*- coding: utf-8 -*-
# 点面关系检查
# One argument each: database, check layer, check where clause, related layer, related where
# clause, relation (相交(不含边界) / 相交(含边界) / 相接 / 相离 / 不相交(相接或相离)), check buffer, filter layers
# ("name:where;name:where"), filter buffer, result limit. In a where clause "!?" stands for a space, "None" for no clause.
# Printed: "检查图层意见OID" and the ids of the check features that break the relation, "相关图层意见OID",
# "错误意见" and the failure, if any.
import sys
import arcpy
from gptools import where, drop_filtered, print_opinions

# relation: (overlap type of the faults' test, uses the check buffer, faults are the features WITHOUT that relation)
RELATIONS = {
    "相交(不含边界)": ("WITHIN_CLEMENTINI", False, True),
    "相交(含边界)": ("INTERSECT", True, True),
    "相接": ("BOUNDARY_TOUCHES", False, True),
    "相离": ("INTERSECT", True, False),
    "不相交(相接或相离)": ("WITHIN_CLEMENTINI", False, False),
}


def main(args):
    (db, check_name, check_where, related_name, related_where, relation, check_buffer, filters, filter_buffer,
     limit) = args[:10]
    overlap, buffered, invert = RELATIONS[relation]
    check_layer = arcpy.MakeFeatureLayer_management(db + "\\" + check_name, "check_layer", where(check_where))
    related_layer = arcpy.MakeFeatureLayer_management(db + "\\" + related_name, "related_layer", where(related_where))
    arcpy.SelectLayerByLocation_management(check_layer, overlap, related_layer, float(check_buffer) if buffered else None,
                                           "NEW_SELECTION", "INVERT" if invert else "NOT_INVERT")
    drop_filtered(db, check_layer, filters, float(filter_buffer))
    check_ids = [row[0] for row in arcpy.da.SearchCursor(check_layer, ["OID@"])]
    print_opinions(check_ids, [], limit)


if __name__ == "__main__":
    try:
        main(sys.argv[1:])
    except Exception as e:
        print("错误意见")
        print("点面关系检查失败：%s" % e)
