/*
 * Represents one permitted value of an enumerated domain together with its description. Equality
 * and hashing use Value only, so two entries with the same Value but different descriptions count
 * as the same value in List.Contains checks.
 */
using System;

namespace DRAMELIO.Check.StructureDef
{
    public class EnumValue
    {
        public string Value { get; set; }
        public string Description { get; set; }
        public override bool Equals(object obj)
        {
            if (this == obj)
                return true;
            if (obj == null)
                return false;
            EnumValue other = obj as EnumValue;
            if (other != null)
            {
                return other.Value.Equals(this.Value);
            }
            else
                return false;
        }
        public override int GetHashCode()
        {
            return this.Value.GetHashCode();
        }
    }

}
