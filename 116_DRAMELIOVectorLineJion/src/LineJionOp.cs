/*
 * Checks that line features sharing a value in the connection field also meet in geometry, and
 * records a short connector line at each gap. Execute runs LineJionCheckFunc once per parsed rule;
 * that opens the data, optionally exports a boundary line, and hands each dataset to
 * ExamineLineJion, which unions the lines of each value (GetPolylinelist, GetLineBag) into
 * MergePolylinelist. Pathinfolist then splits each union into parts; IsJion marks which part ends
 * touch another part or another value's union, and GetNoJion or ErrLineInTwoLine turn loose ends
 * into error lines that pass Filter. MergePolylinelist, chkFeatureClass and Boundaryline are
 * shared fields, so this call order must hold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DRAMELIO.Check;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Check.BoundaryApplyCheckOperator;
using DRAMELIO.Check.PriorCheck;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace DRAMELIO.Vector.LineJion
{
    /// <summary>
    ///連通性检查操作
    /// </summary>
    [DRAMELIO.Check.OperatorAttribute("李明", "连通性", "ECE9A5B0-E888-429C-BF2C-F273EE09F43B", "F01", "/", Category = "要素关系", Remark = ":检查数据中属性连通的线要素是否几何也连通")]
    [DRAMELIO.Check.VersionAttribute("李明", "20210513", ":检查数据中属性连通的线要素是否几何也连通")]
    public class LineJionOp : BoundaryApplyCheckOperator
    {
        #region  自定义枚举类型
        //道路等级    
        public enum RoadGradeType
        {
            /// <summary>
            /// Members count up from 1 in declaration order, so the last one is 6; GradeCompare
            /// uses these values as ranks and the member count (6) as the rank of a grade it cannot
            /// read.
            /// </summary>
            高速 = 1,
            一级,
            二级,
            三级,
            四级,
            等外
        }
        //国道省道县道乡道专用公路
        public enum RNType
        {
            /// <summary>
            /// Codes count up from 1 in declaration order (G is 1, C is 5); when GradeField is
            /// "RN", GradeCompare ranks only the first letter of a grade, and a letter outside this
            /// list gets rank 5, the member count.
            /// </summary>
            G = 1,
            S,
            X,
            Y,
            C,
        }
        #endregion
        #region  自定义内部类或记录结构
        /// <summary>
        /// Holds one line, either a merged group for one connection value or a single part of such
        /// a group, together with its attributes and the endpoint flags that IsJion sets and
        /// GetNoJion and ErrLineInTwoLine read.
        /// </summary>
        public class LineNodeInfo
        {
            private IPolyline pPolyline = new PolylineClass();
            /// <summary>
            /// Inside Pathinfolist this is the part's index within its group, not a feature's
            /// object ID; IsJion and the error-line methods compare it only to skip a part against
            /// itself.
            /// </summary>
            private int pFeatureID;
            private string pConnect;
            private string pGrade;
            /// <summary>
            /// True only when both ends touch something, as set by IsJion; parts left false are the
            /// ones GetNoJion examines.
            /// </summary>
            private bool pJion;
            private string pRepeat;
            /// <summary>
            /// Set when the FromPoint lies within DistTolerance of another part or of an accepted
            /// other group; ToJion does the same for the ToPoint.
            /// </summary>
            private bool pStartJion;
            private bool pToJion;

            /// <summary>
            /// 折线对象
            /// </summary>
            public IPolyline Polyline
            {
                get { return pPolyline; }
                set { pPolyline = value; }
            }
            public int FeatureID
            {
                get { return pFeatureID; }
                set { pFeatureID = value; }
            }
            public string Connect
            {
                get { return pConnect; }
                set { pConnect = value; }
            }
            public string Grade
            {
                get { return pGrade; }
                set { pGrade = value; }
            }
            public bool Jion
            {
                get { return pJion; }
                set { pJion = value; }
            }
            public string Repeat
            {
                get { return pRepeat; }
                set { pRepeat = value; }
            }
            public bool StartJion
            {
                get { return pStartJion; }
                set { pStartJion = value; }
            }
            public bool ToJion
            {
                get { return pToJion; }
                set { pToJion = value; }
            }



        }
        #endregion

        #region 变量定义

        /// <summary>
        /// Set from GetUnionBoundaryLine only when IsUseBoundary is on; ExamineLineJion projects it
        /// into each feature class's spatial reference and Filter measures error lines against it.
        /// </summary>
        protected IPolyline Boundaryline;//边界剪切线

        /// <summary>
        /// The feature class currently being checked; GetLineBag takes its spatial reference and
        /// the error messages take its name, so it must be assigned before ExamineLineJion runs for
        /// that dataset.
        /// </summary>
        private IFeatureClass chkFeatureClass = null;
        /// <summary>
        /// One merged entry per distinct connection value of the current dataset; IsJion reads it
        /// to test joins with other values, and Pathinfolist clears it when done.
        /// </summary>
        private IList<LineNodeInfo> MergePolylinelist = null;

        #endregion

        #region  核心检查方法

        protected virtual bool LineJionCheckFunc()
        {
            // Prior-check records stay in RecordCollection even on failure, since
            // CheckDataValidity adds them before returning.
            if (!CheckDataValidity())
            {
                return false;
            }
            //判断检查范围是否存在,且获取边界剪切线要素并写入以当前操作ID命名的内存数据集gdb。
            String inboundaryDS = "boundaryDS";//检查范围数据集名
            String boundaryFC = "boundaryFC";
            // Cleared before the boundary branch so a boundary from an earlier run is not used by
            // Filter when IsUseBoundary is off.
            Boundaryline = null;
            if (this.IsUseBoundary)
            {
                // A new file geodatabase name per run: the letter a plus a GUID without hyphens,
                // under TempDirectory, so separate runs do not share a path.
                String inmemworkspacePath = TempDirectory + "\\a" + Guid.NewGuid().ToString().Replace("-", "") + ".gdb";
                // Any failure in getting or exporting the boundary ends the check with false, and
                // Execute then writes the failure notice.
                try
                {
                    Boundaryline = GetUnionBoundaryLine();
                    List<IGeometry> geometryList = new List<IGeometry>() { Boundaryline };

                    FeatureClassUtil.ExportGeometriesToGeodatabase(
                  geometryList, enumWorkspaceType.File,
                   inmemworkspacePath,
                    inboundaryDS,
                    boundaryFC);
                    Log(enumOperatorState.Doing, enumMessageType.Prompt, "获取边界对象成功", 5);
                }
                catch (Exception ex)
                {
                    string str = "获取边界对象失败，检查结束." + ex.Message;
                    Log(enumOperatorState.Error, enumMessageType.Error, str, 95);
                    return false;
                }
            }
            IWorkspace workSpace = null;
            try
            {
                // The factory is unlocked and released right after opening; the workspace itself
                // is released only after all datasets are checked.
                IWorkspaceFactory workspaceFactory = WorkspaceFactoryUtil.CreateFromPath(CurrentCheckDataSource.FullPath);
                workSpace = WorkspaceFactoryExt.OpenWorkspace(workspaceFactory, CurrentCheckDataSource.FullPath);
                WorkspaceFactoryExt.UnLock(workspaceFactory);
                if (workspaceFactory != null)
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(workspaceFactory);
            }
            catch (Exception ex)
            {
                Log(enumOperatorState.Error, enumMessageType.Prompt, ex.Message, 95);
                return false;
            }
            Log(enumOperatorState.Doing, enumMessageType.Prompt, "数据初始化完成，开始检查数据中是否存连通性的错误", 10);
            // Each selected dataset is checked in turn; chkFeatureClass is overwritten on every
            // pass, so later methods always see the dataset in progress.
            foreach (GeoObjectValue.DatasetObjectValue boject in CheckObject.DatasetObjects)
            {
                chkFeatureClass = WorkspaceExt.OpenFeatureClass(workSpace, boject.Name);
                string wherecause = boject.Wherecause;

                // A where clause that selects no features skips the dataset without any record.
                if (!CheckDataWhereClauseValidity(chkFeatureClass, wherecause))
                {
                    continue;
                }
                

                this.ExamineLineJion( chkFeatureClass, wherecause);
               
            }
            Log(enumOperatorState.Doing, enumMessageType.Prompt, "检查结束，下一步记录写入数据库", 95);
           // Returning true means the run finished, not that no gaps were found; the gap records
           // sit in RecordCollection.
           if (workSpace != null)
              
              ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(workSpace); 
            
            
           
            return true;
        }

        //连通性检查核心函数
        private void ExamineLineJion(IFeatureClass featureclass,string wherecause)
        {
            // Reads the selected features into LineNodeInfo entries, merges them per connection
            // value into MergePolylinelist, then passes that list to Pathinfolist, which finds and
            // records the gaps. A missing connection field yields one invalid record and no
            // further work.
            if (featureclass == null)
            {
                return;
            }
            IFields fields = featureclass.Fields;
            int Connectfield = -1;
            try
            {
                Connectfield = fields.FindField(ConnectField);
            }
            catch { }
            if (Connectfield < 0)
            {
                string mess = "属性连通字段设置不正确，无法进行检查。";
                CheckRecord record = CheckRecord.Create(
                    CurrentCheckDataSource, CurrentCheckRule, DRAMELIO.Check.enumRecordType.InvalidRecord,
                    DRAMELIO.Check.enumFaultType.Standard, mess,
                    1, null);
                RecordCollection.Add(record);
                return;
            }


            // Projects the shared boundary line in place into this feature class's spatial
            // reference, so Filter measures distances in the same units as the error lines.
            if (IsUseBoundary)
               Boundaryline.Project((featureclass as IGeoDataset).SpatialReference);
            IQueryFilter queryFilter = new QueryFilterClass();
            queryFilter.WhereClause = wherecause;

            IList<LineNodeInfo> Polylinelist=new List<LineNodeInfo>();
            var cursor = FeatureClassExt.QueryFeature(featureclass, queryFilter, true);
            foreach (IFeature feature in cursor)
            {
                LineNodeInfo info = new LineNodeInfo();
                info.Polyline = feature.ShapeCopy as IPolyline;
                IFields attridutes = featureclass.Fields;
                int attributeindex = -1;
                attributeindex = attridutes.FindField(ConnectField);
                // A DBNull value converts to an empty string, so features with a blank connection
                // value never enter the check.
                string value = feature.get_Value(attributeindex).ToString();
                if (!string.IsNullOrWhiteSpace(value))
                {
                    if (attributeindex != -1)
                    {
                      
                        info.Connect = value;
                    }
                    // The grade is read only when GradeField names a field; empty, "True" and
                    // "False" are switches read by IsJion, so the grade stays empty then. The
                    // grade is trimmed, the repeat value is not.
                    if (!string.IsNullOrWhiteSpace(GradeField) && GradeField != "False" && GradeField != "True")
                    {
                        attributeindex = attridutes.FindField(GradeField);
                        info.Grade = attributeindex >= 0 ? feature.get_Value(attributeindex).ToString().Trim() : "";
                    }
                    else
                    {
                        info.Grade = "";
                    }
                    if (RepeatField != "" && !string.IsNullOrWhiteSpace(RepeatField))
                    {
                        attributeindex = attridutes.FindField(RepeatField);
                        info.Repeat = attributeindex >= 0 ? feature.get_Value(attributeindex).ToString() : "";
                    }
                    else
                    {
                        info.Repeat = "";
                    }
                    Polylinelist.Add(info);
                }
            }
            // Order matters: MergePolylinelist must hold every group of this dataset before
            // Pathinfolist runs, because IsJion compares each part with the other groups.
            MergePolylinelist = GetPolylinelist(Polylinelist);
            Log(enumOperatorState.Doing, enumMessageType.Prompt, "合并线要素成功", 40);
            Pathinfolist(MergePolylinelist);
           
        }
        protected virtual bool CheckDataValidity()
        {
            CheckRecordCollection recordcollectionCheckobject = new CheckRecordCollection();
            GeoObjectValue validCheckObject;
            // Validates the configured check object against the data source; any records it
            // produces are added whatever the result.
            bool CheckResultCheckobject = PriorCheckUtil.CheckGeoObjectValueWithRecords(CurrentCheckDataSource.FullPath, CheckObject,
                                    CurrentCheckDataSource, CurrentCheckRule, ref recordcollectionCheckobject, out validCheckObject, false);
            RecordCollection.Add(recordcollectionCheckobject);
            if (CheckResultCheckobject == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        protected virtual bool CheckDataWhereClauseValidity(IFeatureClass featureClass, string strWhereClause)
        {
            // Counts the features the where clause selects; zero means the dataset has nothing to
            // check.
            int Count = FeatureClassExt.FeatureCountByQueryFilter(featureClass, strWhereClause);
            if (Count == 0)
            {
                return false;
            }
            return true;
        }
        #endregion
        #region 基本工具
        //同一属性值的线要素集合
        private IList<LineNodeInfo> GetPolylinelist(IList<LineNodeInfo> geometrylist)
        {
            // Builds one entry per distinct connection value, in first-seen order, whose polyline
            // is the union of every matching line. With a repeat field set, a line also joins a
            // group when its repeat value lists that code, so one line can count in two groups;
            // for example connection G1 gathers a line whose repeat value is "G101,G1". The
            // group's grade comes from the last line whose own connection value matches, not from
            // a repeat match.
            IList<string> ConnectList = new List<string>();
            IList<LineNodeInfo> polyline = new List<LineNodeInfo>();
            ConnectList.Clear();
            polyline.Clear();
            foreach (LineNodeInfo info in geometrylist)
            {
                 ConnectList.Add(info.Connect);
            }
            IList<string> connects = ConnectList.Distinct().ToList();
            foreach (string connect in connects)
            {
                IList<IGeometry> lines = new List<IGeometry>();
                LineNodeInfo info = new LineNodeInfo();
                string grade = null;
                foreach (LineNodeInfo geom in geometrylist)
                {
                    if (RepeatField != "")
                    {
                        // A code in the repeat field counts only as a whole code, not as part of
                        // a longer one.
                        if (connect == geom.Connect || Regex.IsMatch(geom.Repeat, $@"(?<!\w){Regex.Escape(connect)}(?!\w)"))
                        {
                            lines.Add(geom.Polyline);
                            if (connect == geom.Connect)
                            {
                                grade = geom.Grade;
                            }
                        }
                    }
                    else
                    {
                         if (connect == geom.Connect)
                        {
                            lines.Add(geom.Polyline);
                            grade = geom.Grade;
                        }
                    }
                    
                }
                
                // Lines that match only by attribute are unioned here; whether they actually touch
                // is decided later by splitting this union into parts.
                info.Polyline = GetLineBag(lines);
                info.Connect = connect;//存经进行属性值匹配但几何不一定相连的线
                info.Grade = grade;
                polyline.Add(info);
            }
            return polyline;
        }
        /// <summary>
        /// 将geometrylist中polyline对象合并到一个集合中返回（线对象）
        /// </summary>
        /// <param name="pGeometrylist"></param>
        /// <returns></returns>
        public IPolyline GetLineBag(IList<IGeometry> pGeometrylist)
        {
            // Collects the polylines in a geometry bag that carries the checked feature class's
            // spatial reference, skips any non-polyline geometry, and unions them into one
            // simplified polyline. It depends on chkFeatureClass being set.
            IGeometryCollection geometrycollection = new GeometryBagClass();
           (geometrycollection as IGeometryBag).SpatialReference = (chkFeatureClass as IGeoDataset).SpatialReference;
           foreach (IGeometry geometry in pGeometrylist)
           {
               switch (geometry.GeometryType)
               {
                   case esriGeometryType.esriGeometryPolyline:
                       geometrycollection.AddGeometry(geometry);
                       break;
               }
           }
           ITopologicalOperator pTop = new PolylineClass();
           pTop.ConstructUnion(geometrycollection as IEnumGeometry);
           pTop.Simplify();
           IPolyline poly = pTop as IPolyline;
           return poly;
        }
        /// <summary>
        /// 将多部件线拆分为单部件线的集合
        /// </summary>
        private IGeometryCollection PolylineMultipartToSingle(IGeometryCollection polyline, bool isSimplify)
        {
            // Returns null for a null input; otherwise each path is cloned into its own polyline
            // with the source spatial reference, optionally simplified, and gathered in a geometry
            // bag.
            if (polyline == null) return null;
            IGeometryCollection singles = new GeometryBagClass();
            for (int i = 0; i < polyline.GeometryCount; i++)
            {
                IGeometryCollection single = new PolylineClass();
                // Cloning keeps the new single-part lines independent of the merged polyline they
                // came from.
                single.AddGeometry((polyline.get_Geometry(i) as ESRI.ArcGIS.esriSystem.IClone).Clone() as IGeometry);
                (single as IGeometry).SpatialReference = (polyline as IGeometry).SpatialReference;
                if (isSimplify) (single as ITopologicalOperator).Simplify();
                singles.AddGeometry(single as IGeometry);
            }
            return singles;
        }
        //对线对象进行分解成单部件并存入记录的结构体中
        public void Pathinfolist(IList<LineNodeInfo> pPolylinelist)
        {
            // Splits every merged group into its parts; a group with one part gets no check, while
            // a group with two or more parts is tested by IsJion and reported by GetNoJion. For
            // example a code whose lines union into three separate pieces yields three entries
            // with FeatureID 0, 1 and 2.
            foreach (LineNodeInfo info in pPolylinelist)
            {
                IList<LineNodeInfo> execPolylinelist = new List<LineNodeInfo>();
                string connect = info.Connect;
                string grade = info.Grade;
                IGeometryCollection geometryCollection = PolylineMultipartToSingle(info.Polyline as IGeometryCollection, true);
                if (geometryCollection != null)
                {
                    int geoCount = geometryCollection.GeometryCount;
                    if (geoCount > 1)
                    {
                        for (int i = 0; i < geoCount; i++)
                        {
                            IGeometry geometry = geometryCollection.get_Geometry(i);
                            LineNodeInfo nodeinfo = new LineNodeInfo();
                            nodeinfo.Polyline = geometry as IPolyline;
                            // The index only has to be unique within this group, since IsJion and
                            // the error-line methods only compare parts of the same group.
                            nodeinfo.FeatureID = i;
                            nodeinfo.Connect = connect;
                            nodeinfo.Grade = grade;
                            nodeinfo.Jion = false;
                            nodeinfo.StartJion = false;
                            nodeinfo.ToJion = false;
                            execPolylinelist.Add(nodeinfo);
                        }
                        IsJion(execPolylinelist);
                        GetNoJion(execPolylinelist);
                        execPolylinelist.Clear();
                    }
                }
            }
            // From ExamineLineJion both arguments are the same list, so this ends the shared state
            // for the dataset; it must come after every IsJion call, which reads
            // MergePolylinelist.
            pPolylinelist.Clear();
            MergePolylinelist.Clear();
        }

        //线判断是否相接
        public   void IsJion(IList<LineNodeInfo> pLinelist)
        {
            // Marks, for each part, whether its start and end points lie within DistTolerance of
            // another part of the same group and, depending on GradeField, of another group's
            // whole union. Jion is set only when both ends touch.
            foreach (LineNodeInfo geoA in pLinelist)
            {

                IPoint Frpt = geoA.Polyline.FromPoint;//线起始点
                IPoint Topt = geoA.Polyline.ToPoint;//终点
                string connect = geoA.Connect;
                bool IsStartCon = false;//是否起始点相接
                bool IsEndCon = false;//是否终止点相接
                foreach (LineNodeInfo geoB in pLinelist)
                {
                    // Equal FeatureID means the same part; without this test every endpoint would
                    // touch its own line.
                    if (geoA.FeatureID != geoB.FeatureID)
                    {
                        if (IsPointOnLine(Frpt, geoB.Polyline, DistTolerance))
                        {
                            IsStartCon = true;
                            geoA.StartJion = true;
                        }
                        if (IsPointOnLine(Topt, geoB.Polyline, DistTolerance))
                        {
                            IsEndCon = true;
                            geoA.ToJion = true;
                        }
                    }
                }
                // When GradeField names a field, another group counts only if GradeCompare finds
                // its grade number not greater than this part's; under RN, an S part touching a G
                // line is joined, a G part touching an S line is not. Empty or "True" accepts any
                // other group; "False" takes neither branch, so only parts of the same group
                // count.
                if (!string.IsNullOrWhiteSpace(GradeField) && GradeField != "False" && GradeField != "True")
                {
                    foreach (LineNodeInfo geoB in MergePolylinelist)
                    {
                        if (geoB.Connect != connect)
                        {
                            if (GradeCompare(geoB.Grade, geoA.Grade, GradeField))
                            {
                                if (IsPointOnLine(Frpt, geoB.Polyline, DistTolerance))
                                {
                                    IsStartCon = true;
                                    geoA.StartJion = true;
                                }
                                if (IsPointOnLine(Topt, geoB.Polyline, DistTolerance))
                                {
                                    IsEndCon = true;
                                    geoA.ToJion = true;
                                }
                            }
                        }
                    }
                }
                else if (string.IsNullOrWhiteSpace(GradeField) || GradeField == "True")
                {
                    foreach (LineNodeInfo geoB in MergePolylinelist)
                    {
                        if (geoB.Connect != connect)
                        {
                            if (IsPointOnLine(Frpt, geoB.Polyline, DistTolerance))
                            {
                                IsStartCon = true;
                                geoA.StartJion = true;
                            }
                            if (IsPointOnLine(Topt, geoB.Polyline, DistTolerance))
                            {
                                IsEndCon = true;
                                geoA.ToJion = true;
                            }

                        }
                    }
                }
                if (IsStartCon && IsEndCon)
                {
                    geoA.Jion = true;
                }
            }
        }
        //找出错误定位线
        public void GetNoJion(IList<LineNodeInfo>pList)
        {
            // Gathers the parts of one group whose ends are not both joined. One such part with
            // neither end touching gets a single error line, the shortest endpoint-to-endpoint
            // connector to any other part; one part with only one end loose gets none; two or more
            // go to ErrLineInTwoLine.
            IList<LineNodeInfo> execPolylinelist = new List<LineNodeInfo>();
            IDictionary<double, IPolyline> MinDisDics = new Dictionary<double, IPolyline>();
            IDictionary<double, IPolyline> SumDisDics = new Dictionary<double, IPolyline>();
            string connect = null;//未相接的线标号
            foreach (LineNodeInfo info in pList)
            {
                if (!info.Jion)
                {
                    execPolylinelist.Add(info);
                    connect = info.Connect;
                }
            }
            if (execPolylinelist.Count == 1)//仅存在一段未相接线要素
            {
                if (!execPolylinelist[0].StartJion && !execPolylinelist[0].ToJion)
                {
                    foreach (LineNodeInfo info in pList)
                    {
                        if (execPolylinelist[0].FeatureID != info.FeatureID)
                        {
                            // GetMinlie gives up to four connector lengths per other part; only
                            // the shortest is kept, and a length already in SumDisDics keeps its
                            // first line. Example: connectors of 3, 7, 5 and 9 to one part and 4,
                            // 2, 6 and 8 to another leave keys 3 and 2, so key1 becomes 2.
                            MinDisDics = GetMinlie(execPolylinelist[0], info);
                            if (MinDisDics.Count > 0)
                            {
                                double key = MinDisDics.Keys.Min();//距离最小的值
                                IPolyline errLine = MinDisDics[key];
                                if (!SumDisDics.ContainsKey(key))
                                {
                                    SumDisDics.Add(key, errLine);
                                }
                                MinDisDics.Clear();
                            }
                        }
                    }
                    // Pathinfolist passes only groups of two or more parts, so at least one other
                    // part has been measured here.
                    double key1 = SumDisDics.Keys.Min();
                    IPolyline Merrline = SumDisDics[key1];
                    if (Filter(Merrline))
                    {
                        // SimplifyNetwork runs after Filter; the length test then drops connectors
                        // no longer than DistTolerance, so ends already within tolerance give no
                        // record.
                        Merrline.SimplifyNetwork();
                        if (Merrline.Length > DistTolerance)
                        {
                            string mess = string.Format("检查数据集{1}中{0}未连通", execPolylinelist[0].Connect, (chkFeatureClass as IDataset).Name);
                            CheckRecord record = CheckRecord.Create(
                                CurrentCheckDataSource, CurrentCheckRule, DRAMELIO.Check.enumRecordType.InvalidRecord,
                                DRAMELIO.Check.enumFaultType.Standard, mess,
                                1, Merrline);
                            RecordCollection.Add(record);
                        }
                    }
                    SumDisDics.Clear();
                }
            }
            else if (execPolylinelist.Count > 1)//存在两线要素未相接
            {
                
                ErrLineInTwoLine(execPolylinelist);
                   
            }
        }
        //扩展工具

        //判断点pointA是否处于线pGeo上(容忍度computTor)
        private bool IsPointOnLine(IPoint point, IGeometry pgeo,double Torlerance)
        {
            
            // Touch test used throughout: the point counts as on the line when its shortest
            // distance is at most the tolerance, so a tolerance of 0 demands an exact hit.
            IProximityOperator pProx = pgeo as  IProximityOperator;
           
            double dis = pProx.ReturnDistance(point);
            if (dis <= Torlerance)
            {
                return true;
            }
            else
                return false;
        }
        //对于错误定位线的过滤器
        private bool Filter(IPolyline errline)
        {
            // Returns false, dropping the error, when the line comes within DistTolerance of the
            // boundary or when MaxValue is positive and the line is at least MaxValue long. For
            // example with MaxValue 50 a connector of length 50 is dropped and one of 49.9 is
            // kept; MaxValue 0 turns the length test off.
            bool filterBounary = true, filterLength = true;
            double errorlength = errline.Length;
            if (Boundaryline != null)
            {
                IProximityOperator pProx = Boundaryline as IProximityOperator;
               // Projects the error line in place into the boundary's spatial reference; the same
               // object is later attached to the record, and its length was read before this step.
               errline.Project(Boundaryline.SpatialReference);
                double dis = pProx.ReturnDistance(errline);
                if (dis < DistTolerance)
                {
                    filterBounary = false;
                }
            }
            if (MaxValue > 0 && errorlength >= MaxValue)
            {
                filterLength = false;
            }
            return filterBounary && filterLength;
        }
        //等级匹配
        private bool GradeCompare(string grade1, string grade2,string gradetype)
        {
            // Returns false when grade1 ranks after grade2 and true otherwise, a lower number
            // ranking first. Each grade is read as an integer, else as a member name of the chosen
            // enum, else it keeps the member count as its rank, placing it with the last member.
            int grade1Num = 0;
            int grade2Num = 0;
            string gradeStr1 = grade1;
            string gradeStr2 = grade2;
            string[] gradetypearray;
            bool Iscompare = true;
            // gradetype is the GradeField value itself, so naming the grade field RN switches to
            // road codes: only the first letter is ranked, and both grades must have at least one
            // character.
            if (gradetype == "RN")//道路等级筛选匹配
            {
                 RNType namelist = new RNType();
                 gradetypearray = System.Enum.GetNames(namelist.GetType());
                 grade1Num = gradetypearray.Length;
                 grade2Num = gradetypearray.Length;
                 gradeStr1 = grade1.Substring(0, 1);
                 gradeStr2 = grade2.Substring(0, 1);
            }
            else//河网等级筛选匹配
            {
                RoadGradeType namelist = new RoadGradeType();
                gradetypearray = System.Enum.GetNames(namelist.GetType());
                grade1Num = gradetypearray.Length;
                grade2Num = gradetypearray.Length;
            }
            try
            {
                grade1Num = int.Parse(gradeStr1);
            }
            catch
            {
                if (gradetypearray.Contains(gradeStr1))
                {
                    if (gradetype == "RN")
                    {
                        grade1Num = Convert.ToInt32(Enum.Parse(typeof(RNType), gradeStr1));
                    }
                    else
                    {
                        grade1Num =Convert.ToInt32(Enum.Parse(typeof(RoadGradeType), gradeStr1)) ;
                    }
                }

            }
            try
            {
                grade2Num = int.Parse(gradeStr2);
            }
            catch
            {
                if (gradetypearray.Contains(gradeStr2))
                {
                    if (gradetype == "RN")
                    {
                        grade2Num = Convert.ToInt32(Enum.Parse(typeof(RNType), gradeStr2));
                    }
                    else
                    {
                        grade2Num = Convert.ToInt32(Enum.Parse(typeof(RoadGradeType), gradeStr2));
                    }
                }

            }
            // A tie under RN falls to the remainder after the first letter compared as strings;
            // for example G104 against G012 compares "104" with "012", finds the first greater,
            // and returns false.
            if (grade1Num == grade2Num)
            {
                if (gradetype == "RN")
                {
                    string gradenum1 = grade1.Remove(0, 1);
                    string gradenum2 = grade2.Remove(0, 1);
                    if (string.Compare(gradenum1, gradenum2) > 0)
                    {
                        Iscompare = false;
                    }
                }
            }
            else if (grade1Num > grade2Num)
            {
                Iscompare = false;
            }
            return Iscompare;
        }
        /// <summary>
        /// Builds the four connectors between the endpoints of line1 and line2 (from-from, from-to,
        /// to-from, to-to) keyed by length. A connector whose length is already a key is dropped by
        /// the caught exception, so fewer than four entries can come back.
        /// </summary>
        private IDictionary<double,IPolyline> GetMinlie(LineNodeInfo line1,LineNodeInfo line2)
        {
            IDictionary<double, IPolyline> MinDisDics = new Dictionary<double, IPolyline>();
            IPolyline hjluR = GetPolyline(line1.Polyline.FromPoint, line2.Polyline.FromPoint, line1.Polyline);
            try { MinDisDics.Add(hjluR.Length, hjluR); }
            catch { }
            IPolyline hjluS = GetPolyline(line1.Polyline.FromPoint, line2.Polyline.ToPoint, line1.Polyline);
            try { MinDisDics.Add(hjluS.Length, hjluS); }
            catch { }
            IPolyline hjluT = GetPolyline(line1.Polyline.ToPoint, line2.Polyline.FromPoint, line1.Polyline);
            try { MinDisDics.Add(hjluT.Length, hjluT); }
            catch { }
            IPolyline hjluU = GetPolyline(line1.Polyline.ToPoint, line2.Polyline.ToPoint, line1.Polyline);
            try { MinDisDics.Add(hjluU.Length, hjluU); }
            catch { }
            return MinDisDics;
        }
        
        //根据两点和线要素获取中间线
        private IPolyline GetPolyline(IPoint point1, IPoint point2,IPolyline line)
        {
            // Builds a one-segment polyline from point1 to point2 in the spatial reference of
            // line; its Length is the straight distance the callers use as a dictionary key.
            object Missing = Type.Missing;
            ILine ppline = new LineClass();
            ppline.SpatialReference = line.SpatialReference;
            ppline.PutCoords(point1, point2);
            ISegmentCollection pPath = new PathClass();
            pPath.AddSegment(ppline, ref Missing, ref Missing);
            IGeometryCollection polylineCollection = new PolylineClass();
            (polylineCollection as IPolyline).SpatialReference = line.SpatialReference;
            polylineCollection.AddGeometry(pPath as IGeometry, ref Missing, ref Missing);
            IPolyline DisErrLine = polylineCollection as IPolyline;
            return DisErrLine;
        }
        //两线要素未相接，共4种获取距离计算出错误位置
        public void ErrLineInTwoLine(IList<LineNodeInfo> pList)
        {
            // Finds error lines among two or more unjoined parts of one group. For each part it
            // collects candidate connectors to every other part, keeps the shortest when it beats
            // the gap between joined ends, and for a part with both ends loose adds a second
            // connector at its other end. Each kept line is filtered and recorded under the
            // group's connection value.
            if (pList.Count <= 1)
            {
                return;
            }
            int count = pList.Count - 1;
            IDictionary<double, IPolyline> MinDisDics = new Dictionary<double, IPolyline>();
            IDictionary<double, IPolyline> MinLengthDics = new Dictionary<double, IPolyline>();
            foreach (LineNodeInfo part in pList)
            {
                // -1 marks that no pair in which both parts have a joined end has been met for
                // this part.
                double executeline=-1;//处理错误线前的中间线长度
                foreach (LineNodeInfo information in pList)
                {
                    if (part.FeatureID != information.FeatureID)
                    {
                        // When both parts have a joined end, joined ends and loose ends are
                        // paired: the connector between loose ends is a candidate only when it is
                        // shorter than the one between joined ends.
                        if ((part.StartJion || part.ToJion) && (information.StartJion || information.ToJion))
                        {
                            IPoint spoint;//起始点
                            IPoint epoint;//接头点
                            // spoint is the joined end when the start touches, otherwise the to
                            // end; epoint is always the opposite end. The same choice is made for
                            // the other part below.
                            if (part.StartJion)
                            {
                                spoint = part.Polyline.FromPoint;
                                epoint = part.Polyline.ToPoint;
                            }
                            else
                            {
                                spoint = part.Polyline.ToPoint;
                                epoint = part.Polyline.FromPoint;
                            }
                            IPoint spointz;
                            IPoint epointz;//错误头的起始点与接头点
                            if (information.StartJion)
                            {
                                spointz = information.Polyline.FromPoint;
                                epointz = information.Polyline.ToPoint;
                            }
                            else
                            {
                                spointz = information.Polyline.ToPoint;
                                epointz = information.Polyline.FromPoint;
                            }
                            IPolyline aline = GetPolyline(spoint, spointz,part.Polyline);
                            // executeline keeps the joined-end distance of the last such pair and
                            // later caps which candidate is accepted.
                            executeline = aline.Length;
                            IPolyline bline = GetPolyline(epoint, epointz,part.Polyline);
                            if (aline.Length > bline.Length && !MinLengthDics.ContainsKey(bline.Length))
                            {
                                // Dictionary.Add throws if the same length is already a key, so
                                // ContainsKey is checked first, as in the path below.
                                MinLengthDics.Add(bline.Length, bline);
                            }
                        }
                        else
                        {
                            // If either part has no joined end, the shortest of the four endpoint
                            // connectors is the candidate.
                            IDictionary<double, IPolyline> tempAllDisDics = new Dictionary<double, IPolyline>();
                            tempAllDisDics = GetMinlie(part, information);
                            if (tempAllDisDics.Count > 0)
                            {
                                double key = tempAllDisDics.Keys.Min();//距离最小的值
                                IPolyline errLine = tempAllDisDics[key];
                                if (!MinLengthDics.ContainsKey(key))
                                {
                                    MinLengthDics.Add(key, errLine);
                                }
                                tempAllDisDics.Clear();
                            }
                        }
                    }
                }
                if (MinLengthDics.Count > 0)
                {
                    double key1 = MinLengthDics.Keys.Min();//距离最小的值
                    IPolyline minerrLine = MinLengthDics[key1];
                    bool isconpare = false;
                    // The candidate is kept when it is shorter than the last joined-end distance,
                    // or when no pair set that distance (still -1). Example: joined ends 10 apart
                    // and candidates 4 and 6 keep 4; with joined ends 3 apart, 4 is dropped.
                    if (executeline >0&&key1<executeline)
                    {
                        isconpare = true;
                    }
                    else if (executeline == -1)
                    {
                        isconpare = true;
                    }
                    if (isconpare)
                    {
                        double key = MinLengthDics.Keys.Min();//距离最小的值
                        IPolyline errLine = MinLengthDics[key];
                        if (!MinDisDics.ContainsKey(key))
                        {
                            MinDisDics.Add(key, errLine);
                        }
                        // A part with both ends loose needs a connector at each end: the chosen
                        // line is removed from the candidates, and the end farther from it by d1
                        // and d2 looks for the shortest remaining candidate that touches it.
                        if (!part.StartJion&&!part.ToJion)//即起始点与接头点均为错误点，需要对两个分别处理
                        {
                            MinLengthDics.Remove(key);
                            double d1 = GetDisGeos(part.Polyline.FromPoint, errLine);
                            double d2 = GetDisGeos(part.Polyline.ToPoint, errLine);
                            IPoint Firpoint;//比较起始点与终点谁与错误线距离最近，然后比较错误线的起始点与接头点其中一个点与所有错误线的距离
                            if (d1 > d2)
                            {
                                Firpoint = part.Polyline.FromPoint;
                            }
                            else
                            {
                                Firpoint = part.Polyline.ToPoint;
                            }
                           
                            IDictionary<double, IPolyline> tempMinLengthDics = new Dictionary<double, IPolyline>();
                            GetMinDisDics(Firpoint, MinLengthDics, ref tempMinLengthDics);
                            if (tempMinLengthDics.Count > 0)
                            {
                                if (!MinDisDics.ContainsKey(tempMinLengthDics.Keys.Min()))
                                {
                                    MinDisDics.Add(tempMinLengthDics.Keys.Min(), tempMinLengthDics[tempMinLengthDics.Keys.Min()]);
                                }
                            }

                        }
                    }
                   
                    // Candidates are per part, so they are cleared before the next part;
                    // MinDisDics keeps results for the whole group, keyed by length, so equal
                    // lengths collapse to one record.
                    MinLengthDics.Clear();
                }
            }
            //对MinDisDics进行
            foreach (KeyValuePair<double, IPolyline> keyValue in MinDisDics)
                {
                    double distance = keyValue.Key;
                    IPolyline errLine = keyValue.Value;
                    // Same tail as GetNoJion: filtered, simplified, then recorded only when longer
                    // than DistTolerance; every part shares one connection value, so pList[0]
                    // names the group.
                    if (Filter(errLine))
                    {
                        errLine.SimplifyNetwork();
                        if (errLine.Length > DistTolerance)
                        {
                            string mess = string.Format("检查数据集{0}中{1}未连通", (chkFeatureClass as IDataset).Name, pList[0].Connect);
                            CheckRecord record = CheckRecord.Create(
                                CurrentCheckDataSource, CurrentCheckRule, DRAMELIO.Check.enumRecordType.InvalidRecord,
                                DRAMELIO.Check.enumFaultType.Standard, mess,
                                1, errLine);
                            RecordCollection.Add(record);
                        }

                    }
                }
        }
        //获取两个图形要素间的距离
        private double GetDisGeos(IGeometry geo1, IGeometry geo2)
        {
            // Shortest distance between the two geometries, taken from the first one's proximity
            // operator.
            IProximityOperator pProx = geo1 as IProximityOperator;
            double dis = pProx.ReturnDistance(geo2);
            return dis;
        }
        //判断线pt是否处于线pdics中，如果存在则添加到minDispd
        public void GetMinDisDics(IPoint pt,IDictionary<double, IPolyline> pdics,ref IDictionary<double, IPolyline> mindic)
        {
            // Tries candidates from shortest up: the first whose line passes within DistTolerance
            // of pt is added to mindic; each candidate that misses is removed from pdics, which
            // the caller shares, and the search recurses until one hits or pdics is empty.
            if (pdics.Count > 0)
            {
                double dis = pdics.Keys.Min();//距离最小的值
                IPolyline errLine = pdics[dis];
                if (IsPointOnLine(pt,errLine,DistTolerance))
                {
                    mindic.Add(dis, errLine);
                }
                else
                {
                    pdics.Remove(dis);
                    GetMinDisDics(pt, pdics, ref mindic);
                }
            }
        }



        #endregion
        #region  基础检查方法

       
        /// <summary>
        /// Valid exactly when the rule's parameters parse; the data source collection is not
        /// inspected here.
        /// </summary>
        public override bool CheckRuleValidity(ICheckRule checkRule,
            ICheckDataSourceCollection checkDataSourceCollection,
            out string error_msg)
        {
            //基础检查，参数有效性
            if (this.ParseRuleParameter(checkRule, out error_msg))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        
        //执行数据检查
        public override void Execute(
            DRAMELIO.Check.ICheckDataSource checkDataSource, 
            DRAMELIO.Check.ICheckDataSourceCollection checkDataSources, 
            DRAMELIO.Check.ICheckRuleCollection ruleCollection)
        {
            // Runs the check once per rule in the collection, each with an empty RecordCollection.
            // A rule whose parameters do not parse is logged and skipped with nothing written.
            this.RecordCollection.Clear();

            #region 准备检查参数,更新当前检查数据源
            foreach (ICheckRule checkRule in ruleCollection)
            {
                bool Executeresult = true;
                string error_msg;
                if (this.ParseRuleParameter(checkRule, out error_msg))
                {
                    this.CurrentCheckRule = checkRule;
                    this.CurrentCheckDataSource = checkDataSource;
                    this.RecordCollection.Clear();
                    // The parsed parameters must be in place before this call, since the check
                    // reads them through the properties.
                    Executeresult = LineJionCheckFunc();
                }
                else
                {
                    this.Log(this.CurrentCheckDataSource, checkRule,
                        enumOperatorState.Error, enumMessageType.Error,
                        error_msg, 100);
                    continue;
                }
                if (Executeresult)
                {

                    // A finished run with no gaps still writes one notice record, so every
                    // successful rule leaves output.
                    if (this.RecordCollection.RecordCount == 0)
                    {
                        string mess = "没有错误";
                        CheckRecord record = CheckRecord.Create(
                            CurrentCheckDataSource, CurrentCheckRule, DRAMELIO.Check.enumRecordType.RuleNotice,
                            DRAMELIO.Check.enumFaultType.Standard, mess,
                            0, null);
                        RecordCollection.Add(record);
                    }
                    
                    this.CheckRecordWriter.Write(this.RecordCollection);
                    this.RecordCollection.Clear();
                    this.Log(this.CurrentCheckDataSource, this.CurrentCheckRule,
                  enumOperatorState.Done, enumMessageType.Prompt,
                       "连通性检查结束", 100);

                }
                else
                {
                    // On failure a generic notice is added only when nothing else was recorded,
                    // such as the prior-check records.
                    if (this.RecordCollection.RecordCount == 0)
                    {
                        string mess = "检查异常结束，请参考日志获取异常信息";
                        CheckRecord record = CheckRecord.Create(
                            CurrentCheckDataSource, CurrentCheckRule, DRAMELIO.Check.enumRecordType.RuleNotice,
                            DRAMELIO.Check.enumFaultType.Standard, mess,
                            1, null);
                        RecordCollection.Add(record);
                    }
                    
                    this.CheckRecordWriter.Write(this.RecordCollection);
                    this.RecordCollection.Clear();
                }
            }
            #endregion
        }

        #endregion


        #region 属性

        /// <summary>
        /// 接受参数设置的检查对象
        /// </summary>        
        [Parameter("检查对象", typeof(GeoObjectValue), "常规设置", "需要进行检查的数据集",
         enumParameterType.GeoObject,
          CategoryDisplayOrder = 1,
         DisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.FeatureClass)]
        public GeoObjectValue CheckObject { get; set; }


        /// <summary>
        // 连通性容忍精度
        /// </summary>
        [ParameterAttribute("连通性容忍精度", typeof(double), "常规设置",
            "在连通性容忍精度范围内的要素判断为相连，" +
            "否则判断为不相连(1米=0.00001度)。",
            enumParameterType.String,
            CategoryDisplayOrder = 1,
            DisplayOrder = 2)
        ]
        [ParameterDefaultValue(0D)]
        public double DistTolerance { get; set; }

        /// <summary>
        // 设置连通性需要匹配的属性
        /// </summary>
        [ParameterAttribute("属性连通字段", typeof(string), "常规设置",
            "设置连通性需要匹配的属性字段。",
            enumParameterType.String,
            CategoryDisplayOrder = 1,
            DisplayOrder = 3)
        ]
        [ParameterDefaultValue("RN")]
        public string ConnectField { get; set; }

        
        /// <summary>
        // 设置道路或河流的等级字段，当该参数设置为等级字段时低等级线路（河流）连接到高等级线路（河流）也为连通，如果参数为空或True，不考虑高低等级，线路（河流）连接到任意一条线路（河流）都为连通；如果参数为False，线路（河流）连接到和设置的属性连通字段不同的线路（河流）则为不连通。
        /// </summary>
        [ParameterAttribute("等级字段", typeof(string), "常规设置",
            "设置道路或河流的等级字段，当该参数设置为等级字段时低等级线路（河流）连接到高等级线路（河流）也为连通，" +
            "如果参数为空或True，不考虑高低等级，线路（河流）连接到任意一条线路（河流）都为连通；" +
            "如果参数为False，线路（河流）连接到和设置的属性连通字段不同的线路（河流）则为不连通。",
            enumParameterType.String,
            CategoryDisplayOrder = 1,
            DisplayOrder = 4)
        ]
        [ParameterDefaultValue("RTEG")]
        public string GradeField { get; set; }
        /// <summary>
        // 设置道路或河流的重复字段
        /// </summary>
        [ParameterAttribute("重复字段", typeof(string), "常规设置",
            "设置道路或河流的重复字段，参数可为空。",
            enumParameterType.String,
            CategoryDisplayOrder = 1,
            DisplayOrder = 5)
        ]
        [ParameterDefaultValue("")]
        public string RepeatField { get; set; }

        /// <summary>
        // 设置是不对错误定位线进行过滤，当大于此值时进行过滤
        /// </summary>
        [ParameterAttribute("错误过滤阈值", typeof(double), "常规设置",
            "当错误定位线的长度大于此值时，过滤此错误",
            enumParameterType.String,
            CategoryDisplayOrder = 1,
            DisplayOrder = 6)
        ]
        [ParameterDefaultValue(0D)]
        public Double MaxValue { get; set; }

        /// <summary>
        /// 是否使用边界检查
        /// 如果使用边界，忽略与边界相交的连通性错误；
        /// 不使用边界，直接进行检查
        /// </summary>
        [ParameterAttribute("是否使用边界", typeof(bool), "常规设置",
            "是否使用边界检查\r\n" +
            "如果使用边界，忽略与边界相交的连通性错误；\r\n" +
            "不使用边界，直接进行检查",
            enumParameterType.String,
            CategoryDisplayOrder = 1,
            DisplayOrder = 7)
        ]
        [ParameterDefaultValue(true)]
        public override bool IsUseBoundary { get; set; }

        #endregion

    }
}
