/*
 * Builds and holds the objects behind the software-target provider. It takes an IServices from the
 * Dlc and caches each service it resolves on first use. It passes itself to SplSwTargetProvider
 * and SplDomainToCoreObjectSupport as their IServices, so they share the same cached services. The
 * provider calls back into the Create_ methods here to build the ISplSwTarget, ISimulationChecker
 * and ISplSwTargetFeatures objects. The features factory in turn uses the core-object lookup and
 * the target info cache, so those two services must be resolvable before any features object is
 * requested.
 */
using System;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Welrator.Lang.SwTarget.PeDomainObject.DOL;
using Siemens.Welrator.Lang.SwTarget.PeDomainObject.Legacy;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.SwTarget.Core.DOL.Interfaces;
using Siemens.Welrator.Lang.SwTarget.Core.LegacyInternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;

namespace Siemens.Welrator.Lang.SwTarget.PeDomainObject.DI
{
  /// <summary>
  /// DiContainer for SplSwTargetProvider
  /// </summary>
  internal class SplSwTargetProvider_DiContainer :
    ISplSwTargetProvider_DiContainer, SplSwTargetProvider.IServices, SplDomainToCoreObjectSupport.IServices
  {
    /// <summary>
    /// The services container - Di means that this class is not responsable to re-solve them
    /// </summary>
    public interface IServices
    {
      ISwTargetRepository SwTargetRepository { get; }
      ISwTargetCoreObjectSupport SwTargetCoreObjectSupport { get; }
      ITargetInfoCache TargetInfoCache { get; }
    }

    /// <summary>
    /// Create a instance
    /// </summary>
    /// <param name="services">The services to use</param>
    public static ISplSwTargetProvider_DiContainer Create(IServices services)
    {
      return new SplSwTargetProvider_DiContainer(services);
    }

    /// <summary>
    /// Protected ctor to avoid usage of direct ctor
    /// </summary>
    /// <param name="services"></param>
    protected SplSwTargetProvider_DiContainer(IServices services)
    {
      // Fails at once so that the lazy properties below never dereference a null m_Services.
      if (services == null)
        throw new ArgumentNullException("services");
      m_Services = services;
    }

    public ISwTargetRepository SwTargetRepository
    {
      // Resolved on first read and cached for the life of the container; if the service returns
      // null, the ?? check repeats the lookup on every later read.
      get { return m_SwTargetRepository ?? (m_SwTargetRepository = m_Services.SwTargetRepository); }
    }

    public ISwTargetCoreObjectSupport SwTargetCoreObjectSupport
    {
      get { return m_SwTargetCoreObjectSupport ?? (m_SwTargetCoreObjectSupport = m_Services.SwTargetCoreObjectSupport); }
    }

    public IDomainObjectProvider SplSwTargetProvider
    {
      // The provider gets this container as its services, so its TryGet calls come back into
      // SwTargetRepository and the Create_ methods here; one provider instance is kept per
      // container.
      get { return m_SplSwTargetProvider ?? (m_SplSwTargetProvider = new SplSwTargetProvider(this)); }
    }

    public IDomainToCoreObjectSupport SplSwTargetCoreObjectProvider
    {
      get
      {
        // Built on first use with this container as its services; it reads
        // SwTargetCoreObjectSupport through the cached property above.
        return m_SplSwTargetCoreObjectProvider ?? (m_SplSwTargetCoreObjectProvider = new SplDomainToCoreObjectSupport(this));
      }
    }

    public ISplSwTarget Create_SplSwTarget(DomainEntityId id,
      ISwTargetPrivate swTarget)
    {
      // Builds a fresh object on every call; nothing is cached, so two calls for one id give
      // distinct instances that still compare equal by entity id.
      return new SplSwTarget(id, swTarget);
    }

    public ISimulationChecker Create_SimulationChecker(DomainEntityId id,
      ISwTargetPrivate swTarget)
    {
      return new SimulationChecker(id, swTarget);
    }

    public ISplSwTargetFeatures Create_SwTargetFeatures(DomainEntityId id, ISwTargetPrivate swTarget)
    {
      // Goes through SplDomainToCoreObjectSupport, which accepts the ISplSwTargetFeatures role and
      // uses the bytes of id as the key for the core target.
      var coreObj = SplSwTargetCoreObjectProvider.TryGetCoreObject(typeof(ISplSwTargetFeatures), id);

      // The feature set and the MDD service both come from the target info container that the
      // cache returns for that core object.
      var externalFeatureSet = m_Services.TargetInfoCache.GetTargetInfoContainer(coreObj).FeatureSetProvider.GetFeatureSet<IExternalFeatureSet>();
      var mddService = m_Services.TargetInfoCache.GetTargetInfoContainer(coreObj).MDD;
      // IsClassicPlc picks the variant: true gives the classic features, false gives the Plus
      // features, which also read compile attributes from the MDD service.
      ISplSwTargetFeatures retVal = swTarget.IsClassicPlc ? (ISplSwTargetFeatures)new SplSwTargetFeaturesClassic(id, externalFeatureSet, mddService)
        : new SplSwTargetFeaturesPlus(id, externalFeatureSet, mddService);

      return retVal;
    }

    private readonly IServices m_Services;
    private ISwTargetRepository m_SwTargetRepository;
    private ISwTargetCoreObjectSupport m_SwTargetCoreObjectSupport;
    private IDomainObjectProvider m_SplSwTargetProvider;
    private IDomainToCoreObjectSupport m_SplSwTargetCoreObjectProvider;
  }
}
