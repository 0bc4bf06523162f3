// Stands in for the DevExpress control library (no registry serves it): the handler of an item about to
// run by its shortcut.
namespace DevExpress.XtraBars
{
    public delegate void ShortcutItemClickEventHandler(object sender, ShortcutItemClickEventArgs e);
}
