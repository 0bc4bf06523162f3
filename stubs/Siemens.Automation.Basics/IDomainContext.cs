// Stands in for the host framework's Siemens.Automation.Basics.IDomainContext.
namespace Siemens.Automation.Basics
{
    public interface IDomainContext
    {
        Siemens.Automation.Basics.Browsing.IBrowsable ModelParent { get; }
        Siemens.Automation.Basics.Browsing.IBrowsable ModelRepresentation { get; }
    }
}
