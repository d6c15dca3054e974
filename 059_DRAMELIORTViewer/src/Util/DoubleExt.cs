namespace DRAMELIO.RT.Viewer.Util
{
    /// <summary>
    /// 数值扩展
    /// </summary>
    public static class DoubleExt
    {
        /// <summary>
        /// 两值之间的等分点：a + (b - a) / parts（parts为2时为中点）
        /// </summary>
        public static double Midpoint(double a, double b, int parts)
        {
            return a + (b - a) / parts;
        }
    }
}
