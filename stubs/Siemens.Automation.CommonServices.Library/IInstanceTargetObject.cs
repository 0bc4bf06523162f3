// Stands in for the host framework's Siemens.Automation.CommonServices.Library interface IInstanceTargetObject:
// a place library versions are instantiated at; gives the factory that instantiates a version there.
namespace Siemens.Automation.CommonServices.Library
{
    public interface IInstanceTargetObject
    {
        IInstanceFactory GetInstantiator(IVersionObject versionObject);
    }
}
