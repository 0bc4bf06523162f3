/*
 * Lazily supplies the services that CoreToSplDomainObjectSupport needs, and the support object
 * itself. Each explicit interface property returns a cached value or, on first access, reads it
 * from the injected IServices and caches it. A null from IServices is not cached, so it is
 * requested again on the next access. The support object is created on first request with the
 * container itself as its services, so its lookups go through the same caches.
 */
namespace Siemens.Welrator.Lang.Build.DOL
{
    using Siemens.Welrator.Lang.Build.DOLInternal;
    using System;

    /// <summary>
    /// Container class holding all services defined by DOL public interfaces
    /// </summary>
    internal class CoreToSplDomainObjectSupport_DiContainer : ICoreToSplDomainObjectSupport_DiContainer, CoreToSplDomainObjectSupport.IServices
    {
        private Automation.DomainObject.ObjectFrameLegacy.ICoreToDomainObjectSupport m_CoreToSplDomainObjectSupport;
        private readonly IServices m_Services;
        private Automation.DomainObject.IDomainEntityIdFactory m_DomainEntityIdFactory;
        private Automation.DomainObject.IDomainObjectProvider m_SplMakeStateProvider;
        private Automation.DomainObject.IDomainObjectProvider m_SplMakeDependencyProvider;
        private Siemens.Welrator.Lang.Build.DOLInternal.ICoreObjectSupport m_CoreObjectSupport;

        /// <summary>
        /// The only way to build an instance from outside, since the constructor is protected; the
        /// result is typed as the container interface.
        /// </summary>
        public static ICoreToSplDomainObjectSupport_DiContainer Create(IServices services)
        {
            return new CoreToSplDomainObjectSupport_DiContainer(services);
        }

        protected CoreToSplDomainObjectSupport_DiContainer(IServices services)
        {
            // Null services fail at construction rather than on first property access.
            m_Services = services ?? throw new ArgumentNullException(nameof(services));
        }

        Automation.DomainObject.IDomainEntityIdFactory CoreToSplDomainObjectSupport.IServices.DomainEntityIdFactory =>
            m_DomainEntityIdFactory ?? (m_DomainEntityIdFactory = m_Services.DomainEntityIdFactory);

        Automation.DomainObject.IDomainObjectProvider CoreToSplDomainObjectSupport.IServices.SplMakeStateProvider =>
            m_SplMakeStateProvider ?? (m_SplMakeStateProvider = m_Services.SplMakeStateProvider);

        Automation.DomainObject.IDomainObjectProvider CoreToSplDomainObjectSupport.IServices.SplMakeDependencyProvider =>
            m_SplMakeDependencyProvider ?? (m_SplMakeDependencyProvider = m_Services.SplMakeDependencyProvider);

        ICoreObjectSupport CoreToSplDomainObjectSupport.IServices.CoreObjectSupport =>
            m_CoreObjectSupport ?? (m_CoreObjectSupport = m_Services.CoreObjectSupport);

        Automation.DomainObject.ObjectFrameLegacy.ICoreToDomainObjectSupport ICoreToSplDomainObjectSupport_DiContainer.CoreToSplDomainObjectSupport =>
            m_CoreToSplDomainObjectSupport ?? (m_CoreToSplDomainObjectSupport = new CoreToSplDomainObjectSupport(this));

        /// <summary>
        /// Source of the raw services; each member is read until it returns non-null and from then
        /// on served from the container's field.
        /// </summary>
        public interface IServices
        {
            Automation.DomainObject.IDomainObjectProvider SplMakeStateProvider { get; }
            Automation.DomainObject.IDomainObjectProvider SplMakeDependencyProvider { get; }
            Automation.DomainObject.IDomainEntityIdFactory DomainEntityIdFactory { get; }
            ICoreObjectSupport CoreObjectSupport { get; }
        }
    }
}
