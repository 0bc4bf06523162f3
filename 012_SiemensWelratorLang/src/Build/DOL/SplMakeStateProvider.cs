/*
 * Serves make-state domain objects for a domain entity id. TryGet rejects a null role and returns
 * null for any role other than ISplMakeState. For that one role it fetches the state from the
 * injected repository.
 */
namespace Siemens.Welrator.Lang.Build.DOL
{
    using Siemens.Automation.DomainObject;
    using Siemens.Welrator.Lang.Build.DACPrivate;
    using Siemens.Welrator.Lang.Build.DOLInternal;
    using System;
    using System.Collections.Generic;

    internal class SplMakeStateProvider : IDomainObjectProvider
    {
        #region Constructors

        public SplMakeStateProvider(IServices services)
        {
            m_Services = services ?? throw new ArgumentNullException(nameof(services));
        }
        #endregion

        #region IDomainObjectProvider

        IDomainObject IDomainObjectProvider.TryGet(System.Type role, DomainEntityId domainEntityId)
        {
            if (role == null)
            {
                throw new ArgumentNullException(nameof(role));
            }
            
            if (!m_SupportedTypes.Contains(role))
            {
                return null;
            }

            // The as cast yields null in two cases: when the repository finds nothing, and when
            // the returned state does not implement IDomainObject. The entity id is passed on
            // unchecked.
            return m_Services.SplMakeStateRepository.TryGet(domainEntityId) as IDomainObject;
        }

        #endregion

        internal interface IServices
        {
            ISplMakeStateRepository SplMakeStateRepository { get; }
        }

        #region Private fields

        private readonly IServices m_Services;

        /// <summary>
        /// Exact Type equality, so only ISplMakeState itself passes.
        /// </summary>
        private static readonly HashSet<Type> m_SupportedTypes = new HashSet<Type>
        {
            typeof(ISplMakeState)
        };

        #endregion
    }
}
