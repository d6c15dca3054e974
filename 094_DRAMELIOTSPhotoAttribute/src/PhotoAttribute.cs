/*
 * Checks field photos against a geodatabase as a check operator. Execute runs once per rule,
 * resolves the photo folder and hands it, together with the data source path, to CheckPhotoFolder.
 * CheckPhotoFolder walks the .jpg, .jpeg, .png and .bmp files below that folder and splits each
 * name into layer, FEATID and sequence code. It looks the feature up in the named layer and,
 * depending on the three boolean parameters, reads EXIF time, GPS position and direction. Each
 * problem is appended to the photo's PhotoInfo.Remark, and one error record per photo with a
 * non-empty remark goes into the shared RecordCollection. Execute writes that collection, or a
 * single pass record when it is empty, and clears it, so records never carry over between rules.
 */
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ExifLib;
using DRAMELIO.Check;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using ESRI.ArcGIS.ADF;
using System.Text.RegularExpressions;

namespace DRAMELIO.TS.PhotoAttribute
{
    /// <summary>
    /// 照片属性检查
    /// </summary>
    [Operator("李明", "照片属性检查", "cb89a01e-bd4b-4af2-a922-f6c9a61589d3", "F01", "/"
    , Category = "属性值定义类算子" ,Remark = "检查外业照片的属性信息是否符合规范。（拍照距离指照片位置到对应要素的距离，面要素以中心点计算）")]
    [Version("李明", "20240522", "检查外业照片的属性信息是否符合规范。")]
    [Version("李明", "20240524", "调整算子参数，修改照片顺序码匹配规则。")]
    [Version("李明", "20240529", "增加是否检查经纬度、拍照时间参数。")]
    [Version("李明", "20240619", "增加检查照片和对应要素的拍照距离。")]
    [Version("李明", "20240712", "增加照片文件夹参数，无参数时默认在检查成果路径同目录下的“SMP+行政区代码”文件夹下。")]
    public class PhotoAttribute : CheckOperator
    {
        /// <summary>
        /// 照片文件夹目录
        /// </summary>
        [Parameter("照片文件夹", typeof(string), "常规设置", "照片文件夹"
            , enumParameterType.Path, CategoryDisplayOrder =1 , DisplayOrder =1)]
        public string PhotoFolder { get; set; }

        /// <summary>
        /// 是否要获取方位角信息
        /// </summary>
        [Parameter("是否检查方位角", typeof(bool), "常规设置", "是否检查照片的方位角信息", enumParameterType.Boolean, DisplayOrder = 1, CategoryDisplayOrder =1)]
        [ParameterDefaultValue(false)]
        public bool IsCheckImgDirection { get; set; }

        /// <summary>
        /// 是否要获取拍摄时间信息
        /// </summary>
        [Parameter("是否检查拍摄时间", typeof(bool), "常规设置", "是否检查照片的拍摄时间", enumParameterType.Boolean, DisplayOrder = 1 , CategoryDisplayOrder =2)]
        [ParameterDefaultValue(false)]
        public bool IsCheckImgTime { get; set; }

        /// <summary>
        /// 是否要获取经纬度信息
        /// </summary>
        [Parameter("是否检查经纬度", typeof(bool), "常规设置", "是否检查照片的经纬度信息", enumParameterType.Boolean, DisplayOrder = 1, CategoryDisplayOrder =3)]
        [ParameterDefaultValue(false)]
        public bool IsCheckImgCoord { get; set; }

        /// <summary>
        /// 距离容差，单位：度
        /// </summary>
        [Parameter("距离容差", typeof(double), "常规设置", "如果照片与对应要素的距离大于距离容差，则判断拍摄距离过远。"
            + "默认距离容差值100米（0.0008983153度）", enumParameterType.Boolean, CategoryDisplayOrder = 4, DisplayOrder = 1)]
        [ParameterDefaultValue(0.0008983153)]
        [ParameterEnable(false, "IsCheckImgCoord", true)]

