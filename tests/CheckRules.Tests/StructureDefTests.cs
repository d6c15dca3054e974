/*
 * Checks the structure-definition readers and the dataset structure comparison. DatasetDef.Create
 * turns a kind's display name into the matching definition class. Workbooks built from sheets of
 * cell rows feed FieldDefContainer, ValueDomainContainer and FieldDomainDefContainer, whose loads
 * throw on an illegal row and name it. Lookups on the loaded definitions then judge values and
 * report field differences. The last case caches a template and a data geodatabase with
 * DatasetStructureCheckUtil.CacheDataset, then passes both caches to the surplus, missing, type,
 * structure and empty checks.
 */
using System;
using System.IO;
using System.Linq;
using DRAMELIO.Check;
using DRAMELIO.Check.StructureDef;
using DRAMELIO.Check.StructureDef.ESRI;
using DRAMELIO.Data.ArcGIS;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Dbf.Fields;
using NetTopologySuite.IO.Esri.Shapefiles.Writers;
using Xunit;
using static RuleData;

// Structure definitions and value domains (022_DRAMELIOCheckStructureDef) read from definition workbooks, and the
// dataset structure comparison against a template geodatabase.
public class StructureDefTests
{
    /// <summary>
    /// Per-type defaults sheet: double fields default to -1 and text fields to 空. A field row
    /// flagged to take its type's default reads from here.
    /// </summary>
    static readonly (string, string[][]) TypeDefaults = ("依类型缺省值定义", new[]
    {
        Cells("字段类型", "缺省值"), Cells("双精度浮点型", "-1"), Cells("文本型", "空")
    });

    /// <summary>
    /// Column order of the field-definition sheet. Rows below it are data rows, numbered from 1 in
    /// load errors.
    /// </summary>
    static readonly string[] FieldHeader = Cells("图层名称", "字段名称", "字段别名", "值类型", "值长度", "小数位数", "是否允许为空", "缺省值是否依类型", "缺省值", "字段序号");

    [Fact]
    public void DatasetDefinitionsTakeTheirKindFromTheTypeDisplayName()
    {
        // Create takes the feature dataset, name, alias and kind; 点 yields a simple point feature
        // class.
        var point = DatasetDef.Create("TRANS", "POI", "兴趣点", "点".DiaplayNameToEnumValue<enumDatasetType>()) as FeatureClassDef;
        Assert.Equal(enumGeometryType.Point, point.GeometryType);
        Assert.Equal(enumFeatureType.Simple, point.FeatureType);
        Assert.Equal("TRANS", point.FeatureDatasetName);
        // Annotation gets the Default geometry type. With a null alias, it takes its name as its
        // alias.
        var anno = (FeatureClassDef)DatasetDef.Create("", "ANNO", null, "注记".DiaplayNameToEnumValue<enumDatasetType>());
        Assert.Equal(enumFeatureType.Annotation, anno.FeatureType);
        Assert.Equal(enumGeometryType.Default, anno.GeometryType);
        Assert.Equal("ANNO", anno.AliasName);
        var table = DatasetDef.Create("", "ATTR", "属性", "属性表".DiaplayNameToEnumValue<enumDatasetType>());
        // A plain table is a TableDef but not a feature class; a relationship class is neither.
        Assert.True(table is TableDef && !(table is FeatureClassDef));
        var relation = DatasetDef.Create("TRANS", "REL", "", "关系类".DiaplayNameToEnumValue<enumDatasetType>());
        Assert.False(relation is TableDef);
        // An unknown display name throws exactly Exception, since Assert.Throws does not accept
        // subclasses.
        Assert.Throws<Exception>(() => "圆".DiaplayNameToEnumValue<enumDatasetType>());
    }

