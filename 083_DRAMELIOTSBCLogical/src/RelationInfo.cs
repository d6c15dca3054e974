/*
 * Pairs a checked feature with a related one, each given by layer name, id, size and change-type
 * and update-time text, plus a separate size and X/Y position, and enumerates kinds of change.
 */
namespace DRAMELIO.TS.BCLogical
{
    public class RelationInfo
    {
        public string CheckLyrName { get; set; }
        public int CheckId { get; set; }
        public double CheckSize { get; set; }
        public string CheckChangeType { get; set; }
        public string CheckUpdateTime { get; set; }

        public string RelLyrName { get; set; }
        public int RelId { get; set; }
        public double RelSize { get; set; }
        public string RelChangeType { get; set; }
        public string RelUpdateTime { get; set; }
        public double Size { get; set; }

        public double X { get; set; }
        public double Y { get; set; }
    
    }
    public enum EnumChangeType
    {
        /// <summary>
        /// Members after None take successive values, so NotChange is 1 and LayerChange is 9.
        /// </summary>
        None = 0,
        NotChange,
        LittleChange,
        SmallerChange,
        BiggerChange,
        New,
        AllMove,
        SimpleBreak,
        SimpleMerge,
        LayerChange
    }
}
