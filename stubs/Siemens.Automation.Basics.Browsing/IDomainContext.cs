// Stands in for the host framework's Siemens.Automation.Basics.Browsing.IDomainContext.
namespace Siemens.Automation.Basics.Browsing
{
    public interface IDomainContext
    {
        Siemens.Automation.Basics.Browsing.IBrowsable ModelParent { get; }
        Siemens.Automation.Basics.Browsing.IBrowsable ModelRepresentation { get; }
    }
}
