// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface enum AttributeOrigin: where the
// value of a property with online access comes from.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public enum AttributeOrigin
    {
        Online,
        DerivedFromAttribute
    }
}
