// Stands in for the host framework's Siemens.Automation.CommonServices.Library class InstanceTargetBase: an
// instance target over the core object library versions are instantiated at.
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.CommonServices.Library
{
    public abstract class InstanceTargetBase : IInstanceTargetObject, ILogicObject
    {
        protected InstanceTargetBase(ICoreObject target)
        {
            CoreObject = target;
        }

        public ICoreObject CoreObject { get; }

        public abstract IInstanceFactory GetInstantiator(IVersionObject versionObject);
    }
}