        public double DistanceTolerance { get; set; }

        

        /// <summary>
        /// gdbPath must be a workspace path that OpenData.OpenFeatureClass can extend with a
        /// backslash and a layer name. photoInfos keeps every photo that reaches the end of the
        /// loop, whether or not it has a problem, so each later photo is compared with all earlier
        /// ones for duplicates.
        /// </summary>
        private void CheckPhotoFolder(string photoFolder, string gdbPath)
        {
            // A photo named after one of these layers is matched to the feature whose FEATID
            // equals the middle segment of its name.
            List<string> pointlayers = new List<string>() { "CZZZA","JGTTA","JGTTP","WYCGA","WYCGP","XXA","XXP",
                "YLJGA","YLJGP","FLJGA","FLJGP","WHHDA","WHHDP","TYHDA","TYHDP","GYSSA","GYSSP","GYYLDA","BZSSA",
                "JTYSYDA","JTYSYDP","JTFWCZA","SDZA","SYFWYA","SYFWYP" };
            // A photo named after one of these layers is skipped outright by the continue below:
            // it gets no remark, no EXIF check, no duplicate entry and no count.
            List<string> polygonlayers = new List<string>() { "CQJCFWA","DLTBBHA","DLTBBHL","DLTBBHP","CQNFWJZA",
                "CSNLJSL","CSNLJSP","YJBNA","XZCSGXGZYDA","LRRL","LRDL","LCTL","LVLL","LLKL","HYDA","HYDL",
                "SWHXCWYDCTBA","SWHXCBCTQTBA","LLKP","DXKJP","DXKJL","DXKJA" };

            //记录正确格式的图片信息，用于检测重复的图片
            List<PhotoInfo> photoInfos = new List<PhotoInfo>();
            //获取路径下的所有图片文件
            var imgs = Directory.GetFiles(photoFolder, "*.*", SearchOption.AllDirectories).
                Where(s => s.ToLower().EndsWith(".jpg") || s.ToLower().EndsWith(".jpeg") || s.ToLower().EndsWith(".png") ||
                s.ToLower().EndsWith(".bmp")).ToArray();
            // Counts only photos that reach the end of the loop body, so skipped layer photos do
            // not advance the progress counter.
            int photoCount = 0;
            foreach (var img in imgs)
            {
                PhotoInfo photoInfo = new PhotoInfo() { FilePath = img, FileName = System.IO.Path.GetFileNameWithoutExtension(img), Remark = "" };
                // A valid name has exactly three parts: "XXP_000123_A.jpg" gives layer "XXP",
                // FEATID "000123" and code "A". "XXP_1_2_3" gives four parts and only the parse
                // remark, but the EXIF checks below still run for it.
                var names = photoInfo.FileName.Split('_');
                var imageName = System.IO.Path.GetFileName(img);
                //找到对应的空间要素
                IFeature feature = null;

                if (names.Length == 3)
                {
                    photoInfo.LayerName = names[0].Trim();
                    if (pointlayers.Contains(photoInfo.LayerName))
                    {
                        IFeatureClass fc;
                        try
                        {
                            // Any failure to open, whether the layer or the workspace is missing,
                            // is turned into a null class and reported as a missing layer.
                            fc = OpenData.OpenFeatureClass(gdbPath + "\\" + photoInfo.LayerName);
                        }
                        catch (Exception)
                        {
                            fc = null;
                        }

                        if (fc == null)
                        {
                            photoInfo.Remark += "[" + imageName + "]对应[" + photoInfo.LayerName + "]图层不存在;";
                        }
                        else
                        {
                            var featidIndex = fc.FindField("FEATID");
                            if (featidIndex < 0)
                            {
                                photoInfo.Remark += "[" + imageName + "]对应[" + photoInfo.LayerName + "]图层中字段FEATID不存在;";
                            }
                            //查询对应id的要素
                            else
                            {
                                IQueryFilter queryFilter = new QueryFilterClass();
                                // Single quotes are doubled, so a FEATID like O'1 becomes the
                                // literal 'O''1'; the value is always compared as a string.
                                queryFilter.WhereClause = "FEATID = '" + names[1].Trim().Replace("'", "''") + "'";
                                var cursor = fc.Search(queryFilter, false);
                                // Only the first matching feature is kept. It is reused for the
                                // distance check below and released there.
                                feature = cursor.NextFeature();
                                if (feature == null)
                                {
                                    photoInfo.Remark += "[" + imageName + "]在[" + photoInfo.LayerName
                                        + "]图层中没有找到FEATID='" + names[1].Trim() + "'的要素;";
                                }
                                ComReleaser.ReleaseCOMObject(cursor);
                                ComReleaser.ReleaseCOMObject(queryFilter);
                            }
                        }

                    }
                    else if (polygonlayers.Contains(photoInfo.LayerName))
                    {
                        continue;
                    }
                    else
                    {
                        // An unknown layer adds a remark but does not stop the sequence-code and
                        // EXIF checks that follow.
                        photoInfo.Remark += "[" + imageName + "]名称对应的[" + photoInfo.LayerName + "]层是非法图层;";
                    }

                    // FeatureId is taken from the name even when the layer is unknown or no
                    // feature was found.
                    photoInfo.FeatureId = names[1].Trim();
                    // Accepts a single character 0-9 or uppercase A-F, or a two-digit number
                    // 10-99. "7", "C" and "42" pass, while "07", "c" and "100" fail; SerialNum is
                    // stored either way.
                    if (!Regex.IsMatch(names[2].Trim(), "^([0-9A-F]|[1-9][0-9])$"))
                    {
                        photoInfo.Remark += "[" + imageName + "]命名不正确(顺序码不在0-99或A-F范围内);";
                    }
                    photoInfo.SerialNum = names[2].Trim();
                }
                else
                {
                    photoInfo.Remark += "[" + imageName + "]无法解析照片名称(名称被_分割为" + names.Length + "段);";

                }

                try
                {
                    // Every exception from here on, including one raised while opening the file,
                    // becomes a single unreadable-photo remark in the catch below. The remaining
                    // checks for that photo, including the duplicate check, are then skipped.
                    using (ExifReader exifReader = new ExifReader(img))
                    {
                        //获取照片的拍摄时间
                        if (IsCheckImgTime)
                        {
                            // The lower bound is a fixed date and the upper bound is the clock at
                            // check time. If the tag is absent, CreateTime keeps DateTime's
                            // default value.
                            if (exifReader.GetTagValue(ExifTags.DateTimeOriginal, out DateTime photoTakenTime))
                            {
                                photoInfo.CreateTime = photoTakenTime;
                                
                                DateTime datetime = new DateTime(2022, 10, 1);
                                if (photoTakenTime < datetime || photoTakenTime > DateTime.Now)
                                {
                                    photoInfo.Remark += "[" + imageName + "]拍摄时间不正确;";
                                }
                            }
                            else
                            {
                                photoInfo.Remark += "[" + imageName + "]拍摄时间缺失;";
                            }
                        }

                        //获取坐标信息
                        if (IsCheckImgCoord)
                        {
                            // Both GPSLongitude and GPSLatitude must be present. Each is read as
                            // three parts: degrees, minutes and seconds.
                            if (exifReader.GetTagValue(ExifTags.GPSLongitude, out double[] longitudeParts) &&
                            exifReader.GetTagValue(ExifTags.GPSLatitude, out double[] latitudeParts))
                            {
                                // Degrees, minutes and seconds become decimal degrees: 116, 23, 30
                                // gives 116 + 23/60 + 30/3600 = 116.3917.
                                photoInfo.Longitude = longitudeParts[0] + longitudeParts[1] / 60 + longitudeParts[2] / 3600;
                                photoInfo.Latitude = latitudeParts[0] + latitudeParts[1] / 60 + latitudeParts[2] / 3600;
                                // Bounds are exclusive, so a longitude of exactly 73 or a latitude
                                // of exactly 54 is reported.
                                if (photoInfo.Longitude <= 73 || photoInfo.Longitude >= 136 || photoInfo.Latitude <= 3 || photoInfo.Latitude >= 54)
                                {
                                    photoInfo.Remark += "[" + imageName + "]坐标范围不正确;";
                                }
                                else
                                {
                                    //获取位置信息和对应要素的距离
                                    if(feature!=null)
                                    {
                                        // The point is built in decimal degrees with no spatial
                                        // reference. A feature is present only when the name
                                        // parsed, the layer opened and a matching FEATID was
                                        // found.
                                        IPoint photoPoint = new PointClass();
                                        photoPoint.X = photoInfo.Longitude;
                                        photoPoint.Y = photoInfo.Latitude;
                                        IProximityOperator proximityOperator = feature.Shape as IProximityOperator;
                                        if(proximityOperator != null)
                                        {
                                            // ReturnDistance gives the shortest distance from the
                                            // feature's shape to the point, in the shape's
                                            // coordinate units, and it is compared with
                                            // DistanceTolerance in degrees. A distance exactly
                                            // equal to the tolerance passes.
                                            var distance = proximityOperator.ReturnDistance(photoPoint);
                                            if(distance > DistanceTolerance)
                                            {
                                                photoInfo.Remark += string.Format("[{0}]照片位置坐标（{1},{2}）与对应要素拍照距离过远;",
                                               imageName, photoInfo.Longitude, photoInfo.Latitude);
                                            }
                                        }
                                        // The point and the matched feature are released after the
                                        // distance test; the feature is not read again after this
                                        // block.
                                        ComReleaser.ReleaseCOMObject(photoPoint);
                                        ComReleaser.ReleaseCOMObject(feature);
                                    }
                                }
                            }
                            else
                            {
                                photoInfo.Remark += "[" + imageName + "]坐标缺失;";
                            }
                        }

                        //获取方位角信息
                        if (IsCheckImgDirection)
                        {
                            // A GPSImgDirection value is stored as is; only a value parsed from
                            // XPComment is range-checked.
                            if (exifReader.GetTagValue(ExifTags.GPSImgDirection, out double direction))
                            {
                                photoInfo.Direction = direction;
                            }
                            else if (exifReader.GetTagValue(ExifTags.XPComment, out string dec))
                            {
                                // Takes the first signed decimal number in the comment. For
                                // example, "dir -12.5 deg" yields -12.5, which is reported because
                                // it is below 0; a comment without digits counts as missing.
                                var m = System.Text.RegularExpressions.Regex.Match(dec, @"(-?\d+)(\.\d+)?");
                                if (Double.TryParse(m.Value, out double dir))
                                {
                                    photoInfo.Direction = dir;
                                    // Values from 0 up to, but not including, 360 pass.
                                    if (dir < 0 || dir >= 360)
                                    {
                                        photoInfo.Remark += "[" + imageName + "]方位角不正确;";
                                    }
                                }
                                else
                                {
                                    photoInfo.Remark += "[" + imageName + "]方位角缺失;";
                                }
                            }
                            else
                            {
                                // A photo with neither GPSImgDirection nor XPComment is reported
                                // as missing a direction.
                                photoInfo.Remark += "[" + imageName + "]方位角缺失;";
                            }
                        }
                    }

                    //判断是否为重复照片
                    if (IsCheckImgCoord && IsCheckImgTime)
                    {
                        if (photoInfos.Exists(s => s.CreateTime == photoInfo.CreateTime
                        && s.Longitude == photoInfo.Longitude && s.Latitude == photoInfo.Latitude))
                        {
                            // Find returns the first earlier match, so with three identical photos
                            // the third names only the first.
                            var dupInfo = photoInfos.Find(s => s.CreateTime == photoInfo.CreateTime
                          && s.Longitude == photoInfo.Longitude && s.Latitude == photoInfo.Latitude);
                            photoInfo.Remark += "照片重复（" + imageName + "和" + System.IO.Path.GetFileName(dupInfo.FilePath) + "为重复照片)";
                        }
                    }
                }
                catch (Exception ex)
                {
                    photoInfo.Remark += "[" + imageName + "]照片信息无法读取:"+ex.Message+","+ex.StackTrace+";";
                }
                // Strips leading and trailing semicolons, so the combined remarks keep semicolons
                // only between entries.
                photoInfo.Remark = photoInfo.Remark.Trim(';');
                photoInfos.Add(photoInfo);

                // One error record per photo carries all of its problems; a photo without problems
                // produces no record.
                if (!string.IsNullOrEmpty(photoInfo.Remark))
                {
                    var remarkIndex = photoInfo.Remark;
                        
                    CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.Error, enumFaultType.Others,
                            remarkIndex, 1);
                    RecordCollection.Add(checkRecord);
                }
                photoCount++;
                // After every 300 counted photos, progress is logged with a fixed progress value
                // of 50. A full collection is then forced and finalizers are awaited, which keeps
                // memory from building up over large folders.
                if (photoCount % 300 == 0)
                {
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Information, $"已检查{photoCount}张照片...", 50);
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }

            }
        }

        /// <summary>
        /// 检验规则的有效性
        /// </summary>
        /// <param name="checkRule">规则</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="checkDataSources">数据源</param>
        /// <returns>是有效返回true,无效返回false</returns>
        public override bool CheckRuleValidity(ICheckRule checkRule, ICheckDataSourceCollection checkDataSources, out string errorMsg)
        {
            // No rule-level validation is done: every rule is accepted, and problems surface as
            // records during Execute.
            errorMsg = null;

            return true;
        }

        /// <summary>
        /// 执行检查。
        /// </summary>
        /// <param name="checkDataSource">待检查数据源。</param>
        /// <param name="allCheckDataSources">全部检查数据源。</param>
        /// <param name="ruleCollection">全部规则。</param>
        public override void Execute(ICheckDataSource checkDataSource, ICheckDataSourceCollection allCheckDataSources, ICheckRuleCollection ruleCollection)
        {
            foreach (ICheckRule rule in ruleCollection)
            {
                // Cleared first so each rule's output starts empty, whatever an earlier rule left
                // behind.
                RecordCollection.Clear();
                //设置当前正在执行的检查规则
                CurrentCheckRule = rule;
                Log(enumOperatorState.Running, enumMessageType.Information, "开始执行" + rule.Name + "...", 1);
                string message;
                try
                {
                    //解析规则参数
                    if (!ParseRuleParameter(rule, out message))
                    {
                        // A parameter failure writes one system record, marks this rule completed
                        // and moves the loop on to the next rule.
                        message = "规则参数解析失败，原因：" + message + "。";
                        Log(enumOperatorState.Error, enumMessageType.Error, message, 10);
                            CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.System, enumFaultType.Others,
                                message, 0);
                           
                            RecordCollection.Add(checkRecord);

                        CheckRecordWriter.Write(this.RecordCollection);
                        RecordCollection.Clear();
                        Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Completed, enumMessageType.Information, "完成" + rule.Name + "的执行。", 100);
                        continue;
                    }

                    //查找对应的照片文件夹下是否有
                    var areaCode = CurrentCheckDataSource.Name.Substring(0, 6);
                    // If PhotoFolder is not an existing folder (null or empty also count), the
                    // folder next to the data source is tried. For example, FullPath
                    // "D:\out\123456.gdb" with a name starting "123456" gives "D:\out\SMP123456".
                    // The area code is the first six characters of the data source name, so a
                    // shorter name throws and ends in the catch below.
                    if (!Directory.Exists(PhotoFolder))
                    {
                        var folder = System.IO.Path.GetDirectoryName(CurrentCheckDataSource.FullPath);
                        PhotoFolder = folder + "\\SMP" + areaCode;
                        if (!Directory.Exists(PhotoFolder))
                        {
                            message = "照片文件夹[" + PhotoFolder + "]不存在。";
                            Log(enumOperatorState.Error, enumMessageType.Error, message, 10);
                            CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.System, enumFaultType.Others,
                                    message, 0);

                            RecordCollection.Add(checkRecord);

                            CheckRecordWriter.Write(this.RecordCollection);
                            RecordCollection.Clear();
                            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Completed, enumMessageType.Information, "完成" + rule.Name + "的执行。", 100);
                            continue;
                        }
                    }
                    else
                    {
                        // Otherwise the configured folder is searched recursively for a folder
                        // named SMP plus the area code, and the first folder returned is used.
                        var subFolders = Directory.GetDirectories(PhotoFolder, "SMP" + areaCode, SearchOption.AllDirectories);
                        if (subFolders.Length == 0)
                        {
                            message = "[" + PhotoFolder + "]下没找到照片文件夹[SMP" + areaCode + "]。";
                            Log(enumOperatorState.Error, enumMessageType.Error, message, 10);
                            CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.System, enumFaultType.Others,
                                    message, 0);

                            RecordCollection.Add(checkRecord);

                            CheckRecordWriter.Write(this.RecordCollection);
                            RecordCollection.Clear();
                            Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Completed, enumMessageType.Information, "完成" + rule.Name + "的执行。", 100);
                            continue;
                        }
                        // PhotoFolder is overwritten with the resolved folder, so a later rule in
                        // this same loop starts its lookup from that value.
                        PhotoFolder = subFolders[0];
                    }

                    Log(enumOperatorState.Running, enumMessageType.Information, "开始检查照片文件夹的照片属性信息...", 1);

                    // checkDataSource.FullPath is the workspace path that the layer names from the
                    // photo names are appended to.
                    CheckPhotoFolder(PhotoFolder, checkDataSource.FullPath);

                    // A rule with no records gets one pass record, so every rule writes at least
                    // one record.
                    if (RecordCollection.RecordCount == 0)
                    {
                        CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.CheckPass, enumFaultType.Others, "没有错误。", 0);
                        RecordCollection.Add(checkRecord);
                    }

                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Information, string.Format("开始输出{0}条检查意见。", RecordCollection.RecordCount), 96);
                    CheckRecordWriter.Write(RecordCollection);
                    RecordCollection.Clear();
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Completed, enumMessageType.Information, "完成" + rule.Name + "的执行。", 100);
                }
                catch (Exception ex)
                {
                    // The record keeps only the short message, while the log also gets the stack
                    // trace; the rule is still marked completed.
                    string shortMessage = "规则[" + rule.Name + "]执行异常:" + ex.Message;
                    string detailMessage = "规则[" + rule.Name + "]执行异常:" + ex.Message + ", 位置:" + ex.StackTrace;

                    CheckRecord checkRecord = CheckRecord.Create(CurrentCheckDataSource, CurrentCheckRule, enumRecordType.System, enumFaultType.Others, shortMessage, 0);
                    RecordCollection.Add(checkRecord);
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Running, enumMessageType.Error, detailMessage, 100);
                    CheckRecordWriter.Write(RecordCollection);
                    RecordCollection.Clear();
                    Log(CurrentCheckDataSource, CurrentCheckRule, enumOperatorState.Completed, enumMessageType.Information, "完成" + rule.Name + "的执行。", 100);
                }
            }
        }
    }
}
