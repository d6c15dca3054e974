# -*- coding: utf-8 -*-
# 数据导出
# The argument is the path of a JSON file holding an array: sources [{databasePath, layerName, whereClause}], output
# database, trace field. Each source (feature class or table, through its where clause) is copied into the output
# database under its own name; a trace field, when named, holds each copied row's id in the source.
import sys
import json
import arcpy
from gptools import add_trace_field


def main(argument_file):
    with open(argument_file.replace("\\", "/"), encoding="utf-8-sig") as f:
        sources, output_db, trace_field = json.load(f)
    arcpy.env.overwriteOutput = True
    for i, source in enumerate(sources):
        view = arcpy.MakeTableView_management(source["databasePath"] + "\\" + source["layerName"], "source%d" % i, source["whereClause"] or None)
        ids = [row[0] for row in arcpy.da.SearchCursor(view, ["OID@"])]
        out = output_db + "\\" + source["layerName"]
        arcpy.CopyRows_management(view, out)
        if trace_field:
            add_trace_field(out, trace_field, ids)


if __name__ == "__main__":
    try:
        main(sys.argv[1])
    except Exception as e:
        print("ERROR 数据导出失败：%s" % e)
