/*
 * Pairs an integer id with a list of message strings, both settable after construction.
 */
using System.Collections.Generic;

namespace DRAMELIO.TS.HouseBuildingAndReference.Entity
{
    public class ErrorrRecord
    {
        public ErrorrRecord(int id, List<string> msgs)
        {
            this.Id = id;
            // The caller's list is stored as passed, not copied.
            this.Messages = msgs;
        }

        public int Id { get; set; }
        public List<string> Messages { get; set; }
    }
}
