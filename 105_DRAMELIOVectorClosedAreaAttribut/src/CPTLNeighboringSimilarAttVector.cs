/*
 * Holds pairs of integer IDs: ID2ID stores one pair, and ID2S is a list of pairs whose lookup
 * treats (a, b) and (b, a) as the same pair.
 */
using System.Collections.Generic;

namespace DRAMELIO.Vector.ClosedAreaAttribute
{
    // 定义ID1和ID2的数据类型
    public class ID2S : List<ID2ID>
    {
        public bool IsContains(ID2ID otherID2ID)
        {
            foreach (var i in this)
            {
                // Either order matches, so ID2ID(3, 7) is found when (7, 3) is stored.
                if ((i.ID1 == otherID2ID.ID1 && i.ID2 == otherID2ID.ID2) || (i.ID2 == otherID2ID.ID1 && i.ID1 == otherID2ID.ID2))
                {
                    return true;
                }
            }

            return false;
        }
    }

    public class ID2ID
    {
        public int ID1 { get; set; }
        public int ID2 { get; set; }

        public ID2ID()
        {

        }

        public ID2ID(int PID1, int PID2)
        {
            ID1 = PID1;
            ID2 = PID2;
        }
    }
}
