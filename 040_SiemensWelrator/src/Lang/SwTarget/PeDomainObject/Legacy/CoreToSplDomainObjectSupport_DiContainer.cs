using System;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Welrator.Lang.SwTarget.Core.LegacyInternal;

namespace Siemens.Welrator.Lang.SwTarget.PeDomainObject.Legacy
{
  /// <summary>
  /// The DiContainer for CoreToSplDomainObjectSupport
  /// </summary>
  internal class CoreToSplDomainObjectSupport_DiContainer :
    ICoreToSplDomainObjectSupport_DiContainer, CoreToSplDomainObjectSupport.IServices
  {

    /// <summary>
    /// The services container - Di means that this class is not responsable to re-solve them
    /// </summary>
    public interface IServices
    {
      /// <summary>
      /// Resolved by the working context under the explicit name
      /// "Siemens.Welrator.Lang.SwTarget.SplSwTargetProvider", not by type alone.
      /// </summary>
      IDomainObjectProvider SplSwTargetProvider { get; }
      IDomainEntityIdFactory DomainEntityIdFactory { get; }
      ISwTargetCoreObjectSupport SwTargetCoreObjectSupport { get; }
    }

    /// <summary>
    /// Create a instance
    /// </summary>
    /// <param name="services">The services to use</param>
    public static ICoreToSplDomainObjectSupport_DiContainer Create(IServices services)
    {
      // The container is the only way to build the support object, so its services always come
      // through the cached properties below.
      return new CoreToSplDomainObjectSupport_DiContainer(services);
    }

    /// <summary>
    /// Protected ctor to avoid usage of direct ctor
    /// </summary>
    /// <param name="services"></param>
    protected CoreToSplDomainObjectSupport_DiContainer(IServices services)
    {
      // A null services object is rejected here so that the lazy properties can dereference
      // m_Services without a check.
      if (services == null)
        throw new ArgumentNullException("services");
      m_Services = services;
    }

    public IDomainEntityIdFactory DomainEntityIdFactory
    {
      // The service is fetched once on first access and reused; a null result is not cached, so
      // the next access asks again.
      get { return m_DomainEntityIdFactory ?? (m_DomainEntityIdFactory = m_Services.DomainEntityIdFactory); }
    }

    public IDomainObjectProvider SplSwTargetProvider
    {
      get { return m_SplSwTargetProvider ?? (m_SplSwTargetProvider = m_Services.SplSwTargetProvider); }
    }

    public ISwTargetCoreObjectSupport SwTargetCoreObjectSupport
    {
      get { return m_SwTargetCoreObjectSupport ?? (m_SwTargetCoreObjectSupport = m_Services.SwTargetCoreObjectSupport); }
    }

    public ICoreToDomainObjectSupport CoreToSplDomainObjectSupport
    {
      get
      {
        // The container passes itself as the IServices, so the support object reads its
        // dependencies through the cached properties above and shares one instance per container.
        return m_CoreToSplDomainObjectSupport ?? (
          m_CoreToSplDomainObjectSupport = new CoreToSplDomainObjectSupport(this));
      }
    }

    private readonly IServices m_Services;
    private IDomainEntityIdFactory m_DomainEntityIdFactory;
    private IDomainObjectProvider m_SplSwTargetProvider;
    private ISwTargetCoreObjectSupport m_SwTargetCoreObjectSupport;
    private ICoreToDomainObjectSupport m_CoreToSplDomainObjectSupport;
  }
}
