#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages.Fingerprints.Invalidation
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Automation.ReleaseManagement;
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
    using Siemens.Welrator.Lang.Model;
    using Siemens.Welrator.PlcLanguages.Fingerprints.DataSources;

    /// <summary>
    /// This interface defines a service that is responsible for the invalidation of fingerprints. This is not done by the fingerprints themselves
    /// as the parent container is not accessible. A further party determines when a fingerprint should be invalidated.
    /// A fingerprint itself (the fingerprint data source) cannot invalidate anything.
    /// </summary>
    [PublicUse]
    public interface IFingerprintInvalidator
    {
        /// <summary>
        /// This method has to be called when the system is ready to go.
        /// </summary>
        void Startup();

        /// <summary>
        /// This method has to be called when the system is shutting down.
        /// </summary>
        void Shutdown();
    }

    /// <summary>
    /// This interface is used to communicate between the fingerprint invalidation service and the invalidation manager component. Since fingerprints and their data sources
    /// are used in many assemblies, the link to the core objects can only be available to further parties for most places including our own test cases. The manager will
    /// use this interface and let the infrastructure object do the necessary service calls to get the specified core objects.
    /// </summary>
    [PublicUse]
    public interface IFingerprintInvalidatorInfrastructure
    {
        /// <summary>
        /// Lets the invalidation manager resolve object ids and reach the notification services
        /// without linking to core objects directly.
        /// </summary>
        ICoreObject CoreObjectFromObjectID(ObjectId objectID);
        IMetaInfo MetaInfo { get; }
        INotificationService NotificationService { get; }
        ICoreContext CoreContext { get; }

        /// <summary>Whether the infrastructure can serve the invalidators (its project is open).</summary>
        bool IsWorking { get; }
    }
}
