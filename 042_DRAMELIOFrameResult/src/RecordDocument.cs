/*
 * Collects check records from a list of geodatabases and writes each set into a paged Word report
 * built from a template. GetResultInfos must run before GenerateReport. It adds one list to
 * AllResultInfos for every path in GDBPaths, in the same order, and GenerateReport finds each
 * path's records by that shared index. Each record holds a feature's Code, Name, Layer, Fault and
 * Result text plus a single center point from GetGeometryCenter. GenerateReport loads the template
 * once per page of records, fills its table, and joins the pages into one saved file for each
 * geodatabase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Aspose.Words;
using System.IO;
using DRAMELIO.Frame.GeoData;
using DRAMELIO.Frame.Base.Log;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System.Runtime.InteropServices;

namespace DRAMELIO.Frame.Result
{
    public class RecordDocument
    {
        /// <summary>
        /// Table rows written per template page; the template's table needs at least this many data
        /// rows, starting at row 6.
        /// </summary>
        private int RowNumInPage = 16;
        public String TaskName { get; set; }
        public String DataName { get; set; }

        private String DocPath { get; set; }
        private List<String> GDBPaths { get; set; }
        private List<List<ResultInfo>> AllResultInfos { get; set; }
        public RecordDocument(string docPath, List<String> gdbPaths)
        {
            DocPath = docPath;
            GDBPaths = gdbPaths;
            AllResultInfos = new List<List<ResultInfo>>();
        }
        /// <summary>
        /// Reads every feature class of each geodatabase into that path's list, and logs and skips
        /// layers that are missing any required field.
        /// </summary>
        public void GetResultInfos()
        {
            if (GDBPaths == null || GDBPaths.Count < 1)
                return;
            foreach (String t in GDBPaths)
            {
                // The list is added before the try block, so a path that fails to open still holds
                // a slot and later indexes stay aligned with GDBPaths.
                List<ResultInfo> res = new List<ResultInfo>();
                AllResultInfos.Add(res);
                try
                {
                    IWorkspace gdbWs = OpenData.OpenWorkspace(t, false);
                    IList<IFeatureClass> fcs = gdbWs.GetFeatureClass();
                    foreach (IFeatureClass fc in fcs)
                    {
                        // All five fields Code, Name, Layer, Fault and Result must exist, or the
                        // whole layer is left out.
                        int codeIdx = fc.FindField("Code");
                        if (codeIdx < 0)
                        {
                            LogHelper.Warn("检查意见导出:层" + (fc as IDataset).Name + "没有Code字段，跳过该层。");
                            continue;
                        }
                        int nameIdx = fc.FindField("Name");
                        if (nameIdx < 0)
                        {
                            LogHelper.Warn("检查意见导出:层" + (fc as IDataset).Name + "没有Name字段，跳过该层。");
                            continue;
                        }

                        int layerIdx = fc.FindField("Layer");
                        if (layerIdx < 0)
                        {
                            LogHelper.Warn("检查意见导出:层" + (fc as IDataset).Name + "没有Layer字段，跳过该层。");
                            continue;
                        }

                        int FaultIdx = fc.FindField("Fault");
                        if (FaultIdx < 0)
                        {
                            LogHelper.Warn("检查意见导出:层" + (fc as IDataset).Name + "没有Fault字段，跳过该层。");
                            continue;
                        }

                        int resultIdx = fc.FindField("Result");
                        if (resultIdx < 0)
                        {
                            LogHelper.Warn("检查意见导出:层" + (fc as IDataset).Name + "没有Result字段，跳过该层。");
                            continue;
                        }

                        // A recycling cursor reuses one feature object, so each value is copied
                        // into a new ResultInfo right away.
                        IFeatureCursor cursor = fc.Search(null, true);
                        IFeature feat = null;
                        while ((feat = cursor.NextFeature()) != null)
                        {
                            ResultInfo info = new ResultInfo();
                            // Null values become empty strings, so later writes never see null
                            // text.
                            info.Code = feat.get_Value(codeIdx)?.ToString() ?? "";
                            info.Name = feat.get_Value(nameIdx)?.ToString() ?? "";
                            info.Layer = feat.get_Value(layerIdx)?.ToString() ?? "";
                            info.Fault = feat.get_Value(FaultIdx)?.ToString() ?? "";
                            info.Result = feat.get_Value(resultIdx)?.ToString() ?? "";
                            // The coordinates stay 0,0 when no center point comes back.
                            info.X = 0.0;
                            info.Y = 0.0;
                            IPoint feaCenter = GetGeometryCenter(feat.Shape);
                            if (feaCenter != null)
                            {
                                info.X = feaCenter.X;
                                info.Y = feaCenter.Y;
                            }
                            res.Add(info);
                            ComReleaser.ReleaseCOMObject(feat);
                        }
                        if (cursor != null)
                        ComReleaser.ReleaseCOMObject(cursor);
                        ComReleaser.ReleaseCOMObject(fc);
                    }

                }
                catch (Exception e)
                {
                    // An error ends the current path only, and its list keeps whatever rows were
                    // read before the failure.
                    LogHelper.Error("检查意见导出数据打开异常:", e);
                }


            }
        }

        /// <summary>
        /// Writes one document per geodatabase that has records, named after the geodatabase file
        /// with today's date appended.
        /// </summary>
        public void GenerateReport(String saveFolder)
        {
            for (int i = 0; i < GDBPaths.Count; i++)
            {
                // A geodatabase with no records produces no file.
                if (AllResultInfos[i].Count == 0)
                    continue;
                String savePath = string.Format(@"{0}\检查记录表_{1}{2:yyyyMMdd}.docx", saveFolder, Path.GetFileNameWithoutExtension(GDBPaths[i]), DateTime.Now);
                Document destDoc = new Document();
                // Clearing the new document leaves no blank first section, so the appended pages
                // make up the whole file.
                destDoc.RemoveAllChildren();
                // Page count rounds up. For example, 35 records give exact = 3 and pageNum = 3,
                // and the last page fills only 3 rows.
                int exact = AllResultInfos[i].Count % RowNumInPage;
                int pageNum = exact == 0 ? AllResultInfos[i].Count / RowNumInPage : AllResultInfos[i].Count / RowNumInPage + 1;
                for (int j = 0; j < pageNum; j++)
                {
                    // The template is reloaded for each page so the $n and $t placeholders and the
                    // empty table are fresh every time.
                    Document doc = new Document(DocPath);
                    DocumentBuilder _builder = new DocumentBuilder(doc);
                    // $n becomes this page's number and $t the total page count.
                    doc.Range.Replace("$n", (j + 1).ToString() ?? "", true, false);
                    doc.Range.Replace("$t", pageNum.ToString() ?? "", true, false);
                    int rowNum = RowNumInPage;
                    if (j == pageNum - 1 && exact != 0)
                        rowNum = exact;
                    for (int k = 0; k < rowNum; k++)
                    {
                        // Index into the full list. On page 2 (j = 2), row k = 0 maps to record
                        // 32, which is numbered 33 in the first column.
                        int idx = j * RowNumInPage + k;
                        ResultInfo info = AllResultInfos[i][idx];
                        // Table 0, row 6 + k, holds these cells: column 0 is the running number,
                        // columns 1 and 2 are X and Y to four decimals, and column 3 is the Result
                        // text.
                        _builder.MoveToCell(0, 6 + k, 0, 0);
                        _builder.Write(string.Format("{0}", idx + 1));//序号
                        _builder.MoveToCell(0, 6 + k, 1, 0);
                        _builder.Write(AllResultInfos[i][idx]?.X.ToString("F4") ?? "");//X坐标
                        _builder.MoveToCell(0, 6 + k, 2, 0);
                        _builder.Write(AllResultInfos[i][idx]?.Y.ToString("F4") ?? "");//Y坐标
                        _builder.MoveToCell(0, 6 + k, 3, 0);
                        _builder.Write(AllResultInfos[i][idx].Result ?? "");//检查意见
                    }
                    destDoc.AppendDocument(doc, ImportFormatMode.KeepSourceFormatting);
                }
                GC.Collect();
                GC.WaitForPendingFinalizers();
                destDoc.Save(savePath);
            }
        }

        /// <summary>
        /// Points are returned as they are. A polyline gives the point halfway along its length, so
        /// a length of 10 gives the point at distance 5. An area gives its centroid. Any other
        /// geometry gives -9999,-9999 as a marker.
        /// </summary>
        private IPoint GetGeometryCenter(IGeometry geometry)
        {
            // 点类型    
            Point point = geometry as Point;
            if (point != null)
            {
                return point;
            }

            // 线类型    
            IPolyline line = geometry as IPolyline;
            if (line != null)
            {
                double length = line.Length;
                Point p = new PointClass();
                line.QueryPoint(esriSegmentExtension.esriNoExtension, length / 2, false, p);
                return p;
            }

            // 面积类型    
            IArea area = geometry as IArea;
            if (area != null)
            {
                IPoint pointTejj = area.Centroid;
                return pointTejj;
            }

            IPoint errorPoint = new PointClass();
            errorPoint.X = -9999;
            errorPoint.Y = -9999;
            return errorPoint;
        }

    }
    /// <summary>
    /// Holds one feature's attribute text and its center coordinates for a single report row.
    /// </summary>
    class ResultInfo
    {
        public String Code { get; set; }
        public String Name { get; set; }
        public String Layer { get; set; }
        public String Fault { get; set; }
        public String Result { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
    }
}
