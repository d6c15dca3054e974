# -*- coding: utf-8 -*-
# 按位置选择要素并输出
# One argument each: input workspace, input class, input where clause, related class (<workspace>\<class>), related
# where clause, search distance, output workspace, selection type (NEW_SELECTION: the input features with the
# relation; REMOVE_FROM_SELECTION: those without it), output class, relation. A space inside a value is written
# "empty", and a lone "empty" is an empty value. The selected features are written to <output workspace>\<output class>
# with the field checkFeaId holding the id of each input feature.
import sys
import arcpy
from gptools import add_trace_field


def value(token):
    return "" if token == "empty" else token.replace("empty", " ")


def main(args):
    (in_workspace, in_class, in_where, related_class, related_where, distance,
     out_workspace, selection_type, out_class, relation) = [value(t) for t in args[:10]]
    arcpy.env.overwriteOutput = True
    in_layer = arcpy.MakeFeatureLayer_management(in_workspace + "\\" + in_class, "in_layer", in_where or None)
    related_layer = arcpy.MakeFeatureLayer_management(related_class, "related_layer", related_where or None)
    if selection_type == "REMOVE_FROM_SELECTION":
        arcpy.SelectLayerByAttribute_management(in_layer, "NEW_SELECTION")
    arcpy.SelectLayerByLocation_management(in_layer, relation, related_layer, distance or None, selection_type)
    # A class made by an earlier run already carries checkFeaId: it is kept.
    traced = "checkFeaId" in [f.name for f in arcpy.ListFields(in_layer)]
    ids = [row[0] for row in arcpy.da.SearchCursor(in_layer, ["OID@"])]
    out_fc = out_workspace + "\\" + out_class
    arcpy.CopyFeatures_management(in_layer, out_fc)
    if not traced:
        add_trace_field(out_fc, "checkFeaId", ids)


if __name__ == "__main__":
    try:
        main(sys.argv[1:])
    except Exception as e:
        print("ERROR 按位置选择失败：%s" % e)
