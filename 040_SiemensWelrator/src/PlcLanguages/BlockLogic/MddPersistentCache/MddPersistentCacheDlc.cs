/*
 * Exposes the MDD persistent cache as a loadable proxy, where each IMddPersistentCache member
 * forwards unchanged to Implementation. CreateImplementation picks that object, either from a
 * static override hook or by building an MddPersistentCache_DiContainer over a Services instance
 * tied to the WorkingContext. Services resolves each dependency through LoadDlc by a fixed name on
 * every property read, and the container keeps what it gets. A request for the cache of another
 * persistence is resolved through that persistence's own working context.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.MetaModel.Extensions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System;
using System.Runtime.CompilerServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache
{
  internal class MddPersistentCacheDlc : ProxyDlcBase<IMddPersistentCacheInternal>, IMddPersistentCacheInternal, IMddPersistentCache
  {
    /// <summary>
    /// Static, so a non-null value replaces the implementation for every instance whose
    /// CreateImplementation runs while it is set; when it is null the normal container-built cache
    /// is used.
    /// </summary>
    internal static Func<IWorkingContext, IMddPersistentCacheInternal> CreateImplementationOverride { get; set; }

    /// <summary>
    /// Returns the object that all the members below forward to.
    /// </summary>
    protected override IMddPersistentCacheInternal CreateImplementation()
    {
      if (CreateImplementationOverride is { } createImplementation)
      {
        return createImplementation(WorkingContext);
      }

      // Builds a new container over this WorkingContext and takes its MddPersistentCache, which
      // the container constructs with itself as the services object.
      return MddPersistentCache_DiContainer.Create(new Services(WorkingContext)).MddPersistentCache;
    }


    #region IMddPersistentCache Members

    /// <summary>
    /// Pure pass-through: argument checks, caching and exceptions for all these members come from
    /// Implementation.
    /// </summary>
    public IMddProperties GetMddProperties(ICoreObject controllerTarget)
    {
      return Implementation.GetMddProperties(controllerTarget);
    }

    public IMddProperties GetMddPropertiesUncached(ICoreObject controllerTarget)
    {
      return Implementation.GetMddPropertiesUncached(controllerTarget);
    }

    public void UpdatePersistentCache_OfChangedTarget(ICoreObject controllerTarget)
    {
      Implementation.UpdatePersistentCache_OfChangedTarget(controllerTarget);
    }

    public void UpdatePersistentCache_OfCopiedTarget(ICoreObject destinationTarget, ICoreObject sourceTarget)
    {
      Implementation.UpdatePersistentCache_OfCopiedTarget(destinationTarget, sourceTarget);
    }

    public void InvalidateInMemoryCache(ICoreObject controllerTarget)
    {
      Implementation.InvalidateInMemoryCache(controllerTarget);
    }

    public MddCacheUpdateResult UpdateAllPersistentCaches_FromChangedHwcn(MddCacheUpdateMode updateMode)
    {
      return Implementation.UpdateAllPersistentCaches_FromChangedHwcn(updateMode);
    }

    public void WritePersistentCachesOfAllSplTargets(ICorePersistence persistence)
    {
      Implementation.WritePersistentCachesOfAllSplTargets(persistence);
    }

    public ISignedMdd TryReadPropertiesForTarget(ICoreObject controllerTarget)
    {
      return Implementation.TryReadPropertiesForTarget(controllerTarget);
    }

    #endregion
    public MddPersistentCacheDlc()
    {
    }

    #region Constructor Services

    /// <summary>
    /// Supplies the container's external dependencies from the working context; every member is
    /// virtual, so a subclass can replace any one of them.
    /// </summary>
    internal class Services : DiServicesBasedOnWorkingContext, MddPersistentCache_DiContainer.IServices
    {
      internal Services(IWorkingContext workingContext)
        : base(workingContext)
      {
      }

      /// <summary>
      /// LoadDlc runs on every read with a null second argument; the container stores the first
      /// non-null result, so later reads through it do not reach this getter.
      /// </summary>
      public virtual ICorePersistence CorePersistence {
        get {
          return LoadDlc<ICorePersistence>("Siemens.Automation.ObjectFrame.CorePersistence", null);
        }
      }

      public virtual ITargetInfoCache TargetInfoCache {
        get {
          return LoadDlc<ITargetInfoCache>("Siemens.Welrator.PlcLanguages.BlockLogic.TargetInfoCache", null);
        }
      }

      public virtual IHwcnMetaCache HwcnMetaCache {
        get {
          return LoadDlc<IHwcnMetaCache>("Siemens.Welrator.PlcLanguages.BlockLogic.HwcnMetaCache", null);
        }
      }

      /// <summary>
      /// This one and the next two are not in MddPersistentCache.IServices but are required by
      /// MddPersistentCache_DiContainer.IServices for the other parts the container builds.
      /// </summary>
      public virtual ITypePropertyService TypePropertyService {
        get {
          return LoadDlc<ITypePropertyService>("Siemens.Welrator.HwConfiguration.Basics.Meta.TypePropertyService", null);
        }
      }

      public virtual Siemens.Automation.CommonServices.ReleaseManagement.IReleaseManagementService ReleaseManagementService {
        get {
          return LoadDlc<Siemens.Automation.CommonServices.ReleaseManagement.IReleaseManagementService>("Siemens.Automation.CommonServices.ReleaseManagement.ReleaseManagementService", null);
        }
      }

      public virtual IPortalVersionInfoProvider PortalVersionInfoProvider {
        get {
          return LoadDlc<IPortalVersionInfoProvider>("Siemens.Welrator.PlcLanguages.BlockLogic.PortalVersionInfoProvider", null);
        }
      }


      /// <summary>
      /// Unlike the getters above, this passes the DlcManager of the given persistence's own
      /// working context, so the cache returned belongs to that persistence rather than to this
      /// WorkingContext. The cast throws InvalidCastException if the persistence does not implement
      /// IWorkingContextProvider.
      /// </summary>
      public virtual IMddPersistentCacheInternal Get_MddPersistentCacheInternal(ICorePersistence persistence)
      {
        if (persistence == null)
        {
          throw new ArgumentNullException(nameof(persistence));
        }

        IWorkingContext context = ((IWorkingContextProvider)persistence).WorkingContext;
        return LoadDlc<IMddPersistentCacheInternal>("Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache", context.DlcManager);
      }

      /// <summary>
      /// Runs the action inside a command on this WorkingContext with the undo behavior
      /// BreakUndoSilently.
      /// </summary>
      public virtual void ExecuteActionInCommand_BreakUndoSilently(Action action)
      {
        WorkingContextExtensionFacade.Instance.ExecuteActionInCommand(WorkingContext, action, null, Siemens.Automation.CommonServices.TargetUndoBehavior.BreakUndoSilently);
      }
    }

    #endregion
  }
}
