// Stands in for the host framework's Siemens.Automation.DomainServices enum LoadMessageInputType, as the PLC languages name it: the input a load message asks for.
namespace Siemens.Automation.DomainServices
{
    public enum LoadMessageInputType
    {
        NONE,
        CHECKBOX,
        COMBOBOX,
    }
}
