// Stand-in for the host framework: Siemens.Automation.CommonServices.Library class ByCopyInstanceFactory, the base of
// the factories that instantiate a by-copy library version at an instance target.
namespace Siemens.Automation.CommonServices.Library
{
    public abstract class ByCopyInstanceFactory : IInstanceFactory
    {
        protected ByCopyInstanceFactory(IInstanceTargetObject instanceTarget, IVersionObject versionObject)
        {
            InstanceTarget = instanceTarget;
            VersionObject = versionObject;
        }

        protected IInstanceTargetObject InstanceTarget { get; }

        protected IVersionObject VersionObject { get; }

        protected abstract IInstanceObject CreateInstance();

        /// <summary>Checks that go beyond the version's own; the base has none.</summary>
        protected virtual bool CanInstantiateSpecial(out InstantiationException reason)
        {
            reason = null;
            return true;
        }
    }
}
