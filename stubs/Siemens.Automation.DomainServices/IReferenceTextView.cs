// Stands in for the host framework's domain services: the view that shows the reference texts of objects.
namespace Siemens.Automation.DomainServices
{
    public interface IReferenceTextView
    {
    }
}
