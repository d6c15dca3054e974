/*
 * Enumerations naming polygon clipping and offsetting options: fill rules, boolean operation,
 * polygon role, and join and end styles.
 */
namespace DRAMELIO.Frame.Utility.Spatial
{
    public enum PolyFillType { pftEvenOdd, pftNonZero, pftPositive, pftNegative };

    public enum ClipType { ctIntersection, ctUnion, ctDifference, ctXor };

    public enum PolyType { ptSubject, ptClip };
    /// <summary>
    /// These are internal, so only code in this assembly can use them.
    /// </summary>
    internal enum EdgeSide { esLeft, esRight };
    internal enum Direction { dRightToLeft, dLeftToRight };
    public enum JoinType { jtSquare, jtRound, jtMiter };
    public enum EndType { etClosedPolygon, etClosedLine, etOpenButt, etOpenSquare, etOpenRound, etClosed };
}
