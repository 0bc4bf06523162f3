// Stands in for the host framework's Siemens.Automation.ObjectFrame.Structures.Enumerations enum CoreAttributes, as the
// PLC languages name it (the core attributes of structure objects); no member is named.
namespace Siemens.Automation.ObjectFrame.Structures.Enumerations
{
    public enum CoreAttributes
    {
    }
}
