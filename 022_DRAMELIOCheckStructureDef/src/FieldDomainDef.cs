/*
 * Binds a value domain, by name and type, to a field of a table under a filter, together with the
 * message used when a value falls outside the domain. Equality and hashing use table, field and
 * filter only, so two bindings for the same field and filter are equal even when they name
 * different domains.
 */
using System;

namespace DRAMELIO.Check.StructureDef
{
    public class FieldDomainDef
    {
        public string TableName { get; private set; }
        public string FieldName { get; private set; }
        public string Filter { get; private set; }

        public string DomainName { get; set; }
        public enumValueDomainType DomainType { get; set; }
        public string FaultDescription { get; set; }
        public FieldDomainDef(string tableName, string fieldName, string domainName,
            enumValueDomainType domainType, string filter, string faultDescription)
        {
            TableName = tableName;
            FieldName = fieldName;
            Filter = filter;
            DomainName = domainName;
            DomainType = domainType;
            FaultDescription = faultDescription;
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
                return true;
            if (obj == null)
                return false;
            if (obj is FieldDomainDef)
            {
                FieldDomainDef other = obj as FieldDomainDef;
                if (!other.TableName.Equals(this.TableName))
                    return false;
                if (!other.FieldName.Equals(this.FieldName))
                    return false;
                if (!other.Filter.Equals(this.Filter))
                    return false;
                return true;
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // The hash joins the same three parts that Equals compares, separated by @, so equal
            // objects get equal hashes.
            return (TableName + "@" + FieldName + "@" + Filter).GetHashCode();
        }

    }

}
