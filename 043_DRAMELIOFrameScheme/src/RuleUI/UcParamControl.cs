/*
 * Shows one editor for a single rule parameter, picked by the parameter's control type. It
 * converts between the stored parameter value and the editor's text, and checks that value before
 * saving. The RuleValue setter passes a stored value to ShowValue, which puts it in the editor.
 * The RuleValue getter calls GetValue, which reads the editor and converts its content back to
 * booleans, numbers, option values or text. Layer parameters are kept as JSON text. For special
 * layers, the database key is held in _defaultDb, which ReadLayers, SelectLayers and WriteLayers
 * all share. Verify calls GetError, which converts the editor content through GetValue again
 * before checking it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DRAMELIO.Frame.Base.Entity;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Scheme.Args;
using DRAMELIO.Frame.Scheme.Interface;
using DRAMELIO.Frame.Scheme.Select;
using DRAMELIO.Frame.UI;
using Newtonsoft.Json;

namespace DRAMELIO.Frame.Scheme.RuleUI
{
    /// <summary>
    /// 规则参数控件：按参数的控件类型生成编辑框，负责参数值与编辑值之间的转换和参数校验
    /// </summary>
    public class UcParamControl : XtraUserControl, IParamControl
    {
        /// <summary>
        /// Never null after the constructor. It is filtered by Category to fill the reference
        /// drop-downs and to list the template databases for layer selection.
        /// </summary>
        private readonly List<CheckDictionary> _dictionaries;
        private readonly BaseEdit _editor;
        /// <summary>
        /// Every read of RuleValue overwrites Value on this same object, so a reference kept from
        /// an earlier read changes too.
        /// </summary>
        private RuleValue _ruleValue;
        /// <summary>
        /// 专题图层所在的数据库（全局参数名称）
        /// </summary>
        private string _defaultDb;

        #region 属性

        public string ParamName { get; set; }

        public string ParamAlias { get; set; }

        public string ParamTip { get; set; }

        public ParamInfo ParamInfo { get; set; }

        /// <summary>
        /// 参数值（取值时由编辑框转换）
        /// </summary>
        public RuleValue RuleValue
        {
            get
            {
                // The value returned always reflects the editor's current content, not the value
                // that was last assigned.
                _ruleValue.Value = GetValue();
                return _ruleValue;
            }
            set
            {
                // A new object is made and the name is forced to ParamName, even when the caller's
                // value was matched by alias. Later getter calls therefore never change the
                // caller's object.
                _ruleValue = new RuleValue { Name = ParamName, Value = value?.Value };
                ShowValue(value?.Value);
            }
        }

        /// <summary>
        /// 参数值修改事件
        /// </summary>
        public event EventHandler<RuleValueChangedEventArgs> ValueChanged;

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="paramInfo">参数信息</param>
        /// <param name="dictionaries">全局参数与模板（字典）</param>
        public UcParamControl(ParamInfo paramInfo, List<CheckDictionary> dictionaries)
        {
            ParamInfo = paramInfo;
            ParamName = paramInfo.Name;
            ParamAlias = paramInfo.Alias;
            ParamTip = paramInfo.Description;
            // A null list becomes an empty one, so the LINQ filters in CreateEditor and
            // SelectLayers need no null checks.
            _dictionaries = dictionaries ?? new List<CheckDictionary>();
            _ruleValue = new RuleValue { Name = ParamName };
            // CreateEditor reads ParamInfo and _dictionaries, so both must be assigned before this
            // call.
            _editor = CreateEditor();
            _editor.Dock = DockStyle.Fill;
            // The multi-line memo used for key/value JSON gets 60 pixels of height; every other
            // editor gets a single 24-pixel row.
            Height = _editor is MemoEdit ? 60 : 24;
            Controls.Add(_editor);
            // The event arguments are built through the RuleValue getter, so listeners receive the
            // already converted value.
            _editor.EditValueChanged += (s, e) => ValueChanged?.Invoke(this, new RuleValueChangedEventArgs(RuleValue, ParamInfo));
        }

        #region 编辑框

        /// <summary>
        /// Chooses the editor class from EnumControlType. Any type not listed falls back to a plain
        /// TextEdit.
        /// </summary>
        private BaseEdit CreateEditor()
        {
            switch (ParamInfo.EnumControlType)
            {
                case EnumControlType.Bool:
                    // The text is empty so that only the box shows; the caption comes from the
                    // label next to this control.
                    return new CheckEdit { Text = "" };
                case EnumControlType.ComboBox:
                case EnumControlType.ComboxStringValues:
                    var combo = new ComboBoxEdit();
                    // Typing is disabled, so only listed descriptions can be chosen. GetValue maps
                    // the chosen description back to its Range value.
                    combo.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
                    // Distinct drops repeated descriptions. If two range entries share a
                    // description, GetValue's Find returns the first of them.
                    combo.Properties.Items.AddRange((ParamInfo.Range ?? new List<Base.Ulit.ComBoxData>()).Select(r => (object)r.Description).Distinct().ToArray());
                    return combo;
                case EnumControlType.CheckedComboBox:
                    var checkedCombo = new CheckedComboBoxEdit();
                    // Each item keeps the range Value as its value and shows the Description.
                    foreach (var r in ParamInfo.Range ?? new List<Base.Ulit.ComBoxData>()) checkedCombo.Properties.Items.Add(r.Value, r.Description);
                    return checkedCombo;
                case EnumControlType.ComboxEdit:
                case EnumControlType.ConfigValue:
                case EnumControlType.ConfigFile:
                case EnumControlType.ConfigFolder:
                case EnumControlType.TemplateFile:
                    // 全局参数与模板按名称引用，检查时再解析为值或路径
                    var edit = new ComboBoxEdit();
                    var category = DictionaryCategory();
                    // Lists the names of dictionaries in this parameter's category. For ComboxEdit
                    // the category is null, so only dictionaries whose Category is null match.
                    edit.Properties.Items.AddRange(_dictionaries.Where(d => d.Category == category).Select(d => (object)d.Name).ToArray());
                    // ComboxEdit also offers the range descriptions after the dictionary names,
                    // and its text editing stays at the default.
                    if (ParamInfo.EnumControlType == EnumControlType.ComboxEdit)
                        edit.Properties.Items.AddRange((ParamInfo.Range ?? new List<Base.Ulit.ComBoxData>()).Select(r => (object)r.Description).ToArray());
                    return edit;
                case EnumControlType.Layer:
                case EnumControlType.LayerList:
                case EnumControlType.SpecialLayer:
                    var layer = new ButtonEdit();
                    // The button opens the layer selector, which writes its result back into the
                    // editor as JSON.
                    layer.ButtonClick += (s, e) => SelectLayers();
                    return layer;
                case EnumControlType.KeyValues:
                    return new MemoEdit();
                default:
                    return new TextEdit();
            }
        }

        /// <summary>
        /// 参数引用的字典类别
        /// </summary>
        private string DictionaryCategory()
        {
            // Maps each reference type to the category text stored on the dictionaries; all other
            // types return null.
            switch (ParamInfo.EnumControlType)
            {
                case EnumControlType.ConfigValue: return "参数值";
                case EnumControlType.ConfigFile: return "参数文件";
                case EnumControlType.ConfigFolder: return "参数文件夹";
                case EnumControlType.TemplateFile: return "模板文件";
                default: return null;
            }
        }

        /// <summary>
        /// 打开图层选择界面，选择结果写为 {"图层":"条件"}（专题图层为 {"数据库":{"图层":"条件"}}）
        /// </summary>
        private void SelectLayers()
        {
            // 模板数据库（gdb/mdb）供选择图层，路径相对模板目录
            var databases = _dictionaries.Where(d => d.Category == "模板文件" && (d.Format ?? "").ToLower().TrimStart('.') is string f && (f == "gdb" || f == "mdb"))
                .Select(d => new CheckDictionary { Id = d.Id, Category = d.Category, Name = d.Name, Format = d.Format, Content = Path.IsPathRooted(d.Content ?? "") ? d.Content : AppInfo.TemplateDir + d.Content })
                .ToList();
            // Parses the current editor text so the selector opens with the existing layers
            // preselected. For SpecialLayer, ReadLayers also refreshes _defaultDb from the JSON.
            var layers = ReadLayers(_editor.EditValue?.ToString()).Select(l => new LayerInfo { Name = l.Key, Where = l.Value }).ToList();
            // The flag is true only for the Layer type, the same type for which GetError rejects
            // more than one layer.
            var selector = new UcLayerSelector(databases, ParamInfo.EnumControlType == EnumControlType.Layer, ParamInfo.GeoTypeFilter, _defaultDb, layers) { Dock = DockStyle.Fill };
            selector.LayerSelectedEvent += (s, e) =>
            {
                // This must be stored before WriteLayers runs, because WriteLayers uses it as the
                // outer key for special layers.
                _defaultDb = e.DefaultDb;
                // Setting EditValue fires EditValueChanged, which in turn raises ValueChanged.
                _editor.EditValue = WriteLayers(e.LayerInfos);
            };
            // The form is sized to the selector and disposed once the modal dialog closes.
            using (var form = new XtraForm { Text = "选择图层：" + ParamAlias, Size = selector.Size, StartPosition = FormStartPosition.CenterParent })
            {
                form.Controls.Add(selector);
                form.ShowDialog();
            }
        }

        #endregion

        #region 值转换

        /// <summary>
        /// 读取图层参数 {"图层":"条件"} 或 {"数据库":{"图层":"条件"}}
        /// </summary>
        private Dictionary<string, string> ReadLayers(string text)
        {
            // Blank text gives an empty dictionary, which passes the one-layer check. For special
            // layers it leaves _defaultDb unchanged.
            if (string.IsNullOrWhiteSpace(text)) return new Dictionary<string, string>();
            if (ParamInfo.EnumControlType != EnumControlType.SpecialLayer)
                return JsonConvert.DeserializeObject<Dictionary<string, string>>(text);
            var nested = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(text);
            // Only the first database entry is used. For example,
            // {"a.gdb":{"L1":"x>1"},"b.gdb":{}} sets _defaultDb to "a.gdb" and returns
            // {"L1":"x>1"}.
            _defaultDb = nested.Keys.FirstOrDefault();
            return nested.Values.FirstOrDefault() ?? new Dictionary<string, string>();
        }

        private string WriteLayers(List<LayerInfo> layerInfos)
        {
            var layers = new Dictionary<string, string>();
            // A repeated layer name keeps its last condition, and a null condition is stored as
            // "".
            foreach (var layer in layerInfos ?? new List<LayerInfo>()) layers[layer.Name] = layer.Where ?? "";
            // No layers gives an empty string, not "{}", and ReadLayers reads that back as an
            // empty dictionary.
            if (layers.Count < 1) return "";
            // Example: with layers {"L1":""} and _defaultDb "db1", a special layer writes
            // {"db1":{"L1":""}}. A null _defaultDb becomes the key "".
            return ParamInfo.EnumControlType == EnumControlType.SpecialLayer
                ? JsonConvert.SerializeObject(new Dictionary<string, Dictionary<string, string>> { { _defaultDb ?? "", layers } })
                : JsonConvert.SerializeObject(layers);
        }

        /// <summary>
        /// 参数值显示到编辑框
        /// </summary>
        private void ShowValue(object value)
        {
            // Uses the invariant culture so that 1.5 shows as "1.5" in any locale, matching the
            // invariant parsing in GetValue.
            var text = Convert.ToString(value, CultureInfo.InvariantCulture);
            switch (ParamInfo.EnumControlType)
            {
                case EnumControlType.Bool:
                    ((CheckEdit)_editor).Checked = value is bool b ? b : bool.TryParse(text, out b) ? b : text == "1";
                    break;
                case EnumControlType.ComboBox:
                case EnumControlType.ComboxStringValues:
                    // Matching goes through Same, so a stored enum member, number or string finds
                    // its range entry. When nothing matches, the editor is left blank.
                    _editor.EditValue = ParamInfo.Range?.Find(r => Same(r.Value, value))?.Description;
                    break;
                case EnumControlType.Layer:
                case EnumControlType.LayerList:
                case EnumControlType.SpecialLayer:
                    // 图层参数的默认值（地理对象默认值特性）不含图层，只有JSON文本是参数值
                    _editor.EditValue = value as string;
                    break;
                case EnumControlType.KeyValues:
                    // A value that is not a string, such as a deserialized object, is turned back
                    // into JSON text for editing.
                    _editor.EditValue = value == null || value is string ? value : JsonConvert.SerializeObject(value);
                    break;
                default:
                    _editor.EditValue = text;
                    break;
            }
        }

        /// <summary>
        /// 编辑框的值转换为参数值：布尔、数字、选项值，其余为文本
        /// </summary>
        private object GetValue()
        {
            // A null edit value becomes "", and surrounding spaces are trimmed before any parsing.
            var text = (_editor.EditValue == null ? "" : Convert.ToString(_editor.EditValue, CultureInfo.InvariantCulture)).Trim();
            switch (ParamInfo.EnumControlType)
            {
                case EnumControlType.Bool:
                    // Reads the check state directly; the text is ignored.
                    return ((CheckEdit)_editor).Checked;
                case EnumControlType.Decimal:
                    // Example: "2.5" gives 2.5 and "" gives null. "abc" comes back as the string
                    // "abc", which GetError reports as not a number.
                    return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? (object)d : text == "" ? null : text;
                case EnumControlType.Integer:
                    // "1.5" fails the long parse and comes back as text, so GetError reports it as
                    // not an integer.
                    return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var l) ? (object)l : text == "" ? null : text;
                case EnumControlType.ComboBox:
                    // Maps the chosen description back to its range value and keeps that value's
                    // type. When no entry matches, the result is null.
                    return ParamInfo.Range?.Find(r => r.Description == text)?.Value;
                case EnumControlType.ComboxStringValues:
                    return ParamInfo.Range?.Find(r => r.Description == text)?.Value?.ToString();
                default:
                    // All other types, including references and layer JSON, return the trimmed
                    // text.
                    return text;
            }
        }

        /// <summary>
        /// 两个参数值是否相同（枚举、数字、布尔按文本或数值比较）
        /// </summary>
        public static bool Same(object a, object b)
        {
            // Two nulls count as equal; exactly one null does not.
            if (a == null || b == null) return a == null && b == null;
            var x = Convert.ToString(a, CultureInfo.InvariantCulture);
            var y = Convert.ToString(b, CultureInfo.InvariantCulture);
            // A case-insensitive text comparison comes first, so true matches "True", and an enum
            // matches its member name.
            if (string.Equals(x, y, StringComparison.OrdinalIgnoreCase)) return true;
            // Enums are turned into their underlying integer text, so an enum member whose value
            // is 2 matches 2 or "2".
            if (a is Enum) x = Convert.ToInt64(a).ToString();
            if (b is Enum) y = Convert.ToInt64(b).ToString();
            // Falls back to numeric equality, so "1.0" matches 1. Two texts that are not numbers
            // and differ are not the same.
            return double.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out var m)
                   && double.TryParse(y, NumberStyles.Float, CultureInfo.InvariantCulture, out var n) && m == n;
        }

        #endregion

        #region 校验与默认值

        /// <summary>
        /// 参数验证：数字须可转换且在取值范围内，图层与键值对须为有效的JSON
        /// </summary>
        public bool Verify()
        {
            // Shows only this parameter's error, with its alias in front, and returns false.
            var error = GetError();
            if (error == null) return true;
            XtraMessageBoxEx.ShowError("参数[" + ParamAlias + "]" + error, true);
            return false;
        }

        private string GetError()
        {
            // Checks the editor's current content, not the value last assigned.
            var value = GetValue();
            switch (ParamInfo.EnumControlType)
            {
                case EnumControlType.Decimal:
                case EnumControlType.Integer:
                    // An empty editor gives null; text that would not parse gives a string.
                    if (value == null) return "不能为空！";
                    if (value is string) return ParamInfo.EnumControlType == EnumControlType.Integer ? "必须为整数！" : "必须为数字！";
                    // The range applies only when MinValue < MaxValue, and each end is allowed
                    // only if its flag is set. Example: Min 0 and Max 10, with the minimum
                    // excluded and the maximum included. Then 0 fails with "(0,10]", 10 passes and
                    // 10.5 fails.
                    var number = Convert.ToDouble(value);
                    // 未设置取值范围时（最小值不小于最大值）不限制
                    if (ParamInfo.MinValue < ParamInfo.MaxValue
                        && (number < ParamInfo.MinValue || number == ParamInfo.MinValue && !ParamInfo.AllowEqualMin
                            || number > ParamInfo.MaxValue || number == ParamInfo.MaxValue && !ParamInfo.AllowEqualMax))
                        return "超出取值范围" + (ParamInfo.AllowEqualMin ? "[" : "(") + ParamInfo.MinValue + "," + ParamInfo.MaxValue + (ParamInfo.AllowEqualMax ? "]" : ")") + "！";
                    return null;
                case EnumControlType.Layer:
                case EnumControlType.LayerList:
                case EnumControlType.SpecialLayer:
                case EnumControlType.KeyValues:
                    try
                    {
                        // Key/value parameters skip layer parsing. layers stays null, which is
                        // safe because the count check below runs only for Layer.
                        var layers = ParamInfo.EnumControlType == EnumControlType.KeyValues ? null : ReadLayers(value as string);
                        // Key/value text is only checked for valid JSON syntax, and blank text is
                        // accepted.
                        if (ParamInfo.EnumControlType == EnumControlType.KeyValues && !string.IsNullOrWhiteSpace(value as string))
                            JsonConvert.DeserializeObject(value as string);
                        if (ParamInfo.EnumControlType == EnumControlType.Layer && layers.Count > 1) return "只能选择一个图层！";
                        return null;
                    }
                    catch (JsonException)
                    {
                        // The message is appended after the parameter alias in Verify.
                        return "的格式不正确！";
                    }
                default:
                    // Boolean, option, reference and plain text parameters have no check.
                    return null;
            }
        }

        /// <summary>
        /// 设置参数为默认值
        /// </summary>
        public void SetDefault(object defaultValue)
        {
            // 模板文件参数的默认值是文件过滤条件，不作为参数值
            if (ParamInfo.EnumControlType == EnumControlType.TemplateFile) return;
            // All other types show the default through the same conversion as a stored value, so a
            // null default blanks or unchecks the editor.
            ShowValue(defaultValue);
        }

        #endregion
    }
}
