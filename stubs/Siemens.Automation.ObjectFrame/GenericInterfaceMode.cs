// Stands in for the host framework's object frame: how an attribute set is reached through its generic
// interface (read and write, writeable, by name only, created when missing, generic access only).
namespace Siemens.Automation.ObjectFrame
{
    public enum GenericInterfaceMode
    {
        ReadWrite,
        Writeable,
        ByName,
        AutoCreate,
        GenericOnly,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        NotSet = 5,
        Read = 6,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        OnlineInterface = 7,
    }
}
