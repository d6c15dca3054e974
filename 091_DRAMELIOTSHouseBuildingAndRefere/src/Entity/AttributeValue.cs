/*
 * Represents a numeric attribute source as a small expression tree whose nodes are constants,
 * fields read from a map layer, or a left-to-right chain of arithmetic operators over child nodes.
 * FromString turns configuration text into that tree, and GetValueFromExpression walks it, asking
 * each layer-field leaf, through GetValueFromLayerField, for candidate values drawn from features
 * of the check layer or of a reference layer. A leaf answers with one value (FristExist) or a set
 * of alternatives (AnyExist). GetOptionalValues combines those answers into operand lists, and
 * GetCalculateResult applies the node's operator to each list. Static state shared by every
 * instance must be set before values are read: the projection used by GetArea and a precomputed
 * floor table for one house layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAMELIO.TS.HouseBuildingAndReference.Enum;
using ESRI.ArcGIS.Geodatabase;

namespace DRAMELIO.TS.HouseBuildingAndReference.Entity
{
    /// <summary>
    /// Which members carry meaning depends on ValueType: ConstantValue for Constant,
    /// LayerFieldSourceConfig for LayerField, and CalculateValues with CalculateMethodEnum for
    /// Expression; the others keep their defaults.
    /// </summary>
    public class AttributeValue
    {
        /// <summary>
        /// GetValueFromExpression adds this leaf as a single FristExist candidate, so it
        /// contributes exactly one value to every operand list built for its parent.
        /// </summary>
        public AttributeValue(double constantValue)
        {
            this.ValueType = ValueTypeEnum.Constant;
            this.ConstantValue = constantValue;
        }
        /// <summary>
        /// The list reference is stored as given and must be non-null, because IsUseLayerField,
        /// IsCalclateCheckDataGeodeArea and GetValueFromExpression enumerate it without a null
        /// check; FromString always passes exactly two children.
        /// </summary>
        public AttributeValue(List<AttributeValue> calculateValues, ValueCalculateMethodEnum calculateMethodEnum)
        {
            this.ValueType = ValueTypeEnum.Expression;
            this.CalculateMethodEnum = calculateMethodEnum;
            this.CalculateValues = calculateValues;
        }
        /// <summary>
        /// LayerFieldSourceConfig decides whether features come from the check side or the
        /// reference side, which fields are read and how several feature values reduce to a result.
        /// </summary>
        public AttributeValue(LayerFieldSourceConfig layerFieldSourceConfig)
        {
            this.ValueType = ValueTypeEnum.LayerField;
            this.LayerFieldSourceConfig = layerFieldSourceConfig;
        }

        /// <summary>
        /// Fixed by whichever constructor ran; the private setter keeps the node kind from changing
        /// afterwards.
        /// </summary>
        public ValueTypeEnum ValueType { get; private set; }

        public double ConstantValue { get; private set; }

        public LayerFieldSourceConfig LayerFieldSourceConfig { get; private set; }

        public List<AttributeValue> CalculateValues { get; private set; }

        public ValueCalculateMethodEnum CalculateMethodEnum { get; private set; }

        public EnumCheckInCZZZA CheckInCZZZA { get; set; }

        public string MessageDescribe
        {
            get;
            set;
        }

        public GetValueMethodEnum GetValueMethod { get; set; }

        /// <summary>
        /// 判断当前取值来源中是否包含字段取值表达式
        /// </summary>
        /// <returns>是否包含</returns>
        public bool IsUseLayerField()
        {
            // Recursive: a layer-field leaf answers true directly, an expression is true as soon
            // as any child at any depth reads a layer field, and a constant is false.
            if (this.ValueType == ValueTypeEnum.LayerField)
                return true;
            else if (this.ValueType == ValueTypeEnum.Expression)
            {
                foreach (AttributeValue attributeValue in this.CalculateValues)
                {
                    if (!attributeValue.IsUseLayerField())
                        continue;
                    else
                        return true;
                }
            }
            return false;
        }


        /// <summary>
        /// 获得当前字段表达式所依赖的参考图层名称
        /// 仅取字段来源表达式依赖的参考图层来源列表全集
        /// </summary>
        /// <returns>依赖的图层名称</returns>
        public List<string> GetReferenceLayerName()
        {
            // Names from every layer-field leaf that reads the reference side are collected in
            // upper case, depth-first, with duplicates kept, so "A.X+A.Y" yields A twice.
            List<string> referenceLayerNames = new List<string>();
            if (this.ValueType == ValueTypeEnum.Expression)
            {
                this.CalculateValues.ForEach(v => referenceLayerNames.AddRange(v.GetReferenceLayerName()));
            }
            else if (this.ValueType == ValueTypeEnum.LayerField)
            {
                // Leaves that read the check layer itself are left out, and a LayerField leaf with
                // a null config is skipped here rather than throwing.
                if (this.LayerFieldSourceConfig != null
                    && !this.LayerFieldSourceConfig.FromCheckData)
                {
                    referenceLayerNames.Add(this.LayerFieldSourceConfig.LayerName.ToUpper());
                }
            }
            return referenceLayerNames;
        }


        /// <summary>
        /// 判断属性取值表达式中，检查数据图层的字段是否需要计算几何面积
        /// </summary>
        public bool IsCalclateCheckDataGeodeArea()
        {
            // Only a leaf that reads the check layer with the geodesic-area method answers true;
            // unlike GetReferenceLayerName, this path assumes LayerFieldSourceConfig is non-null.
            if (this.ValueType == ValueTypeEnum.LayerField)
            {
                if (!this.LayerFieldSourceConfig.FromCheckData)
                    return false;
                if (this.LayerFieldSourceConfig.FieldCalculateMethod == FieldCalculateMethodEnum.GeodeArea)
                    return true;
            }
            else if (this.ValueType == ValueTypeEnum.Expression)
            {
                // Any descendant that needs the check-layer area makes the whole expression need
                // it.
                foreach (AttributeValue attributeValue in this.CalculateValues)
                {
                    if (attributeValue.IsCalclateCheckDataGeodeArea())
                        return true;
                }
            }
            return false;
        }


        /// <summary>
        /// 从文本解析
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static AttributeValue FromString(string text, string checkLayer)
        {
            // Operator characters; the fold below evaluates strictly left to right with no
            // precedence, so '*' does not bind tighter than '+'. '#' and '@' select the floored
            // division variants.
            char[] symbolValues = new char[] { '+', '-', '*', '/', '#', '@' };
            // An operator directly followed by '(' marks a parenthesised operand; when any of
            // these pairs is present, the text is split on the pairs instead of on single
            // operators.
            string[] kuoHaoSymbolValues = new string[] { "+(", "-(", "*(", "/(", "#(", "@(" };
            // Upper-casing first makes layer names, field names and keywords compare in one case,
            // and the names stored in LayerFieldSourceConfig come out upper case.
            text = text.ToUpper();
            AttributeValue attributeValue = null;
            double constantValue;
            // Plain numbers such as "2" or "0.5" become constants here, before the dot test below
            // could mistake a decimal point for the layer separator.
            if (double.TryParse(text, out constantValue))
            {
                return new AttributeValue(constantValue);
            }
            else if (text.Contains(".")
                     && symbolValues.Count(v => text.Contains(v)) < 1)
            {
                // A dot with no operator means LAYER.FIELD; the field part may carry a keyword
                // such as SUM(F), AVERAGE(F), MAX(F) or MAXMORE_..., which the branches below
                // recognise.
                List<string> fieldInfos = new List<string>();
                // For these two keywords only the first dot separates layer from field:
                // "B.MAXMORE_0.5|100(F1,F2)" gives the layer B and the field text
                // "MAXMORE_0.5|100(F1,F2)".
                if (text.Contains("MAXMORE_") || text.Contains("GroupMaxMorePercentage_".ToUpper()))
                {
                    //因为带有小数点，不与expression的点号冲突
                    fieldInfos.Add(text.Substring(0, text.IndexOf(".")));
                    fieldInfos.Add(text.Substring(text.IndexOf(".") + 1));
                }
                else
                {
                    // For every other field each dot splits, so a text such as "A.B.C" yields
                    // three parts and fails the count check below.
                    fieldInfos = text.Split('.').ToList();
                }

                // Exactly one layer part and one field part are required; anything else throws
                // with the offending text in the message.
                if (fieldInfos.Count != 2)
                    throw new Exception("属性来源配置“" + text + "”格式错误");
                string layerName = fieldInfos[0].ToUpper();
                string field = fieldInfos[1].ToUpper();
                // Every branch below overwrites this starting method.
                FieldCalculateMethodEnum calculateMethod = FieldCalculateMethodEnum.ValueByFistSpotAndExistFirstField;
                List<string> fields = new List<string>();
                // -1 marks a threshold that was not given; any non-negative share or intersection
                // size is greater than -1, so an absent threshold never rejects a feature in the
                // MaxMore check.
                double percentageThreshold = -1;
                double thresholdSize = -1;
                bool isOrThresholdRelation = true;
                // This method leaves Fields empty; GetValueFromLayerField returns an empty result
                // for it, and IsCalclateCheckDataGeodeArea reports it when the leaf reads the
                // check layer.
                if (field.Equals("!geodesicarea!", StringComparison.OrdinalIgnoreCase))
                {
                    calculateMethod = FieldCalculateMethodEnum.GeodeArea;
                }
                else if (field.StartsWith("SUM(", StringComparison.OrdinalIgnoreCase))
                {
                    // The text after "SUM(" is kept and its last character, taken as the closing
                    // ')', is dropped: "SUM(AREA)" gives the field AREA. AVERAGE, AVERAGEFLOOR and
                    // MAX below strip their prefix the same way.
                    field = field.Substring(field.IndexOf("SUM(") + "SUM(".Length);
                    field = field.Substring(0, field.Length - 1);
                    calculateMethod = FieldCalculateMethodEnum.SumByExistFirstField;
                    fields = new List<string>() { field };
                }

                else if (field.StartsWith("AVERAGE(", StringComparison.OrdinalIgnoreCase))
                {
                    // "AVERAGEFLOOR(" and "AVERAGEFLOORPERCENTAGESIZE(" do not match this prefix
                    // because the character after AVERAGE is not '(', so this branch does not hide
                    // them.
                    field = field.Substring(field.IndexOf("AVERAGE(") + "AVERAGE(".Length);
                    field = field.Substring(0, field.Length - 1);
                    calculateMethod = FieldCalculateMethodEnum.AverageByExistFirstField;
                    fields = new List<string>() { field };
                }
                else if (field.StartsWith("AVERAGEFLOOR(", StringComparison.OrdinalIgnoreCase))
                {
                    // Likewise "AVERAGEFLOORPERCENTAGESIZE(" does not start with "AVERAGEFLOOR(",
                    // since a 'P' follows FLOOR.
                    field = field.Substring(field.IndexOf("AVERAGEFLOOR(") + "AVERAGEFLOOR(".Length);
                    field = field.Substring(0, field.Length - 1);
                    calculateMethod = FieldCalculateMethodEnum.AverageFloorByExistFirstField;
                    fields = new List<string>() { field };
                }
                else if (field.StartsWith("MAX(", StringComparison.OrdinalIgnoreCase))
                {
                    // Reduced after the feature loop to the largest stored value among matching
                    // features.
                    field = field.Substring(field.IndexOf("MAX(") + "MAX(".Length);
                    field = field.Substring(0, field.Length - 1);
                    calculateMethod = FieldCalculateMethodEnum.ValueMaxByExistFirstField;
                    fields = new List<string>() { field };
                }
                //字段最大值取值配置源匹配的图层要素中，面积占比与图层面积大小任一阈值大于配置值的要素属性作为最大值
                else if (field.StartsWith("MaxMore_", StringComparison.OrdinalIgnoreCase))
                {
                    // Worked example for "MAXMORE_0.5|100(F1,F2)": after the prefix and the last
                    // character are removed, field is "0.5|100(F1,F2" and thresholdStr0 is
                    // "0.5|100".
                    field = field.Substring(field.IndexOf("MAXMORE_") + "MAXMORE_".Length);
                    field = field.Substring(0, field.Length - 1);
                    string thresholdStr0 = field.Substring(0, field.IndexOf("("));
                    //解析参数设置面积比阈值与面积阈值  thresholdStrses[0] and thresholdStrses[1]
                    string[] thresholdStrses = thresholdStr0.Split('&', '|');
                    if (thresholdStrses.Length < 1)
                    {
                        throw new Exception("参数“" + text + "”配置错误，格式应为“图层名称.MaxMore_面积占比阈值|面积大小阈值(字段名称1,字段名称2...)”或“图层名称.MaxMore_面积占比阈值&面积大小阈值(字段名称1,字段名称2...)”");
                    }
                    // The first number is the share of the check feature's area and the second an
                    // absolute intersection size. Text that does not parse leaves 0, because
                    // TryParse writes 0 on failure, while an omitted second number keeps -1.
                    double.TryParse(thresholdStrses[0], out percentageThreshold);
                    if (thresholdStrses.Length > 1)
                        double.TryParse(thresholdStrses[1], out thresholdSize);
                    // '|' means either threshold suffices; otherwise both must hold. A single
                    // number such as "MAXMORE_0.5(F)" has no '|', so it becomes an AND with the
                    // size still at -1, which leaves only the share test effective.
                    isOrThresholdRelation = thresholdStr0.Contains('|');

                    field = field.Substring(field.IndexOf("(") + 1);
                    // Field names may be separated by ASCII or full-width commas, and empty names
                    // are dropped, giving F1 and F2 in the example.
                    fields = new List<string>(field.Split(new string[] { ",", "，" }, StringSplitOptions.RemoveEmptyEntries));
                    calculateMethod = FieldCalculateMethodEnum.ValueMaxMoreThreshold;
                }
                //平均楼层计算方法    
                else if (field.StartsWith("AverageFloorPercentageSize(", StringComparison.OrdinalIgnoreCase))
                {
                    // The search text is upper-cased because the input already is; the prefix
                    // length is the same in either case.
                    field = field.Substring(field.IndexOf("AverageFloorPercentageSize(".ToUpper()) + "AverageFloorPercentageSize(".Length);
                    field = field.Substring(0, field.Length - 1);
                    calculateMethod = FieldCalculateMethodEnum.AverageFloorPtSizeByExistFirstField;
                    fields = new List<string>() { field };
                }
                //字段最大值取值配置源匹配的图层要素中，面积占比与图层面积大小任一阈值大于配置值的要素属性作为最大值
                else if (field.StartsWith("GroupMaxMorePercentage_", StringComparison.OrdinalIgnoreCase))
                {
                    // Example "GROUPMAXMOREPERCENTAGE_0.3(BLDNO)": the threshold becomes 0.3 and
                    // the single field is BLDNO, whose values are later grouped rather than
                    // maximised.
                    field = field.Substring(field.IndexOf("GroupMaxMorePercentage_".ToUpper()) + "GroupMaxMorePercentage_".Length);
                    field = field.Substring(0, field.Length - 1);
                    string thresholdStr0 = field.Substring(0, field.IndexOf("("));
                    double.TryParse(thresholdStr0, out percentageThreshold);

                    field = field.Substring(field.IndexOf("(") + 1);
                    fields = new List<string>() { field };
                    calculateMethod = FieldCalculateMethodEnum.MaxMorePrecentageByAtributeGroupExistFirstField;
                }
                else//常规情况
                {
                    // Any other field is read plainly; GetValueFromLayerField then gathers the
                    // distinct valid values of all matching features as alternatives.
                    calculateMethod = FieldCalculateMethodEnum.ValueByAnySpotAndExistFirstField;
                    fields = new List<string>() { field };
                }
                // The leaf reads the check layer exactly when its layer name equals checkLayer,
                // ignoring case; otherwise it reads the reference layer.
                return new AttributeValue(new LayerFieldSourceConfig(checkLayer.Equals(layerName, StringComparison.OrdinalIgnoreCase), layerName, fields, calculateMethod, percentageThreshold, thresholdSize, isOrThresholdRelation));
            }
            else if (symbolValues.Count(v => text.Contains(v)) > 0)
            {
                // Example "A.X+B.Y*(C.Z-1)": "*(" is present, so the split yields "A.X+B.Y" and
                // "C.Z-1)", and each piece is parsed recursively.
                bool haveKuoHao = kuoHaoSymbolValues.Count(v => text.Contains(v)) > 0;
                string[] texts = haveKuoHao ? text.Split(kuoHaoSymbolValues, StringSplitOptions.RemoveEmptyEntries)
                                                 : text.Split(symbolValues);
                List<AttributeValue> values = new List<AttributeValue>();
                foreach (string v in texts)
                {
                    string vtemp = v;
                    // A piece whose first ')' is its last character and which has more ')' than
                    // '(' is the tail of a bracketed operand; that paren is removed, so "C.Z-1)"
                    // parses as "C.Z-1".
                    if (v.Count(vv => vv.Equals(')')) > v.Count(vv => vv.Equals('('))
                        && v.IndexOf(")") == v.Length - 1)
                    {
                        vtemp = vtemp.Substring(0, vtemp.Length - 1);
                    }
                    // Recursion turns each piece into a subtree; in the example the first becomes
                    // Add(A.X, B.Y) and the second Subtract(C.Z, 1).
                    values.Add(AttributeValue.FromString(vtemp, checkLayer));
                }
                attributeValue = null;
                string textBak = text;
                // index and symbol track the leftmost operator still to be consumed in textBak; -1
                // ends the fold.
                int index = -1;
                char symbol = ' ';
                if (haveKuoHao)
                {
                    GetSymbolIndexAndValue(textBak, kuoHaoSymbolValues, out index, out symbol);
                }
                else
                {
                    GetSymbolIndexAndValue(textBak, symbolValues, out index, out symbol);
                }

                ValueCalculateMethodEnum calculateMethodEnum;
                // Folds operands left to right: the first operator joins values[0] and values[1],
                // and each later one joins the running node with the next operand. Without
                // brackets, "A.X+B.Y*2" yields Multiply(Add(A.X, B.Y), 2).
                while (index > -1)
                {
                    AttributeValue v1;
                    AttributeValue v2;
                    // values is consumed from the front, so operators and operands stay aligned in
                    // order; the first pass takes two operands and each later pass takes one.
                    if (attributeValue == null)
                    {
                        v1 = values[0];
                        v2 = values[1];
                        values.Remove(v1);
                        values.Remove(v2);
                    }
                    else
                    {
                        v1 = attributeValue;
                        v2 = values[0];
                        values.RemoveAt(0);
                    }
                    // Add is the fallback for any character the switch does not list.
                    calculateMethodEnum = ValueCalculateMethodEnum.Add;
                    switch (symbol)
                    {
                        case '+':
                            calculateMethodEnum = ValueCalculateMethodEnum.Add;
                            break;
                        case '-':
                            calculateMethodEnum = ValueCalculateMethodEnum.Subtract;
                            break;
                        case '*':
                            calculateMethodEnum = ValueCalculateMethodEnum.Multiply;
                            break;
                        case '/':
                            calculateMethodEnum = ValueCalculateMethodEnum.Divided;
                            break;
                        case '#':
                            calculateMethodEnum = ValueCalculateMethodEnum.DividedAndIntegerFloor;
                            break;
                        case '@':
                            calculateMethodEnum = ValueCalculateMethodEnum.DivideAndIntegerFloorElse1;
                            break;
                        case ',':
                            break;
                        case '.':
                            break;
                    }
                    // Each step nests the previous node as the left child, producing a
                    // left-leaning tree of two-child expressions.
                    attributeValue = new AttributeValue(new List<AttributeValue>() { v1, v2 }, calculateMethodEnum);
                    // Without brackets the scan resumes just after the operator. With brackets it
                    // resumes at the position from GetKuoHaoItem; for "A.X+B.Y*(C.Z-1)" that is
                    // the end of the text, so the loop stops after one Multiply.
                    textBak = textBak.Substring(haveKuoHao ? GetKuoHaoItem(textBak) : (index + 1));
                    // Bracket mode is decided again for the remaining text before the next
                    // operator is searched for.
                    haveKuoHao = kuoHaoSymbolValues.Count(v => textBak.Contains(v)) > 0;
                    if (haveKuoHao)
                    {
                        GetSymbolIndexAndValue(textBak, kuoHaoSymbolValues, out index, out symbol);
                    }
                    else
                    {
                        GetSymbolIndexAndValue(textBak, symbolValues, out index, out symbol);
                    }
                }
                return attributeValue;
            }
            // Reached only for text that is not a number and has neither a dot nor an operator,
            // such as a bare word, and then null is returned.
            return attributeValue;
        }

        /// <summary>
        /// 获得表达式从最开始第一个左括号到对应的右括号之间相对text.Substring(0)下标的最大下标
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static int GetKuoHaoItem(string text)
        {
            // Counts every '(' in the text. The scan returns just past the ')' whose running count
            // reaches that total plus one, or the whole length when there are not that many; for
            // "X)+Y", which has no '(', it returns 2.
            int totalKuoHaoPeek = text.Count(v => v.Equals('('));
            for (int startIndex = 0, peekCount = 0; startIndex < text.Length; startIndex++)
            {
                if (text[startIndex].Equals(')'))
                    peekCount++;
                if (totalKuoHaoPeek + 1 == peekCount)
                    return startIndex + 1;
            }
            return text.Length;
        }

        /// <summary>
        /// Finds the leftmost occurrence of any two-character operator. On a tie the earlier array
        /// entry is kept, because only a strictly smaller index replaces it. symbol is the operator
        /// character without its '(', and -1 with ' ' means none was found.
        /// </summary>
        public static void GetSymbolIndexAndValue(string text, string[] symbolValues, out int index, out char symbol)
        {
            index = -1;
            symbol = ' ';
            foreach (var symbo in symbolValues)
            {
                int indext = text.IndexOf(symbo);
                if ((index < 0 && indext > -1)
                    || (indext > -1 && indext < index))
                {
                    index = indext;
                    symbol = symbo[0];
                }
            }
        }

        /// <summary>
        /// The same search over single characters: "A.X-B.Y+1" gives index 3 and '-'.
        /// </summary>
        public static void GetSymbolIndexAndValue(string text, char[] symbols, out int index, out char symbol)
        {
            index = -1;
            symbol = ' ';
            foreach (var symbo in symbols)
            {
                int indext = text.IndexOf(symbo);
                if ((index < 0 && indext > -1)
                    || (indext > -1 && indext < index))
                {
                    index = indext;
                    symbol = symbo;
                }
            }
        }



        /// <summary>
        /// 图层字段取值
        /// </summary>
        /// <param name="referenceFeatureIntercectSize">取值参考图层要素与当前检查要素的几何相交部分面积，不相交/不相关的参考图层要素，相交面积为0，key是要素OID</param>
        /// <param name="currentCheckFeature">当前检查要素，属性来源于为参考图层时，需要检查要素的几何信息，此处为其行对象</param>
        /// <returns></returns>
        public Dictionary<List<double>, GetValueMethodEnum> GetValueFromLayerField(IFeatureClass featureClassByCheck, IFeatureClass featureClassByRefrence,
            List<int> featureIdsByCheck, List<IFeature> featuresByCheck,
            List<int> featureIdsByReferecne, List<IFeature> featuresByReferecne, Dictionary<int, double> referenceFeatureIntercectSize, List<double> invalidValue, IFeature currentCheckFeature, bool saveInvalid = false)
        {
            //在查询到属性中，如果需要从计算取值，则对各个属性进行组合，依次判断是否包含某一种情况，如果包含这一种，则过滤掉其他组合，返回单一值
            Dictionary<List<double>, GetValueMethodEnum> result = new Dictionary<List<double>, GetValueMethodEnum>();
            // FromCheckData picks the feature class, ID list and in-memory features from the same
            // side, so the three arguments of each side must describe one layer.
            IFeatureClass featureClass = LayerFieldSourceConfig.FromCheckData ? featureClassByCheck : featureClassByRefrence;
            List<int> featureIds = LayerFieldSourceConfig.FromCheckData ? featureIdsByCheck : featureIdsByReferecne;
            List<IFeature> features = LayerFieldSourceConfig.FromCheckData ? featuresByCheck : featuresByReferecne;
            // The reference layer's name is taken even when the leaf reads the check layer; it
            // only gates the house-floor override below.
            string referenceLayerName = ((IDataset)(featureClassByRefrence)).Name;

            // A leaf naming a layer other than the selected class returns an empty result, which
            // GetValueFromExpression treats as a missing operand.
            if (!(((IDataset)featureClass).Name.Equals(this.LayerFieldSourceConfig.LayerName, StringComparison.OrdinalIgnoreCase)))
            {
                return new Dictionary<List<double>, GetValueMethodEnum>();
            }
            // The geodesic-area method reads no attribute here, so this method returns nothing for
            // it.
            if (LayerFieldSourceConfig.FieldCalculateMethod == FieldCalculateMethodEnum.GeodeArea)
            {
                return new Dictionary<List<double>, GetValueMethodEnum>();
            }
            else
            {
                List<double> values = new List<double>();
                bool isFindLayerFieldValue = false;
                // Keyed by OID, so a feature seen twice keeps only its last value; the aggregate
                // methods reduce it after the loop.
                Dictionary<int, double> valueFromAnySpot = new Dictionary<int, double>();
                // Maps each field to its OID values. Only ValueMaxMoreThreshold fills it, since
                // that method reads every listed field.
                Dictionary<string, Dictionary<int, double>> maxValues = new Dictionary<string, Dictionary<int, double>>();
                // GetFeature may release each fetched feature once the loop advances, so nothing
                // here keeps a feature beyond reading its OID and values.
                foreach (IFeature feature in GetFeature(features, featureClass, featureIds))
                {

                    foreach (string field in this.LayerFieldSourceConfig.Fields)
                    {
                        string fieldValue = string.Empty;
                        double fieldValueDouble = 0;
                        //图层内需要取值的字段是否在面积统计缓存中
                        var valuesAreaTemp = PreprocessingResultByHouseArea.Where(v => v.Key.Contains(feature.OID));

                        // The override applies only when the reference layer name equals
                        // HouseAreaLayerName exactly, which is case-sensitive, and the field
                        // matches FloorFieldByHouseArea ignoring case; otherwise the attribute is
                        // read from the row.
                        if(referenceLayerName.Equals(HouseAreaLayerName) && field.Equals(FloorFieldByHouseArea, StringComparison.OrdinalIgnoreCase)
                            && valuesAreaTemp != null && valuesAreaTemp.Count() >0)
                        {
                            fieldValueDouble = valuesAreaTemp.First().Value;
                        }
                        else
                        {
                            // A missing field leaves 0, and text that does not parse as a number
                            // also gives 0, so both count as invalid below.
                            int fieldIndex = featureClass.FindField(field);
                            if (fieldIndex > -1)
                            {
                                fieldValue = string.Format("{0}", feature.Value[fieldIndex]);
                                double.TryParse(fieldValue, out fieldValueDouble);
                            }
                        }
                        
                        // Negatives become 0, so every value from here on is at least 0, and each
                        // '< 1' test catches negatives, zero and fractions alike.
                        fieldValueDouble = fieldValueDouble < 0 ? 0 : fieldValueDouble;

                        // The first feature's first field decides alone. An invalid value gives
                        // nothing, or {0} when saveInvalid, and a valid one is returned at once as
                        // a single FristExist value.
                        if (this.LayerFieldSourceConfig.FieldCalculateMethod == FieldCalculateMethodEnum.ValueByFistSpotAndExistFirstField)
                        {
                            if (invalidValue.Contains(fieldValueDouble) || fieldValueDouble < 1)
                            {
                                if (saveInvalid)
                                    result.Add(new List<double>() { 0 }, GetValueMethodEnum.FristExist);
                                return result;
                            }
                            result.Add(new List<double>() { fieldValueDouble }, GetValueMethodEnum.FristExist);
                            return result;
                        }
                        else if (this.LayerFieldSourceConfig.FieldCalculateMethod == FieldCalculateMethodEnum.ValueMaxMoreThreshold)
                        {
                            // Invalid values are skipped unless saveInvalid; every listed field is
                            // read for every feature, and a repeated OID overwrites its earlier
                            // value.
                            if ((invalidValue.Contains(fieldValueDouble) || fieldValueDouble < 1) && !saveInvalid)
                                continue;
                            if (!maxValues.ContainsKey(field))
                            {
                                maxValues.Add(field, new Dictionary<int, double> { { feature.OID, fieldValueDouble } });
                            }
                            else if (!maxValues[field].ContainsKey(feature.OID))
                            {
                                maxValues[field].Add(feature.OID, fieldValueDouble);
                            }
                            else  //有此ID
                            {
                                maxValues[field][feature.OID] = fieldValueDouble;
                            }
                        }
                        else if (this.LayerFieldSourceConfig.FieldCalculateMethod == FieldCalculateMethodEnum.ValueByAnySpotAndExistFirstField)
                        {
                            // Only the first field is read, because every path breaks, and the
                            // distinct valid values of all features accumulate into one AnyExist
                            // list: values 3, 5, 3 give {3, 5}.
                            if ((invalidValue.Contains(fieldValueDouble) || fieldValueDouble < 1) && !saveInvalid)
                                break;
                            List<double> valueRangeTemp = result.Count > 0 ? new List<double>(result.First().Key) : new List<double>();
                            valueRangeTemp.Add(fieldValueDouble);
                            valueRangeTemp = valueRangeTemp.Distinct().ToList();
                            // The candidate is already covered when the existing key holds all its
                            // values, that is, when the new value was seen before; the result then
                            // stays as is.
                            var rangefind = result.Where(v => v.Key.FindAll(d => valueRangeTemp.Contains(d)).Count == valueRangeTemp.Count);
                            if (rangefind.Count() > 0)
                                break;
                            result = new Dictionary<List<double>, GetValueMethodEnum> { { valueRangeTemp, GetValueMethodEnum.AnyExist } };
                            break;
                        }
                        else
                        {
                            // The remaining methods also read only the first field and keep one
                            // value per OID for the reductions after the loop.
                            if ((invalidValue.Contains(fieldValueDouble) || fieldValueDouble < 1) && !saveInvalid)
                                break;
                            if (!valueFromAnySpot.ContainsKey(feature.OID))
                                valueFromAnySpot.Add(feature.OID, fieldValueDouble);
                            else
                                valueFromAnySpot[feature.OID] = fieldValueDouble;
                            break;
                        }
                    }
                    if (isFindLayerFieldValue)
                        break;
                }

                switch (this.LayerFieldSourceConfig.FieldCalculateMethod)
                {
                    case FieldCalculateMethodEnum.ValueByAnySpotAndExistFirstField:
                        // Already complete; its alternatives keep the AnyExist marker so
                        // GetOptionalValues tries each one.
                        return result;
                    case FieldCalculateMethodEnum.SumByExistFirstField:
                        // Sum of positive values; zeros kept under saveInvalid are excluded here,
                        // so {3, 0, 5} gives 8.
                        if (valueFromAnySpot.Count > 0)
                            result.Add(new List<double>() { valueFromAnySpot.Values.Where(v => v > 0).Sum() }, GetValueMethodEnum.FristExist);
                        break;
                    case FieldCalculateMethodEnum.AverageByExistFirstField:
                        // Mean of the positive values, or 0 when none is positive: {3, 5} gives 4.
                        if (valueFromAnySpot.Count > 0)
                            result.Add(new List<double>() { valueFromAnySpot.Values.Any(v => v > 0) ? valueFromAnySpot.Values.Where(v => v > 0).Sum() / valueFromAnySpot.Values.Where(v => v > 0).Count() : 0 }, GetValueMethodEnum.FristExist);
                        break;
                    case FieldCalculateMethodEnum.AverageFloorByExistFirstField:
                        // The same mean, floored: {3, 4} gives 3.5 and then 3.
                        if (valueFromAnySpot.Count > 0)
                            result.Add(new List<double>() { valueFromAnySpot.Values.Any(v => v > 0) ? Math.Floor(valueFromAnySpot.Values.Where(v => v > 0).Sum() / valueFromAnySpot.Values.Where(v => v > 0).Count()) : 0 }, GetValueMethodEnum.FristExist);
                        break;
                    case FieldCalculateMethodEnum.ValueMaxByExistFirstField:
                        // Largest stored value, which can be 0 when saveInvalid kept zeros.
                        if (valueFromAnySpot.Count > 0)
                            result.Add(new List<double>() { valueFromAnySpot.Values.Max() }, GetValueMethodEnum.FristExist);
                        break;
                    case FieldCalculateMethodEnum.ValueMaxMoreThreshold:
                        // For each field, the largest value is accepted only if at least one
                        // feature holding it passes the thresholds; otherwise those features are
                        // dropped and the next largest value is tried.
                        if (maxValues.Count > 0)
                        {
                            //获得要素的几何面积
                            double currentCheckFeautureArea = 0;
                            ESRI.ArcGIS.Geometry.IArea checkFeatureArea = null;
                            if(currentCheckFeature!=null && currentCheckFeature.Shape !=null &&
                                !currentCheckFeature.Shape.IsEmpty && (checkFeatureArea = currentCheckFeature.Shape as ESRI.ArcGIS.Geometry.IArea) != null)
                            {
                                currentCheckFeautureArea = GetArea(currentCheckFeature.Shape);
                                ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(checkFeatureArea);
                            }
                            // The share test divides by this area, so a missing, empty or non-area
                            // check geometry throws here instead of dividing by zero.
                            if (currentCheckFeautureArea <= 0)
                                throw new Exception(string.Format("图层字段属性计算失败，检查图层要素{0}几何为空", currentCheckFeature.OID));

                            foreach (KeyValuePair<string, Dictionary<int, double>> fieldItem in maxValues)
                            {
                                // All features tied at the maximum are candidates, and one passing
                                // feature is enough.
                                double maxValueTemp = fieldItem.Value.Max(v => v.Value);
                                List<KeyValuePair<int, double>> maxValuesTemp = fieldItem.Value.Where(v => v.Value == maxValueTemp).ToList();
                                int thresholdCount = 0;
                                //查找当前最值中在配置阈值条件内的数量，如果不足1，则继续从前置条件中剔除大小排序在之前的因素进行比较
                                if (this.LayerFieldSourceConfig.IsOrThresholdRelation)//或的关系
                                {
                                    // referenceFeatureIntercectSize must hold every OID stored
                                    // above, or the indexer throws KeyNotFoundException. Example
                                    // with area 1000 and MAXMORE_0.3|500: OID 1 with value 6
                                    // overlaps 50 (share 0.05) and fails, so it is dropped; OID 2
                                    // with value 4 overlaps 400 (share 0.4) and passes, giving 4.
                                    thresholdCount = maxValuesTemp.Where(v => ((referenceFeatureIntercectSize[v.Key] / currentCheckFeautureArea) > this.LayerFieldSourceConfig.PercentageThreshold)
                                        || referenceFeatureIntercectSize[v.Key] > this.LayerFieldSourceConfig.SizeThreshold).Count();
                                    // Working copy from which failed maxima are removed; the loop
                                    // ends when one passes or none is left.
                                    Dictionary<int, double> maxValuesTempForBreak = new Dictionary<int, double>(fieldItem.Value);
                                    while (thresholdCount < 1)
                                    {
                                        foreach (var kv in maxValuesTemp)
                                        {
                                            maxValuesTempForBreak.Remove(kv.Key);
                                        }
                                        if (maxValuesTempForBreak.Count < 1)
                                            break;
                                        maxValueTemp = maxValuesTempForBreak.Max(v => v.Value);
                                        maxValuesTemp = maxValuesTempForBreak.Where(v => v.Value == maxValueTemp).ToList();
                                        thresholdCount = maxValuesTemp.Where(v => (referenceFeatureIntercectSize[v.Key] / currentCheckFeautureArea) > this.LayerFieldSourceConfig.PercentageThreshold
                                            || referenceFeatureIntercectSize[v.Key] > this.LayerFieldSourceConfig.SizeThreshold).Count();
                                    }
                                }
                                else  //且的关系
                                {
                                    // In the AND form, both the share and the absolute size must
                                    // exceed their thresholds.
                                    thresholdCount = maxValuesTemp.Where(v => (referenceFeatureIntercectSize[v.Key] / currentCheckFeautureArea) > this.LayerFieldSourceConfig.PercentageThreshold
                                        && referenceFeatureIntercectSize[v.Key] > this.LayerFieldSourceConfig.SizeThreshold).Count();
                                    Dictionary<int, double> maxValuesTempForBreak = new Dictionary<int, double>(fieldItem.Value);
                                    while (thresholdCount < 1)
                                    {
                                        foreach (var kv in maxValuesTemp)
                                        {
                                            maxValuesTempForBreak.Remove(kv.Key);
                                        }
                                        if (maxValuesTempForBreak.Count < 1)
                                            break;
                                        maxValueTemp = maxValuesTempForBreak.Max(v => v.Value);
                                        maxValuesTemp = maxValuesTempForBreak.Where(v => v.Value == maxValueTemp).ToList();
                                        thresholdCount = maxValuesTemp.Where(v => (referenceFeatureIntercectSize[v.Key] / currentCheckFeautureArea) > this.LayerFieldSourceConfig.PercentageThreshold
                                            && referenceFeatureIntercectSize[v.Key] > this.LayerFieldSourceConfig.SizeThreshold).Count();
                                    }
                                }

                                // A field with no passing feature is skipped; the first field in
                                // enumeration order that succeeds supplies the single result.
                                if (thresholdCount < 1)
                                    continue;
                                //默认取第一个面积占比大于阈值的要素值
                                result.Add(new List<double>() { maxValueTemp }, GetValueMethodEnum.FristExist);
                                break;
                            }
                        }
                        break;
                    //增加平均楼层的计算方法，为 x = ROUND（12层的值*12层块的面积/130层的层面积，0）。假设12层有n栋建筑，x的值为平均值。
                    case FieldCalculateMethodEnum.AverageFloorPtSizeByExistFirstField:
                        if (valueFromAnySpot.Count > 0)
                        {
                            //计算逻辑为 所有 ROUND（12层块的面积/130层的层面积，2）*12层的楼层数， 然后除以参与的图斑总数
                            double sumAreaProportionFloor = 0;
                            int calCount = 0;
                            double currentCheckFeautureArea = 0;
                            ESRI.ArcGIS.Geometry.IArea checkFeatureArea = null;
                            //获得130图斑面积大小
                            if (currentCheckFeature != null && currentCheckFeature.Shape != null &&
                                !currentCheckFeature.Shape.IsEmpty && (checkFeatureArea = currentCheckFeature.Shape as ESRI.ArcGIS.Geometry.IArea) != null)
                            {
                                currentCheckFeautureArea = GetArea(currentCheckFeature.Shape);
                                ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(checkFeatureArea);
                            }
                            if (currentCheckFeautureArea <= 0)
                                throw new Exception(string.Format("图层字段属性计算失败，检查图层要素{0}几何为空", currentCheckFeature.OID));

                            // Example with check area 1000: value 12 overlapping 250 gives
                            // floor(0.25 × 12) = 3, and value 6 overlapping 500 gives floor(0.5 ×
                            // 6) = 3; the total of 6 over 2 features floors to 3.
                            foreach (var kv in valueFromAnySpot)
                            {
                                //无效图斑，不参与计算
                                if (kv.Value < 1)
                                    continue;
                                double areaProportionFloor = Math.Floor(Math.Round(referenceFeatureIntercectSize[kv.Key] / currentCheckFeautureArea, 2) * kv.Value);
                                // The share is rounded to two decimals before multiplying, so
                                // 0.256 counts as 0.26.
                                sumAreaProportionFloor += Math.Floor(Math.Round(referenceFeatureIntercectSize[kv.Key] / currentCheckFeautureArea, 2) * kv.Value);
                                calCount++;
                            }
                            //计算图斑的合计值
                            sumAreaProportionFloor = calCount > 0 ? Math.Floor(sumAreaProportionFloor / calCount) : 0;

                            result.Add(new List<double>() { sumAreaProportionFloor }, GetValueMethodEnum.FristExist);
                        }
                        break;
                    //对某一130的属性组进行包含面积合计，合计面积与130面积的占比，如果比大于阈值，则该属性组有效
                    case FieldCalculateMethodEnum.MaxMorePrecentageByAtributeGroupExistFirstField:
                        if (valueFromAnySpot.Count > 0)
                        {
                            //相同栋号合并成栋
                            var valuesByGroup = valueFromAnySpot.GroupBy(v => v.Value);
                            double currentCheckFeautureArea = 0;
                            ESRI.ArcGIS.Geometry.IArea checkFeatureArea = null;
                            if (currentCheckFeature != null && currentCheckFeature.Shape != null &&
                                !currentCheckFeature.Shape.IsEmpty && (checkFeatureArea = currentCheckFeature.Shape as ESRI.ArcGIS.Geometry.IArea) != null)
                            {
                                currentCheckFeautureArea = GetArea(currentCheckFeature.Shape);
                                ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(checkFeatureArea);
                            }
                            if (currentCheckFeautureArea <= 0)
                                throw new Exception(string.Format("图层字段属性计算失败，检查图层要素{0}几何为空", currentCheckFeature.OID));
                            Dictionary<double, double> precentageByAttributeGroup = new Dictionary<double, double>();
                            foreach (IGrouping<double, KeyValuePair<int, double>> group in valuesByGroup)
                            {
                                //计算各栋合计面积
                                double sizeSum = 0;
                                foreach (KeyValuePair<int, double> kv in group)
                                {
                                    // Overlaps of the group are summed and then divided by the
                                    // check area. Example with area 1000: value 101 overlaps 200
                                    // and 150, giving a share of 0.35, and value 102 overlaps 200,
                                    // giving 0.2.
                                    sizeSum += referenceFeatureIntercectSize[kv.Key];
                                }
                                sizeSum = sizeSum / currentCheckFeautureArea;
                                precentageByAttributeGroup.Add(group.Key, sizeSum);
                            }
                            //查找占比最大的一组，如果最大的这组比大于检查阈值，则该栋号组有效，否则都无效
                            if (precentageByAttributeGroup.Count > 0
                                && precentageByAttributeGroup.Values.Max() > this.LayerFieldSourceConfig.PercentageThreshold)
                            {
                                // With threshold 0.3 the example returns 101, and on a tie the
                                // first group in enumeration order wins. If the largest share does
                                // not exceed the threshold, no value is added.
                                var findMax = precentageByAttributeGroup.Where(v => v.Value == precentageByAttributeGroup.Values.Max());
                                result.Add(new List<double>() { findMax.First().Key }, GetValueMethodEnum.FristExist);
                            }
                        }
                        break;
                }
            }
            // An aggregate method returns an empty result when no value was stored.
            return result;
        }

        /// <summary>
        /// 通过循环方式大幅度提升检查效率，缓存的值已经存在于内存
        /// </summary>
        /// <param name="features">已经存在于内存的值</param>
        /// <param name="featureClass">缓存在数据库里的数据，尚未加入内存</param>
        /// <param name="featureIds">记录了缓存在数据库里的数据的ID</param>
        /// <returns></returns>
        public static IEnumerable<IFeature> GetFeature(List<IFeature> features,IFeatureClass featureClass,List<int> featureIds)
        {
            // Lazy iterator: features already in memory are used whenever that list is non-empty,
            // and featureIds is then ignored.
            if (features != null && features.Count > 0)
            {
                foreach (IFeature feature in features)
                {
                    yield return feature;
                }
            }
            else
            {
                foreach (int feaID in featureIds)
                {
                    // Otherwise features are fetched one at a time by ID, so only one fetched
                    // feature is held at once.
                    IFeature feature = featureClass.GetFeature(feaID);
                    yield return feature;
                    // This runs when the caller asks for the next item, so a yielded feature must
                    // not be used after the loop advances; leaving the loop early skips this
                    // release for the current feature.
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(feature);
                    feature = null;
                }
            }
        }


        /// <summary>
        /// 计算各属性值组合的不同取值可能性
        /// </summary>
        /// <param name="referenceFeatureIntercectSize">取值参考图层要素与当前检查要素的几何相交部分面积，不相交/不相关的参考图层要素，相交面积为0，key是要素OID</param>
        /// <returns>属性表达式组合返回</returns>
        public Dictionary<List<double>, GetValueMethodEnum> GetValueFromExpression(IFeatureClass featureClassByCheck, IFeatureClass featureClassByRefrence,
            List<int> featureIdsByCheck, List<IFeature> featuresByCheck,
            List<int> featureIdsByReferecne, List<IFeature> featuresByReferecne, Dictionary<int, double> referenceFeatureIntercectSize, List<double> invalidValue, IFeature currentCheckFeature, bool saveInvalid = false)
        {
            Dictionary<List<double>, GetValueMethodEnum> result = new Dictionary<List<double>, GetValueMethodEnum>();
            // Keys are List instances compared by reference, so children that yield equal lists
            // still become separate entries.
            Dictionary<List<double>, GetValueMethodEnum> allValues = new Dictionary<List<double>, GetValueMethodEnum>();
            // layerFieldItem counts the children that read a layer field, and useLayerFieldCount
            // counts those among them with no positive value; when the two match, no field
            // supplied usable data.
            int useLayerFieldCount = 0;
            int layerFieldItem = 0;
            foreach (AttributeValue attributeValue in this.CalculateValues)
            {
                if (attributeValue.ValueType == ValueTypeEnum.Expression)//嵌套关系
                {
                    // Children are always evaluated with saveInvalid set to true, so invalid
                    // readings arrive as zeros rather than vanishing, and filtering is decided at
                    // this level.
                    Dictionary<List<double>, GetValueMethodEnum> valuesTemp = attributeValue.GetValueFromExpression(featureClassByCheck, featureClassByRefrence, featureIdsByCheck, featuresByCheck, featureIdsByReferecne, featuresByReferecne, referenceFeatureIntercectSize, invalidValue, currentCheckFeature, true);
                    if (attributeValue.IsUseLayerField())
                    {
                        layerFieldItem++;
                        if (valuesTemp.Where(v => v.Key.FindIndex(d => d > 0) > -1).Count() < 1)
                        {
                            useLayerFieldCount++;
                        }
                    }

                    // Without saveInvalid, a nested expression that produced nothing makes the
                    // whole expression produce nothing.
                    if (!saveInvalid && (valuesTemp == null || valuesTemp.Count < 1))
                    {
                        return new Dictionary<List<double>, GetValueMethodEnum>();
                    }
                    else
                    {
                        foreach (KeyValuePair<List<double>, GetValueMethodEnum> temp in valuesTemp)
                        {
                            allValues.Add(temp.Key, temp.Value);
                        }
                        // With saveInvalid, an empty nested result still takes an operand slot as
                        // 0, which the operators skip.
                        if (saveInvalid && valuesTemp.Count < 1)
                        {
                            allValues.Add(new List<double>() { 0 }, GetValueMethodEnum.FristExist);
                        }
                    }
                }
                else if (attributeValue.ValueType == ValueTypeEnum.Constant)
                {
                    allValues.Add(new List<double>() { attributeValue.ConstantValue }, GetValueMethodEnum.FristExist);
                }
                else if (attributeValue.ValueType == ValueTypeEnum.LayerField) //图层字段
                {
                    Dictionary<List<double>, GetValueMethodEnum> valuesTemp = attributeValue.GetValueFromLayerField(featureClassByCheck, featureClassByRefrence, featureIdsByCheck, featuresByCheck, featureIdsByReferecne, featuresByReferecne, referenceFeatureIntercectSize, invalidValue, currentCheckFeature, true);
                    layerFieldItem++;
                    if (valuesTemp.Where(v => v.Key.FindIndex(d => d > 0) > -1).Count() < 1)
                    {
                        useLayerFieldCount++;
                    }

                    // An empty layer-field result ends evaluation whatever saveInvalid is; this
                    // happens when the leaf names another layer, uses the geodesic-area method or
                    // found no value.
                    if (valuesTemp == null || valuesTemp.Count < 1)
                    {
                        return new Dictionary<List<double>, GetValueMethodEnum>();
                    }
                    else
                    {
                        foreach (KeyValuePair<List<double>, GetValueMethodEnum> temp in valuesTemp)
                        {
                            if (saveInvalid)
                                allValues.Add(temp.Key, temp.Value);
                            else
                            {
                                // Without saveInvalid, values below 1 are removed from each
                                // candidate list, and a list left empty drops that operand.
                                List<double> newKey = new List<double>();
                                foreach (double d in temp.Key)
                                {
                                    if (d < 1)
                                        continue;
                                    else
                                        newKey.Add(d);
                                }
                                if (newKey.Count > 0)
                                    allValues.Add(newKey, temp.Value);
                            }
                        }
                    }
                }
            }

            // When every layer-field child yielded nothing positive, the candidates are discarded.
            // With no layer-field child both counters are 0, so a constant-only expression also
            // yields nothing unless saveInvalid.
            if (useLayerFieldCount == layerFieldItem && !saveInvalid)
            {
                allValues.Clear();
            }

            if (allValues.Count < 1)
                return result;
            else
            {
                // Each output is one operand list in child order: {[10] FristExist, [2, 5]
                // AnyExist} gives [10, 2] and [10, 5], which under Subtract yield 8 and 5.
                List<List<double>> outputs = GetOptionalValues(new List<double>(), allValues);
                List<double> getResults = new List<double>();
                foreach (List<double> output in outputs)
                {
                    double getResult = GetCalculateResult(output, this.CalculateMethodEnum);
                    // Results below 1 and repeats are dropped, and the survivors form one AnyExist
                    // set for the parent.
                    if (getResult < 1)
                        continue;
                    if (getResults.Contains(getResult))
                        continue;
                    getResults.Add(getResult);
                }
                if (getResults.Count > 0)
                    result.Add(getResults, GetValueMethodEnum.AnyExist);
                // A saveInvalid caller gets {0} instead of nothing, so its operand slot is kept.
                if (saveInvalid && getResults.Count < 1)
                    result.Add(new List<double>() { 0 }, GetValueMethodEnum.FristExist);
            }
            return result;
        }

        /// <summary>
        /// Builds operand lists recursively: the current entry adds its first value (FristExist) or
        /// each of its values in turn (AnyExist), and recursion continues on the other entries.
        /// Entries already iterated at this level are removed from deeper calls, so an earlier
        /// entry is never appended after a later one.
        /// </summary>
        private List<List<double>> GetOptionalValues(List<double> values, Dictionary<List<double>, GetValueMethodEnum> valuesOptional)
        {
            List<List<double>> results = new List<List<double>>();
            List<List<double>> fristExistValueForIntegrity = new List<List<double>>();//存储已经处理过的“的值”
            foreach (KeyValuePair<List<double>, GetValueMethodEnum> optional in valuesOptional)
            {
                //当前值首选
                if (optional.Value == GetValueMethodEnum.FristExist)
                {
                    List<double> valuesTemp = new List<double>(values);
                    valuesTemp.Add(optional.Key[0]);
                    // The last remaining entry completes the list instead of recursing.
                    if (valuesOptional.Count == 1)
                    {
                        results.Add(valuesTemp);
                        continue;
                    }
                    Dictionary<List<double>, GetValueMethodEnum> valuesOptionalTemp = new Dictionary<List<double>, GetValueMethodEnum>(valuesOptional);
                    valuesOptionalTemp.Remove(optional.Key);
                    foreach (List<double> temp in fristExistValueForIntegrity)
                    {
                        valuesOptionalTemp.Remove(temp);
                    }
                    results.AddRange(GetOptionalValues(valuesTemp, valuesOptionalTemp));
                }
                else if (optional.Value == GetValueMethodEnum.AnyExist)
                {
                    foreach (double d in optional.Key)
                    {
                        List<double> valuesTemp = new List<double>(values);
                        valuesTemp.Add(d);
                        if (valuesOptional.Count == 1)
                        {
                            results.Add(valuesTemp);
                        }
                        else
                        {
                            Dictionary<List<double>, GetValueMethodEnum> valuesOptionalTemp = new Dictionary<List<double>, GetValueMethodEnum>(valuesOptional);
                            valuesOptionalTemp.Remove(optional.Key);
                            foreach (List<double> temp in fristExistValueForIntegrity)
                            {
                                valuesOptionalTemp.Remove(temp);
                            }
                            results.AddRange(GetOptionalValues(valuesTemp, valuesOptionalTemp));
                        }
                    }
                }

                // Recorded only after this entry's branches are built, so later entries in the
                // enumeration see it removed.
                fristExistValueForIntegrity.Add(optional.Key);
            }
            return results;
        }

        /// <summary>
        /// Operands below 1 count as absent: Add sums only positive values, and the other operators
        /// take the first value as the seed and skip any later value under 1.
        /// </summary>
        private double GetCalculateResult(List<double> values, ValueCalculateMethodEnum CalculateMethodEnum)
        {
            double calculateResult = 0;
            switch (CalculateMethodEnum)
            {
                case ValueCalculateMethodEnum.Add:
                    calculateResult = values.FindAll(v => v > 0).Sum();
                    break;
                case ValueCalculateMethodEnum.Subtract:
                    foreach (double d in values)
                    {
                        // A result of 0 means nothing has been seeded yet, so the value becomes
                        // the start: [10, 0, 3] gives 10 - 3 = 7.
                        calculateResult = calculateResult == 0 ? d : d < 1 ? calculateResult : (calculateResult - d);
                    }
                    break;
                case ValueCalculateMethodEnum.Multiply:
                    foreach (double d in values)
                    {
                        // [3, 4] gives 12, and a leading 0 is replaced by the next value, so [0,
                        // 4] gives 4.
                        calculateResult = calculateResult == 0 ? d : d < 1 ? calculateResult : (calculateResult * d);
                    }
                    break;
                case ValueCalculateMethodEnum.Divided:
                    foreach (double d in values)
                    {
                        // [12, 4] gives 3; a divisor under 1, including 0, is skipped and never
                        // used.
                        calculateResult = calculateResult == 0 ? d : d < 1 ? calculateResult : (calculateResult / d);
                    }
                    break;
                case ValueCalculateMethodEnum.DividedAndIntegerFloor:
                    foreach (double d in values)
                    {
                        calculateResult = calculateResult == 0 ? d : d < 1 ? calculateResult : (calculateResult / d);
                    }
                    // The floor is applied after the whole fold: [10, 4] gives 2.5 and then 2.
                    calculateResult = Math.Floor(calculateResult);
                    break;
                case ValueCalculateMethodEnum.DivideAndIntegerFloorElse1:
                    foreach (double d in values)
                    {
                        calculateResult = calculateResult == 0 ? d : d < 1 ? calculateResult : (calculateResult / d);
                    }
                    calculateResult = Math.Floor(calculateResult);
                    // As above, but raised to at least 1: [3, 4] gives 0.75, floors to 0 and then
                    // becomes 1.
                    calculateResult = calculateResult < 1 ? 1 : calculateResult;
                    break;
                // An operator outside these cases gives 0, which GetValueFromExpression discards
                // because it is below 1.
                default:
                    break;
            }
            return calculateResult;
        }



        /// <summary>
        /// 全局静态坐标系
        /// </summary>
        public static ESRI.ArcGIS.Geometry.ISpatialReference SpatialReference { get; set; }

        /// <summary>
        /// 面积计算
        /// </summary>
        /// <param name="geometry"></param>
        /// <returns></returns>
        public static double GetArea(ESRI.ArcGIS.Geometry.IGeometry geometry)
        {
            // Null or empty geometry gives 0, which the callers above turn into an exception.
            if (geometry == null || geometry.IsEmpty)
                return 0;
            // Geometry in a projected system is projected in place to the shared SpatialReference
            // before measuring, so that property must be set first; other geometries are measured
            // as they are.
            if (geometry.SpatialReference is ESRI.ArcGIS.Geometry.IProjectedCoordinateSystem)
            {
                geometry.Project(SpatialReference);
            }
            // Only geometries that expose IArea, such as polygons, return a value; all others give
            // 0.
            ESRI.ArcGIS.Geometry.IArea area = geometry as ESRI.ArcGIS.Geometry.IArea;
            if (area != null)
            {
                return area.Area;
            }
            return 0;
        }

        /// <summary>
        /// 临时存放预处理结果的全局变量,key为参与计算的房屋面和图斑,value为房屋面的合计面积
        /// </summary>
        public static Dictionary<List<int>, double> PreprocessingResultByHouseArea
        {
            // Keys are OID lists compared by reference, so the lookup above scans entries with
            // Contains rather than indexing; the table is shared by every instance until it is
            // replaced.
            get;
            set;
        } = new Dictionary<List<int>, double>();
        
        /// <summary>
        /// 房屋面图层层数字段
        /// </summary>
        public static string FloorFieldByHouseArea { get; set; } = "";
        /// <summary>
        /// 房屋面图层
        /// </summary>
        public static string HouseAreaLayerName { get; set; } = "";
    }
}
