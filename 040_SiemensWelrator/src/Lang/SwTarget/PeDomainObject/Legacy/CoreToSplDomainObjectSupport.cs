using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Lang.SwTarget.Core.LegacyInternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.SwTarget.PeDomainObject.Legacy
{
    /// <summary>
    /// Provides conversion from a <see cref="ICoreObject"/> to a <see cref="ISplSwTarget"/>.
    /// </summary>
    internal class CoreToSplDomainObjectSupport : ICoreToDomainObjectSupport
    {
        #region Fields, Properties, Indexer, Events
        private static readonly HashSet<Type> s_SupportedTypes = new HashSet<Type>
        {
            typeof (ISplSwTarget)
        };

        private readonly IServices m_Services;
        #endregion

        #region Constructors and Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CoreToSplDomainObjectSupport"/> class.
        /// </summary>
        /// <param name="services">Collection of (imported) services.</param>
        public CoreToSplDomainObjectSupport(IServices services)
        {
            if (services == null)
            {
                throw new ArgumentNullException("services");
            }

            m_Services = services;
        }
        #endregion

        #region Methods
        /// <summary>
        /// The controller targets convert into the supported roles (an <see cref="ISplSwTarget"/>).
        /// </summary>
        public IEnumerable<ICoreToDomainObjectDescription> Descriptions
        {
            get { yield return new CoreToDomainObjectDescription(S7ControllerTargetData.TypeId, s_SupportedTypes.ToArray()); }
        }

        /// <summary>
        /// Try to create a corresponding domain object for a core object, according to the specified role.
        /// </summary>
        /// <param name="role">The role expected for the domain object.</param>
        /// <param name="coreObject">The core object.</param>
        /// <returns>A corresponding domain object, or <code>null</code> when not supported by this implementation.</returns>
        public IDomainObject TryGetDomainObject(Type role, ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            // Core objects not recognised as a software target yield null, so other support
            // implementations can handle them.
            var booID = m_Services.SwTargetCoreObjectSupport.TryGetSwTargetId(coreObject);
            if (booID == null)
            {
                return null;
            }

            // The provider name in this id must match the one SplSwTargetProvider registers under,
            // or the lookup finds nothing.
            var domainId = m_Services.DomainEntityIdFactory.Create(coreObject.GetWorkingContext(), "Siemens.Simatic.Lang.SwTarget.SplSwTargetProvider", booID);
            // Returns null when the provider cannot supply the requested role.
            return m_Services.SplSwTargetProvider.TryGet(role, domainId);
        }
        #endregion

        #region Services
        /// <summary>
        /// Required services
        /// </summary>
        internal interface IServices
        {
            /// <summary>Gets a factory for <see cref="DomainEntityId"/>s.</summary>
            IDomainEntityIdFactory DomainEntityIdFactory { get; }

            /// <summary>
            /// Gets the provider for <see cref="ISplSwTarget"/>s.
            /// </summary>
            IDomainObjectProvider SplSwTargetProvider { get; }

            /// <summary>
            /// Gets the support for handling core objects of type "SPL SW Target".
            /// </summary>
            ISwTargetCoreObjectSupport SwTargetCoreObjectSupport { get; }
        }
        #endregion
    }
}
