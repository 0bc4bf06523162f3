// Stands in for the host framework's Siemens.Automation.Basics.DataBinding interface IAccessControlWhiteListProperty: marks
// a property adapter whose property the user may change without the access right the object otherwise asks for.
namespace Siemens.Automation.Basics.DataBinding
{
    public interface IAccessControlWhiteListProperty
    {
    }
}
