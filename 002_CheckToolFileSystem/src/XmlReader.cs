/*
 * Turns XML configuration elements into checker objects. Xml2FileNode builds a FileNode tree from
 * a File element and its nested FileSystem sections, Xml2PreDefinedString builds a named string
 * with an alternation regex, and Xml2Relation pairs two of those loaded strings. Attributes on
 * File, Rule and String elements are copied by reflection onto same-named properties, and an
 * attribute with no matching property throws. Xml2Relation looks names up in
 * fileSystemChecker.PreDefinedStrings, so strings must be loaded before any relation that refers
 * to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Check.Tool.FileSystem
{
    public static class XmlReader
    {
        /// <summary>
        /// 读取Xml文件节点到文件系统树
        /// </summary>
        /// <param name="fileElement">读取的基本节点</param>
        /// <param name="fileSystemType">读取的文件的类型</param>
        /// <param name="combineGroupId">文件所在的合并组Id</param>
        /// <param name="combineNum">从多少合并组中选取一合以上</param>
        /// <param name="fileGroupId">文件所在的文件组Id</param>
        public static FileNode Xml2FileNode(FileSystemChecker fileSystemChecker, XElement fileElement, FileSystemTypeEnum fileSystemType = FileSystemTypeEnum.必有文件, int combineGroupId = ConstValues.DefaultValues.IntDefaultValue, int combineNum = ConstValues.DefaultValues.IntDefaultValue, int fileGroupId = ConstValues.DefaultValues.IntDefaultValue)
        {
            // The type and group values come from the caller. A top-level call gets the defaults
            // (必有文件 and -1 ids), while nested files inherit them from their enclosing
            // FileSystemType.
            var fileInfo = Xml2FileInfo(fileSystemChecker, fileElement);
            fileInfo.FileSystemType = fileSystemType;
            fileInfo.CombineGroupId = combineGroupId;
            fileInfo.CombineNum = combineNum;
            fileInfo.FileGroupId = fileGroupId;
            var curNode = new FileNode(fileInfo);

            // Only the first FileSystem child element is read.
            if (fileElement.Element(ConstValues.XmlElement.FILESYSTEM) != null)
            {
                // Enum.Parse matches each Type attribute against the enum member names, such as
                // 可选文件, and an unknown name throws.
                foreach (var childType in fileElement.Element(ConstValues.XmlElement.FILESYSTEM).Elements(ConstValues.XmlElement.FILESYSTEMTYPE))
                {
                    //获取当前子节点的类型
                    var childFileSystemType = (FileSystemTypeEnum)Enum.Parse(typeof(FileSystemTypeEnum), childType.Attribute(ConstValues.XmlElement.TYPE).Value);
                    // Outside 合并必有文件 these stay -1, so those children carry no combine count or
                    // combine group.
                    int childCombineNum = ConstValues.DefaultValues.IntDefaultValue;
                    int childCombineGroupId = ConstValues.DefaultValues.IntDefaultValue;
                    // For 合并必有文件 the Parameter attribute must be a whole number, e.g.
                    // Parameter="2" gives a combine count of 2. One fresh combine group id is
                    // shared by every file under this FileSystemType.
                    if (childFileSystemType == FileSystemTypeEnum.合并必有文件)
                    {
                        if (childType.Attribute(ConstValues.XmlElement.PARAMETER) == null)
                            throw new Exception(string.Format("{0}未设置属性[{1}]", childFileSystemType, ConstValues.XmlElement.PARAMETER));
                        string sCombineNums = childType.Attribute(ConstValues.XmlElement.PARAMETER).Value;
                        if (string.IsNullOrWhiteSpace(sCombineNums))
                            throw new Exception(string.Format("{0}的属性[{1}]不能设置为空", childFileSystemType, ConstValues.XmlElement.PARAMETER));
                        int combineNumTemp;
                        if (!int.TryParse(sCombineNums, out combineNumTemp))
                            throw new Exception(string.Format("{0}的属性[{1}]的值[{2}]无法转换为整数", childFileSystemType, ConstValues.XmlElement.PARAMETER, sCombineNums));

                        childCombineNum = int.Parse(sCombineNums);
                        childCombineGroupId = FileInfo.GenerateCombineGroupId();
                    }

                    // Child elements other than File and FileGroup are skipped without error.
                    foreach (var childFileElement in childType.Elements())
                    {
                        //如果是文件组的话，就单独生成一个文件组编号，在大的合并文件组中，在小的文件组中取一个
                        if (childFileElement.Name.ToString() == ConstValues.XmlElement.FILEGROUP)
                        {
                            // Each FileGroup element gets one new file group id, shared by all its
                            // files, which also share the enclosing combine group id and count.
                            int subFileGroupId = FileInfo.GenerateFileGroupId();
                            foreach (var subGroupFileElement in childFileElement.Elements())
                            {
                                // The recursion lets each file carry its own FileSystem section,
                                // so the tree can nest to any depth.
                                var childNode = Xml2FileNode(fileSystemChecker, subGroupFileElement, childFileSystemType, childCombineGroupId, childCombineNum, subFileGroupId);
                                curNode.AddChildren(childNode);
                            }
                        }
                        else if (childFileElement.Name.ToString() == ConstValues.XmlElement.FILE)
                        {
                            // A File placed directly under the type keeps the default file group
                            // id of -1.
                            var childNode = Xml2FileNode(fileSystemChecker, childFileElement, childFileSystemType, childCombineGroupId, childCombineNum);
                            curNode.AddChildren(childNode);
                        }
                    }
                }
            }

            return curNode;
        }

        //读取某个File节点
        private static FileInfo Xml2FileInfo(FileSystemChecker creator, XElement fileElement)
        {
            // Attributes are applied before rules, and each Rule child becomes a NameRule built
            // with this FileInfo.
            var fileInfo = new FileInfo(creator);
            foreach (var attr in fileElement.Attributes())
            {
                SetObjectAttrByReflection(attr, fileInfo);
            }

            foreach (var rule in fileElement.Elements(ConstValues.XmlElement.RULE))
            {
                var nameRule = Xml2NameRule(fileInfo, rule);
                fileInfo.AddNameRule(nameRule);
            }

            return fileInfo;
        }

        //读取rule下某个Rule节点
        private static NameRule Xml2NameRule(FileInfo fileInfo, XElement xmlrule)
        {
            var nameRule = new NameRule(fileInfo);
            foreach (var attr in xmlrule.Attributes())
            {
                SetObjectAttrByReflection(attr, nameRule);
            }

            return nameRule;
        }

        //通过反射将一个Xml节点属性赋值给某个对象
        private static void SetObjectAttrByReflection(XAttribute sourceAttr, object toObject)
        {
            string sourceValue = sourceAttr.Value;
            // The attribute name must match a public property name exactly, e.g. Name="x" sets the
            // Name property.
            var matchProprtyInfo = toObject.GetType().GetProperty(sourceAttr.Name.ToString());
            if (matchProprtyInfo == null)
                throw new Exception(string.Format("对象[{0}]中没有[{1}]属性", toObject.GetType().Name, sourceAttr.Name));
            // A TypeDescriptor converter turns the text into the property's type, so an enum
            // property takes a member name and an int property takes digits. Text the converter
            // cannot parse throws from ConvertFromString.
            var converter = System.ComponentModel.TypeDescriptor.GetConverter(matchProprtyInfo.PropertyType);
            if (!converter.CanConvertFrom(typeof(string)))
                throw new Exception(string.Format("Xml文件参数{0}的值{1}无法赋值给", sourceAttr.Name, sourceValue)
                    + string.Format("对象[{0}]的[{1}]属性，该属性的类型是{2}", toObject.GetType().Name, sourceAttr.Name, matchProprtyInfo.PropertyType));
            var toValue = converter.ConvertFromString(sourceValue);
            matchProprtyInfo.SetValue(toObject, toValue, null);
        }

        //解析静态字符串
        //某个节点下所有属性与该类的属性相匹配，并将对应属性的值赋给该类属性
        //将该节点下多个子节点存储为Values，并将这些值用“|”号连起来，形成Regex
        //用Regex进行正则匹配，即可将多种情况考虑在一起
        //未赋值的，使用默认值 Note:Regex
        public static PreDefinedString Xml2PreDefinedString(XElement sElement)
        {
            var preDefinedString = new PreDefinedString();
            foreach (var attr in sElement.Attributes())
            {
                SetObjectAttrByReflection(attr, preDefinedString);
            }

            foreach (var value in sElement.Elements(ConstValues.XmlElement.VALUE))
            {
                // Each Value child's text is kept in document order.
                preDefinedString.Values.Add(value.Value);
            }

            // Joins the values into a non-capturing alternation, e.g. a and b give (?:a|b). With
            // no Value children, Regex keeps its attribute or default value.
            if (preDefinedString.Values.Count > 0)
                preDefinedString.Regex = @"(?:" + string.Join(@"|", preDefinedString.Values) + @")";

            return preDefinedString;
        }

        //解析两个预定义字符串之间的关系
        //对应的两个预定义字符串之间是一个双向映射关系
        public static TwoStringRelation Xml2Relation(FileSystemChecker fileSystemChecker, XElement relation)
        {
            var twoStringRelation = new TwoStringRelation();

            var parameterValue = relation.Attribute(ConstValues.XmlElement.PARAMETER).Value;
            // Parameter must name exactly two strings separated by '/'. Empty pieces are dropped,
            // so "A//B" still gives two.
            var paras = parameterValue.Split(ConstValues.Splitor.NormalSplitor, StringSplitOptions.RemoveEmptyEntries);
            if (paras.Length != 2)
                throw new Exception("xml文件中relation节点下的参数" + parameterValue + "格式有误,");

            //得到参数之后，检验其都已经预定义
            if (paras.Any(para => !fileSystemChecker.PreDefinedStrings.Select(pds => pds.Name).Contains(para)))
                throw new Exception("字符串对应关系" + parameterValue + "中，某个字符串没有预先定义");

            // Both names were checked against the loaded strings just above, so FirstOrDefault
            // finds a match here; if two loaded strings share a name, the first one wins.
            twoStringRelation.RelatedTwoStrings[0] = fileSystemChecker.PreDefinedStrings.FirstOrDefault(pds => pds.Name == paras[0]);
            twoStringRelation.RelatedTwoStrings[1] = fileSystemChecker.PreDefinedStrings.FirstOrDefault(pds => pds.Name == paras[1]);

            //keyValuePairs也就是原节点Key值与映射节点Value值之间的对应关系
            foreach (var keyValue in relation.Elements(ConstValues.XmlElement.ENTRY))
            {
                // Each Entry becomes one dictionary item that maps its Key texts to its Value
                // texts, so several keys can map to several values.
                var keys = new List<string>();
                var values = new List<string>();

                foreach (var key in keyValue.Elements(ConstValues.XmlElement.KEY))
                {
                    keys.Add(key.Value);
                }
                foreach (var value in keyValue.Elements(ConstValues.XmlElement.VALUE))
                {
                    values.Add(value.Value);
                }

                // Each key is a new List instance, and List compares by reference, so entries with
                // identical key texts are added without colliding.
                twoStringRelation.RelationDic.Add(keys, values);
            }

            return twoStringRelation;
        }
    }
}
