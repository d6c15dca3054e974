/*
 * A list of ID2ID pairs whose membership test ignores order within a pair, so a stored (a, b) also
 * matches (b, a).
 */
using System.Collections.Generic;
using DRAMELIO.Vector.ClosedAreaAttribute;
namespace DRAMELIO.Vector.ClosedAreaAttribute
{
    public class ID2S : List<ID2ID>
    {
        public bool IsContains(ID2ID otherID2ID)
        {
            foreach (var virare in this)
                if ((virare.ID1 == otherID2ID.ID1 && virare.ID2 == otherID2ID.ID2) || (virare.ID2 == otherID2ID.ID1 && virare.ID1 == otherID2ID.ID2))
                    return true;
            return false;
        }
    }
}
