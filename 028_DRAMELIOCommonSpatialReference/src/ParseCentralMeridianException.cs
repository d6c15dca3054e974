/*
 * Declares an exception that carries only a caller-given message, with no inner exception or extra
 * data.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geometry;

namespace DRAMELIO.Common.SpatialReference
{
    public class ParseCentralMeridianException : Exception
    {
        /// <summary>
        /// The Message property returns exactly the string passed here.
        /// </summary>
        public ParseCentralMeridianException(string message)
            :
            base(message)
        {
        }
    }
}
