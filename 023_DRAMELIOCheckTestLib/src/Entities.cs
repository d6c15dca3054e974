/*
 * Serializable containers that describe a check: data sources, named parameters and rules. Each
 * can write itself into an XmlDocument and be rebuilt from an XmlNode. The element names form two
 * trees, DATAS > DATA and RULES > RULE > PARAMETERS > PARAMETER. Every reader returns null for a
 * node with a different name, and the collection readers skip children that come back null.
 * Sources and parameters are kept in dictionaries keyed by Id or Name, so a later duplicate
 * replaces an earlier one, whereas rules keep insertion order in a list and ignore a duplicate Id.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using DRAMELIO.Check.Service;
using System.IO;
using System.Linq;

namespace DRAMELIO.Check.TestLib
{
    /// <summary>
    /// 待检查的数据源
    /// </summary>
    [Serializable]
    public class CheckDataSource : ICheckDataSource
    {
        /// <summary>
        /// 检查数据源Id
        /// </summary>
        public string Id
        {
            get;
            set;
        }
        
        /// <summary>
        /// 检查数据源类型
        /// </summary>
        public enumCheckDataSourceType Type
        {
            get;
            set;
        }
        
        /// <summary>
        /// 检查数据源名称
        /// </summary>
        public string Name
        {
            get;
            set;
        }
        
        /// <summary>
        /// 检查数据源全路径
        /// </summary>
        public string FullPath
        {
            get;
            set;
        }
        
        /// <summary>
        /// 检查数据源格式
        /// </summary>
        public string Format
        {
            get;
            set;
        }

        /// <summary>
        /// 检查数据源大小
        /// </summary>
        public double Size
        {
            get;
            set;
        }

        /// <summary>
        /// 构造一个数据源
        /// </summary>
        /// <param name="Id">数据源Id</param>
        /// <param name="name">数据源名称</param>
        /// <param name="fullPath">数据源全路径</param>
        /// <param name="dataSourceType">数据源类型</param>
        public CheckDataSource(string Id,string name, string fullPath, enumCheckDataSourceType dataSourceType)
        {
            this.Id = Id;
            this.Name = name;
            this.FullPath = fullPath;
            this.Type = dataSourceType;
            if (dataSourceType==enumCheckDataSourceType.GeoDataFile)
            {
                // The format comes from the path's extension without the dot, e.g.
                // "C:\data\roads.shp" gives "shp"; a path without an extension gives "".
                this.Format = Path.GetExtension(this.FullPath).TrimStart('.');
            }
            else if (dataSourceType == enumCheckDataSourceType.GeoDataFolder)
            {
                this.Format = "Folder";
            }
            else
            {
                // Any other type, including the enum's zero value that CreateFromXmlNode produces
                // for unparsable TYPE text, is reported as "Database".
                this.Format = "Database";
            }
        }

        /// <summary>
        /// 将数据源序列化为XmlNode
        /// </summary>
        /// <param name="xmlDocument">元数据对象xml文档</param>
        /// <returns>序列化结果</returns>
        public System.Xml.XmlNode ToXmlNode(System.Xml.XmlDocument xmlDocument)
        {
            // Format and Size are not written. On reading, Format is recomputed from the path and
            // type, and Size stays 0.
            XmlElement elment = xmlDocument.CreateElement("DATA");
            elment.SetAttribute("ID", this.Id);
            elment.SetAttribute("NAME", this.Name);
            elment.SetAttribute("PATH", this.FullPath);
            elment.SetAttribute("TYPE", this.Type.ToString());
            return elment;
        }

        /// <summary>
        /// 根据xmlnode创建数据源对象
        /// </summary>
        /// <param name="xmlNode">待创建的xmlnode节点</param>
        /// <returns>数据源对象</returns>
        public static CheckDataSource CreateFromXmlNode(XmlNode xmlNode)
        {
            if (xmlNode.Name.Equals("DATA"))
            {
                // All four attributes must be present. The attribute indexer returns null for a
                // missing name, so reading .Value on it throws.
                string sid = xmlNode.Attributes["ID"].Value;
                string name = xmlNode.Attributes["NAME"].Value;
                string path = xmlNode.Attributes["PATH"].Value;
                enumCheckDataSourceType type;
                // The TryParse result is ignored, so unrecognised TYPE text gives the enum's zero
                // value.
                Enum.TryParse<enumCheckDataSourceType>(xmlNode.Attributes["TYPE"].Value, out type);
                return new CheckDataSource(sid,name, path, type);
            }
            return null;
        }
    }

    /// <summary>
    /// 检查数据源列表
    /// </summary>
    [Serializable]
    public sealed class CheckDataSourceCollection : ICheckDataSourceCollection
    {
        /// <summary>
        /// Keyed by Id; Add overwrites an entry with the same Id.
        /// </summary>
        private Dictionary<string, CheckDataSource> mCheckDataSources;
        
        public ICheckDataSource this[int index]
        {
            get
            {
                // The position follows the dictionary's value enumeration; each call copies all
                // values to an array, so looping by index is quadratic. An index at or past Count
                // returns null.
                if (this.mCheckDataSources.Count>index)
                {
                    return this.mCheckDataSources.Values.ToArray()[index];
                }
                return null;
            }
        }

        public ICheckDataSource this[string Id]
        {
            get
            {
                // An unknown Id returns null instead of throwing.
                return this.Contains(Id) ? this.mCheckDataSources[Id] : null;
            }
        }

        /// <summary>
        ///实现ICheckDataSources接口,待检查的数据源集合数量
        /// </summary>
        public int Count
        {
            get
            {
                return this.mCheckDataSources.Count;
            }
        }
        
        /// <summary>
        /// 实现ICheckDataSources接口,集合是否包含指定的数据源
        /// </summary>
        /// <param name="Id">待检查数据源的Id</param>
        /// <returns></returns>
        public bool Contains(string Id)
        {
            return this.mCheckDataSources.ContainsKey(Id);
        }

        /// <summary>
        /// 实现IEnumerable接口,返回迭代器
        /// </summary>
        /// <returns>待检查的数据源集合的迭代器</returns>
        public IEnumerator<ICheckDataSource> GetEnumerator()
        {
                return mCheckDataSources.Values.GetEnumerator();
        }

        /// <summary>
        /// 实现IEnumerable接口,返回迭代器
        /// </summary>
        /// <returns>待检查数据源集合的迭代器</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return mCheckDataSources.Values.GetEnumerator();
        }

        /// <summary>
        /// 构造一个待检查的数据源集合
        /// </summary>
        public CheckDataSourceCollection()
        {
            this.mCheckDataSources = new Dictionary<string, CheckDataSource>();
        }

        /// <summary>
        /// 将一个待检查的数据源加入集合
        /// </summary>
        /// <param name="checkDataSource">待检查的数据源</param>
        public void Add(CheckDataSource checkDataSource)
        {
            //若重复检查同一个数据源则覆盖之前的检查
            this.mCheckDataSources[checkDataSource.Id] = checkDataSource;
        }

        /// <summary>
        /// The full paths joined with semicolons, e.g. "a.shp;b.gdb".
        /// </summary>
        public override string ToString()
        {
            List<string> fs = new List<string>();
            foreach (ICheckDataSource item in this)
            {
                fs.Add(item.FullPath);
            }
            return string.Join(";", fs);
        }

        /// <summary>
        /// 序列化为xmlNode
        /// </summary>
        /// <param name="xmlDocument">元数据对象的xmldocument对象</param>
        /// <returns>序列化的结果</returns>
        public XmlNode ToXmlNode(XmlDocument xmlDocument)
        {
            XmlElement dataEls = xmlDocument.CreateElement("DATAS");
            // The cast holds because Add only accepts CheckDataSource.
            foreach (CheckDataSource item in this)
            {
                dataEls.AppendChild(item.ToXmlNode(xmlDocument));
            }
            return dataEls;
        }

        /// <summary>
        /// 从XmlNode创建待检数据源集合对象
        /// </summary>
        /// <param name="xmlNode">待转换的xmlnode</param>
        /// <returns>待检数据源集合对象</returns>
        public static CheckDataSourceCollection FromXmlNode(XmlNode xmlNode)
        {
            // Only a DATAS node is accepted; any other name returns null rather than an empty
            // collection.
            if (xmlNode.Name.Equals("DATAS"))
            {
                CheckDataSourceCollection dataCollection = new CheckDataSourceCollection();
                foreach (XmlNode item in xmlNode.ChildNodes)
                {
                    CheckDataSource dataSource = CheckDataSource.CreateFromXmlNode(item);
                    // Children that are not DATA elements give null and are skipped, and a
                    // repeated ID keeps the last one.
                    if(dataSource!=null) dataCollection.Add(dataSource);
                }
                return dataCollection;
            }
            return null;
        }
    }
    
    /// <summary>
    /// 参数类
    /// </summary>
    [Serializable]
    public sealed class CheckParameter : ICheckParameter
    {
        public string Name
        {
            get;
            set;
        }

        public string Value
        {
            get;
            set;
        }

        /// <summary>
        /// 构造参数对象
        /// </summary>
        /// <param name="name">参数名称</param>
        /// <param name="value">参数值</param>
        public CheckParameter(string name, string value)
        {
            this.Name = name;
            this.Value = value;
        }

        /// <summary>
        /// 序列化为xmlNode
        /// </summary>
        /// <param name="xmlDocument">元数据对象的xmldocument对象</param>
        /// <returns>序列化的结果</returns>
        public System.Xml.XmlNode ToXmlNode(System.Xml.XmlDocument xmlDocument)
        {
            XmlElement element = xmlDocument.CreateElement("PARAMETER");
            element.SetAttribute("NAME", this.Name);
            // The attribute name "Value" is mixed case, unlike "NAME", and CreateFromXmlNode must
            // read the same spelling.
            element.SetAttribute("Value", this.Value);
            return element;
        }

        /// <summary>
        /// 根据元数据中序列化的xmlNode节点创建回参数对象
        /// </summary>
        /// <param name="xmlNode">序列化的参数节点</param>
        /// <returns>参数对象</returns>
        public static CheckParameter CreateFromXmlNode(System.Xml.XmlNode xmlNode)
        {
            if (xmlNode.Name.Equals("PARAMETER"))
            {
                string name = xmlNode.Attributes["NAME"].Value;
                // Both attributes must exist; a missing one makes the indexer return null and
                // .Value throw.
                string value = xmlNode.Attributes["Value"].Value;
                return new CheckParameter(name, value);
            }
            return null;
        }
    }

    /// <summary>
    /// 检查参数列表
    /// </summary>
    [Serializable]
    public sealed class CheckParameterCollection : ICheckParameterCollection
    {
        private Dictionary<string, CheckParameter> mParameters;

        /// <summary>
        /// 构造检查参数列表对象
        /// </summary>
        public CheckParameterCollection()
        {
            this.mParameters = new Dictionary<string, CheckParameter>();
        }

        /// <summary>
        /// 添加检查参数到集合
        /// </summary>
        /// <param name="checkParameter">检查参数</param>
        public void Add(CheckParameter checkParameter)
        {
            // A parameter with an existing name replaces the earlier one rather than adding a
            // second.
            this.mParameters[checkParameter.Name] = checkParameter;
        }
        
        public ICheckParameter this[string name]
        {
            get
            {
                // An unknown name returns null.
                return this.Contains(name)?this.mParameters[name]:null;
            }
        }

        /// <summary>
        /// 检查参数的数量
        /// </summary>
        public int Count
        {
            get {
                return this.mParameters.Count;
            }
        }

        /// <summary>
        /// 是否存在名为Name的参数
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool Contains(string name)
        {
            return this.mParameters.ContainsKey(name);
        }

        /// <summary>
        /// 返回迭代器
        /// </summary>
        /// <returns>迭代器</returns>
        public IEnumerator<ICheckParameter> GetEnumerator()
        {
                return this.mParameters.Values.GetEnumerator();
        }

        /// <summary>
        /// 返回迭代器
        /// </summary>
        /// <returns>迭代器</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.mParameters.Values.GetEnumerator();
        }

        /// <summary>
        /// 序列化为xmlNode
        /// </summary>
        /// <param name="xmlDocument">元数据对象的xmldocument对象</param>
        /// <returns>序列化的结果</returns>
        public System.Xml.XmlNode ToXmlNode(System.Xml.XmlDocument xmlDocument)
        {
            System.Xml.XmlElement element = xmlDocument.CreateElement("PARAMETERS");
            // The cast holds because Add only accepts CheckParameter.
            foreach (CheckParameter param in this)
            {
                System.Xml.XmlNode pNode = param.ToXmlNode(xmlDocument);
                element.AppendChild(pNode);
            }
            return element;
        }

        /// <summary>
        /// 根据元数据中序列化的xmlNode节点创建回参数列表对象
        /// </summary>
        /// <param name="xmlNode">序列化的参数列表节点</param>
        /// <returns>参数列表对象</returns>
        public static CheckParameterCollection CreateFromXmlNode(System.Xml.XmlNode xmlNode)
        {
            if (xmlNode.Name.Equals("PARAMETERS"))
            {
                CheckParameterCollection parameters = new CheckParameterCollection();
                foreach (XmlNode item in xmlNode.ChildNodes)
                {
                    CheckParameter parameter = CheckParameter.CreateFromXmlNode(item);
                    // Non-PARAMETER children are skipped; a repeated NAME keeps the last value.
                    if (parameter != null) parameters.Add(parameter);
                }
                return parameters;
            }
            return null;
        }
    }

    /// <summary>
    /// 具体的检查规则类
    /// </summary>
    [Serializable]
    public sealed class CheckRule : ICheckRule
    {
        /// <summary>
        /// 检查算子Id
        /// </summary>
        public string OperatorId
        {
            get;
            set;
        }

        /// <summary>
        /// 检查项Id
        /// </summary>
        public string CheckEntryId
        {
            get;
            set;
        }

        /// <summary>
        /// 检查规则Id
        /// </summary>
        public string Id
        {
            get;
            set;
        }

        /// <summary>
        /// 检查规则名称
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// 检查规则状态
        /// </summary>
        public enumCheckRuleState State
        {
            get;
            set;
        }

        public enumFaultType FaultType
        {
            get;
            set;
        }

        public int FaultCount
        {
            get;
            set;
        }

        public string FaultDescriptionPattern
        {
            get;
            set;
        }

        public ICheckParameterCollection ParameterCollection
        {
            get;
            private set;
        }

        /// <summary>
        /// 构造检查规则类
        /// </summary>
        /// <param name="operatorId">检查算子Id</param>
        /// <param name="entryId">检查项Id</param>
        public CheckRule(string operatorId,string entryId)
        {
            this.OperatorId = operatorId;
            this.CheckEntryId = entryId;
            // Starting with an empty collection lets ToXmlNode always emit a PARAMETERS child,
            // even when no parameters were added.
            this.ParameterCollection = new CheckParameterCollection();
        }

        /// <summary>
        /// 序列化为XmlNode节点
        /// </summary>
        /// <param name="xmlDocument">元数据对象的xmldocument对象</param>
        /// <returns>序列化的XmlNode节点</returns>
        public System.Xml.XmlNode ToXmlNode(System.Xml.XmlDocument xmlDocument)
        {
            // State, FaultType, FaultCount and FaultDescriptionPattern are not written, so a rule
            // rebuilt by CreateFromXmlNode has their default values.
            System.Xml.XmlElement element = xmlDocument.CreateElement("RULE");
            element.SetAttribute("ID", this.Id);
            element.SetAttribute("NAME", this.Name);
            element.SetAttribute("OPID", this.OperatorId);
            element.SetAttribute("ENTRYID", this.CheckEntryId);
            // The cast holds because ParameterCollection is only ever set to a
            // CheckParameterCollection, here or in CreateFromXmlNode.
            System.Xml.XmlNode paramsElement = (this.ParameterCollection as CheckParameterCollection).ToXmlNode(xmlDocument);
            element.AppendChild(paramsElement);
            return element;
        }

        /// <summary>
        /// 创建检查规则
        /// </summary>
        /// <param name="xmlNode">创建检查规则的XmlNode节点</param>
        /// <returns>检查规则</returns>
        public static CheckRule CreateFromXmlNode(System.Xml.XmlNode xmlNode)
        {
            if (xmlNode.Name.Equals("RULE"))
            {
                string id = xmlNode.Attributes["ID"].Value;
                string name = xmlNode.Attributes["NAME"].Value;
                string opid = xmlNode.Attributes["OPID"].Value;
                string entryid = xmlNode.Attributes["ENTRYID"].Value;
                CheckRule rule = new CheckRule(opid,entryid){Id=id,Name=name};
                foreach (XmlNode item in xmlNode.ChildNodes)
                {
                    // Each child replaces the whole collection. With the single PARAMETERS child
                    // that ToXmlNode writes, the rule gets those parameters; with no children, the
                    // constructor's empty collection stays.
                    rule.ParameterCollection = CheckParameterCollection.CreateFromXmlNode(item);
                }
                return rule;
            }
            return null;
        }
    }
    
    /// <summary>
    /// 表示一个检查项的检查规则列表
    /// </summary>
    [Serializable]
    public sealed class CheckRuleCollection : ICheckRuleCollection
    {
        /// <summary>
        /// The list keeps insertion order, which also sets the order of enumeration and of
        /// ToXmlNode; Add keeps the Ids unique.
        /// </summary>
        private List<CheckRule> mRuleCollection;

        public CheckRule this[int index]
        {
            get
            {
                // An index at or past Count returns null instead of throwing.
                return this.mRuleCollection.Count > index ? this.mRuleCollection[index] : null;
            }
        }

        /// <summary>
        /// 构造数检查规则对象
        /// </summary>
        public CheckRuleCollection()
        {
            this.mRuleCollection = new List<CheckRule>();
        }

        /// <summary>
        /// 将检查规则加入已有集合
        /// </summary>
        /// <param name="checkRule"></param>
        public void Add(CheckRule checkRule)
        {
            // The first rule with a given Id wins, and later rules with the same Id are dropped
            // without notice, unlike the dictionary-backed collections, which overwrite.
            bool r = this.Contains(checkRule.Id);
            if(!r) this.mRuleCollection.Add(checkRule);
        }

        public ICheckRuleCollection this[string operatorCode]
        {
            get
            {
                CheckRuleCollection rc = new CheckRuleCollection();
                // Builds a new collection on each call that holds the same rule instances, not
                // copies. For example, rules with operator ids A, B, A give a two-rule collection
                // for "A".
                foreach (var rule in this.mRuleCollection.Where(r => r.OperatorId.Equals(operatorCode)))
                {
                    rc.Add(rule);
                }
                ICheckRuleCollection rst = rc;
                return rst;
            }
        }

        /// <summary>
        /// 实现接口属性,返回检查规则集合的数量
        /// </summary>
        public int Count
        {
            get {
                return this.mRuleCollection.Count; 
            }
        }

        /// <summary>
        /// 实现接口方法,是否包含指定的检查规则
        /// </summary>
        /// <param name="ruleCode">检查规则的Id</param>
        public bool Contains(string ruleCode)
        {
            // The Id comparison is exact and case-sensitive.
            return this.mRuleCollection.Exists(r => r.Id.Equals(ruleCode));
        }

        /// <summary>
        /// 实现IEnumerable接口,返回检查规则的迭代器
        /// </summary>
        /// <returns>检查规则的迭代器</returns>
        public IEnumerator<ICheckRule> GetEnumerator()
        {
            return this.mRuleCollection.GetEnumerator();
        }

        /// <summary>
        /// 实现IEnumerable接口,返回检查规则的迭代器
        /// </summary>
        /// <returns>检查规则的迭代器</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.mRuleCollection.GetEnumerator();
        }

        /// <summary>
        /// 序列化为XmlNode节点
        /// </summary>
        /// <param name="xmlDocument">元数据对象的xmldocument对象</param>
        /// <returns>序列化的结果</returns>
        public System.Xml.XmlNode ToXmlNode(System.Xml.XmlDocument xmlDocument)
        {
            System.Xml.XmlElement element = xmlDocument.CreateElement("RULES");
            // The cast holds because Add only accepts CheckRule.
            foreach (CheckRule rule in this)
            {
                element.AppendChild(rule.ToXmlNode(xmlDocument));
            }
            return element;
        }

        /// <summary>
        /// 创建检查规则列表
        /// </summary>
        /// <param name="xmlNode">创建检查规则列表的XmlNode节点</param>
        /// <returns>检查规则列表</returns>
        public static CheckRuleCollection CreateFromXmlNode(System.Xml.XmlNode xmlNode)
        {
            if (xmlNode.Name.Equals("RULES"))
            {
                CheckRuleCollection ruleCollection = new CheckRuleCollection();
                foreach (XmlNode item in xmlNode.ChildNodes)
                {
                    CheckRule rule = CheckRule.CreateFromXmlNode(item);
                    // Non-RULE children are skipped, and a repeated ID keeps the first rule
                    // because of Add.
                    if (rule != null) ruleCollection.Add(rule);
                }
                return ruleCollection;
            }
            return null;
        }
    }
}
