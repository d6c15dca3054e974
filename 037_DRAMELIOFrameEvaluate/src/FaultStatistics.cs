/*
 * Builds per-district, per-layer error and omission statistics from ArcGIS data by running
 * Calculate, which does its work in a fixed order. First it creates one empty FaultResult for each
 * monitoring entry with a code, each rule and each layer. Later passes fill totals from result and
 * metadata workspaces, district areas from the base data's XZQ layer, and error or miss amounts
 * from fault files. Each later pass finds a record by Code and Layer, so only pairs created in the
 * first pass can ever receive values. Progress is reported in bands 0–5–35–45–95–100 alongside log
 * messages, and the two GetArea overloads supply every area figure.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.GeoData;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace DRAMELIO.Frame.Evaluate
{
    /// <summary>
    /// GIS数据错漏统计类
    /// </summary>
    public class FaultStatistics
    {
        /// <summary>
        /// 进度
        /// </summary>
        /// <param name="progress">进度值</param>
        public delegate void FaultProgressEventRequest(int progress);
        /// <summary>
        /// 进度
        /// </summary>
        public event FaultProgressEventRequest FaultProgressEvent;
        /// <summary>
        /// 日志
        /// </summary>
        /// <param name="logInfo"></param>
        public delegate void FaultLogEventRequest(string logInfo);
        /// <summary>
        /// 日志
        /// </summary>
        public event FaultLogEventRequest FaultLogEvent;
        /// <summary>
        /// 错漏统计
        /// </summary>
        /// <param name="dataInfos">数据集合</param>
        /// <param name="metadataInfos">元数据集合</param>
        /// <param name="baseInfos">本底集合</param>
        /// <param name="faultFiles">错漏文件数组</param>
        /// <param name="faultRules">错漏类配置文件</param>
        public FaultStatistics(List<DataInfo> dataInfos, List<DataInfo> metadataInfos, List<DataInfo> baseInfos, List<string> faultFiles, List<FaultRule> faultRules)
        {
            // Only references are stored; Calculate reads these lists when it runs, so changes
            // made to them before the call affect the result.
            DataInfos = dataInfos;
            MetadataInfos = metadataInfos;
            BaseInfos = baseInfos;
            FaultFiles = faultFiles;
            FaultRules = faultRules;
        }
        /// <summary>
        /// Keeps callers from creating an instance with unset lists, since Calculate dereferences
        /// all five collections without null checks.
        /// </summary>
        private FaultStatistics()
        {
        }
        /// <summary>
        /// 数据集合
        /// </summary>
        public List<DataInfo> DataInfos { get; set; }
        /// <summary>
        /// 元数据集合
        /// </summary>
        public List<DataInfo> MetadataInfos { get; set; }
        /// <summary>
        /// 本底集合
        /// </summary>
        public List<DataInfo> BaseInfos { get; set; }
        
        /// <summary>
        /// 错漏文件数组
        /// </summary>
        public List<string> FaultFiles { get; set; }
        /// <summary>
        /// 错漏类配置文件
        /// </summary>
        public List<FaultRule> FaultRules { get; set; }
        /// <summary>
        /// 错漏统计
        /// </summary>
        /// <returns-type>List&lt;FaultResult&gt;</returns-type>
        public List<FaultResult> Calculate()
        {
            // Any exception from the COM calls or from a null collection is logged and ends the
            // run, and Calculate then returns null instead of a partial list.
            try
            {
                // Progress starts at 0 here and ends at 100 in the finally block; on success 100
                // is raised twice, once at the end of the try and once in finally.
                FaultProgressEvent?.Invoke(0);
                FaultLogEvent?.Invoke(" [消息]：开始错漏统计任务…");
                var faultResults = new List<FaultResult>();
                FaultLogEvent?.Invoke($" [消息]：读取到有{DataInfos.Count}个监测数据。");
                // Creates the record grid: 2 monitoring entries times one rule with 3 layers plus
                // one rule with 1 layer gives 8 records. Their areas and counts start at 0, and
                // Calculate never sets Fault.
                foreach (var dataInfo in DataInfos)
                {
                    // Entries with a blank code get no records, but the loop below still opens
                    // their workspaces; none of their feature classes match a record, so nothing
                    // is written for them.
                    if (string.IsNullOrWhiteSpace(dataInfo.Code))
                        continue;
                    foreach (var rule in FaultRules)
                    {
                        foreach (var layer in rule.Layers)
                        {
                            // Tolerance and statistics type are copied from the rule so that each
                            // record carries its own settings for later passes and reports.
                            faultResults.Add(new FaultResult()
                            {
                                Code = dataInfo.Code,
                                Name = dataInfo.Name,
                                Group = rule.Name,
                                Layer = layer,
                                LayerDes = rule.LayersDes,
                                FaultStatisticsType = rule.FaultStatisticsType,
                                Tolerance = rule.Tolerance
                            });
                        }
                    }
                }

                FaultProgressEvent?.Invoke(5);
                //成果数据面积和数量统计
                var count = 0;
                foreach (var dataInfo in DataInfos)
                {
                    //0.打开成果要素集合
                    FaultLogEvent?.Invoke(" [消息]：开始统计成果数据'" + dataInfo.Code + dataInfo.Name + "'……");
                    // Opens the result workspace. Each of its feature classes is paired with a
                    // record by its dataset name, which must equal a configured layer name
                    // exactly.
                    var workspace = GeoData.OpenData.OpenWorkspace(dataInfo.FilePath, false);
                    var featureClasses = workspace.GetFeatureClass();
                    foreach (var featureClass in featureClasses)
                    {
                        var dataset = (IDataset)featureClass;
                        //根据code查找记录
                        var index = faultResults.FindIndex(s => s.Code == dataInfo.Code && s.Layer == dataset.Name);
                        if (index == -1)
                            continue;
                        //1.按现势面积统计
                        if (faultResults[index].FaultStatisticsType == EnumFaultStatisticsType.按成果面积)
                        {
                            // Area mode stores the summed polygon area of the whole layer; count
                            // mode stores the feature count of the layer, with the null filter
                            // counting every row.
                            faultResults[index].TotalArea = GetArea(featureClass);
                        }
                        else if (faultResults[index].FaultStatisticsType == EnumFaultStatisticsType.按要素个数)
                        {
                            //2.按要素数量统计
                            faultResults[index].TotalCount = featureClass.FeatureCount(null);
                        }

                        ComReleaser.ReleaseCOMObject(dataset);
                        ComReleaser.ReleaseCOMObject(featureClass);
                    }
                    ComReleaser.ReleaseCOMObject(workspace);
                    // Counts entries here, not records, so each workspace moves the bar by one
                    // equal step.
                    count++;
                    const int minPercent = 5;
                    const int maxPercent = 35;
                    // Maps the 5–35 band over the entries. With 4 entries, after the first one the
                    // value is 5 + 30 / 4 × 1 = 12.5, which is truncated to 12. The cap protects
                    // against rounding past 35.
                    var currentProgress = (int)(minPercent + (maxPercent - minPercent) / (float)DataInfos.Count * count);
                    if (currentProgress > maxPercent)
                        currentProgress = maxPercent;
                    FaultProgressEvent?.Invoke(currentProgress);
                }
                //元数据数量统计
                foreach (var metadataInfo in MetadataInfos)
                {
                    // Metadata workspaces are matched the same way, by code and layer name. They
                    // run after the result pass, so their counts overwrite any TotalCount set
                    // there, whatever the statistics type.
                    FaultLogEvent?.Invoke(" [消息]：开始统计元数据'" + metadataInfo.FileName + "'……");
                    var workspace = GeoData.OpenData.OpenWorkspace(metadataInfo.FilePath, false);
                    var featureClasses = workspace.GetFeatureClass();
                    foreach (var featureClass in featureClasses)
                    {
                        var dataset = (IDataset)featureClass;
                        //根据code查找记录
                        var index = faultResults.FindIndex(s => s.Code == metadataInfo.Code && s.Layer == dataset.Name);
                        if (index == -1)
                            continue;
                        // A count is written even for records in area mode, which otherwise use
                        // TotalArea.
                        faultResults[index].TotalCount = featureClass.FeatureCount(null);
                        ComReleaser.ReleaseCOMObject(dataset);
                        ComReleaser.ReleaseCOMObject(featureClass);
                    }
                    ComReleaser.ReleaseCOMObject(workspace);
                }
                // Progress is forced to 35 so the band is reached even when the metadata list is
                // empty.
                FaultProgressEvent?.Invoke(35);
                //查询本底数据中的行政区面积
                count = 0;
                //以行政区编码为桥梁，把本底中统计的行政区代码一一对应上
                foreach (var baseInfo in BaseInfos)
                {
                    // Base data supplies only the district area. A record's Area stays 0 unless a
                    // base entry has the same Code as that record.
                    FaultLogEvent?.Invoke(" [消息]：开始统计本底数据'" + baseInfo.FileName + "'……");
                    var workspace = GeoData.OpenData.OpenWorkspace(baseInfo.FilePath, false);
                    var featureClasses = workspace.GetFeatureClass();
                    foreach (var featureClass in featureClasses)
                    {
                        // Only a feature class named exactly "XZQ" is measured; every other class
                        // in the base workspace is ignored.
                        var dataset = (IDataset)featureClass;
                        //只统计行政区数据
                        if (dataset.Name != "XZQ")
                            continue;
                        // The area of the whole XZQ layer is copied into every record with that
                        // code, across all rules and layers. A later base entry or a second XZQ
                        // class with the same code overwrites the value.
                        var area = GetArea(featureClass);
                        for (var i = 0; i < faultResults.Count; i++)
                        {
                            //行政区代码统一后赋值面积
                            if (faultResults[i].Code == baseInfo.Code)
                            {
                                faultResults[i].Area = area;
                            }
                        }
                        ComReleaser.ReleaseCOMObject(dataset);
                        ComReleaser.ReleaseCOMObject(featureClass);
                    }
                    ComReleaser.ReleaseCOMObject(workspace);
                    count++;
                    const int minPercent = 35;
                    const int maxPercent = 45;
                    // The step divides by the number of monitoring entries, not base entries. With
                    // 4 monitoring and 2 base entries the bar reads 37 after the first and 40
                    // after the second, capped at 45.
                    var currentProgress = (int)(minPercent + (maxPercent - minPercent) / (float)DataInfos.Count * count);
                    if (currentProgress > maxPercent)
                        currentProgress = maxPercent;
                    FaultProgressEvent?.Invoke(currentProgress);
                }
                //统计错漏
                count = 0;
                // Moves the bar to the start of the 45–95 band before the fault files are read,
                // even when the base list is empty.
                FaultProgressEvent?.Invoke(45);
                // Each fault file may hold several feature classes. A class is used only if it has
                // Code, Layer and Fault fields, while Counts is optional.
                foreach (var faultFile in FaultFiles)
                {
                    FaultLogEvent?.Invoke(" [消息]：开始统计错漏数据'" + Path.GetFileNameWithoutExtension(faultFile) + "'……");
                    var workspace = GeoData.OpenData.OpenWorkspace(faultFile, false);
                    var featureClasses = workspace.GetFeatureClass();
                    foreach (var featureClass in featureClasses)
                    {
                        //判断是否存在代码字段Code
                        var codeIndex = featureClass.FindField("Code");
                        //判断是否存在图层字段Layer
                        var layerIndex = featureClass.FindField("Layer");
                        //判断是否存在错漏字段Fault
                        var faultIndex = featureClass.FindField("Fault");
                        //判断是否存在个数字段Counts
                        var countsIndex = featureClass.FindField("Counts");
                        // The required fields are checked in the order Code, Layer, Fault, so only
                        // the first missing one is logged and the whole class is skipped.
                        if (codeIndex == -1)
                        {
                            FaultLogEvent?.Invoke(" [错误]：错漏数据" + Path.GetFileNameWithoutExtension(faultFile) + "图层" + featureClass.AliasName + "没有Code(行政区代码)字段！");
                        }
                        else if (layerIndex == -1)
                        {
                            FaultLogEvent?.Invoke(" [错误]：错漏数据" + Path.GetFileNameWithoutExtension(faultFile) + "图层" + featureClass.AliasName + "没有Layer(错漏图层)字段！");
                        }
                        else if (faultIndex == -1)
                        {
                            FaultLogEvent?.Invoke(" [错误]：错漏数据" + Path.GetFileNameWithoutExtension(faultFile) + "图层" +
                                                  featureClass.AliasName + "没有Fault(错漏类型)字段！");
                        }
                        else
                        {
                            // The recycling cursor reuses one feature object between NextFeature
                            // calls, so every value is read before the cursor advances.
                            var featureCursor = featureClass.Search(null, true);
                            var feature = featureCursor.NextFeature();
                            while (feature != null)
                            {
                                // Features without geometry are logged by OID and skipped before
                                // any attribute is read, so they add neither area nor count.
                                if (feature.Shape == null)
                                {
                                    //错漏图层中几何数据为空
                                    FaultLogEvent?.Invoke($" [错误]：错漏数据{Path.GetFileNameWithoutExtension(faultFile)}图层{featureClass.AliasName}要素{feature.OID}是空几何！");
                                    feature = featureCursor.NextFeature();
                                    continue;
                                }

                                //读取Code属性内容
                                var code = (feature.Value[codeIndex]?.ToString() ?? "").Trim();
                                //读取Layer属性内容
                                var layer = (feature.Value[layerIndex]?.ToString() ?? "").Trim();
                                //读取Fault属性内容
                                var fault = (feature.Value[faultIndex]?.ToString() ?? "").Trim();
                                //根据code、layer查找记录
                                var index = faultResults.FindIndex(s => s.Code == code && s.Layer == layer);
                                // A feature whose code and layer pair has no record is skipped
                                // silently, with no log entry.
                                if (index == -1)
                                {
                                    //没找到不合理的错漏记录
                                    feature = featureCursor.NextFeature();
                                    continue;
                                }

                                // In area mode the Fault values "错误" and "多余" add to ErrorArea and
                                // "遗漏" adds to MissArea. Any other value is ignored, and each
                                // feature's area comes from GetArea(IFeature).
                                if (faultResults[index].FaultStatisticsType == EnumFaultStatisticsType.按成果面积)
                                {
                                    //1.按错漏图斑面积统计
                                    if (fault == "错误" || fault == "多余")
                                    {
                                        //m*m
                                        faultResults[index].ErrorArea += GetArea(feature);
                                    }
                                    else if (fault == "遗漏")
                                    {
                                        // Areas accumulate across all fault files and classes, so
                                        // the same spot recorded in two files is counted twice.
                                        faultResults[index].MissArea += GetArea(feature);
                                    }
                                }
                                else if (faultResults[index].FaultStatisticsType == EnumFaultStatisticsType.按要素个数)
                                {
                                    //2.按要素个数统计
                                    if (fault == "错误" || fault == "多余")
                                    {
                                        //判断是否存在Counts字段
                                        if (countsIndex != -1)
                                        {
                                            // In count mode a feature normally stands for one
                                            // fault, but a positive integer in Counts lets one
                                            // feature stand for several.
                                            var countsStr = (feature.Value[countsIndex]?.ToString() ?? "").Trim();
                                            // "3" adds 3, while "0", "-2", "2.5", an empty value
                                            // or text that is not a number adds 1. A feature never
                                            // adds less than one.
                                            if (int.TryParse(countsStr, out int errorCount))
                                            {
                                                if (errorCount > 0)
                                                {
                                                    faultResults[index].ErrorCount += errorCount;
                                                }
                                                else
                                                {
                                                    faultResults[index].ErrorCount += 1;
                                                }
                                            }
                                            else
                                            {
                                                faultResults[index].ErrorCount += 1;
                                            }
                                        }
                                        else
                                        {
                                            faultResults[index].ErrorCount += 1;
                                        }
                                    }
                                    else if (fault == "遗漏")
                                    {
                                        //判断是否存在Counts字段
                                        if (countsIndex != -1)
                                        {
                                            // Omissions follow the same Counts rule: a positive
                                            // integer adds its value and anything else adds 1.
                                            var countsStr = (feature.Value[countsIndex]?.ToString() ?? "").Trim();
                                            if (int.TryParse(countsStr, out int missCount))
                                            {
                                                if (missCount > 0)
                                                {
                                                    faultResults[index].MissCount += missCount;
                                                }
                                                else
                                                {
                                                    faultResults[index].MissCount += 1;
                                                }
                                            }
                                            else
                                            {
                                                faultResults[index].MissCount += 1;
                                            }
                                        }
                                        else
                                        {
                                            faultResults[index].MissCount += 1;
                                        }
                                    }
                                }
                                // Each processed feature is released before the cursor moves on.
                                // Skipped features do not reach this line.
                                ComReleaser.ReleaseCOMObject(feature);
                                feature = featureCursor.NextFeature();
                            }
                            // The cursor and class are released only after the whole class has
                            // been scanned.
                            ComReleaser.ReleaseCOMObject(featureCursor);
                            ComReleaser.ReleaseCOMObject(featureClass);
                        }
                    }

                    ComReleaser.ReleaseCOMObject(workspace);
                    count++;
                    const int minPercent = 45;
                    const int maxPercent = 95;
                    // Again divided by the number of monitoring entries. With 2 entries and 4
                    // fault files the bar reads 70 after the first file and 95 after the second,
                    // and is held at 95 from then on.
                    var currentProgress = (int)(minPercent + (maxPercent - minPercent) / (float)DataInfos.Count * count);
                    if (currentProgress > maxPercent)
                        currentProgress = maxPercent;
                    FaultProgressEvent?.Invoke(currentProgress);
                }
                FaultLogEvent?.Invoke(" [消息]：错漏图层图斑面积和个数分别统计完成。");
                // The result list is returned with totals and raw error and miss amounts, but
                // Fault is still 0 on every record.
                FaultProgressEvent?.Invoke(100);
                //返回用于保存文件和生成报告的结果集
                return faultResults;
            }
            catch (Exception ex)
            {
                // The stack trace is added to the message so the log shows which step failed.
                FaultLogEvent?.Invoke(" [异常]：统计失败:" + ex.Message + ",位置" + ex.StackTrace);
            }
            finally
            {
                FaultProgressEvent?.Invoke(100);
            }

            // Reached only after an exception, so callers have to handle a null result.
            return null;
        }
        /// <summary>
        /// 获取FeatureClass数据面积
        /// </summary>
        /// <param name="featureClass">FeatureClass对象</param>
        /// <returns-type>double</returns-type>
        private double GetArea(IFeatureClass featureClass)
        {
            //判断坐标系是否为投影坐标系
            var isProjected = featureClass.IsProjectedCoordinateSystem();
            // The projected system is looked up once per class and reused for every feature in the
            // geographic branch below.
            var projectedCoordinateSystem = featureClass.GetProjectedCoordinateSystem();
            //统计成果图层的面积-换投影坐标系统计面积
            double featureClassArea = 0;
            // An empty class, or one where every shape is null, returns 0.
            var featureCursor = featureClass.Search(null, true);
            var feature = featureCursor.NextFeature();
            while (feature != null)
            {
                // Features without geometry add nothing to the total.
                if (feature.Shape == null)
                {
                    feature = featureCursor.NextFeature();
                    continue;
                }
                    
                // In a projected class, shapes are measured directly in the class's map units and
                // summed.
                if (isProjected) //true为投影坐标系,false为非投影坐标系
                {
                    //1.坐标系为投影坐标系
                    var area = (IArea)feature.Shape;
                    featureClassArea += area.Area;
                    ComReleaser.ReleaseCOMObject(area);
                }
                else //true为投影坐标系,false为非投影坐标系
                {
                    //2.坐标系为地理坐标系
                    var polygon = (IPolygon)feature.Shape;
                    // Project changes the shape in place before it is measured. The cast to
                    // IPolygon above throws for shapes that are not polygons, and that exception
                    // ends Calculate through its catch.
                    polygon.Project(projectedCoordinateSystem);
                    featureClassArea += polygon.Area();
                    ComReleaser.ReleaseCOMObject(polygon);
                }
                ComReleaser.ReleaseCOMObject(feature);
                feature = featureCursor.NextFeature();
            }
            ComReleaser.ReleaseCOMObject(featureCursor);
            // The sum is in square units of whichever projected system was used, so results from
            // different classes are comparable only if they share that system.
            return featureClassArea; 
        }
        /// <summary>
        /// 获取要素图斑面积
        /// </summary>
        /// <param name="feature">要素</param>
        /// <returns-type>double</returns-type>
        private double GetArea(IFeature feature)
        {
            // The choice depends on the spatial reference of the feature's own shape, not on the
            // class that contains it.
            var isPcs = feature.Shape.SpatialReference is ProjectedCoordinateSystem;
            if (isPcs)
            {
                // A projected shape returns its planar area in the units of its own coordinate
                // system.
                var area = (IArea)feature.Shape;
                var shapeArea = area.Area;
                ComReleaser.ReleaseCOMObject(area);
                return shapeArea;
            }
            
            //非投影坐标系按椭球面积计算
            var shape = (IAreaGeodetic)feature.Shape;
            var linearUnit = new LinearUnit(); //指定返回单位
            // The result is expressed through the LinearUnit passed in, which here is a freshly
            // created object with no properties set.
            var shapeAreaGeodetic = shape.get_AreaGeodetic(esriGeodeticType.esriGeodeticTypeGeodesic, linearUnit);
            ComReleaser.ReleaseCOMObject(shape);
            // Both COM objects are released once the value has been copied into a local double.
            ComReleaser.ReleaseCOMObject(linearUnit);
            return shapeAreaGeodetic;
        }
    }
}
