// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed interface IStringBase: the data type of a
// STRING or WSTRING member of the type information, with its maximum length in characters.
namespace Siemens.Automation.OMSPlus.Managed
{
    public interface IStringBase : IDataType
    {
        uint StringLength { get; }
    }
}
