// Stands in for the host framework's object frame: the access an attribute set is opened with (default,
// read only, safe reading, setting, mandatory).
namespace Siemens.Automation.ObjectFrame
{
    public enum GenericAccessMode
    {
        Default,
        None,
        ReadOnly,
        Safe,
        Set,
        MandatoryMode,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        NotSet = 6,
        Read = 7,
        openForRead = 8,
        FullAccess = 9,
    }
}
