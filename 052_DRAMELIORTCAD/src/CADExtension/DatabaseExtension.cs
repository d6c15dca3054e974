/*
 * Collects the ids in the current space of the drawing shown by a UcCadView, optionally filtered
 * by layer name.
 */
using System.Linq;
using Teigha.DatabaseServices;

namespace DRAMELIO.RT.CAD.CADExtension
{
    /// <summary>
    /// 图纸数据库扩展
    /// </summary>
    public static class DatabaseExtension
    {
        /// <summary>
        /// 视图图纸中某图层的图形Id；图层为null时返回全部
        /// </summary>
        public static ObjectIdCollection GetObjectIdsByLayer(string layerName, UcCadView ucCadView)
        {
            var database = ucCadView?.CadView?.Tdatabase;
            // A missing view, a missing database or a disposed database gives an empty collection
            // instead of an exception.
            if (database == null || database.IsDisposed) return new ObjectIdCollection();
            return new ObjectIdCollection(database.ModelSpaceIds()
                .Where(id => layerName == null || (id.ReadObjectId() as Entity)?.Layer == layerName).ToArray());
        }
    }
}
