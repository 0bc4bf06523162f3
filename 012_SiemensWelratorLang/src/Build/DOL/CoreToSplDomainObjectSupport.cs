/*
 * Maps a core object to a make-state or make-dependency domain object, but only for the two role
 * types in m_SupportedTypes. TryGetDomainObject checks the role and gets an id for the core object
 * from the injected core object support. It wraps that id in a domain entity id and passes it to
 * the provider that GetDomainObjectProviderBasedOnRole picks by role name. Descriptions reports
 * the same type set to callers, and every collaborator comes from the IServices given to the
 * constructor.
 */
namespace Siemens.Welrator.Lang.Build.DOL
{
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.DomainObject;
    using Siemens.Automation.DomainObject.ObjectFrameLegacy;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Build.DOLInternal;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    internal class CoreToSplDomainObjectSupport : ICoreToDomainObjectSupport
    {
        #region ICoreToDomainObjectSupport

        /// <summary>
        /// Built anew on each read: a single description that pairs the type id read from
        /// UserTypeData with the shared m_SupportedTypes set.
        /// </summary>
        IEnumerable<ICoreToDomainObjectDescription> ICoreToDomainObjectSupport.Descriptions
        {
            get
            {
                TypeId typeId = UserTypeData.TypeId;

                var coreToDomainObjectDescription = new CoreToDomainObjectDescription(typeId, m_SupportedTypes);

                return new[]
                       {
                           coreToDomainObjectDescription
                       };
            }
        }

        #endregion

        #region Constructors

        public CoreToSplDomainObjectSupport(IServices services)
            : base()
        {
            m_Services = services ?? throw new ArgumentNullException(nameof(services));
        }
        #endregion

        #region Private fields

        private readonly IServices m_Services;

        #endregion

        #region ICoreToDomainObjectSupport

        IDomainObject ICoreToDomainObjectSupport.TryGetDomainObject(System.Type role, ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            if (role == null)
            {
                throw new ArgumentNullException(nameof(role));
            }

            // Checked before any service is touched, so an unsupported role costs no lookup and
            // yields null instead of an exception.
            if (!m_SupportedTypes.Contains(role))
            {
                return null;
            }

            var domainObjectId = m_Services.CoreObjectSupport.TryGetCoreObjectId(coreObject);
            // If the core object support cannot produce an id for the core object, the result is
            // null and no entity id is built.
            if (domainObjectId == null)
            {
                return null;
            }

            // The entity id combines the core object's working context, this fixed provider name
            // and the id bytes, for either of the two roles.
            var domainEntityId = m_Services.DomainEntityIdFactory.Create(coreObject.GetWorkingContext(), @"Siemens.Welrator.Lang.Build.DOL.SplMakeStateProviderDlc", domainObjectId);
            
            var domainObjectProvider = GetDomainObjectProviderBasedOnRole(role);

            return domainObjectProvider.TryGet(role, domainEntityId);

        }

        #endregion

        /// <summary>
        /// TryGetDomainObject calls this only after the HashSet check. The default branch is
        /// therefore reached only if a type is added to m_SupportedTypes without a matching case
        /// here.
        /// </summary>
        private IDomainObjectProvider GetDomainObjectProviderBasedOnRole(System.Type role)
        {
            switch (role.Name)
            {
                case "ISplMakeState":
                    return m_Services.SplMakeStateProvider;
                case "ISplMakeDependency":
                    return m_Services.SplMakeDependencyProvider;
                default:
                    throw new InvalidOperationException(nameof(role));
            }
        }

        #region Private static fields
        /// <summary>
        /// Shared by all instances. Contains uses Type equality, so only these exact interface
        /// types pass, not types derived from them.
        /// </summary>
        private static readonly HashSet<Type> m_SupportedTypes = new HashSet<Type>
        {
            typeof(ISplMakeState),
            typeof(ISplMakeDependency)
        };

        #endregion

        internal interface IServices
        {
            IDomainEntityIdFactory DomainEntityIdFactory { get; }

            IDomainObjectProvider SplMakeStateProvider { get; }

            IDomainObjectProvider SplMakeDependencyProvider { get; }
             
            ICoreObjectSupport CoreObjectSupport { get; }
        }
    }
}
