/*
 * Adapts an ICoreContext to IFingerprintInvalidatorInfrastructure, exposing every member
 * explicitly so callers reach them only through that interface. Each member reads through to the
 * wrapped context on every access; nothing is cached.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.PlcLanguages.Fingerprints.Invalidation
{
    /// <summary>
    /// Default implementation of <see cref="IFingerprintInvalidatorInfrastructure"/>.
    /// </summary>
    public sealed class FingerprintInvalidatorInfrastructure : IFingerprintInvalidatorInfrastructure
    {
        private readonly ICoreContext m_CoreContext;

        /// <summary>
        /// Initializes a new instance of the <see cref="FingerprintInvalidatorInfrastructure"/> class.
        /// </summary>
        /// <param name="coreContext">
        ///     A <see cref="ICoreContext"/> instance that must not be <c>null</c>.
        /// </param>
        public FingerprintInvalidatorInfrastructure(ICoreContext coreContext)
        {
            // Rejecting null here lets every member below dereference m_CoreContext without
            // further checks.
            if (coreContext == null)
            {
                throw new ArgumentNullException(nameof(coreContext), "The parameter must not be NULL!");
            }

            m_CoreContext   = coreContext;
        }

        IMetaInfo IFingerprintInvalidatorInfrastructure.MetaInfo => m_CoreContext.Meta;

        INotificationService IFingerprintInvalidatorInfrastructure.NotificationService
        {
            get
            {
                // A persistence layer that implements INotificationService itself is returned
                // directly.
                var resultFromInterfaceCast = m_CoreContext.Persistence as INotificationService;

                if (resultFromInterfaceCast != null)
                {
                    return resultFromInterfaceCast;
                }

                // Fallback: ask persistence as a service provider; if Persistence is null or
                // provides neither, the result is null.
                var serviceProvider         = m_CoreContext.Persistence as IServiceProvider;
                var resultFromServiceLookup = serviceProvider?.GetService(typeof(INotificationService));

                return (INotificationService)resultFromServiceLookup;
            }
        }

        ICoreObject IFingerprintInvalidatorInfrastructure.CoreObjectFromObjectID(ObjectId objectID)
        {
            return m_CoreContext.LookupInstance(objectID);
        }

        ICoreContext IFingerprintInvalidatorInfrastructure.CoreContext => m_CoreContext;

        /// <summary>
        /// Persistence is checked for null first so the IsOpen read cannot throw; a missing
        /// persistence counts as not working.
        /// </summary>
        bool IFingerprintInvalidatorInfrastructure.IsWorking => m_CoreContext.Persistence != null && m_CoreContext.Persistence.IsOpen;
    }
}
