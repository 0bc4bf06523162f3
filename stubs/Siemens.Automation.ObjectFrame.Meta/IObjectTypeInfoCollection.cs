// Stands in for the host framework's Siemens.Automation.ObjectFrame.Meta interface IObjectTypeInfoCollection, as the PLC languages name it:
// object types, enumerated as IObjectTypeInfo.
namespace Siemens.Automation.ObjectFrame.Meta
{
    public interface IObjectTypeInfoCollection : System.Collections.IEnumerable
    {
    }
}
