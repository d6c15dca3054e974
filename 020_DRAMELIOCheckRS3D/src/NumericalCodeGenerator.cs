/*
 * Turns an index into decimal text, offset by a start value and left-padded to Length; NextCode
 * counts up from the start, while Generate keeps no state.
 */
namespace DRAMELIO.Check.RS3D
{
    /// <summary>
    /// 从0开始递增的连续数字编码
    /// </summary>
    public class NumericalCodeGenerator:ICodeGenerator
    {
        private int mCurrentCode = 0;
        private int mStartCode;
        public int Length { get; private set; }
        public NumericalCodeGenerator(int length, int startCode = 0)
        {
            Length = length;

            mStartCode = startCode;
            mCurrentCode = startCode;
        }
        public string NextCode(char fillCode)
        {
            int code = mCurrentCode;
            ++mCurrentCode;

            string textCode = code.ToString().PadLeft(Length, fillCode);
            return textCode;
        }
        public string Generate(long index, char fillCode)
        {
            // With start 0, Length 2 and fill '0', index 3 gives "03"; PadLeft never shortens, so
            // 123 stays three characters.
            long code = mStartCode + index;
            string textCode = code.ToString().PadLeft(Length, fillCode);
            return textCode;
        }
    }
}
