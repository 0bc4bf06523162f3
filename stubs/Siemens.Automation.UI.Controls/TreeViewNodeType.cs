// Stands in for the host framework's Siemens.Automation.UI.Controls enum TreeViewNodeType, as the PLC languages name it:
// what a node of the framework's tree view stands for.
namespace Siemens.Automation.UI.Controls
{
    public enum TreeViewNodeType
    {
        Static,
        Folder,
        Object,
        Editor,
    }
}