    [Fact]
    public void FieldDefinitionsTakeTypeDefaultsAndReportEveryDifference()
    {
        // NAME has its own default, 无. WIDTH leaves its default blank and sets 缺省值是否依类型 to True,
        // so it takes -1 from the type sheet.
        var book = Workbook(("字段结构定义", new[]
        {
            FieldHeader,
            Cells("ROAD", "NAME", "名称", "文本型", "50", "0", "True", "False", "无", "1"),
            Cells("ROAD", "WIDTH", "宽度", "双精度浮点型", "8", "2", "False", "True", "", "2")
        }), TypeDefaults);
        var container = new FieldDefContainer();
        container.LoadFromExcel(book);
        Assert.Equal(new[] { "ROAD" }, container.TableNames);
        Assert.Equal("-1", container["ROAD", "WIDTH"].DefaultValue);
        Assert.Equal(enumFieldValueType.Double, container["ROAD", "WIDTH"].ValueType);
        // The last argument of Contains decides case: with true the lowercase name matches, with
        // false it does not.
        Assert.True(container.Contains("ROAD", "name", true));
        Assert.False(container.Contains("ROAD", "name", false));

        // This differs from the definition in length (30 vs 50) and in AllowNull (false vs True);
        // alias, type and default agree.
        var found = new FieldDef("ROAD", "NAME") { AliasName = "名称", ValueLength = 30, ValueType = enumFieldValueType.Text, DefaultValue = "无", AllowNull = false };
        Assert.False(found.EqualWith(container["ROAD", "NAME"], true, true, true, true, out string msg));
        // Each difference is one part, prefixed with the table name and giving the definition
        // value after 应为; parts are joined by a semicolon.
        Assert.Equal("ROAD, 字段长度定义不一致,应为50,错为30;ROAD, 字段是否允许为空定义不一致,应为True,错为False", msg);
        found.ValueLength = 50;
        found.AllowNull = true;
        Assert.True(found.EqualWith(container["ROAD", "NAME"], true, true, true, true, out msg));
    }

    [Fact]
    public void AFieldRowWithAnIllegalFlagStopsTheLoad()
    {
        // 是 in the allow-null column makes the load throw, and the message calls the first data
        // row row 1.
        var book = Workbook(("字段结构定义", new[]
        {
            FieldHeader,
            Cells("ROAD", "NAME", "名称", "文本型", "50", "0", "是", "False", "", "1")
        }), TypeDefaults);
        var ex = Assert.Throws<Exception>(() => new FieldDefContainer().LoadFromExcel(book));
        Assert.Contains("第1行的是否允许为空设置非法", ex.Message);
    }

    /// <summary>
    /// Enum, range and regex sheets. rangeMin fills the range minimum, so a case can put it above
    /// the maximum of 100.
    /// </summary>
    static string DomainBook(string rangeMin) => Workbook(
        ("枚举值域", new[] { Cells("值域名称", "值", "值描述", "描述"), Cells("道路等级", "1", "国道", ""), Cells("道路等级", "2", "省道", "等级") }),
        ("范围值域", new[] { Cells("值域名称", "最大值", "最小值", "描述"), Cells("宽度", "100", rangeMin, "") }),
        ("正则表达式值域", new[] { Cells("值域名称", "正则表达式", "描述"), Cells("编码", "^\\d{6}$", "") }));

    [Fact]
    public void ValueDomainsOfEachKindJudgeValues()
    {
        var domains = new ValueDomainContainer();
        domains.LoadFromExcel(DomainBook("0.5"));

        var grade = (EnumValueDomain)domains["道路等级", enumValueDomainType.Enum];
        Assert.Equal(2, grade.ValueCount);
        // The description is 等级, the only non-blank one among the domain's rows.
        Assert.Equal("等级", grade.Description);
        Assert.True(grade.ValueInDomain(new EnumValue { Value = "2" }));
        Assert.False(grade.ValueInDomain(new EnumValue { Value = "3" }));

        // Indexing by name alone finds the domain whatever its kind.
        var width = domains["宽度"];
        Assert.Equal(enumValueDomainType.Range, width.Type);
        // Both bounds are inclusive, so 0.5 and 100 pass. A numeric string is parsed, while
        // non-numeric text and DBNull are rejected.
        Assert.True(width.ValueInDomain(0.5));
        Assert.True(width.ValueInDomain("100"));
        Assert.False(width.ValueInDomain(100.5));
        Assert.False(width.ValueInDomain(0.4));
        Assert.False(width.ValueInDomain("宽"));
        Assert.False(width.ValueInDomain(DBNull.Value));

        // The pattern takes exactly six digits.
        var code = domains["编码", enumValueDomainType.RegEx];
        Assert.True(code.ValueInDomain("110101"));
        Assert.False(code.ValueInDomain("11010"));

        // An unknown name gives null, but asking for a known name as another kind throws.
        Assert.Null(domains["宽度2"]);
        Assert.Throws<Exception>(() => domains["宽度", enumValueDomainType.Enum]);
    }

