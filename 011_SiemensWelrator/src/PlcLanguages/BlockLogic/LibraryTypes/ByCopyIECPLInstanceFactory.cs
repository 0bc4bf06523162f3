/*
 * Creates by-copy library instances for a target that is a logic object, handing its core object
 * to the version object both to check whether instantiation is possible and to perform it.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
  using Siemens.Automation.Basics.Browsing;
  using Siemens.Automation.CommonServices.Library;

  internal class ByCopyIECPLInstanceFactory
    : ByCopyInstanceFactory
  {
    public ByCopyIECPLInstanceFactory(IInstanceTargetObject instanceTargetObject, IVersionObject versionObject)
      : base(instanceTargetObject, versionObject)
    {
    }

    protected override IInstanceObject CreateInstance()
    {
      // The cast throws InvalidCastException if the instance target is not an ILogicObject.
      return base.VersionObject.Instantiate((IBrowsable)(object)((ILogicObject)base.InstanceTarget).CoreObject);
    }

    protected override bool CanInstantiateSpecial(out InstantiationException reason)
    {
      bool canInstantiate = base.CanInstantiateSpecial(out reason);

      // The version object is asked only after the base check passes; the reason is only ever set
      // by the base check.
      if (canInstantiate == true)
      {
        canInstantiate = base.VersionObject.CanInstantiate((IBrowsable)(object)((ILogicObject)base.InstanceTarget).CoreObject);
      }

      return canInstantiate;
    }
  }
}
