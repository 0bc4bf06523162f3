// Stands in for the host framework's Siemens.Automation.CommonServices enum SortOrderFields, as the PLC languages name it:
// the message-list columns a sort can use. The PLC languages only pass values through, so no members are named here.
namespace Siemens.Automation.CommonServices
{
    public enum SortOrderFields
    {
    }
}