    [Fact]
    public void ARangeWithItsBoundsSwappedStopsTheLoad()
    {
        // A minimum of 200 above the maximum of 100 stops the load, and the message names the
        // domain and both bounds.
        var ex = Assert.Throws<Exception>(() => new ValueDomainContainer().LoadFromExcel(DomainBook("200")));
        Assert.Contains("范围型值域宽度的最小值200不能大于最大值100", ex.Message);
    }

    [Fact]
    public void FieldDomainRowsTakeTheFirstDomainKindGiven()
    {
        // GRADE names both an enum and a range domain and keeps the enum. WIDTH names a range and
        // a regex and keeps the range, so the earlier column wins.
        var book = Workbook(("字段值域定义", new[]
        {
            Cells("图层名", "字段名称", "过滤条件", "枚举值域", "范围值域", "正则表达式值域", "错漏描述"),
            Cells("ROAD", "GRADE", "", "道路等级", "宽度", "", ""),
            Cells("ROAD", "WIDTH", "GRADE='1'", "", "宽度", "编码", "宽度超限")
        }));
        var defs = new FieldDomainDefContainer();
        defs.LoadFromExcel(book);
        Assert.Equal(2, defs.Count);
        var grade = defs["ROAD", "GRADE"].Single();
        Assert.Equal(enumValueDomainType.Enum, grade.DomainType);
        Assert.Equal("道路等级", grade.DomainName);
        var width = defs["ROAD", "WIDTH"].Single();
        Assert.Equal(enumValueDomainType.Range, width.DomainType);
        Assert.Equal("GRADE='1'", width.Filter);

        // A row naming no domain is rejected, even when it has a description.
        var empty = Workbook(("字段值域定义", new[]
        {
            Cells("图层名", "字段名称", "过滤条件", "枚举值域", "范围值域", "正则表达式值域", "错漏描述"),
            Cells("ROAD", "GRADE", "", "", "", "", "说明")
        }));
        var ex = Assert.Throws<Exception>(() => new FieldDomainDefContainer().LoadFromExcel(empty));
        Assert.Contains("第1行没有定义任何值域", ex.Message);
    }

    [Fact]
    public void DatasetStructureReportsAMovedClassAndAnEmptyOne()
    {
        // The template puts ROAD in a TRANS subfolder, read as the feature dataset TRANS, and LAKE
        // at the root with one point.
        var template = NewGdb("template");
        Layer(Path.Combine(template, "TRANS"), "ROAD", (Line(500000, 3000000, 500010, 3000000), null));
        Layer(template, "LAKE", (Geo.CreatePoint(new NetTopologySuite.Geometries.Coordinate(500000, 3000000)), null));
        // The data has ROAD at the root and LAKE as a point shapefile with a projection but no
        // features.
        var data = NewGdb();
        Layer(data, "ROAD", (Line(500000, 3000000, 500010, 3000000), null));
        using (Shapefile.OpenWrite(Path.Combine(data, "LAKE.shp"),
            new ShapefileWriterOptions(ShapeType.Point, new DbfField[] { new DbfCharacterField("ID", 10) }) { Projection = GkPrj(117) })) { }

        var util = new DatasetStructureCheckUtil();
        Assert.True(util.CacheDataset(template, out DatasetCache templateCache));
        Assert.True(util.CacheDataset(data, out DatasetCache dataCache));
        var source = new DataSource(data);
        var rule = new Rule();
        // The data holds nothing extra, and the only missing item is the TRANS feature dataset.
        // Point LAKE matches the template's type.
        Assert.Empty(util.CheckSurplus(source, rule, templateCache, dataCache));
        Assert.Equal("缺失要素集TRANS", util.CheckMissing(source, rule, templateCache, dataCache).Single().FaultDescription);
        Assert.Empty(util.CheckDatasetType(source, rule, templateCache, dataCache, false, false));
        // ROAD's move out of TRANS is reported as a structure fault, not as a missing class.
        var moved = util.CheckStructure(source, rule, templateCache, dataCache).Single();
        Assert.Equal("要素类ROAD的不属于任何要素集,对应模板要素类ROAD属于要素集TRANS,不一致", moved.FaultDescription);
        // LAKE is reported empty when the first flag is false; with it true, no empty class is
        // reported.
        var empty = util.CheckEmpty(source, rule, dataCache, false, false).Single();
        Assert.Equal("LAKE为空要素类", empty.FaultDescription);
        Assert.Empty(util.CheckEmpty(source, rule, dataCache, true, false));
    }
}
