// Stands in for the host framework's Siemens.Automation.CommonServices.Library interface IInstanceFactory: makes
// instances of a library version at an instance target (the target's GetInstantiator hands it out).
namespace Siemens.Automation.CommonServices.Library
{
    public interface IInstanceFactory
    {
    }
}
