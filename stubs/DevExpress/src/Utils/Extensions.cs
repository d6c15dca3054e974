// Stand-in for DevExpress WinForms (paid, not served): the extension-method namespace that the code imports.
namespace DevExpress.Utils.Extensions
{
    internal static class NamespaceHolder { }
}
