namespace DRAMELIO.Check.RS3D
{
    /// <summary>
    /// 四叉树编码方式
    /// </summary>
    public enum enumGridCodeMethod
    {
        /// <summary>
        /// Z序编码
        /// </summary>
        Z_ORDER = 1,

        /// <summary>
        /// 行列号编码(先行号，正序；后列号，正序)
        /// </summary>
        ROW_COL,

        /// <summary>
        /// 列行号编码(先列号，正序；后行号，正序)
        /// </summary>
        COL_ROW
    }

    /// <summary>
    /// 半球
    /// </summary>
    public enum enumHemisphere
    {
        NE = 1,
        NW,
        SW,
        SE
    }

    /// <summary>
    /// 格网编码
    /// 例如：xyzz，前两位为列编码，后两位为行编码
    /// </summary>
    public abstract class GridCoder
    {
        /// <summary>
        /// 编码
        /// </summary>
        /// <param name="row">行号</param>
        /// <param name="col">列号</param>
        /// <param name="numRow">总行数</param>
        /// <param name="numCol">总列数</param>
        /// <returns></returns>
        public abstract string Code(long row, long col, long numRow, long numCol);

        /// <summary>
        /// 编码方式
        /// </summary>
        public enumGridCodeMethod CodeMethod { get; private set; }
        /// <summary>
        /// 填充代码
        /// </summary>
        public char FillCode { get; private set; }
        /// <summary>
        /// 代码长度
        /// </summary>
        public int CodeLength { get; protected set; }
        /// <summary>
        /// CodeMethod is never assigned here, so it keeps its default value of 0, which matches no
        /// enum member.
        /// </summary>
        protected GridCoder(char fillCode)
        {
            FillCode = fillCode;
        }
    }


    /// <summary>
    /// Generate is stateless and depends only on the index, while NextCode advances internal state.
    /// The grid coders only ever call Generate.
    /// </summary>
    public interface ICodeGenerator
    {
        /// <summary>
        /// 编码长度
        /// </summary>
        int Length { get; }
        /// <summary>
        /// 生成下一个编码
        /// </summary>
        /// <param name="fillCode"></param>
        /// <returns></returns>
        string NextCode(char fillCode);

        /// <summary>
        /// 生成指定下标的编码
        /// </summary>
        /// <param name="index">下标</param>
        /// <param name="fillCode"></param>
        /// <returns></returns>
        string Generate(long index, char fillCode);
    }
}
