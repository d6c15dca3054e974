/*
 * Keeps named configuration records in memory, keyed by name, and stores them as UTF-8 text files
 * with one record per line. Config<T> holds the name-to-record dictionary. Read parses each line
 * through ConfigRecord.FromString, and Write emits each record's ToString, so a file written by
 * Write reads back through Read. ConfigRecord stores every field as a string in its own dictionary
 * and writes them as field=value pairs joined by semicolons; subclasses seed extra fields in their
 * constructors. ConfigEnvironment.Init must run before its static config objects are used: it
 * creates the folders under the application base directory, builds the three collections and loads
 * each from its file.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using DRAMELIO.Check.Service;

namespace DRAMELIO.Check.TestLib
{
    /// <summary>
    /// 配置记录集合抽象类
    /// </summary>
    /// <typeparam name="T">配置记录类型</typeparam>
    public abstract class Config<T> : IConfig where T:ConfigRecord,new()
    {
        /// <summary>
        /// Records keyed by their Name. Read lets a later record with the same name replace the
        /// earlier one, while Add(T, out string) refuses a name that is already present.
        /// </summary>
        protected Dictionary<string, T> mRecordDictionary;

        /// <summary>
        /// 添加配置对象
        /// </summary>
        /// <param name="values">要添加的内容(已按照顺序)</param>
        public abstract void Add(params string[] values);

        /// <summary>
        /// 配置记录集合
        /// </summary>
        public IEnumerable<T> ConfigRecords
        {
            get
            {
                // Returns the dictionary's live value collection, not a copy. Removing or adding
                // records while a caller enumerates it makes the enumeration throw
                // InvalidOperationException.
                return mRecordDictionary.Values;
            }
        }

        /// <summary>
        /// 所有记录的数组
        /// </summary>
        public string[] Names
        {
            get 
            {
                // Builds a new array on each call, so callers may change it without touching the
                // stored records; the order follows the dictionary's enumeration.
                List<string> r = new List<string>();
                foreach(T t in mRecordDictionary.Values)
                {
                    r.Add(t.Name);
                }
                return r.ToArray(); 
            }
        }

        /// <summary>
        /// 默认配置文件
        /// </summary>
        public string DefaultConfigFileFullName
        {
            // Only stored here; Read and Write take their path as an argument. Init sets it to the
            // same path it reads from.
            get;
            set;
        }

        /// <summary>
        /// 配置名称为name的配置记录,不存在则返回空
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        ConfigRecord IConfig.this[string name]
        {
            get
            {
                // The explicit interface indexer forwards to the typed indexer, so IConfig callers
                // also get null for an unknown name.
                return this[name];
            }
        }

        /// <summary>
        /// 配置名称为name的配置记录,不存在则返回空
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public T this[string name]
        {
            get
            {
                // Unlike Contains, this returns a record even when its name is blank or the
                // placeholder, if Read loaded one. A null name makes ContainsKey throw
                // ArgumentNullException rather than return null.
                if (mRecordDictionary.ContainsKey(name))
                {
                    return mRecordDictionary[name];
                }
                else
                    return null;
            }
        }

        protected Config()
        {
            this.mRecordDictionary = new Dictionary<string, T>();
        }

        /// <summary>
        /// 是否存在名称为指定名称的记录
        /// </summary>
        /// <param name="name">名称</param>
        /// <returns></returns>
        public bool Contains(string name)
        {
            // Blank names and the placeholder name always report absent, even when Read stored a
            // record under them, because Read does not filter names. The parse tools call Contains
            // before the indexer, so these names make them throw.
            if (string.IsNullOrWhiteSpace(name)) return false;
            if (name.Equals(ConfigEnvironment._DefaultConfigName)) return false;
            return this.mRecordDictionary.ContainsKey(name);
        }

        /// <summary>
        /// 从指定的配置文件中读取所有记录
        /// </summary>
        /// <param name="configFile">配置文件</param>
        public void Read(string configFile)
        {
            // A missing file is not an error. Records already held are kept, and because Read
            // merges into the dictionary rather than clearing it, calling it twice combines both
            // files.
            if (!File.Exists(configFile)) return;
            // Read uses UTF-8 to match the encoding that Write uses.
            StreamReader sr = new StreamReader(configFile, Encoding.UTF8);
            string line = sr.ReadLine();
            while (line != null)
            {
                // Each line gets a fresh record, so the seeded fields (name, value and any
                // subclass fields) start empty and a line only overwrites the fields it names.
                T r = new T();
                // FromString only rejects blank lines, so any other line is stored, even one
                // without a name field. For example, "value=x" is stored under the empty name "".
                if (r.FromString(line))
                {
                    // Assigning through the indexer means a duplicate name later in the file
                    // overwrites the earlier record instead of throwing, as Dictionary.Add would.
                    this.mRecordDictionary[r.Name] = r;
                }
                line = sr.ReadLine();
            }
            sr.Close();
        }

        /// <summary>
        /// 将所有记录写入指定的配置文件
        /// </summary>
        /// <param name="configFile">配置文件</param>
        public void Write(string configFile)
        {
            // With append set to false, the whole file is replaced by the records currently in
            // memory, so records removed or cleared since the last Read disappear from disk.
            StreamWriter sr = new StreamWriter(configFile, false, Encoding.UTF8);
            foreach (T item in this.ConfigRecords)
            {
                // Each record becomes one line of field=value pairs separated by semicolons, the
                // form that FromString parses.
                string aline = item.ToString();
                sr.WriteLine(aline);
            }
            sr.Close();
        }

        /// <summary>
        /// 添加一条记录,必须保证名称既不为空字符串又不为“[请配置名称]”,且不在已有名称内
        /// </summary>
        /// <param name="t">待添加的记录</param>
        /// <returns></returns>
        public bool Add(T t,out string msg)
        {
            // There are three rejection checks, each with its own message, and msg is assigned on
            // every path. The placeholder name is checked before blankness.
            if (t.Name.Equals(ConfigEnvironment._DefaultConfigName))
            {
                msg = "未配置名称无法添加";
                return false;
            }
            if (string.IsNullOrWhiteSpace(t.Name))
            {
                msg = "空配置名称无法添加";
                return false;
            }
            // Unlike Read, Add never overwrites: a name that is already present is rejected and
            // the stored record is left unchanged.
            if (this.mRecordDictionary.ContainsKey(t.Name))
            {
                msg = "已经存在名称为" + t.Name + "的配置记录,无法添加";
                return false;
            }
            this.mRecordDictionary[t.Name] = t;
            msg = "添加成功";
            return true;
        }

        /// <summary>
        /// 添加一条对象
        /// </summary>
        /// <param name="configRecord">配置记录对象</param>
        public void Add(ConfigRecord configRecord)
        {
            // Records of any other type are ignored without notice, and the typed Add's rejection
            // message is discarded, so this overload gives the caller no sign of success or
            // failure.
            if (configRecord is T)
            {
                string log;
                this.Add((T)configRecord,out log);
            }
        }

        /// <summary>
        /// 移除记录
        /// </summary>
        /// <param name="t">待移除的记录</param>
        public void Remove(T t)
        {
            // Removal is by name alone, so whichever record is stored under t.Name is removed,
            // even if it is a different instance from t.
            if (this.mRecordDictionary.ContainsKey(t.Name))
            {
                this.mRecordDictionary.Remove(t.Name);
            }
        }

        /// <summary>
        /// 清空所有记录
        /// </summary>
        public void Clear()
        {
            // Clear only empties memory; the file keeps its content until Write is called.
            this.mRecordDictionary.Clear();
        }

        /// <summary>
        /// 移除记录
        /// </summary>
        /// <param name="configRecord">待移除的记录</param>
        public void Remove(ConfigRecord configRecord)
        {
            // Same as the typed Remove, but it accepts any ConfigRecord and matches only on Name.
            if (this.mRecordDictionary.ContainsKey(configRecord.Name))
            {
                this.mRecordDictionary.Remove(configRecord.Name);
            }
        }
    }

    /// <summary>
    /// 配置环境类
    /// </summary>
    public static class ConfigEnvironment
    {
        /// <summary>
        /// Placeholder name: Contains treats it as absent and Add(T, out string) refuses it.
        /// </summary>
        public const string _DefaultConfigName = "[请配置名称]";
        public const string _DefaultConfigValue = "[请配置值]";
        /// <summary>
        /// 配置根目录
        /// </summary>
        public static string _ConfigRootFolder = AppDomain.CurrentDomain.BaseDirectory + "\\Cfg";
        /// <summary>
        /// 模板数据目录
        /// </summary>
        public static string _TemplateDataFolder = _ConfigRootFolder + "\\TempData";
        /// <summary>
        /// 模板数据配置文件名
        /// </summary>
        public static string _TemplateDataConfigFile = _ConfigRootFolder + "\\template.cfg";
        /// <summary>
        /// 专题数据目录
        /// </summary>
        public static string _SpecialDataFolder = _ConfigRootFolder + "\\SpecialData";
        /// <summary>
        /// 专题数据配置文件
        /// </summary>
        public static string _SpecialDataConfigFile = _ConfigRootFolder + "\\special.cfg";
        /// <summary>
        /// 全局参数配置文件名
        /// </summary>
        public static string _GlobalParameterConfigFile = _ConfigRootFolder + "\\global.cfg";
        /// <summary>
        /// 全局参数配置对象
        /// </summary>
        public static GlobalParametersConfig _GlobalParametersConfig;
        /// <summary>
        /// 专题资料配置对象
        /// </summary>
        public static SpecialDataConfig _SpacialDataConfig;
        /// <summary>
        /// 模板数据配置对象
        /// </summary>
        public static TemplateDataConfig _TemplateDataConfig;

        /// <summary>
        /// 初始化配置环境
        /// </summary>
        public static void Init()
        {
            // Only the folders are created here, not the .cfg files; a missing file leaves its
            // collection empty because Read returns early. The paths are built with backslash
            // separators.
            if (!Directory.Exists(_ConfigRootFolder)) Directory.CreateDirectory(_ConfigRootFolder);
            if (!Directory.Exists(_TemplateDataFolder)) Directory.CreateDirectory(_TemplateDataFolder);
            if (!Directory.Exists(_SpecialDataFolder)) Directory.CreateDirectory(_SpecialDataFolder);

            // Each call to Init replaces the three static objects with fresh ones loaded from
            // disk, so in-memory changes that were not written are discarded.
            _GlobalParametersConfig = new GlobalParametersConfig();
            _GlobalParametersConfig.DefaultConfigFileFullName = ConfigEnvironment._GlobalParameterConfigFile;
            _GlobalParametersConfig.Read(ConfigEnvironment._GlobalParameterConfigFile);

            _SpacialDataConfig = new SpecialDataConfig();
            _SpacialDataConfig.DefaultConfigFileFullName = ConfigEnvironment._SpecialDataConfigFile;
            _SpacialDataConfig.Read(ConfigEnvironment._SpecialDataConfigFile);

            _TemplateDataConfig = new TemplateDataConfig();
            _TemplateDataConfig.DefaultConfigFileFullName = ConfigEnvironment._TemplateDataConfigFile;
            _TemplateDataConfig.Read(ConfigEnvironment._TemplateDataConfigFile);
        }
    }

    /// <summary>
    /// 配置记录类
    /// </summary>
    public class ConfigRecord
    {
        /// <summary>
        /// Field keys as they appear in the text form, e.g. "name=a;value=b".
        /// </summary>
        public const string NAME_FIELD = "name";
        public const string VALUE_FIELD = "value";
        protected const string SPLIT_SIGN = ";";                                //键值之间分隔符
        protected const string EQUAL_SIGN = "=";                                //字段和值的等号
        /// <summary>
        /// Keys are matched case-sensitively, so a line containing "Name=x" adds a separate field
        /// and does not set Name.
        /// </summary>
        protected Dictionary<string, string> Field_Value_Dictionary;//存储字段和值的字典

        /// <summary>
        /// 设置已有字段的值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string this[string key]
        {
            set
            {
                // This write-only indexer changes only fields that already exist and ignores
                // unknown keys without notice, whereas FromString adds them.
                if (this.Field_Value_Dictionary.ContainsKey(key))
                {
                    this.Field_Value_Dictionary[key] = value;
                }
            }
        }

        /// <summary>
        /// 配置名称
        /// </summary>
        public string Name
        {
            get
            {
                // The key always exists because the constructor seeds it and nothing removes keys,
                // so this getter does not throw KeyNotFoundException.
                return this.Field_Value_Dictionary[NAME_FIELD];
            }
            set
            {
                this.Field_Value_Dictionary[NAME_FIELD] = value;
            }
        }

        /// <summary>
        /// 配置值
        /// </summary>
        public string Value 
        {
            get
            {
                return this.Field_Value_Dictionary[VALUE_FIELD];
            }
            set
            {
                this.Field_Value_Dictionary[VALUE_FIELD] = value;
            }
        }

        public ConfigRecord()
        {
            this.Field_Value_Dictionary = new Dictionary<string, string>();
            // Seeding name and value with "" keeps the Name and Value getters from missing a key
            // and makes both fields appear in ToString even when unset.
            this.Field_Value_Dictionary.Add(NAME_FIELD, "");
            this.Field_Value_Dictionary.Add(VALUE_FIELD, "");
        }

        /// <summary>
        /// Example: a record with name "a" and value "b" gives "name=a;value=b", plus any subclass
        /// or parsed fields.
        /// </summary>
        public override string ToString()
        {
            List<string> r=new List<string>();
            foreach (string field in this.Field_Value_Dictionary.Keys)
            {
                r.Add(field + ConfigRecord.EQUAL_SIGN + this.Field_Value_Dictionary[field]);
            }
            return string.Join(ConfigRecord.SPLIT_SIGN, r);
        }
        
        /// <summary>
        /// 从字符串解析得到记录对象
        /// </summary>
        /// <param name="value">配置记录对象的字符串表达</param>
        /// <returns>是否解析成功</returns>
        public bool FromString(string value)
        {
            // Blank input is the only case that returns false; every other string returns true,
            // even if it sets no field.
            if (string.IsNullOrWhiteSpace(value)) return false;
            // ToArray turns the one-character separator string into the char array that Split
            // takes.
            string[] fileds = value.Split(SPLIT_SIGN.ToArray());
            foreach (string field in fileds)
            {
                string[] fv = field.Split(EQUAL_SIGN.ToArray());
                // Segments without '=' are skipped. For example, "name=a;junk;value=b" sets name
                // and value and ignores "junk".
                if (fv.Length > 1)
                {
                    // Keys and values are trimmed, so "name = a" sets key "name" to "a". An
                    // unknown key is added as a new field, which Write then writes back out.
                    this.Field_Value_Dictionary[fv[0].Trim()] = fv[1].Trim();
                }
            }
            return true;
        }
    }

    /// <summary>
    /// 全局参数配置对象类
    /// </summary>
    public class GlobalParametersConfig : Config<GlobalConfigRecord>
    {
        /// <summary>
        /// 值类型的参数名称
        /// </summary>
        public string[] ValueConfigNames
        {
            // Keeps the records whose stored Type string equals the display name of the Value
            // member. A record whose Type matches none of the three members appears in none of
            // these lists.
            get 
            {
                List<string> r = new List<string>();
                foreach (GlobalConfigRecord item in mRecordDictionary.Values)
                {
                    if (item.Type == enumGlobalConfigType.Value.ToDisplayName()) r.Add(item.Name);
                }
                return r.ToArray();
            }
        }

        /// <summary>
        /// 文件类型的参数名称
        /// </summary>
        public string[] FileConfigNames
        {
            // Same filter as ValueConfigNames, for the File member.
            get 
            {
                List<string> r = new List<string>();
                foreach (GlobalConfigRecord item in mRecordDictionary.Values)
                {
                    if (item.Type == enumGlobalConfigType.File.ToDisplayName()) r.Add(item.Name);
                }
                return r.ToArray();
            }
        }

        /// <summary>
        /// 文件夹类型的参数名称
        /// </summary>
        public string[] FolderConfigNames
        {
            // Same filter as ValueConfigNames, for the Folder member.
            get
            {
                List<string> r = new List<string>();
                foreach (GlobalConfigRecord item in mRecordDictionary.Values)
                {
                    if (item.Type == enumGlobalConfigType.Folder.ToDisplayName()) r.Add(item.Name);
                }
                return r.ToArray();
            }
        }

        public GlobalParametersConfig()
            : base()
        {
        }
        
        public override void Add(params string[] values)
        {
            // Expects exactly name, value and type, in that order; any other count is ignored.
            if (values.Length == 3)
            {
                GlobalConfigRecord record = new GlobalConfigRecord() { Name = values[0],Value=values[1], Type = values[2] };
                // Passing the record as a ConfigRecord selects the overload that discards the
                // rejection message, so a duplicate or placeholder name fails without notice.
                this.Add(record);
            }
        }
    }
    
    /// <summary>
    /// 路径类配置记录
    /// </summary>
    public class PathConfigRecord : ConfigRecord
    {
        /// <summary>
        /// An extra field, written as "format=..." in the text form.
        /// </summary>
        public const string FORMAT_FIELD = "format";
        /// <summary>
        /// 格式
        /// </summary>
        public string Format
        {
            get
            {
                return Field_Value_Dictionary[FORMAT_FIELD];
            }
            set
            {
                this.Field_Value_Dictionary[FORMAT_FIELD] = value;
            }
        }

        public PathConfigRecord()
            : base()
        {
            // Seeding format keeps the Format getter from missing a key and makes the field appear
            // in every written line.
            this.Field_Value_Dictionary.Add(FORMAT_FIELD, "");
        }
    }

    /// <summary>
    /// 专题资料对象
    /// </summary>
    public class SpecialDataConfig : Config<PathConfigRecord>
    {
        public SpecialDataConfig()
            : base()
        {
        }

        public override void Add(params string[] values)
        {
            // Expects exactly name, value and format, in that order; any other count is ignored,
            // and a rejection message from Add is dropped.
            if (values.Length == 3)
            {
                PathConfigRecord record = new PathConfigRecord() { Name = values[0], Value = values[1], Format = values[2] };
                string msg;
                this.Add(record,out msg);
            }
        }
    }

    /// <summary>
    /// 模板数据配置对象
    /// </summary>
    public class TemplateDataConfig : Config<PathConfigRecord>
    {
        public TemplateDataConfig()
            : base()
        {
        }

        public override void Add(params string[] values)
        {
            // Same layout as SpecialDataConfig: exactly name, value and format. Other counts are
            // ignored, and a rejection message is dropped.
            if (values.Length == 3)
            {
                PathConfigRecord record = new PathConfigRecord() { Name = values[0], Value = values[1], Format = values[2] };
                string msg;
                this.Add(record,out msg);
            }
        }
    }

    /// <summary>
    /// 全局参数配置记录
    /// </summary>
    public class GlobalConfigRecord : ConfigRecord
    {
        /// <summary>
        /// Unlike the other field keys, this one is uppercase, so a file line must use "TYPE="
        /// exactly to set it.
        /// </summary>
        public const string TYPE_FIELD = "TYPE";

        /// <summary>
        /// 配置类型
        /// </summary>
        public string Type
        {
            get
            {
                return this.Field_Value_Dictionary[TYPE_FIELD];
            }
            set
            {
                this.Field_Value_Dictionary[TYPE_FIELD] = value;
            }
        }

        public GlobalConfigRecord()
            : base()
        {
            // A record read from a line without a TYPE field keeps this default type.
            this.Field_Value_Dictionary.Add(TYPE_FIELD, "值");
        }
    }
}
