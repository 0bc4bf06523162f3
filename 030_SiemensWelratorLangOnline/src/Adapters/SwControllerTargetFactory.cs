namespace Siemens.Welrator.Lang.Online.Adapters
{
  using Siemens.Automation.Basics.Browsing;
  using Siemens.Automation.DomainModel;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Welrator.Lang.Online.DomainModel;
  using Siemens.Welrator.PlcLanguages.Utilities;

  /// <summary>
  /// Creates the software controller target of a controller's core object: a plus target for a
  /// plus controller, a classic target otherwise. An online target is a target whose core object
  /// is an online controller target.
  /// </summary>
  internal sealed class SwControllerTargetFactory : ISwControllerTargetFactory
  {
    public ISwControllerTarget CreateTarget(ICoreObject targetCoreObj)
    {
      if (targetCoreObj == null)
      {
        return null;
      }

      if (IecplUtilitiesFacade.Instance.IsPlusPLC(targetCoreObj))
      {
        return new SwControllerPlusTarget(targetCoreObj);
      }

      return new SwControllerClassicTarget(targetCoreObj);
    }

    public bool TryCreateOnlineTarget(ICoreObject targetCoreObj, out ISwControllerTarget target)
    {
      target = targetCoreObj != null && targetCoreObj.IsTypeOf(OnlineControllerTargetData.FullName)
        ? CreateTarget(targetCoreObj)
        : null;
      return target != null;
    }

    public bool TryConvertToSwControllerTarget(IBrowsable browsable, out ISwControllerTarget target)
    {
      target = CreateTarget(browsable as ICoreObject);
      return target != null;
    }

    public bool TryConvertToOnlineTarget(IBrowsable browsable, out ISwControllerTarget target)
    {
      return TryCreateOnlineTarget(browsable as ICoreObject, out target);
    }
  }
}
