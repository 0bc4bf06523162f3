// Stands in for the host framework's Siemens.Automation.UI.Controls enum SchemaType, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public enum SchemaType
    {
        None,
        Normal,
    }
}
