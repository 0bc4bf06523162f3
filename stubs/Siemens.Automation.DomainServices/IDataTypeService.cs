// Stands in for the host framework's Siemens.Automation.DomainServices interface IDataTypeService, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface IDataTypeService
    {
        /// <summary>The data type of the name on the controller target; null for a name it has none of.</summary>
        IBLBuildInDataType FindDataType(Siemens.Automation.ObjectFrame.ICoreObject target, string dataTypeName);

        /// <summary>The data type of the name in the address scope (a controller family); null for a name it has none of.</summary>
        IBLBuildInDataType FindDataType(string addressScope, string dataTypeNamespace, string dataTypeName);

        /// <summary>The editor of array types for an input field; the state tells it, from the typed text, whether it is enabled.</summary>
        object GetArrayInputTypeEditor(IArrayTypeEditorState state);
    }
}
