/*
 * Looks up a make dependency by domain entity id. TryGet takes the id bytes from the entity id and
 * asks the injected mapper for a matching data access. If one exists, the services build the
 * domain object from the entity id, that data access and the requested type; otherwise the result
 * is null.
 */
namespace Siemens.Welrator.Lang.Build.DOL
{
    using Siemens.Automation.DomainObject;
    using Siemens.Welrator.Lang.Build.DOLInternal;
    using Siemens.Welrator.Lang.Build.DACPrivate;
    using System;

    internal class SplMakeDependencyRepository : ISplMakeDependencyRepository
    {
        #region Constructors

        public SplMakeDependencyRepository(IServices services)
        {
            m_Services = services ?? throw new ArgumentNullException(nameof(services));
        }

        #endregion

        #region ISplMakeDependencyRepository

        /// <summary>
        /// The dependency type plays no part in the lookup; it only goes into the object that is
        /// built.
        /// </summary>
        ISplMakeDependency ISplMakeDependencyRepository.TryGet(DomainEntityId domainEntityId, SplMakeDependencyType splMakeDependencyType)
        {
            var id = domainEntityId.GetData();
            var splMakeDependencyDataAccess = m_Services.SplMakeDependencyDataAccessMapper.TryGetDataAccess(id);

            if (splMakeDependencyDataAccess != null)
            {
                return m_Services.Create_SplMakeDependency(domainEntityId, splMakeDependencyDataAccess, splMakeDependencyType);
            }

            return null;
        }

        #endregion

        /// <summary>
        /// The mapper and the object factory both come from here, so the repository holds nothing
        /// but this reference.
        /// </summary>
        internal interface IServices
        {
            ISplMakeDependencyDataAccessMapper SplMakeDependencyDataAccessMapper { get; }

            ISplMakeDependency Create_SplMakeDependency(
                DomainEntityId domainEntityId,
                ISplMakeDependencyDataAccess splMakeDependencyDataAccess,
                SplMakeDependencyType splMakeDependencyType);
        }

        #region Private fields

        private readonly IServices m_Services;

        #endregion

    }
}
