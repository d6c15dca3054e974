/*
 * Lists the distinct layer names used by model-space entities of the view's database, sorted.
 * Double-clicking a name selects every model-space entity on that layer through the view.
 */
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DRAMELIO.RT.CAD.CADExtension;
using Teigha.DatabaseServices;

namespace DRAMELIO.RT.CAD
{
    /// <summary>
    /// 图层管理器：列出图纸的图层，双击图层选中其全部图形
    /// </summary>
    public class FrmLayerManager : XtraForm
    {
        private readonly UcView view;
        private readonly ListBox listLayers = new ListBox { Dock = DockStyle.Fill };

        public FrmLayerManager(UcView view)
        {
            this.view = view;
            Text = "图层管理";
            Controls.Add(listLayers);
            // Each id is opened for read and cast to Entity to get its layer. Distinct plus
            // OrderBy leaves one sorted entry per layer in use. Cast<object> feeds AddRange.
            listLayers.Items.AddRange(view.Tdatabase.ModelSpaceIds().Select(id => ((Entity)id.GetObject(OpenMode.ForRead)).Layer)
                .Distinct().OrderBy(l => l).Cast<object>().ToArray());
            // If nothing is selected, SelectedItem is null and SelectLayer returns at once.
            listLayers.DoubleClick += (s, e) => SelectLayer(listLayers.SelectedItem as string);
        }

        /// <summary>
        /// 选中图层内全部图形
        /// </summary>
        public void SelectLayer(string layer)
        {
            if (layer == null) return;
            // Model space is scanned again, with layer names compared by exact, case-sensitive
            // string equality.
            var ids = new ObjectIdCollection(view.Tdatabase.ModelSpaceIds().Where(id => ((Entity)id.GetObject(OpenMode.ForRead)).Layer == layer).ToArray());
            view.SetSelected(ids, false);
        }
    }
}
