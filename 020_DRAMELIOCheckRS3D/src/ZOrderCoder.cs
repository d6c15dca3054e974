namespace DRAMELIO.Check.RS3D
{
    /// <summary>
    /// Z序编码模式
    /// </summary>
    public class ZOrderCoder : GridCoder
    {
        /// <summary>
        /// 编码生成器
        /// </summary>
        public ICodeGenerator CodeGenerator { get; private set; }

        /// <summary>
        /// Z序编码模式
        /// </summary>
        /// <param name="codeGenerator"></param>
        /// <param name="fillCode"></param>
        public ZOrderCoder(ICodeGenerator codeGenerator, char fillCode)
            : base(fillCode)
        {
            CodeGenerator = codeGenerator;
            CodeLength = codeGenerator.Length;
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
            // The cell index is row-major, e.g. row 1, col 1 with 2 columns gives 3. With a
            // one-digit generator, any index of 10 or more widens the code.
            long index = row * numCol + col;
            return CodeGenerator.Generate(index, FillCode);
        } 
        #endregion

    }
}
