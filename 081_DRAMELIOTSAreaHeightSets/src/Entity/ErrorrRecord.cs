/*
 * Holds one error entry: a list of ids with their messages, plus centre points that start empty
 * and are filled afterwards.
 */
using System.Collections.Generic;

namespace DRAMELIO.TS.AreaHeightSets.Entity
{
    public class ErrorrRecord
    {
        public List<int> Ids { get; set; }
        public List<string> Messages { get; set; }

        public List<System.Windows.Point> CenterPoints { get; set; }

        public ErrorrRecord(List<int> ids, List<string> msgs)
        {
            // The passed lists are stored as given, not copied, so later changes by the caller
            // show up here.
            this.Ids = ids;
            this.Messages = msgs;
            CenterPoints = new List<System.Windows.Point>();
        }
    }
}
