// Stand-in for the host framework: Siemens.Automation.OMSPlus.Managed enum FilterOperation, as the parts name it:
// how an explore filter compares an object with its operation value (the object's class, or the attribute's value).
namespace Siemens.Automation.OMSPlus.Managed
{
    public enum FilterOperation
    {
        EQUALS = 0,
        IsClass = 1,
    }
}
