using System.Collections.Generic;


namespace DRAMELIO.Frame.Base.Error
{
    /// <summary>
    /// This static class is used to decode the Error Message in an ESRI Exception.
    /// </summary>
    public static partial class ESRIErrorCodeInterpreter
    {
        /// <summary>
        /// Outer key is the error source name, inner key the numeric error code within that source.
        /// </summary>
        private static readonly Dictionary<string,Dictionary<int, EsriError>> ErrorMessages;
        /// <summary>
        /// Maps one source name to another, so lookups can find the matching message table.
        /// </summary>
        private static readonly Dictionary<string, string> SourceMap;
    }
}
