/*
 * Wires the MDD cache parts together: one object implements every part's IServices interface, so
 * each part it creates receives the container itself as its services. External dependencies come
 * from the supplied IServices and are stored on their first non-null read. Internal parts are
 * created on first access and then reused, so all parts inside one container share the same
 * MddCacheAccess, MddCacheContainer and so on. The Create_ methods instead return a new object on
 * every call, and Get_MddPersistentCacheInternal answers for this container's own persistence
 * locally and delegates any other outward.
 */
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache
{
  internal class MddPersistentCache_DiContainer
    : IMddPersistentCache_DiContainer
    , MddPersistentCache.IServices
    , MddCacheAccess.IServices
    , MddCacheInTargetAccess.IServices
    , MddCacheContainer.IServices
    , MddProperties.IServices
    , MddPropertiesInternalReaderWriter.IServices
    , MddPropertiesWithComputedSignature.IServices
  {
    /// <summary>
    /// The dependencies the container needs from outside; MddPersistentCacheDlc.Services provides
    /// them in the normal setup.
    /// </summary>
    internal interface  IServices
    {
      ICorePersistence CorePersistence { get; }
      ITargetInfoCache TargetInfoCache { get; }
      IHwcnMetaCache HwcnMetaCache { get; }
      ITypePropertyService TypePropertyService { get; }
      IReleaseManagementService ReleaseManagementService { get; }
      IPortalVersionInfoProvider PortalVersionInfoProvider { get; }

      IMddPersistentCacheInternal Get_MddPersistentCacheInternal(ICorePersistence persistence);

      void ExecuteActionInCommand_BreakUndoSilently(Action action);
    }
    /// <summary>
    /// The public way to build a container; the protected constructor leaves subclassing as the
    /// other route, where the virtual members can be replaced.
    /// </summary>
    public static IMddPersistentCache_DiContainer Create(IServices services)
    {
      return new MddPersistentCache_DiContainer(services);
    }

    protected MddPersistentCache_DiContainer(IServices services)
    {
      if (services == null)
      {
        throw new ArgumentNullException(nameof(services));
      }

      m_Services = services;
    }

    /// <summary>
    /// Each external dependency is fetched once and kept; a null result is not stored, so the next
    /// read asks m_Services again.
    /// </summary>
    public ICorePersistence CorePersistence {
      get {
        return m_CorePersistence ??= m_Services.CorePersistence;
      }
    }

    public ITargetInfoCache TargetInfoCache {
      get {
        return m_TargetInfoCache ??= m_Services.TargetInfoCache;
      }
    }

    public IHwcnMetaCache HwcnMetaCache {
      get {
        return m_HwcnMetaCache ??= m_Services.HwcnMetaCache;
      }
    }

    public ITypePropertyService TypePropertyService {
      get {
        return m_TypePropertyService ??= m_Services.TypePropertyService;
      }
    }

    public IReleaseManagementService ReleaseManagementService {
      get {
        return m_ReleaseManagementService ??= m_Services.ReleaseManagementService;
      }
    }

    public IPortalVersionInfoProvider PortalVersionInfoProvider {
      get {
        return m_PortalVersionInfoProvider ??= m_Services.PortalVersionInfoProvider;
      }
    }



    /// <summary>
    /// Reference comparison with this container's CorePersistence. For the same persistence the
    /// local cache is returned instead of being loaded again; for any other, including null, the
    /// call goes to m_Services, which in MddPersistentCacheDlc.Services throws
    /// ArgumentNullException for null.
    /// </summary>
    public IMddPersistentCacheInternal Get_MddPersistentCacheInternal(ICorePersistence persistence)
    {
      if (persistence == CorePersistence)
      {
        return MddPersistentCache;
      }

      return m_Services.Get_MddPersistentCacheInternal(persistence);
    }

    public void ExecuteActionInCommand_BreakUndoSilently(Action action)
    {
      m_Services.ExecuteActionInCommand_BreakUndoSilently(action);
    }



    /// <summary>
    /// Created with the container as its services, so its MddCacheAccess, HwcnMetaCache and the
    /// like resolve back to the shared members here.
    /// </summary>
    public IMddPersistentCacheInternal MddPersistentCache {
      get {
        return m_MddPersistentCache ?? (m_MddPersistentCache = new MddPersistentCache(this));
      }
    }

    public IMddCacheAccess MddCacheAccess {
      get {
        return m_MddCacheAccess ?? (m_MddCacheAccess = new MddCacheAccess(this));
      }
    }

    public virtual IMddCacheInTargetAccess MddCacheInTargetAccess {
      get {
        return m_MddCacheInTargetAccess ?? (m_MddCacheInTargetAccess = new MddCacheInTargetAccess(this));
      }
    }

    /// <summary>
    /// A single MddCacheContainer backs both ProjectMddCacheVersionAccess and MddCacheContainer, so
    /// version writes and cache entries go to the same object; the 10 is passed to its constructor
    /// as it stands.
    /// </summary>
    protected virtual MddCacheContainer MddCacheContainerImpl {
      get {
        return m_MddCacheContainer ?? (m_MddCacheContainer = new MddCacheContainer(this, 10));
      }
    }

    public IProjectMddCacheVersionAccess ProjectMddCacheVersionAccess {
      get {
        return MddCacheContainerImpl;
      }
    }

    public IMddCacheContainer MddCacheContainer {
      get {
        return MddCacheContainerImpl;
      }
    }

    /// <summary>
    /// The only part created without arguments, since it takes no services from the container.
    /// </summary>
    public IMddSignatureGenerator MddSignatureGenerator {
      get { return m_MddSignatureGenerator ?? (m_MddSignatureGenerator = new MddSignatureGenerator()); }
    }

    public virtual IMddPropertiesInternalReaderWriter MddPropertiesInternalReaderWriter {
      get {
        return m_MddPropertiesInternalReaderWriter ?? (m_MddPropertiesInternalReaderWriter = new MddPropertiesInternalReaderWriter(this));
      }
    }


    /// <summary>
    /// Not cached: each call wraps the given properties in a new MddProperties, which gets
    /// TypePropertyService from this container.
    /// </summary>
    public IMddProperties Create_MddProperties(IMddPropertiesInternal properties)
    {
      return new MddProperties(this, properties);
    }

    /// <summary>
    /// Pairs the properties with the signature string in a new object on each call.
    /// </summary>
    public ISignedMdd Create_SignedMdd(IMddPropertiesInternal mddProperties, string signature)
    {
      return new MddPropertiesWithSignature(mddProperties, signature);
    }

    /// <summary>
    /// Builds an in-memory property set; MddPropertiesFromList throws ArgumentNullException if any
    /// of the three arguments is null.
    /// </summary>
    public IMddPropertiesInternal Create_MddPropertiesInternal(string configObjectTypeName, DlcVersion configObjectTypeVersion, System.Collections.Generic.IReadOnlyList<MddPropertyInternal> mddProperties)
    {
      return new MddPropertiesFromList(configObjectTypeName, configObjectTypeVersion, mddProperties);
    }



    /// <summary>
    /// m_Services is fixed at construction; the other fields start null and are filled by the lazy
    /// getters above.
    /// </summary>
    private readonly IServices m_Services;
    private ICorePersistence m_CorePersistence;
    private ITargetInfoCache m_TargetInfoCache;
    private IHwcnMetaCache m_HwcnMetaCache;
    private ITypePropertyService m_TypePropertyService;
    private IReleaseManagementService m_ReleaseManagementService;
    private IPortalVersionInfoProvider m_PortalVersionInfoProvider;
    private IMddPersistentCacheInternal m_MddPersistentCache;
    private IMddCacheAccess m_MddCacheAccess;
    private IMddCacheInTargetAccess m_MddCacheInTargetAccess;
    private MddCacheContainer m_MddCacheContainer;
    private IMddSignatureGenerator m_MddSignatureGenerator;
    private IMddPropertiesInternalReaderWriter m_MddPropertiesInternalReaderWriter;
  }
}
