/*
 * Holds a mutable pair of integer IDs, filled by the constructor or the properties.
 */
namespace DRAMELIO.Vector.ClosedAreaAttribute
{
    /// <summary>
    /// 为边界汇总的ID2ID的实现类
    /// </summary>
    public class ID2ID
    {
        /// <summary>
        /// Leaves both IDs at zero until they are assigned.
        /// </summary>
        public ID2ID()
        {

        }

        public ID2ID(int PID1, int PID2)
        {
            this.ID1 = PID1;
            this.ID2 = PID2;
        }

        public int ID1 { set; get; }

        public int ID2 { set; get; }
    }
}
