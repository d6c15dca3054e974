// Stand-in for the Teigha (ODA) CAD engine (not served): the drawing context a device shows (Teigha.GraphicsInterface).
using Teigha.DatabaseServices;
using Teigha.Runtime;

namespace Teigha.GraphicsInterface
{
    public class ContextForDbDatabase : DisposableWrapper
    {
        public ContextForDbDatabase(Database database) { Database = database; }
        public Database Database { get; }
        public bool UseGsModel { get; set; }
    }
}
