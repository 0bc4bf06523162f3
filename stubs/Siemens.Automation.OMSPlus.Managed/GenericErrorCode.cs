// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed enum GenericErrorCode, as the PLC languages name it: the kind of an OMS+ error.
namespace Siemens.Automation.OMSPlus.Managed
{
    public enum GenericErrorCode
    {
        None,
        AttributeNotFound,
        DEVICE_CONNECTION_LOST,
        FIELD_CONNECTION_LOST,
        InvalidAccessToVariable,
        NotSupported,
        OutOfMemory,
        TokenNotGranted,
        VariableNotFound,
    }
}
