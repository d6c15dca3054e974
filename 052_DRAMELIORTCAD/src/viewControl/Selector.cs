/*
 * Selection reactor that adds the persistent ids of drawables picked in the view to a collection
 * supplied by the caller. It keeps only ids that are non-null, not already collected and contained
 * in the block record given as spaceId.
 */
using System.Linq;
using Teigha.DatabaseServices;
using Teigha.GraphicsSystem;

namespace DRAMELIO.RT.CAD.viewControl
{
    /// <summary>
    /// 选择反应器：把视图选中的、属于指定空间的实体记入集合
    /// </summary>
    public class Selector : SelectionReactor
    {
        private readonly ObjectIdCollection selected;
        private readonly ObjectId spaceId;

        public Selector(ObjectIdCollection selected, ObjectId spaceId)
        {
            this.selected = selected;
            this.spaceId = spaceId;
        }

        public override bool Selected(DrawableDesc drawableDesc)
        {
            ObjectId id = drawableDesc.PersistId;
            // The null and duplicate tests run first, so the space record is opened only for ids
            // that are new.
            if (!id.IsNull && !selected.Contains(id) && ((BlockTableRecord)spaceId.GetObject(OpenMode.ForRead)).Contains(id))
            {
                selected.Add(id);
            }
            // Returns true for every drawable, whether or not it was added.
            return true;
        }
    }
}
