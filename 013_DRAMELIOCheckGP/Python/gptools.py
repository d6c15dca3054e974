# -*- coding: utf-8 -*-
# 脚本公用方法: what the geoprocessing scripts beside this file share (their argument forms and their printed output).
import arcpy


def where(token):
    """A where clause argument: "!?" stands for a space, "None" for no clause."""
    return None if token == "None" else token.replace("!?", " ")


def drop_filtered(db, layer, filters, filter_buffer):
    """Removes from the layer's selection the features near a filter feature ("name:where;name:where", or "None")."""
    if filters == "None":
        return
    for i, pair in enumerate(filters.split(";")):
        name, clause = pair.split(":", 1)
        filter_layer = arcpy.MakeFeatureLayer_management(db + "\\" + name, "filter_layer%d" % i, where(clause))
        arcpy.SelectLayerByLocation_management(layer, "INTERSECT", filter_layer, filter_buffer, "REMOVE_FROM_SELECTION")


def print_opinions(check_ids, related_ids, limit):
    """Prints the sections the point relation operators read: the faulty check and related features, then 错误意见."""
    print("检查图层意见OID")
    for oid in check_ids[:int(limit)]:
        print(oid)
    print("相关图层意见OID")
    for oid in related_ids[:int(limit)]:
        print(oid)
    print("错误意见")


def add_trace_field(table, field, ids):
    """Adds the field to a copied class or table and fills it, row by row, with the ids of the rows it was copied from."""
    arcpy.AddField_management(table, field, "LONG")
    with arcpy.da.UpdateCursor(table, [field]) as cursor:
        for row, oid in zip(cursor, ids):
            cursor.updateRow([oid])
