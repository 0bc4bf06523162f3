/*
 * Maps make state and make dependency domain entity ids back to core objects. The id's data bytes
 * go to the injected core object support, which does the actual lookup. Any other role, or an id
 * without data, yields null. The overload that takes a domain object checks its arguments and
 * forwards the object's entity id.
 */
namespace Siemens.Welrator.Lang.Build.DOL
{
    using Automation.DomainObject;
    using Automation.DomainObject.ObjectFrameLegacy;
    using Automation.ObjectFrame;
    using Automation.ObjectFrame.Meta;
    using DOLInternal;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Implementation of domain-to-core object support
    /// </summary>
    internal class SplDomainToCoreObjectSupport : IDomainToCoreObjectSupport
    {
        private readonly IServices m_Services;
        /// <summary>
        /// Membership is an exact type match, so a role that merely derives from one of these
        /// interfaces is not accepted.
        /// </summary>
        private static readonly HashSet<Type> SupportedTypes = new HashSet<Type>
        {
            typeof(ISplMakeState), typeof(ISplMakeDependency)
        };

        internal interface IServices
        {
            ICoreObjectSupport CoreObjectSupport { get; }
        }

        public SplDomainToCoreObjectSupport(IServices services)
        {
            m_Services = services ?? throw new ArgumentNullException(nameof(services));
        }

        public ICoreObject TryGetCoreObject(Type role, DomainEntityId id)
        {
            if (role == null)
            {
                throw new ArgumentNullException(nameof(role));
            }

            // We only support certain objects that are required for Spl MakeState support.            
            if (!SupportedTypes.Contains(role))
            {
                // An unsupported role returns null rather than throwing, unlike a null role.
                return null;
            }

            var data = id.GetData();
            if (data != null)
            {
                return m_Services.CoreObjectSupport.TryGetCoreObject(data);
            }
            return null;
        }

        public ICoreObject TryGetCoreObject(Type role, Automation.DomainObject.IDomainObject domainObject)
        {
            // domainObject is checked before role, so when both are null this exception names
            // domainObject.
            if (domainObject == null)
            {
                throw new ArgumentNullException(nameof(domainObject));
            }
            
            if (role == null)
            {
                throw new ArgumentNullException(nameof(role));
            }

            return TryGetCoreObject(role, domainObject.EntityId);
        }
    }
}
