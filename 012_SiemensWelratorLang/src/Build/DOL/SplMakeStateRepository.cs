/*
 * Looks up a make state by domain entity id. TryGet takes the id bytes from the entity id and asks
 * the injected mapper for a matching data access. If one exists, the services build the state from
 * the entity id and that data access; if not, the result is null.
 */
namespace Siemens.Welrator.Lang.Build.DOL
{
    using Siemens.Automation.DomainObject;
    using Siemens.Welrator.Lang.Build.DACPrivate;
    using Siemens.Welrator.Lang.Build.DOLInternal;
    using System;

    internal class SplMakeStateRepository : ISplMakeStateRepository
    {
        #region Constructors

        public SplMakeStateRepository(IServices services)
        {
            m_Services = services ?? throw new ArgumentNullException(nameof(services));
        }

        #endregion

        #region ISplMakeStateRepository

        /// <summary>
        /// The bytes only drive the lookup; the entity id itself goes to the factory unchanged,
        /// together with the data access found for it.
        /// </summary>
        ISplMakeState ISplMakeStateRepository.TryGet(DomainEntityId domainEntityId)
        {
            var id = domainEntityId.GetData();
            var splMakeStateDataAccess = m_Services.SplMakeStateDataAccessMapper.TryGetDataAccess(id);

            if (splMakeStateDataAccess != null)
            {
                return m_Services.Create_SplMakeState(domainEntityId, splMakeStateDataAccess);
            }

            return null;
        }

        #endregion

        /// <summary>
        /// The mapper and the factory both come from here, so the repository keeps nothing but this
        /// reference.
        /// </summary>
        internal interface IServices
        {
            ISplMakeStateDataAccessMapper SplMakeStateDataAccessMapper { get; }

            ISplMakeState Create_SplMakeState(DomainEntityId domainEntityId, ISplMakeStateDataAccess splMakeStateDataAccess);
        }

        #region Private fields

        private readonly IServices m_Services;

        #endregion

    }
}
