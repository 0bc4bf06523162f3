/*
 * Exposes the software-target provider as a working-context DLC. Each public call is forwarded to
 * the ISplSwTargetProvider_DiContainer held as Implementation. The nested Services class resolves
 * the repository, core-object support and target info cache from the working context for that
 * container. ISwTargetFactory.Create maps an ISwTargetId back to a domain object through the same
 * TryGet path.
 */
using System;

using Siemens.Automation.Basics;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.SwTarget.Core.DOL.Interfaces;
using Siemens.Welrator.Lang.SwTarget.Core.LegacyInternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.TargetService;
using Siemens.Welrator.Lang.SwTarget.PeDomainObject.DOL;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.SwTarget.PeDomainObject.DI
{
  /// <summary>
  /// The DLC (or singleton) for SplSwTargetProvider
  /// </summary>
  internal class SplSwTargetProvider_Dlc : ProxyDlcBase<ISplSwTargetProvider_DiContainer>, IDomainObjectProvider,
    IDomainToCoreObjectSupport, ISwTargetFactory
  {
    /// <summary>FOR UT ONLY: Override creation code.</summary>
    internal static Func<IWorkingContext, ISplSwTargetProvider_DiContainer> CreateImplementationOverride { get; set; }

    /// <summary>
    /// Create the implementation: A new DiContainer instance
    /// </summary>
    protected override ISplSwTargetProvider_DiContainer CreateImplementation()
    {
      // Unit tests can set CreateImplementationOverride to inject their own container; otherwise a
      // real container is built over a Services bound to this DLC's working context.
      return CreateImplementationOverride != null
        ? CreateImplementationOverride(WorkingContext)
        : SplSwTargetProvider_DiContainer.Create(new Services(WorkingContext));
    }

    /// <summary>
    /// Services to use for DiContainer
    /// </summary>
    internal class Services : DiServicesBasedOnWorkingContext, SplSwTargetProvider_DiContainer.IServices
    {
      internal Services(IWorkingContext workingContext) : base(workingContext) { }

      public ISwTargetRepository SwTargetRepository
      {
        // Resolves again through the working context on every read; the container caches the
        // result, so this normally runs once per container unless it returns null.
        get { return ResolveDlc<ISwTargetRepository>(); }
      }

      public ISwTargetCoreObjectSupport SwTargetCoreObjectSupport
      { get { return ResolveDlc<ISwTargetCoreObjectSupport>(); } }
      public ITargetInfoCache TargetInfoCache
      { get { return ResolveDlc<ITargetInfoCache>(); } }
    }

    #region IDomainObjectProvider
    public IDomainObject TryGet(Type role, DomainEntityId id)
    {
      // Yields null for an unsupported role, an id without data, or a target that is no longer in
      // the repository.
      return Implementation.SplSwTargetProvider.TryGet(role, id);
    }
    #endregion
    #region IDomainToCoreObjectSupport
    public ICoreObject TryGetCoreObject(Type role, DomainEntityId id)
    {
      return Implementation.SplSwTargetCoreObjectProvider.TryGetCoreObject(role, id);
    }

    public ICoreObject TryGetCoreObject(Type role, IDomainObject domainObject)
    {
      // Reads the domain object's EntityId and follows the same lookup as the overload above; a
      // null domainObject throws ArgumentNullException.
      return Implementation.SplSwTargetCoreObjectProvider.TryGetCoreObject(role, domainObject);
    }
    #endregion
    #region ISwTargetFactory
    public ISwTarget Create(ISwTargetId id)
    {
      // A null id throws ArgumentNullException, while an id of another type only yields null
      // below.
      if (id == null)
        throw new ArgumentNullException("id");
      // Only SplSwTargetId instances are handled; any other ISwTargetId implementation returns
      // null.
      var splId = id as SplSwTargetId;
      if (splId == null)
        return null;

      // Asks for the ISplSwTarget role; the object built for it, SplSwTarget, implements
      // ISwTarget, so the cast succeeds whenever the target exists.
      return TryGet(typeof(ISplSwTarget), splId.DomainId) as ISwTarget;
    }

    #endregion
  }
}
