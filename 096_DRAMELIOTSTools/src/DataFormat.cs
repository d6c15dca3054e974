/*
 * Groups a name, a code and a suffix as three settable strings, all set by the constructor.
 */
namespace DRAMELIO.TS.Tools
{
    public class DataFormat
    {
        public string Name { get; set; }
        public string Code { get; set; }
        public string Suffix { get; set; }
        /// <summary>
        /// Stores each argument unchanged, with no checks, so null or empty strings are kept as
        /// given.
        /// </summary>
        public DataFormat( string name, string code, string suffix)
        {
            this.Name = name;
            this.Code = code;
            this.Suffix = suffix;
        }
    }
}
