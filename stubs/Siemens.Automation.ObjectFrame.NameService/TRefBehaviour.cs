// Stands in for the host framework's Siemens.Automation.ObjectFrame.NameService enum TRefBehaviour, as the PLC languages
// name it: how a name is checked or made unique among the textual references.
namespace Siemens.Automation.ObjectFrame.NameService
{
    [System.Flags]
    public enum TRefBehaviour
    {
        None = 0,
        GenerateUniqueName = 1,
        NamespaceProtected = 2,
    }
}
