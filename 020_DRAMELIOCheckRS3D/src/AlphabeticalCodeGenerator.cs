/*
 * Turns an index into one capital letter, counting from a chosen start letter and wrapping after
 * Z, then left-pads it to Length with a fill character. NextCode steps its own counter forward,
 * while Generate works from the start letter alone and never touches the counter.
 */
using System;

namespace DRAMELIO.Check.RS3D
{
    /// <summary>
    /// 按字母顺序从A开始无限进行编码，编码长度为length
    /// 最多支持26行/26列
    /// </summary>
    public class AlphabeticalCodeGenerator : ICodeGenerator
    {
        private int mCurrentIndex = 0;
        private int mStartIndex;
        public readonly char[] _Letters = new char[] {'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H','I', 'J', 'K', 'L', 'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z' };
        /// <summary>
        /// 编码长度
        /// </summary>
        public int Length { get; private set; }
        public AlphabeticalCodeGenerator(int length,char startCode = 'A')
        {
            Length = length;
            // The start letter's position in _Letters is the base for Generate and the first value
            // of the NextCode counter; with 'C' it is 2.
            mStartIndex = Array.IndexOf(_Letters, startCode);
            mCurrentIndex = mStartIndex;
        }

        public string NextCode(char fillCode)
        {
            int index = mCurrentIndex % _Letters.Length;
            ++mCurrentIndex;

            string code = _Letters[index].ToString().PadLeft(Length, fillCode);
            return code;
        }

        public string Generate(long index, char fillCode)
        {
            // Worked: start 'C' (2) and index 25 give (2 + 25) % 26 = 1, so "B", padded to Length.
            long realIndex = (mStartIndex + index) % _Letters.Length;
            string code = _Letters[realIndex].ToString().PadLeft(Length, fillCode);
            return code;
        }


    }
}
