/*
 * Returns an enum type's values as ints.
 */
using System.Collections.Generic;

namespace DRAMELIO.Table.IllegalCharacter.Eum
{
    public static class EnumExt
    {
        public static List<int> GetValues(this System.Type type)
        {
            var result = new List<int>();

            // For EnumBlankCheckCategory this yields 0, 1, 2, 3, -1, because the values come in
            // unsigned order.
            foreach (int i in System.Enum.GetValues(type))
            {
                result.Add(i);
            }

            return result;
        }
    }
}
