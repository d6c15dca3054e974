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
using DRAMELIO.Frame.Scheme.comCheck;
using System.Data.Odbc;
using DevExpress.XtraTreeList.Nodes;
using DRAMELIO.Frame.Exporter;
using DRAMELIO.Frame.Check;

namespace DRAMELIO.Frame.Scheme
{
    public partial class UcScheme : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// 方案选择改变委托
        /// </summary>
        public delegate void SchemeChangedRequest(object sender, SchemeChangedEventArgs e);

        
    }
}
