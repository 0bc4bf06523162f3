// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed enum PLMSection, as the PLC languages name it: the section of a block a type-information member stands in.
namespace Siemens.Automation.OMSPlus.Managed
{
    public enum PLMSection
    {
        IDB,
    }
}
