// Stands in for the host framework's library service: the roles a visible part of a library type version plays (the
// PLC languages keep the role's number in the part's name).
namespace Siemens.Automation.CommonServices.Library
{
    public enum StandardRoles
    {
        InterfaceObj,
        CustomerTypePartDefinition,
    }
}
