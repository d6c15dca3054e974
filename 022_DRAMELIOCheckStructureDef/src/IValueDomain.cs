/*
 * Shared contract for value domains: a read-only name and kind, an editable description, and a
 * test of whether a value belongs.
 */
namespace DRAMELIO.Check.StructureDef
{
    /// <summary>
    /// 值域接口
    /// </summary>
    public interface IValueDomain
    {
        string Name { get; }
        string Description { get; set; }
        enumValueDomainType Type { get; }
        bool ValueInDomain(object value);
    }
}
