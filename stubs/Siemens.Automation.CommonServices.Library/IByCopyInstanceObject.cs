// Stands in for the host framework's library service: an instance copied from a library type version.
namespace Siemens.Automation.CommonServices.Library
{
    public interface IByCopyInstanceObject : IInstanceObject
    {
        /// <summary>The provider of the instances the instance depends on.</summary>
        IInstanceDependencyProvider GetDependencyProvider();
    }
}
