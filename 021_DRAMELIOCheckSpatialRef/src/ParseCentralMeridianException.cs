/*
 * Exception that reports a central meridian could not be derived for a data source, carrying the
 * reason as its message.
 */
using System;

namespace DRAMELIO.Check.SpatialRef
{
    public class ParseCentralMeridianException : Exception
    {
        public ParseCentralMeridianException(string message)
            : base(message)
        { 
            
        }
    }
}
