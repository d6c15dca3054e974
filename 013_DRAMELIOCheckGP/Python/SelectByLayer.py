# -*- coding: utf-8 -*-
# 按图层位置选择要素
# The argument is the path of a JSON file holding an array: input database, input layer, input where clause, related
# database, related layer, related where clause, relation (an overlap type of SelectLayerByLocation), search distance
# (-1: none), invert ("true" or ""), filter layers [{databasePath, layerName, whereClause}], filter buffer (-1: none),
# export database ("" : no export), trace field. The input features with the relation (without it when inverted) are
# selected, those near a filter feature dropped, and their ids printed as "DATA<id>;<id>;". With an export database the
# selection is also written there as a class named like the input layer, the trace field holding each feature's id.
import sys
import json
import arcpy
from gptools import add_trace_field


def distance(text):
    d = float(text)
    return d if d >= 0 else None


def main(argument_file):
    with open(argument_file.replace("\\", "/"), encoding="utf-8-sig") as f:
        (in_db, in_layer_name, in_where, related_db, related_layer_name, related_where, relation, search_distance,
         invert, filters, filter_buffer, export_db, trace_field) = json.load(f)
    arcpy.env.overwriteOutput = True
    in_layer = arcpy.MakeFeatureLayer_management(in_db + "\\" + in_layer_name, "in_layer", in_where or None)
    related_layer = arcpy.MakeFeatureLayer_management(related_db + "\\" + related_layer_name, "related_layer", related_where or None)
    arcpy.SelectLayerByLocation_management(in_layer, relation, related_layer, distance(search_distance), "NEW_SELECTION",
                                           "INVERT" if invert == "true" else "NOT_INVERT")
    for i, flt in enumerate(filters):
        filter_layer = arcpy.MakeFeatureLayer_management(flt["databasePath"] + "\\" + flt["layerName"], "filter_layer%d" % i, flt["whereClause"] or None)
        arcpy.SelectLayerByLocation_management(in_layer, "INTERSECT", filter_layer, distance(filter_buffer), "REMOVE_FROM_SELECTION")
    ids = [row[0] for row in arcpy.da.SearchCursor(in_layer, ["OID@"])]
    if export_db:
        out_fc = export_db + "\\" + in_layer_name
        arcpy.CopyFeatures_management(in_layer, out_fc)
        add_trace_field(out_fc, trace_field, ids)
    print("DATA" + "".join("%d;" % oid for oid in ids))


if __name__ == "__main__":
    try:
        main(sys.argv[1])
    except Exception as e:
        print("ERROR 按位置选择失败：%s" % e)
