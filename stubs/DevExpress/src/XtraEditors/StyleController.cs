// Stand-in for DevExpress WinForms (paid, not served): the style-controller role of a container that lends its look to editors (a marker here).
namespace DevExpress.XtraEditors
{
    public interface IStyleController
    {
    }
}
