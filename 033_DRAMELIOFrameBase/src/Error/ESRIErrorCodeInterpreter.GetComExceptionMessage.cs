/*
 * Turns a COM exception into a readable message by looking up its Source and ErrorCode in the
 * class's message tables. When no entry matches, it falls back first to a caller-supplied default
 * and then to a generic text.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DRAMELIO.Frame.Base.Error {
    public static partial class ESRIErrorCodeInterpreter {


        /// <summary>
        /// Returns the SourceMap entry for source when the key exists; otherwise it returns source
        /// unchanged.
        /// </summary>
        private static string ReMapSourceFromString(string source) {
            if (SourceMap.ContainsKey(source)) {
                return SourceMap[source];
            } else {
                return source;
            }
        }

        /// <summary>
        /// ex must not be null. The table lookup is skipped when Source is blank. A missing source
        /// table or error code falls through to defaultMessage, and if that is blank too the
        /// generic text is returned; for example, code 5 gives "Unknown error occurred. (error code
        /// = 5)".
        /// </summary>
        public static string GetComExceptionMessage(COMException ex, string defaultMessage = null)
        {
            if (!string.IsNullOrWhiteSpace(ex.Source))
            {
                var source = ReMapSourceFromString(ex.Source);
                if (ErrorMessages.ContainsKey(source))
                {
                    var sErrs = ErrorMessages[source];
                    if (sErrs.ContainsKey(ex.ErrorCode))
                    {
                        return sErrs[ex.ErrorCode].ToString();
                    }
                }
            }

            if (!string.IsNullOrWhiteSpace(defaultMessage))
            {
                return defaultMessage;
            }
            return $"Unknown error occurred. (error code = {ex.ErrorCode})";
        }

    }
}
