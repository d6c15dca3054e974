/*
 * Pairs features of a check layer with features of a standard (reference) layer by location, then
 * compares matched pairs by attribute values and by geometry, adding each discrepancy as a
 * CheckRecord to a collection the caller passes in. FilterFeatureClass and CreateFilterGeometry
 * narrow the candidate features. MatchFeature and MatchFeatureOnSelectionSet pair features by
 * running GeometryAtSameLocation in both directions; it dispatches by geometry type to a
 * SpatialLocationTool. CheckOneFeature compares field values through ValueEqualedAtIndex, and
 * GeometryEachCover tests mutual cover through a SpatialRelationalTool, reporting difference
 * pieces. The check data and rule given to the constructor stamp every record, and many methods
 * project or simplify the geometries handed to them in place.
 */
using System;
using System.Linq ;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace DRAMELIO.Check.ValueOrLocationContrast
{
    /// <summary>
    /// 对照检查的工具类，用于实现两集合要素的匹配 以及 几何坐标的对比
    /// </summary>
    public class ContrastChkTool
    {
        private const int M_PRECISION = 1000000000;//系统默认的精度
        /// <summary>
        /// Performs the location tests behind GeometryAtSameLocation; each of its methods takes the
        /// rate tolerance by ref and may change it.
        /// </summary>
        private SpatialLocationTool m_LocationChkTool = null;           // 定位检查工具
        /// <summary>
        /// Performs the containment tests (point on point, line on line, area in area) used by
        /// GeometryEachCover and its helpers.
        /// </summary>
        private SpatialRelationalTool m_RelationChkTool = null;			// 空间关系检查工具
        /// <summary>
        /// Must be assigned by the caller before GetFeatureDes can return a description; while it
        /// is null that method returns null.
        /// </summary>
        public IWorkspaceDomains m_StdWorkSpaceDomains = null;
        /// <summary>
        /// Check and standard feature class names, filled only when the constructor receives a
        /// parameter; otherwise they stay empty and the record descriptions show empty brackets.
        /// </summary>
        private string m_ChkFeatCsName = string.Empty;
        private string m_StdFeatCsName = string.Empty;
        private List<string> m_DefaultFieldValues = null;
        //集合结果保存
        private IList<string> ChkRNs = new List<string>();
        /// <summary>
        /// Initialised true and never assigned elsewhere in this class, so the match methods keep
        /// every top-rated standard OID; the branch that reports ambiguous matches runs only when
        /// this is false.
        /// </summary>
        private bool tmultiMatch = true;

        /// <summary>
        /// Check data source and rule passed to every CheckRecord.Create call, so every record
        /// produced here belongs to the data and rule given at construction.
        /// </summary>
        private ICheckDataSource CurrentCheckData = null;
        private ICheckRule CurrentCheckRule = null;

        /// <summary>
        /// 视为无值的默认字段值
        /// </summary>
        public static string[] DEFAULT_VALUES = new string[] { "/", "\\", "-", "", "-7777", "-7777777", "-77777777", "-8888", "-8888888", "-88888888", "-9999", "-99999999", "-9999999" };

        #region 初始化

        /// <summary>
        /// 检查工具类的初始化
        /// </summary>
        /// <param name="pcheckData">检查数据源。用于创建检查记录 CheckRecord</param>
        /// <param name="pcheckRule">检查规则 。用于创建检查记录 CheckRecord</param>
        /// <param name="pCheckParam">检查参数。本类可以为null</param>
        public ContrastChkTool(ICheckDataSource pcheckData, ICheckRule pcheckRule, ValueCheckParam pCheckParam = null)
        {
            //数据检查中初始化
            CurrentCheckData = pcheckData;
            CurrentCheckRule = pcheckRule;
            // Both helper tools are created here, and every location and cover test depends on
            // them, so these methods need an instance built through this constructor.
            m_LocationChkTool = new SpatialLocationTool();
            m_RelationChkTool = new SpatialRelationalTool();

            // A placeholder list kept apart from DEFAULT_VALUES; it also holds an underscore,
            // which DEFAULT_VALUES does not.
            m_DefaultFieldValues = new List<string>();
            m_DefaultFieldValues.Add("\\");
            m_DefaultFieldValues.Add("/");
            m_DefaultFieldValues.Add("-");
            m_DefaultFieldValues.Add("_");
            m_DefaultFieldValues.Add("-9999");

            //特征匹配检查结果的初始化
            if (pCheckParam != null)
            {
                // When a parameter is passed, both feature classes must be set, because a null
                // class makes the Name access throw; the names only label record descriptions.
                m_ChkFeatCsName = (pCheckParam.ChkFeatureClass as IDataset).Name;
                m_StdFeatCsName = (pCheckParam.StdFeatureClass as IDataset).Name;
            }
        }
        #endregion

        #region 要素匹配、几何比对

        /// <summary>
        /// 要素匹配。根据集合要素的空间关系和精度进行匹配
        /// </summary>
        /// <param name="pChkFeatList">需要检查的要素集合</param>
        /// <param name="pStdFeatList">标准要素集合，参考比较的目标</param>
        /// <param name="pVChkPar">检查参数，包含容差距离、阈值比率及可匹配字段列表</param>
        /// <param name="pChkRCol">核查记录集合，用于保存匹配时产生的错误</param>
        /// <returns>匹配结果。Key为用于检查的要素的OID；Value为匹配上的参考层相应要素的OID；</returns>
        public Dictionary<int, object> MatchFeature(List<IFeature> pChkFeatList, List<IFeature> pStdFeatList, ValueCheckParam pVChkPar, CheckRecordCollection pChkRCol)
        {
            // Read once per call: DistTolerance feeds every location test, RateTolerance seeds
            // each pair's ref rate, and the optional field list decides which unmatched features
            // get reported.
            double pDistTolerance = pVChkPar.DistTolerance;
            double pRateTolerance = pVChkPar.RateTolerance;
            List<string> pExsistFieldNames = pVChkPar.ExsistFieldNames;

            // The result's values are either an int standard OID or a List<int>, so callers must
            // test the type. The rate map is reused for every check feature and cleared at the
            // start of each pass.
            Dictionary<int, object> pMatchList = new Dictionary<int, object>();                             //匹配上的字典
            Dictionary<int, double> pMatchListRate = new Dictionary<int, double>();                         //匹配上的字典的匹配系数
            foreach (IFeature pChkFeature in pChkFeatList)
            {
                // pListRater tracks the highest rate among accepted standard features for the
                // current check feature and starts at 0 for each one.
                pMatchListRate.Clear();
                double pListRater = 0;
                int pChkOID = pChkFeature.OID;
                foreach (IFeature pStdFeature in pStdFeatList)
                {
                    // Each pair starts from the configured rate, because the location tools may
                    // overwrite the ref argument.
                    double pRateTolerance1 = pRateTolerance;
                    //坐标换算到统一坐标系
                    pStdFeature.Shape.Project(pChkFeature.Shape.SpatialReference);
                    // The standard shape is projected into the check shape's reference and stamped
                    // with it, so the Disjoint and location tests compare coordinates in one
                    // system.
                    pStdFeature.Shape.SpatialReference = pChkFeature.Shape.SpatialReference;

                    //空间关系判断
                    IRelationalOperator relationalOp = pChkFeature.Shape as IRelationalOperator;
                    // Disjoint pairs without a point shape are skipped before the more costly
                    // location test runs.
                    if (pChkFeature.Shape.GeometryType != esriGeometryType.esriGeometryPoint && pStdFeature.Shape.GeometryType != esriGeometryType.esriGeometryPoint
                        && relationalOp.Disjoint(pStdFeature.Shape)) continue;
                    // An exception from either test, including the unsupported-type exception
                    // thrown by GeometryAtSameLocation, drops only this pair; the loop continues
                    // with the next standard feature.
                    try
                    {
                        // A pair is accepted only if the test passes in both directions. Because
                        // the rate is reset before the second call, the stored rate is the value
                        // left by the standard-to-check call; e.g. with RateTolerance 0.8, a
                        // second call that leaves 0.93 stores 0.93.
                        bool bl = GeometryAtSameLocation(pChkFeature.Shape, pStdFeature.Shape, pDistTolerance, ref pRateTolerance1);
                        pRateTolerance1 = pRateTolerance;
                        bool bl2 = GeometryAtSameLocation(pStdFeature.Shape, pChkFeature.Shape, pDistTolerance, ref pRateTolerance1);

                        if (bl && bl2)
                        {
                            //匹配上的字典的匹配系数 key为要素的OID的标准要素,Value为匹配阈值
                            pMatchListRate.Add(pStdFeature.OID, pRateTolerance1);
                            // Ties are kept: >= leaves pListRater at the shared value, and the
                            // filtering below keeps every OID whose rate equals it.
                            if (pRateTolerance1 >= pListRater) pListRater = pRateTolerance1;
                        }
                    }
                    catch
                    {
                    }
                }
                // With no accepted standard feature, a record is raised for each listed field
                // holding a real value. Blank text, DBNull (whose text is empty) and the
                // backslash, slash and dash placeholders are ignored. If the field list is null,
                // control falls to the else branch with an empty rate map and nothing is recorded.
                if (pMatchListRate.Count == 0 && pExsistFieldNames != null)
                {
                    foreach (string fieldName in pExsistFieldNames)
                    {
                        int idx = pChkFeature.Fields.FindField(fieldName);
                        if (idx > -1 && pChkFeature.get_Value(idx) != null)
                        {
                            string value = pChkFeature.get_Value(idx).ToString();
                            if (!string.IsNullOrWhiteSpace(value) && value != "\\" && value != "/" && value != "-")
                            {
                                // The description carries the check OID, the field name and its
                                // text value, and the record is located on a copy of the check
                                // shape.
                                string strDescript = string.Format("要素(FID={0})字段{1}值为{2},但是无标准数据匹配", pChkFeature.OID, fieldName, value);
                                //注意：错误的几何结果与检查特征的几何值相同
                                var chkRecord = CheckRecord.Create(CurrentCheckData, CurrentCheckRule, enumRecordType.ExceptionType, enumFaultType.Property, strDescript,
                                    1, pChkFeature.ShapeCopy);
                                pChkRCol.Add(chkRecord);
                            }
                        }
                    }
                }
                else
                {
                    //若多数据集匹配数量为1条，则直接将匹配上的数据插入匹配字典中
                    if (pMatchListRate.Count == 1)
                    {
                        // A single accepted standard feature is stored as a bare int OID whatever
                        // its rate; Add throws if the same check OID appears twice in
                        // pChkFeatList.
                        pMatchList.Add(pChkOID, pMatchListRate.Keys.ElementAt(0));
                    }
                    //若大于1条，则插入
                    else if (pMatchListRate.Count > 1)
                    {
                        // Example: rates {5: 0.8, 9: 0.95, 12: 0.95} give pListRater 0.95, so OIDs
                        // 9 and 12 are kept. Below 1, tmultiMatch decides the outcome; at 1 or
                        // above, all top-rated OIDs are stored as a list regardless.
                        if (pListRater < 1)
                        {
                            if (tmultiMatch)//保留多变多
                            {
                                // In keep-all mode every OID at the top rate goes into a
                                // List<int>, even when only one qualifies.
                                var Lists = new List<int>();
                                foreach (int stdOID in pMatchListRate.Keys)
                                {
                                    if (pMatchListRate[stdOID] >= pListRater)
                                        Lists.Add(stdOID);
                                }
                                pMatchList.Add(pChkOID, Lists);
                            }
                            else //消除多变多
                            {
                                var Lists = new List<int>();
                                foreach (int stdOID in pMatchListRate.Keys)
                                {
                                    if (pMatchListRate[stdOID] >= pListRater)
                                        Lists.Add(stdOID);
                                }

                                // Only when exactly one OID holds the top rate is it stored as an
                                // int; a tie yields a manual-review record on the check shape and
                                // no entry for this check feature.
                                if (Lists.Count == 1)
                                {
                                    pMatchList.Add(pChkOID, Lists[0]);
                                }
                                else
                                {
                                    var chkRecord = CheckRecord.Create(CurrentCheckData, CurrentCheckRule, enumRecordType.ExceptionType, enumFaultType.Property, "数据匹配到多个标准数据, 请人工核查",
                                        1, pChkFeature.Shape);
                                    pChkRCol.Add(chkRecord);
                                }
                                Lists.Clear();
                            }
                        }
                        else
                        {
                            // Same selection as the keep-all branch, so a top rate of 1 or more
                            // always produces a List<int> value.
                            var Lists = new List<int>();
                            foreach (int stdOID in pMatchListRate.Keys)
                            {
                                if (pMatchListRate[stdOID] >= pListRater)
                                    Lists.Add(stdOID);

                            }
                            pMatchList.Add(pChkOID, Lists);
                        }

                    }
                }

               
            }
            // Check features that matched nothing, or whose tie was reported, are absent from the
            // returned map.
            return pMatchList;
        }

        /// <summary>
        /// 要素匹配。根据集合要素的空间关系和精度进行匹配
        /// </summary>
        /// <param name="pChkSelectionSet">需要检查的要素选择集</param>
        /// <param name="pStdSelectionSet">标准要素选择集，参考比较的目标</param>
        /// <param name="pVChkPar">检查参数，包含要素类、容差距离、阈值比率及可匹配字段列表</param>
        /// <param name="pChkRCol">核查记录集合</param>
        /// <returns>匹配结果。Key为用于检查的要素的OID；Value为匹配上的参考层相应要素的OID；</returns>
        public Dictionary<int, object> MatchFeatureOnSelectionSet(ISelectionSet pChkSelectionSet, ISelectionSet pStdSelectionSet,
            ValueCheckParam pVChkPar, ICheckRecordCollection pChkRCol)
        {
            // Same matching rules as MatchFeature, but features are read by OID from the
            // parameter's feature classes, which must be the classes behind the two selection
            // sets.
            double pDistTolerance = pVChkPar.DistTolerance;
            double pRateTolerance = pVChkPar.RateTolerance;
            List<string> pExsistFieldNames = pVChkPar.ExsistFieldNames;

            Dictionary<int, object> pMatchList = new Dictionary<int, object>();                             //匹配上的字典
            Dictionary<int, double> pMatchListRate = new Dictionary<int, double>();                         //匹配上的字典的匹配系数
            // An empty check selection returns an empty map without reading the standard
            // selection.
            if (pChkSelectionSet.Count > 0)
            {
                IEnumIDs pChkFeatOIDs = pChkSelectionSet.IDs;
                pChkFeatOIDs.Reset();
                int chkOID;
                // IEnumIDs.Next returns -1 after the last ID; the Reset above starts enumeration
                // from the first ID.
                while ((chkOID = pChkFeatOIDs.Next()) != -1)
                {
                    pMatchListRate.Clear();
                    double pListRater = 0;

                    IFeature pChkFeature = pVChkPar.ChkFeatureClass.GetFeature(chkOID);

                    // The standard ID enumerator is fetched and reset for each check feature, and
                    // every standard feature is read again with GetFeature, so cost grows with the
                    // product of the two selection counts.
                    IEnumIDs pStdFeatOIDs = pStdSelectionSet.IDs;
                    pStdFeatOIDs.Reset();
                    int stdOID;
                    while ((stdOID = pStdFeatOIDs.Next()) != -1)
                    {
                        double pRateTolerance1 = pRateTolerance;
                        IFeature pStdFeature = pVChkPar.StdFeatureClass.GetFeature(stdOID);
                        //坐标换算到统一坐标系
                        pStdFeature.Shape.Project(pChkFeature.Shape.SpatialReference);
                        // Projection aligns the standard shape with the check shape before the
                        // Disjoint and location tests.
                        pStdFeature.Shape.SpatialReference = pChkFeature.Shape.SpatialReference;

                        //空间关系判断
                        if (pChkFeature.Shape.GeometryType != esriGeometryType.esriGeometryPoint && pStdFeature.Shape.GeometryType != esriGeometryType.esriGeometryPoint)
                        {
                            IRelationalOperator relationalOp = pChkFeature.Shape as IRelationalOperator;
                            // The Disjoint shortcut is skipped whenever either shape is a point,
                            // so points always reach the location tests and depend on the distance
                            // tolerance.
                            if (relationalOp.Disjoint(pStdFeature.Shape)) continue;
                        }

                        try
                        {
                            // Both directions must pass; the rate kept is the value left by the
                            // second call, as in MatchFeature.
                            bool bl = GeometryAtSameLocation(pChkFeature.Shape, pStdFeature.Shape, pDistTolerance, ref pRateTolerance1);
                            pRateTolerance1 = pRateTolerance;
                            bool bl2 = GeometryAtSameLocation(pStdFeature.Shape, pChkFeature.Shape, pDistTolerance, ref pRateTolerance1);

                            if (bl && bl2)
                            {
                                //匹配上的字典的匹配系数 key为要素的OID的标准要素,Value为匹配阈值
                                pMatchListRate.Add(pStdFeature.OID, pRateTolerance1);
                                if (pRateTolerance1 >= pListRater) pListRater = pRateTolerance1;
                            }
                        }
                        catch
                        {
                        }
                    }

                    // Unmatched check features with a real value in any listed field are reported;
                    // unlike MatchFeature, the record takes Shape rather than ShapeCopy.
                    if (pMatchListRate.Count == 0 && pExsistFieldNames != null)
                    {
                        foreach (string fieldName in pExsistFieldNames)
                        {
                            int idx = pChkFeature.Fields.FindField(fieldName);
                            if (idx > -1 && pChkFeature.get_Value(idx) != null)
                            {
                                string value = pChkFeature.get_Value(idx).ToString();
                                if (!string.IsNullOrWhiteSpace(value) && value != "\\" && value != "/" && value != "-")
                                {
                                    string strDescript = string.Format("要素(FID={0})字段{1}值为{2},但是无标准数据匹配", pChkFeature.OID, fieldName, value);
                                    //注意：错误的几何结果与检查特征的几何值相同
                                    var chkRecord = CheckRecord.Create(CurrentCheckData, CurrentCheckRule, enumRecordType.ExceptionType, enumFaultType.Property, strDescript,
                                        1, pChkFeature.Shape);
                                    pChkRCol.Add(chkRecord);
                                }
                            }
                        }
                    }
                    else
                    {
                        //若多数据集匹配数量为1条，则直接将匹配上的数据插入匹配字典中
                        if (pMatchListRate.Count == 1)
                        {
                            // One accepted standard feature is stored as an int OID.
                            pMatchList.Add(chkOID, pMatchListRate.Keys.ElementAt(0));
                        }
                        //若大于1条，则插入
                        else if (pMatchListRate.Count > 1)
                        {
                            if (pListRater < 1)
                            {
                                if (tmultiMatch)//保留多变多
                                {
                                    var Lists = new List<int>();
                                    // Keeps every standard OID whose rate equals the top rate
                                    // found for this check feature.
                                    foreach (int matchedOID in pMatchListRate.Keys)
                                    {
                                        if (pMatchListRate[matchedOID] >= pListRater)
                                            Lists.Add(matchedOID);
                                    }
                                    pMatchList.Add(chkOID, Lists);
                                }
                                else //消除多变多
                                {
                                    var Lists = new List<int>();
                                    foreach (int matchedOID in pMatchListRate.Keys)
                                    {
                                        if (pMatchListRate[matchedOID] >= pListRater)
                                            Lists.Add(matchedOID);
                                    }

                                    // A tie at the top rate outside keep-all mode yields a
                                    // manual-review record in place of a result entry.
                                    if (Lists.Count == 1)
                                    {
                                        pMatchList.Add(chkOID, Lists[0]);
                                    }
                                    else
                                    {
                                        var chkRecord = CheckRecord.Create(CurrentCheckData, CurrentCheckRule, enumRecordType.ExceptionType, enumFaultType.Property, "数据匹配到多个标准数据, 请人工核查",
                                            1, pChkFeature.Shape);
                                        pChkRCol.Add(chkRecord);
                                    }
                                    Lists.Clear();
                                }
                            }
                            else
                            {
                                var Lists = new List<int>();
                                foreach (int matchedOID in pMatchListRate.Keys)
                                {
                                    if (pMatchListRate[matchedOID] >= pListRater)
                                        Lists.Add(matchedOID);

                                }
                                // At a top rate of 1 or more the tied OIDs are stored as a list,
                                // even when there is only one.
                                pMatchList.Add(chkOID, Lists);
                            }
                        }
                    }

                }
            }
            // A check OID missing from the map either had no accepted standard feature or had an
            // unresolved tie.
            return pMatchList;
        }

        /// <summary>
        /// 根据需要匹配的要素集合生成过滤集合的几何以过滤全数据中参与匹配可能性小的要素
        /// </summary>
        /// <param name="pFeatList">需要过滤的要素集合</param>
        /// <param name="pRefGeometryType">参考几何的几何类型</param>
        /// <param name="pChkGeometryType">当前检查集合的几何类型</param>
        /// <param name="pDistTol">容差距离</param>
        /// <returns>创建的几何，若创建失败则返回null</returns>
        public IGeometryBag CreateFilterGeometry(List<IFeature> pFeatList, esriGeometryType pRefGeometryType, esriGeometryType pChkGeometryType, double pDistTol)
        {
            // Any failure outside the per-feature try ends in the outer catch and returns null,
            // including an empty pFeatList, where pFeatList[0] throws.
            try
            {
                IGeometryBag geometryBag = new GeometryBagClass();
                // The empty bag is projected to the first feature's reference before any shape is
                // added.
                geometryBag.Project(pFeatList[0].Shape.SpatialReference);

                foreach (IFeature pFeature in pFeatList)
                {
                    // If simplify or buffer throws, the unbuffered shape is added instead, so one
                    // bad feature does not drop out of the filter.
                    try
                    {
                        // Buffering happens only when neither the reference type nor the check
                        // type is polygon; otherwise the raw shape is added. Example: point check
                        // features against a line reference with pDistTol 5 add a 5-unit buffer
                        // around each point.
                        if (pRefGeometryType != esriGeometryType.esriGeometryPolygon && pChkGeometryType != esriGeometryType.esriGeometryPolygon)
                        {
                            ITopologicalOperator2 topolog = pFeature.Shape as ITopologicalOperator2;
                            // IsKnownSimple is cleared so Simplify does not skip the shape as
                            // already simple, and Buffer then works on the simplified geometry.
                            topolog.IsKnownSimple = false;
                            topolog.Simplify();

                            IGeometry geomBuffer = topolog.Buffer(pDistTol);
                            (geometryBag as IGeometryCollection).AddGeometry(geomBuffer, Type.Missing, Type.Missing);
                        }
                        else
                        {
                            (geometryBag as IGeometryCollection).AddGeometry(pFeature.Shape, Type.Missing, Type.Missing);
                        }
                    }
                    catch
                    {
                        //当前记录先加载
                        (geometryBag as IGeometryCollection).AddGeometry(pFeature.Shape, Type.Missing, Type.Missing);
                    }
                }

                //创建空间索引
                if (geometryBag != null && !geometryBag.IsEmpty)
                {
                    // Indexing is enabled and the index marked for rebuilding so spatial queries
                    // against the bag see its current contents; a bag left empty returns null
                    // instead.
                    ISpatialIndex spatialIndex = geometryBag as ISpatialIndex;
                    spatialIndex.AllowIndexing = true;
                    spatialIndex.Invalidate();
                    return geometryBag;
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 根据过滤条件过滤要素类，返回要素集合
        /// </summary>
        /// <param name="featureCs">需要过滤的要素类</param>
        /// <param name="filterString">该要素的过滤字符串</param>
        /// <param name="filterGeometry">该要素的过滤器 几何对象</param>
        /// <returns>要素集合要素类</returns>
        public List <IFeature> FilterFeatureClass(IFeatureClass featureCs, string filterString, IGeometry filterGeometry)
        {
            try
            {
                ISpatialFilter spatialFilter = new SpatialFilterClass();
                spatialFilter.Geometry = filterGeometry;
                // Square brackets become single quotes, so a clause written as NAME = [A1] is sent
                // as NAME = 'A1'; a blank filter string is passed through unchanged.
                if (!string.IsNullOrWhiteSpace(filterString))
                {
                    filterString = filterString.Replace("[", "'");
                    filterString = filterString.Replace("]", "'");
                }
                spatialFilter.WhereClause = filterString;
                // Features are selected when they intersect the supplied geometry and satisfy the
                // where clause.
                spatialFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;

                // The cursor is non-recycling, so each returned IFeature is a separate object that
                // stays valid in the list after the cursor moves on.
                IFeatureCursor featureCursor = featureCs.Search(spatialFilter, false);
                IFeature pFeature = featureCursor.NextFeature();
                List<IFeature> pFeatList = new List<IFeature>();
                while (pFeature != null)
                {
                    pFeatList.Add(pFeature);
                    pFeature = featureCursor.NextFeature();
                }
                // Only the cursor is released; the collected features stay with the caller.
                ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(featureCursor);
                GC.Collect();
                return pFeatList;
            }
            catch (Exception e)
            {
                // Any error is rethrown as a plain Exception whose text carries only the original
                // message.
                throw new Exception("过滤要素时出现异常!\n异常信息:" + e.Message);
            }
        }

        /// <summary>
        /// 判断两几何对象的坐标是否相同。只能用来判断几何类型相同的情况
        /// </summary>
        /// <param name="pChkGeometry">需要检查的几何对象</param>
        /// <param name="pStdGeometry">检查的标准几何对象</param>
        /// <param name="pErrTolerance">容差距离</param>
        /// <param name="pRateTolerance">阈值比率，若不符合则不会返回true</param>
        /// <returns>位置是否相似。若两几何类型相同并且位置相同则返回TRUE否则返回FALSE</returns>
        public bool GeometryAtSameLocation(IGeometry pChkGeometry, IGeometry pStdGeometry, double pErrTolerance, ref double pRateTolerance)
        {
            //NOTE 这边需要注意的是标准和被检查的几何坐标系需要相同
            pStdGeometry.Project(pChkGeometry.SpatialReference); //举一个反面栗子：若几何是由shapefile格式的，空间参考文件会匹配问题

            // The standard geometry has already been projected into the check geometry's
            // reference. Dispatch is on the check type and then, inside each helper, on the
            // standard type, and the ref rate passes straight through to the SpatialLocationTool
            // call. Only point, polyline and polygon check types are handled; anything else
            // throws.
            switch (pChkGeometry.GeometryType)
            {
                case esriGeometryType.esriGeometryPoint:
                    return SameLocationPxG(pChkGeometry as IPoint, pStdGeometry, pErrTolerance, ref pRateTolerance);
                case esriGeometryType.esriGeometryPolyline:
                    return SameLocationLxG(pChkGeometry as IPolyline, pStdGeometry, pErrTolerance, ref pRateTolerance);
                case esriGeometryType.esriGeometryPolygon:
                    return SameLocationAxG(pChkGeometry as IPolygon, pStdGeometry, pErrTolerance, ref pRateTolerance);
                default:
                    throw new Exception("目前不支持几何类型为" + pChkGeometry.GeometryType.ToString() + "的检查");
            }
        }

        /// <summary>
        /// 点与几何的相似判断
        /// </summary>
        private bool SameLocationPxG(IPoint pPoint, IGeometry pGeometry, double pErrTolerance, ref double pRateTolerance)
        {
            // Against any type, the point is always the first argument to the location tool.
            switch (pGeometry.GeometryType)
            {
                case esriGeometryType.esriGeometryPoint:
                    return m_LocationChkTool.SameLocationPxP(pPoint, pGeometry as IPoint, pErrTolerance, ref pRateTolerance);
                case esriGeometryType.esriGeometryPolyline:
                    return m_LocationChkTool.SameLocationPxL(pPoint, pGeometry as IPolyline, pErrTolerance, ref pRateTolerance);
                case esriGeometryType.esriGeometryPolygon:
                    return m_LocationChkTool.SameLocationPxA(pPoint, pGeometry as IPolygon, pErrTolerance, ref pRateTolerance);
                default:
                    throw new Exception("目前不支持相关几何类型为" + pGeometry.GeometryType.ToString() + "的检查");
            }
        }

        /// <summary>
        /// 线与几何的相似判断
        /// </summary>
        private bool SameLocationLxG(IPolyline pLine, IGeometry pGeometry, double pErrTolerance, ref double pRateTolerance)
        {
            switch (pGeometry.GeometryType)
            {
                case esriGeometryType.esriGeometryPoint:
                    // A point against a line is always tested as point first, whichever side it
                    // came from.
                    return m_LocationChkTool.SameLocationPxL(pGeometry as IPoint, pLine, pErrTolerance, ref pRateTolerance);
                case esriGeometryType.esriGeometryPolyline:
                    var pLine2 = pGeometry as IPolyline;
                    // For two lines the shorter goes first: lengths 80 and 120 give
                    // SameLocationLxL(80-unit line, 120-unit line); with equal lengths the second
                    // argument goes first.
                    if (pLine.Length < pLine2.Length) return m_LocationChkTool.SameLocationLxL(pLine, pLine2, pErrTolerance, ref pRateTolerance);
                    else return m_LocationChkTool.SameLocationLxL(pLine2, pLine, pErrTolerance, ref pRateTolerance);
                case esriGeometryType.esriGeometryPolygon:
                    // A line against a polygon is always tested as line first.
                    return m_LocationChkTool.SameLocationLxA(pLine, pGeometry as IPolygon, pErrTolerance, ref pRateTolerance);
                default:
                    throw new Exception("目前不支持相关几何类型为" + pGeometry.GeometryType.ToString() + "的检查");
            }
        }

        /// <summary>
        /// 面与几何的相似判断
        /// </summary>
        private bool SameLocationAxG(IPolygon pArea, IGeometry pGeometry, double pErrTolerance, ref double pRateTolerance)
        {
            switch (pGeometry.GeometryType)
            {
                case esriGeometryType.esriGeometryPoint:
                    // A point or line against a polygon puts the lower-dimension shape first.
                    return m_LocationChkTool.SameLocationPxA(pGeometry as IPoint, pArea, pErrTolerance, ref pRateTolerance);
                case esriGeometryType.esriGeometryPolyline:
                    return m_LocationChkTool.SameLocationLxA(pGeometry as IPolyline, pArea, pErrTolerance, ref pRateTolerance);
                case esriGeometryType.esriGeometryPolygon:
                    var pArea2 = pGeometry as IArea;
                    // For two polygons the smaller area goes first: areas 40 and 60 call
                    // SameLocationAxA(40-area polygon, 60-area polygon); with equal areas the
                    // second argument goes first.
                    if ((pArea as IArea).Area < pArea2.Area) return m_LocationChkTool.SameLocationAxA(pArea, pGeometry as IPolygon, pErrTolerance, ref pRateTolerance);
                    else return m_LocationChkTool.SameLocationAxA(pGeometry as IPolygon, pArea, pErrTolerance, ref pRateTolerance);
                default:
                    throw new Exception("目前不支持相关几何类型为" + pGeometry.GeometryType.ToString() + "的检查");
            }
        }
        #endregion

        #region 拓扑性及 几何字段值 检查
        /// <summary>
        /// 查拓扑性错误。即自相交或者是不合法几何
        /// </summary>
        public bool CheckTopological(IFeature pFeature, string pDataTag, ICheckRecordCollection pChkRCol)
        {
            // An empty shape gets a record with no location geometry, labelled with pDataTag and
            // the OID; this is the only case that returns false.
            if (pFeature.Shape.IsEmpty)
            {
                var chkRecord = CheckRecord.Create(CurrentCheckData, CurrentCheckRule, enumRecordType.ExceptionType, enumFaultType.Property, pDataTag + "几何为空, FeatureID = " + pFeature.OID.ToString(),
                                    1, null);
                pChkRCol.Add(chkRecord);
                return false;
            }
            try
            {
                // Points are simplified through ITopologicalOperator alone; other types clear
                // IsKnownSimple first so Simplify is not skipped.
                if (pFeature.Shape.GeometryType == esriGeometryType.esriGeometryPoint)
                {
                    ITopologicalOperator pTopolog = pFeature.Shape as ITopologicalOperator;
                    pTopolog.Simplify();
                    return true;
                }
                else
                {
                    ITopologicalOperator2 pTopolog = pFeature.Shape as ITopologicalOperator2;
                    pTopolog.IsKnownSimple = false;
                    pTopolog.Simplify();
                    return true;
                }
            }
            catch
            {
                //发现自相交影响下一步判断，同时把这些几何变的有效化，此处直接读取
                ITopologicalOperator2 pTopolog = pFeature.Shape as ITopologicalOperator2;
                // If Simplify throws, the shape is flagged as known simple instead of the error
                // propagating, and the feature still counts as valid.
                pTopolog.IsKnownSimple = true;
                return true;
            }
        }

        /// <summary>
        /// 判断单要素字段值是否相同
        /// </summary>
        /// <param name="pStdFeature">标准要素</param>
        /// <param name="pChkFeature">需要检查的要素</param>
        /// <param name="pStdFieldNames">标准要素字段名称集合（在这加上字段对应的集合）</param>
        /// <param name="pChkFieldNames">需要检查要素字段名称集合（在这加上字段对应的集合）</param>
        /// <param name="pCtrlType">字段值检查控制类型</param>
        /// <returns>字段值不一致时返回对应的检查记录，字段值一致时返回null</returns>
        public CheckRecord CheckOneFeature(IFeature pStdFeature, IFeature pChkFeature, string[] pStdFieldNames, string[] pChkFieldNames, enumCompareType pCtrlType)
        {
            // Field names are paired by position, so both arrays must have the same length; the
            // i-th standard field is compared with the i-th check field.
            if (pStdFieldNames.Count() != pChkFieldNames.Count()) throw new Exception("字段对应异常!\n设定的检查字段数与标准字段数不同");
            int fCount = pStdFieldNames.Count();//字段数
            List<string> lstErrFieldMessage = new List<string>();//字段不符的字段信息
            for (int i = 0; i < fCount; i++)
            {
                int stdIndex = pStdFeature.Fields.FindField(pStdFieldNames[i]);
                // A pair is skipped when either name is missing from its feature, so a misspelt
                // name drops that comparison without any record.
                if (stdIndex < 0)
                {
                    continue;
                }
                int cheIndex = pChkFeature.Fields.FindField(pChkFieldNames[i]);
                if (cheIndex < 0)
                {
                    continue;
                }
                string errString = string.Empty;
                // Each mismatching pair adds one braced message from ValueEqualedAtIndex; the
                // messages are joined with semicolons.
                if (!ValueEqualedAtIndex(pStdFeature, stdIndex, pChkFeature, cheIndex, pCtrlType, ref errString))
                {
                    lstErrFieldMessage.Add(errString);
                }
            }
            // No mismatches gives null, so callers treat null as agreement.
            if (lstErrFieldMessage.Count < 1) return null;
            //存在错误时，创建错误记录
            string strDescript = string.Format("检查数据[{0}][{3}]字段值与标准数据[{1}][{4}]不匹配:{2}", m_ChkFeatCsName, m_StdFeatCsName, string.Join(";", lstErrFieldMessage.ToArray()), "ID=" + pChkFeature.OID.ToString(), "ID=" + pStdFeature.OID.ToString());

            //注意：错误的几何结果与检查特征的几何值相同
            var chkRecord = CheckRecord.Create(CurrentCheckData, CurrentCheckRule, enumRecordType.ResultType, enumFaultType.Property, strDescript,
                1, pChkFeature.ShapeCopy);
            // The description names the check class and ID, then the standard class and ID, then
            // the joined mismatches; the record is a result-type record located on a copy of the
            // check shape.
            return chkRecord;
        }

        /// <summary>
        /// 获取几何值。可实现所有几何类型的值，若几何类型为IGeometryCollection则可递归其均支持
        /// </summary>
        /// <param name="pGeometry">需要获取值的几何</param>
        /// <returns>几何值对应的double。点、多点及空几何返回0</returns>
        public double CalGeometryValue(IGeometry pGeometry)
        {
            // Returns area for two-dimensional types, length for curve types, and 0 for points,
            // multipoints, null geometry, unlisted types and a null argument.
            if (pGeometry == null) return 0;
            switch (pGeometry.GeometryType)
            {
                case esriGeometryType.esriGeometryPolygon:
                    var polygon = pGeometry as IArea;
                    return polygon.Area;
                case esriGeometryType.esriGeometryEnvelope:
                    var envelope = pGeometry as IArea;
                    return envelope.Area;
                case esriGeometryType.esriGeometryMultiPatch:
                    var multiPatch = pGeometry as IArea;
                    return multiPatch.Area;
                case esriGeometryType.esriGeometryRing:
                    var ring = pGeometry as IRing;
                    // An interior ring is reversed in place before its area is read, so the ring
                    // passed in is changed.
                    if (!ring.IsExterior) ring.ReverseOrientation();
                    return (ring as IArea).Area;

                case esriGeometryType.esriGeometryPolyline:
                    var polyline = pGeometry as IPolyline;
                    return polyline.Length;
                case esriGeometryType.esriGeometryLine:
                    var Line = pGeometry as ILine;
                    return Line.Length;
                case esriGeometryType.esriGeometryPath:
                    var path = pGeometry as IPath;
                    return path.Length;
                case esriGeometryType.esriGeometryBezier3Curve:
                    var Bezier3Curve = pGeometry as IBezierCurve;
                    return Bezier3Curve.Length;
                case esriGeometryType.esriGeometryCircularArc:
                    var circularArc = pGeometry as ICircularArc;
                    return circularArc.Length;
                case esriGeometryType.esriGeometryEllipticArc:
                    var ellipticArc = pGeometry as IEllipticArc;
                    return ellipticArc.Length;

                case esriGeometryType.esriGeometryMultipoint:
                    return 0d;
                case esriGeometryType.esriGeometryNull:
                    return 0d;
                case esriGeometryType.esriGeometryPoint:
                    return 0d;
                // Bags are summed recursively, so a bag holding a polygon of area 50 and a
                // polyline of length 10 yields 60; areas and lengths are added without
                // distinction.
                case esriGeometryType.esriGeometryBag:
                    var geometryColl = pGeometry as IGeometryCollection;
                    double pre = 0;
                    for (int i = 0; i < geometryColl.GeometryCount; i++)
                    {
                        pre += CalGeometryValue(geometryColl.get_Geometry(i));
                    }
                    return pre;
                default:
                    return 0;
            }
        }

        //返回false表示不上，true表示上
        private bool ValueEqualedAtIndex(IFeature pStdFeature, int pStdIndex, IFeature pChkFeature, int pChkIndex, enumCompareType pCtrlType,ref string pErrString )
        {
            // Indexes are checked against the table field counts, and an out-of-range index throws
            // rather than being treated as a mismatch.
            int stdFCount = pStdFeature.Table.Fields.FieldCount;//标准要素字段数
            int cheFCount = pChkFeature.Table.Fields.FieldCount;//用于检查要素字段数
            if (pStdIndex < 0 || pStdIndex > stdFCount - 1 || pChkIndex < 0 || pChkIndex > cheFCount - 1)
            {
                throw new Exception("获取要素字段值出现异常!\n 索引越界");
            }
            object cheObject = pChkFeature.get_Value(pChkIndex);
            object stdObject = pStdFeature.get_Value(pStdIndex);
            // A null standard value counts as agreement whatever the check value is.
            if (stdObject == null) return true;

            string stdValue = ObjectToString(stdObject);
            string cheValue = ObjectToString(cheObject);
            // DBNull, blank text and any DEFAULT_VALUES entry on the standard side also count as
            // agreement; e.g. standard -9999 against check 42 returns true.
            if (string.IsNullOrWhiteSpace(stdValue) || DEFAULT_VALUES.Contains(stdValue)) return true;

            //若为数值字段的情况则验证精度
            esriFieldType type = pChkFeature.Fields.get_Field(pChkIndex).Type;
            if(type == esriFieldType.esriFieldTypeInteger || type == esriFieldType.esriFieldTypeSingle ||
                type == esriFieldType.esriFieldTypeDouble)
            {
                double stdValueNum = ObjectToDouble(stdObject);
                double cheValueNum = ObjectToDouble(cheObject);
                // Values within 0.001 agree: 3.0004 against 3.0 differs by 0.0004 and passes. A
                // null or unconvertible value becomes double.MaxValue, so a DBNull check against
                // standard 12.5 fails, while two unconvertible values give MaxValue minus
                // MaxValue, which is 0, and pass.
                if (Math.Abs(stdValueNum - cheValueNum) < 0.001) return true;

                string stdFieldName = pStdFeature.Fields.get_Field(pStdIndex).Name;
                string cheFieldName = pChkFeature.Fields.get_Field(pChkIndex).Name;
                try
                {
                    // Message format: braces holding the standard field name and value, then the
                    // check field name and value.
                    pErrString = "{标准字段[" + stdFieldName + "]值 = " + stdValue + ",检查字段[" + cheFieldName + "]值 = " + cheValue + "}";
                }
                catch (Exception e)
                {
                    pErrString = e.Message;
                }
                // A numeric mismatch returns here and never reaches the text comparison below.
                return false;
            }



            bool bl_tmp = false;
            // Precise mode needs identical text. The other mode accepts containment either way, so
            // ABC and AB agree.
            if (pCtrlType == enumCompareType.Precise)
            {
                bl_tmp = (stdValue == cheValue);
            }
            else
            {
                // An empty check value agrees with any standard value here, because every string
                // contains the empty string.
                bl_tmp = stdValue.Contains(cheValue) || cheValue.Contains(stdValue);
            }

            if (bl_tmp) return true;

            //记录错误字段错误信息
            string stdFieldName1 = pStdFeature.Fields.get_Field(pStdIndex).Name;
            string cheFieldName2 = pChkFeature.Fields.get_Field(pChkIndex).Name;
            try
            {
                string stdFaultValue = stdValue.Replace("\r", "\\r").Replace("\n", "\\n");
                string chkFaultValue = cheValue.Replace("\r", "\\r").Replace("\n", "\\n");
                // When the standard field is named RETG2 or MATRL2 and the standard feature has a
                // field RTEG or MATRL, the message shows that field's value in place of the
                // compared one.
                string manualCheckStdField = "";
                //解决类似RETG2字段有值时错误值输出
                if (stdFieldName1 == "RETG2")
                    manualCheckStdField = "RTEG";
                if (stdFieldName1 == "MATRL2")
                    manualCheckStdField = "MATRL";
                int tmpFInt = pStdFeature.Fields.FindField(manualCheckStdField);
                if (tmpFInt > -1)
                {
                    stdValue = pStdFeature.get_Value(tmpFInt) == null ? "" : pStdFeature.get_Value(tmpFInt).ToString();
                    stdFaultValue = stdValue.Replace("\r", "\\r").Replace("\n", "\\n");
                }
                // Built in the same braced format as the numeric case and collected by
                // CheckOneFeature.
                pErrString = "{标准字段[" + stdFieldName1 + "]值 = " + stdValue + ",检查字段[" + cheFieldName2 + "]值 = " + cheValue + "}";
            }
            catch (Exception e)
            {
                pErrString = e.Message;
            }
            // Reached only for a text mismatch; the message is returned through pErrString.
            return false;

        }

        /// <summary>
        /// 过滤取数。将Object还原成double~如果CheckValue 为 null返回double.Max，无法转换则也返回Max值
        /// </summary>
        private double ObjectToDouble(object pValue)
        {
            // double.MaxValue stands for no number, so any difference involving it is huge unless
            // both sides are MaxValue.
            if (pValue == null) return double.MaxValue;
            try
            {
                return Convert.ToDouble(pValue);
            }
            catch
            {
                return double.MaxValue;
            }

        }

        /// <summary>
        /// 将object对象转换为String对象，object值null转换空字符串
        /// </summary>
        private string ObjectToString(object pValue)
        {
            // DBNull is not null here; its ToString gives an empty string.
            if (pValue == null) return string.Empty;
            return pValue.ToString();
        }

        /// <summary>
        /// 获取字段值及其对应的描述
        /// </summary>
        /// <param name="pFeatureCsName">要素名称</param>
        /// <param name="pFeature">要素，用于获取指定字段的值</param>
        /// <param name="pFiledName">字段名</param>
        /// <returns>指定字段的值描述</returns>
        private string GetFeatureDes(string pFeatureCsName, IFeature pFeature, string pFiledName)
        {
            try
            {
                // Coded-value domains are looked up by class name, an underscore, then field name,
                // e.g. class ROAD and field KIND give ROAD_KIND. No domains, a non-coded domain, a
                // missing field or any exception all give null.
                if (m_StdWorkSpaceDomains == null) return null;
                IDomain pDomain = m_StdWorkSpaceDomains.get_DomainByName(pFeatureCsName + "_" + pFiledName);
                if (pDomain != null && pDomain is ICodedValueDomain)
                {
                    //获取字段位置是否存在
                    int fIdx = pFeature.Fields.FindField(pFiledName);
                    if (fIdx < 0)
                    {
                        return null;
                    }
                    ICodedValueDomain pCodedValueDomain = pDomain as ICodedValueDomain;
                    return GetCodeDescriptionByCodeValue(pCodedValueDomain, pFeature.get_Value(fIdx));
                }
                return null;
            }
            catch
            {
                return null;
            }

        }
        /// <summary>
        /// 通过字段值 获取字段值对应的描述
        /// </summary>
        /// <param name="codeValueDomain">字段对应的域</param>
        /// <param name="value">字段值</param>
        /// <returns></returns>
        private string GetCodeDescriptionByCodeValue(ICodedValueDomain codeValueDomain, object value)
        {
            // Codes are compared with object Equals, so the boxed types must agree: an Int16 code
            // 3 does not equal an Int32 value 3. No match returns an empty string, unlike
            // GetFeatureDes's null.
            for (int i = 0; i < codeValueDomain.CodeCount; i++)
            {
                if (codeValueDomain.get_Value(i).Equals(value))
                {
                    return codeValueDomain.get_Name(i);
                }
            }
            return "";
        }
        #endregion

        #region 几何比较检查（采用搜索方式确定单个几何是否在一个集合内）
        /// <summary>
        /// 判断两几何对象是否相同
        /// 使用前必须保证两几何类型相同
        /// </summary>
        public bool GeometryEachCover(IGeometry pChkGeometry, IGeometry pStdGeometry, double pErrTolerance, CheckRecordCollection pchRCol)
        {
            // Both geometries must share a type. Points pass when PointOnPoint holds within the
            // tolerance, lines and polygons go to the mutual-cover helpers, which also add
            // records, and other or mixed types throw.
            if (pChkGeometry.GeometryType == pStdGeometry.GeometryType)
            {
                switch (pChkGeometry.GeometryType)
                {
                    case esriGeometryType.esriGeometryPoint:
                        if (m_RelationChkTool.PointOnPoint(pChkGeometry as IPoint, pStdGeometry as IPoint, pErrTolerance))
                            return true;
                        return false;
                    case esriGeometryType.esriGeometryPolyline:
                        return EachCoverLxL(pChkGeometry as IPolyline, pStdGeometry as IPolyline, pErrTolerance, pchRCol);
                    case esriGeometryType.esriGeometryPolygon:
                        return EachCoverAxA(pChkGeometry as IPolygon, pStdGeometry as IPolygon, pErrTolerance, pchRCol);
                    default:
                        throw new Exception("不支持几何类型为:" + pChkGeometry.GeometryType.ToString() + "的完全重合判断");
                }
            }
            else
            {
                throw new Exception("不支持为不同几何类型的完全重合判断");
            }
        }

        /// <summary>
        /// 线线几何的完全重合判断
        /// </summary>
        private bool EachCoverLxL(IPolyline pChkLine, IPolyline pStdLine, double pErrTolerance, CheckRecordCollection pchRCol)
        {
            // Lines cover each other only if each lies on the other within the tolerance;
            // otherwise the differences in both directions are reported and false is returned.
            bool chkIsInStd = m_RelationChkTool.LineOnLine(pChkLine, pStdLine, pErrTolerance);
            bool stdIsInChk = m_RelationChkTool.LineOnLine(pStdLine, pChkLine, pErrTolerance);

            if (chkIsInStd && stdIsInChk)
                return true;
            else//错误描述
            {
                string errorDescribe = string.Format("[检查层:{0}][参考层:{1}][错误信息:位置不重合]", m_ChkFeatCsName, m_StdFeatCsName);

                //找出双向的差异线----源
                List<IPolyline> lstChkDifferenceLine = GetDifferenceLine(pChkLine, pStdLine, pErrTolerance);
                // Check-side pieces no longer than the tolerance are released and skipped, and
                // each longer piece becomes a record located on that piece; with tolerance 0.5, a
                // 0.3 piece is skipped and a 2.0 piece recorded.
                foreach (IPolyline pLine in lstChkDifferenceLine)
                {
                    if (CalGeometryValue(pLine) <= pErrTolerance)//计算小于容差直接跳过
                    {
                        if (pLine != null) ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(pLine);
                        continue;
                    }
                    var chkRecord = CheckRecord.Create(CurrentCheckData, CurrentCheckRule, enumRecordType.ResultType, enumFaultType.Property, errorDescribe,
                     1, pLine);
                    pchRCol.Add(chkRecord);
                }
                //参照----目标
                List<IPolyline> lstStdDifferenceLine = GetDifferenceLine(pStdLine, pChkLine, pErrTolerance);
                foreach (IPolyline pLine in lstStdDifferenceLine)
                {
                    // A standard-side piece is skipped only when it is short and also touches some
                    // check-side piece; a short isolated piece is still recorded.
                    if (CalGeometryValue(pLine) <= pErrTolerance && LineTouchLines(pLine, lstChkDifferenceLine))//计算小于容差直接跳过
                    {
                        if (pLine != null) ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(pLine);
                        continue;
                    }
                    var chkRecord = CheckRecord.Create(CurrentCheckData, CurrentCheckRule, enumRecordType.ResultType, enumFaultType.Property, errorDescribe,
                     1, pLine);
                    pchRCol.Add(chkRecord);
                }
                return false;
            }
        }

        /// <summary>
        /// 获取线的差值要素
        /// </summary>
        /// <param name="pChkLine">进行差异化判断的线</param>
        /// <param name="pSrcLine">参考的线</param>
        /// <param name="pErrTolerance">容差距离</param>
        /// <returns></returns>
        private List<IPolyline> GetDifferenceLine(IPolyline pChkLine, IPolyline pSrcLine, double pErrTolerance)
        {
            List<IPolyline> lstDifferenceLine = new List<IPolyline>();

            // The line being tested is simplified in place before the difference is taken.
            ITopologicalOperator2 topolog1 = pChkLine as ITopologicalOperator2;
            topolog1.IsKnownSimple = false;
            topolog1.Simplify();

            // With a positive tolerance the reference line is simplified, buffered and subtracted,
            // so only parts lying farther than the tolerance remain; ControlPrecision first raises
            // any tolerance below the reference resolution.
            if (pErrTolerance > 0)
            {
                ITopologicalOperator2 topolog2 = pSrcLine as ITopologicalOperator2;
                topolog2.IsKnownSimple = false;
                topolog2.Simplify();
                ControlPrecision(pChkLine.SpatialReference, ref pErrTolerance);
                IGeometry geom2Buffer = topolog2.Buffer(pErrTolerance);
                IGeometry geomDifference = topolog1.Difference(geom2Buffer);
                IGeometryCollection pGeomColl = geomDifference as IGeometryCollection;
                // Each path in the difference becomes its own polyline in the tested line's
                // reference; parts of other types are ignored.
                for (int i = 0; i < pGeomColl.GeometryCount; i++)
                {
                    if (pGeomColl.get_Geometry(i).GeometryType == esriGeometryType.esriGeometryPath)
                    {
                        IPolyline pLineComponent = new PolylineClass();
                        pLineComponent.SpatialReference = pChkLine.SpatialReference;
                        ISegmentCollection pSegmentColl = pLineComponent as ISegmentCollection;
                        pSegmentColl.SetSegmentCollection(pGeomColl.get_Geometry(i) as ISegmentCollection);
                        lstDifferenceLine.Add(pSegmentColl as IPolyline);
                    }
                }
            }
            //如果容差距离为0
            else
            {
                // With zero or negative tolerance the reference line is subtracted directly, with
                // no buffer.
                IGeometry geomDifference = topolog1.Difference(pSrcLine);
                IGeometryCollection pGeomColl = geomDifference as IGeometryCollection;
                for (int i = 0; i < pGeomColl.GeometryCount; i++)
                {
                    if (pGeomColl.get_Geometry(i).GeometryType == esriGeometryType.esriGeometryPath)
                    {
                        IPolyline pLineComponent = new PolylineClass();
                        pLineComponent.SpatialReference = pChkLine.SpatialReference;
                        ISegmentCollection pSegmentColl = pLineComponent as ISegmentCollection;
                        pSegmentColl.SetSegmentCollection(pGeomColl.get_Geometry(i) as ISegmentCollection);
                        lstDifferenceLine.Add(pSegmentColl as IPolyline);
                    }
                }
            }
            return lstDifferenceLine;
        }

        /// <summary>
        /// 获取线的差值要素
        /// </summary>
        /// <param name="pChkLine">差异化判断的线</param>
        /// <param name="pSrcGeometry">进行检查的几何，一般是完整的数据集合几何</param>
        /// <param name="pDistTolerance">容差距离</param>
        /// <returns>差异的线</returns>
        public List<IPolyline> GetDifferenceLine2(IPolyline pChkLine, IGeometry pSrcGeometry, double pDistTolerance)
        {
            List<IPolyline> lstDifferenceLine = new List<IPolyline>();

            ITopologicalOperator2 topolog1 = pChkLine as ITopologicalOperator2;
            topolog1.IsKnownSimple = false;
            topolog1.Simplify();

            // The tolerance does not widen anything here: pSrcGeometry is subtracted as given in
            // both branches, and the positive branch only adds a guard that returns an empty list
            // for a null or empty difference.
            if (pDistTolerance > 0)
            {
                IGeometry geomDifference = topolog1.Difference(pSrcGeometry);
                if (geomDifference != null && !geomDifference.IsEmpty)
                {
                    IGeometryCollection pGeomColl = geomDifference as IGeometryCollection;
                    for (int i = 0; i < pGeomColl.GeometryCount; i++)
                    {
                        if (pGeomColl.get_Geometry(i).GeometryType == esriGeometryType.esriGeometryPath)
                        {
                            IPolyline pLineComponent = new PolylineClass();
                            pLineComponent.SpatialReference = pChkLine.SpatialReference;
                            ISegmentCollection pSegmentColl = pLineComponent as ISegmentCollection;
                            pSegmentColl.SetSegmentCollection(pGeomColl.get_Geometry(i) as ISegmentCollection);
                            lstDifferenceLine.Add(pSegmentColl as IPolyline);
                        }
                    }
                }
            }
            //如果容差距离为0
            else
            {
                IGeometry geomDifference = topolog1.Difference(pSrcGeometry);
                IGeometryCollection pGeomColl = geomDifference as IGeometryCollection;
                for (int i = 0; i < pGeomColl.GeometryCount; i++)
                {
                    if (pGeomColl.get_Geometry(i).GeometryType == esriGeometryType.esriGeometryPath)
                    {
                        IPolyline pLineComponent = new PolylineClass();
                        pLineComponent.SpatialReference = pChkLine.SpatialReference;
                        ISegmentCollection pSegmentColl = pLineComponent as ISegmentCollection;
                        pSegmentColl.SetSegmentCollection(pGeomColl.get_Geometry(i) as ISegmentCollection);
                        lstDifferenceLine.Add(pSegmentColl as IPolyline);
                    }
                }
            }
            return lstDifferenceLine;
        }

        /// <summary>
        /// 判断一条线是否接触到线集
        /// </summary>
        private bool LineTouchLines(IPolyline pLine, List<IPolyline> pLines)
        {
            // Returns true at the first non-null line that is not disjoint from pLine; null
            // entries and lines whose Disjoint call throws are skipped.
            IRelationalOperator pRelalitonOp = pLine as IRelationalOperator;
            foreach (IPolyline pTempLine in pLines)
            {
                if (pTempLine != null)
                {
                    try
                    {
                        if (!pRelalitonOp.Disjoint(pTempLine)) return true;
                    }
                    catch
                    {
                        continue;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 面面几何的完全重合判断
        /// </summary>
        private bool EachCoverAxA(IPolygon pChkArea, IPolygon pStdArea, double pErrTolerance, CheckRecordCollection pchRCol)
        {
            //开始判断
            bool chkIsInStd = m_RelationChkTool.AreaInArea(pChkArea, pStdArea, pErrTolerance);
            // Mutual containment needs both directions; the results are used only after the
            // overlap test below.
            bool stdIsInChk = m_RelationChkTool.AreaInArea(pStdArea, pChkArea, pErrTolerance);

            //面积值相差过大则不加入错误记录中
            ITopologicalOperator2 stdtopolog = pStdArea as ITopologicalOperator2;
            // The standard polygon is simplified so Intersect works on it; if that throws, it is
            // marked simple and used as is.
            try
            {
                stdtopolog.IsKnownSimple = false;
                stdtopolog.Simplify();
            }
            catch
            {
                stdtopolog.IsKnownSimple = true;
            }

            //检查两个面是否有脱离范围
            double inter = CalGeometryValue(stdtopolog.Intersect(pChkArea, esriGeometryDimension.esriGeometry2Dimension));

            // If the overlap is under half of either area, the polygons are treated as unrelated
            // and false returns with no record. Example: standard 100, check 300, overlap 90 gives
            // 0.9 and 0.3, so it returns false. A zero area makes the ratio NaN or infinity,
            // neither of which compares below 0.5.
            if ((inter / CalGeometryValue(pStdArea)) < 0.5 || (inter / CalGeometryValue(pChkArea)) < 0.5)
            {
                //检查面脱离范围 
                return false;
            }
            // Mutual containment returns true without any record.
            if (chkIsInStd && stdIsInChk)
                return true;
            else
            {
                //获取简单化几何
                ITopologicalOperator2 topologOp1 = pChkArea as ITopologicalOperator2;
                // Both polygons are simplified in place, with failures absorbed by SimplyTopolog,
                // before the buffer and difference.
                SimplyTopolog(topologOp1);
                ITopologicalOperator2 topologOp2 = pStdArea as ITopologicalOperator2;
                SimplyTopolog(topologOp2);

                //错误描述
                string errorDescribe = string.Format("[检查层:{0}][参考层:{1}][错误信息:位置不重合]", m_ChkFeatCsName, m_StdFeatCsName);
                // Only the standard side is reported: parts of the standard polygon outside the
                // check polygon buffered by the tolerance, labelled as missing.
                IGeometry stdDifferenceLine = topologOp2.Difference(topologOp1.Buffer(pErrTolerance));
                if (stdDifferenceLine.GeometryType == esriGeometryType.esriGeometryPolygon && CalGeometryValue(stdDifferenceLine) > 0)
                {
                    // The difference is split into one polygon per exterior ring; parts with no
                    // area and parts already present in the collection are skipped.
                    List<IPolygon> lstPolyGon = ConvertMultiToSingles(stdDifferenceLine);
                    foreach (IPolygon pPoly in lstPolyGon)
                    {
                        //面积为0直接跳过
                        if (CalGeometryValue(pPoly) <= 0)
                        {
                            continue;
                        }
                        //已存在则跳过
                        if (ErrorExist(pPoly, pchRCol))
                        {
                            continue;
                        }
                        var chkRecord = CheckRecord.Create(CurrentCheckData, CurrentCheckRule, enumRecordType.ResultType, enumFaultType.Property, errorDescribe + "缺失",
                            1, pPoly);
                        pchRCol.Add(chkRecord);
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 控制和比较器的精度相同
        /// </summary>
        private void ControlPrecision(ISpatialReference pSpatialRef, ref double pDistTolerance)
        {
            double falseX = 0;
            double falseY = 0;
            double xYUnits = 0;
            pSpatialRef.GetFalseOriginAndUnits(out falseX, out falseY, out xYUnits);
            // xyUnits from the spatial reference sets the smallest usable distance, 1/xyUnits;
            // e.g. xyUnits 1000 lifts a tolerance of 0.0002 to 0.001 and leaves 0.01 unchanged.
            if (pDistTolerance < (1 / xYUnits)) pDistTolerance = 1 / xYUnits;
        }

        /// <summary>
        /// 简单化处理，处理可能的Topolog异常
        /// </summary>
        private void SimplyTopolog(ITopologicalOperator pTopologOp)
        {
            // Clears IsKnownSimple so Simplify runs; on failure the geometry is marked simple
            // instead of the exception propagating.
            try
            {
                if (pTopologOp is ITopologicalOperator2)
                {
                    (pTopologOp as ITopologicalOperator2).IsKnownSimple = false;
                }
                pTopologOp.Simplify();
            }
            catch
            {
                if (pTopologOp is ITopologicalOperator2)
                {
                    (pTopologOp as ITopologicalOperator2).IsKnownSimple = true;
                }
            }
        }

        /// <summary>
        /// 将多部件几何转变为可检查的单部件几何
        /// </summary>
        private List<IPolygon> ConvertMultiToSingles(IGeometry pGeometry)
        {
            List<IPolygon> lstGeometry = new List<IPolygon>();
            // The input must be a polygon. Each exterior ring becomes a new polygon together with
            // its own interior rings, in the input's spatial reference, and is then simplified.
            // Example: a polygon with two islands, one holding a hole, yields two polygons, the
            // first with two rings.
            IPolygon4 polygon = pGeometry as IPolygon4;
            IGeometryBag exteriorRingBag = polygon.ExteriorRingBag;
            IEnumGeometry enumGeometrys = (IEnumGeometry)exteriorRingBag;
            enumGeometrys.Reset();
            IRing ring = (IRing)enumGeometrys.Next();
            while (ring != null)
            {
                IPolygon pTempArea = new PolygonClass();
                pTempArea.SpatialReference = pGeometry.SpatialReference;
                IGeometryCollection pGeomCol = pTempArea as IGeometryCollection;
                IPointCollection pPointCol = ring as IPointCollection;
                pGeomCol.AddGeometry(ring, Type.Missing, Type.Missing);
                IGeometryBag pGeomBag = polygon.get_InteriorRingBag(ring);
                pGeomCol.AddGeometryCollection(pGeomBag as IGeometryCollection);
                ITopologicalOperator2 pTopolog2 = pTempArea as ITopologicalOperator2;
                pTopolog2.Simplify();
                lstGeometry.Add(pTempArea);
                ring = enumGeometrys.Next() as IRing;
            }
            return lstGeometry;
        }

        /// <summary>
        /// 判断新生成的几何和错误记录集里面的几何是否相等
        /// </summary>
        /// <param name="pErrGeometry">新创建的错误几何</param>
        /// <param name="pchRCol">已有的错误记录集合</param>
        /// <returns>是否存在，true表示存在</returns>
        private bool ErrorExist(IGeometry pErrGeometry, CheckRecordCollection pchRCol)
        {
            // Tests each record that has a location geometry, using Equals called on the new
            // geometry as an object, and returns true at the first one reported equal; records
            // without a geometry are ignored.
            IRelationalOperator2 pRelational2 = pErrGeometry as IRelationalOperator2;
            foreach (CheckRecord chkRecord in pchRCol)
            {
                if (chkRecord.LocationGeometry != null)
                    if (((object)pRelational2).Equals(chkRecord.LocationGeometry)) return true;
            }
            return false;
        }
        #endregion
    }
}
