// Stands in for the host framework's library service: a version of a library type whose instances
// are copies of it.
namespace Siemens.Automation.CommonServices.Library
{
    public interface IByCopyVersionObject : IVersionObject
    {
        /// <summary>Makes the next version of the type, in work, from the test instance.</summary>
        IByCopyVersionObject CreateInWorkCopy(IByCopyInstanceObject testInstance);
    }
}
