// Stands in for the host framework's Siemens.Automation.Basics.IDomainContext.
namespace Siemens.Automation.Basics
{
    public interface IDomainContext
    {
        object ModelParent { get; }
        object ModelRepresentation { get; }
    }
}
