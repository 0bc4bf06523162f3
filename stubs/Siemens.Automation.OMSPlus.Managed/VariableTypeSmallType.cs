// Stand-in for the host framework: Siemens.Automation.OMSPlus.Managed enum VariableTypeSmallType, as the PLC languages
// name it: the small type of a member of a type information. As the callers read it, the plain members' small types run
// from 4 to 7 and the instances' from 8 to 9.
namespace Siemens.Automation.OMSPlus.Managed
{
    public enum VariableTypeSmallType
    {
        VAR_ARRAY = 6,
        VAR_ARRAY_INIT = 7,
        VAR_ARRAY_FB = 9,
    }
}
