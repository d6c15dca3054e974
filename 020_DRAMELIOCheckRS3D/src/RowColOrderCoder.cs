namespace DRAMELIO.Check.RS3D
{
    /// <summary>
    /// 行号列号编码模式
    /// </summary>
    public class RowColOrderCoder : GridCoder
    {
        /// <summary>
        /// 行号编码生成器
        /// </summary>
        public ICodeGenerator RowCodeGenerator { get; private set; }
        /// <summary>
        /// 列号编码生成器
        /// </summary>
        public ICodeGenerator ColCodeGenerator { get; private set; }

        /// <summary>
        /// 行号列号编码模式
        /// </summary>
        /// <param name="rowCodeGenerator"></param>
        /// <param name="colCodeGenerator"></param>
        /// <param name="fillCode"></param>
        public RowColOrderCoder(ICodeGenerator rowCodeGenerator,  ICodeGenerator colCodeGenerator, char fillCode)
            :base(fillCode)
        {
            RowCodeGenerator = rowCodeGenerator;
            ColCodeGenerator = colCodeGenerator;
            // The total code length is the sum of both parts, which callers use to build 'X'
            // placeholders of the same width.
            CodeLength = rowCodeGenerator.Length + colCodeGenerator.Length;
        }

        #region 方法
        /// <summary>
        /// 编码
        /// </summary>
        /// <param name="row">行号</param>
        /// <param name="col">列号</param>
        /// <param name="numRow">总行数</param>
        /// <param name="numCol">总列数</param>
        /// <returns></returns>
        public override string Code(long row,long col,long numRow,long numCol)
        {
            string rowCode = RowCodeGenerator.Generate(row, FillCode);
            string colCode = ColCodeGenerator.Generate(col, FillCode);
            // Row then column, which is the reverse of ColRowOrderCoder.
            return rowCode + colCode;
        } 
        #endregion
    }
}
