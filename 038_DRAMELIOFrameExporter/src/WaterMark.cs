/*
 * Declares a class constructed from a task id and a data id.
 */
using DRAMELIO.Frame.Access;
using DRAMELIO.Frame.Access.Manager;

namespace DRAMELIO.Frame.Exporter
{
    public class WaterMark
    {
        public WaterMark(string taskId, string dataId)
        {
        }
    }
}
