using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DRAMELIO.Frame.Base.Entity;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.Scheme.Args;
using DRAMELIO.Frame.UI;
using DRAMELIO.Frame.Utility;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using System.Data.Odbc;
using DevExpress.XtraTreeList.Nodes;
using DRAMELIO.Frame.Exporter;
using DRAMELIO.Frame.Check;

namespace DRAMELIO.Frame.Scheme
{
    public partial class UcScheme : DevExpress.XtraEditors.XtraUserControl
    {

        
    }
}
