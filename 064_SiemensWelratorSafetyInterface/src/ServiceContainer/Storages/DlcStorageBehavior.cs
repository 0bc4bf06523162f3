namespace Siemens.Welrator.Safety.Interface.ServiceContainer.Storages
{
    /// <summary>
    /// Mutable so AllowServiceNotPresent can switch it on after registration.
    /// </summary>
    internal class DlcStorageBehavior : IDlcStorageBehavior
    {
        /// <inheritdoc cref="IDlcStorageBehavior.ServiceNotPresentAllowed"/>
        public bool ServiceNotPresentAllowed { get; set; }

        /// <summary>
        /// Constructor initializing <see cref="ServiceNotPresentAllowed"/>
        /// </summary>
        /// <param name="serviceNotPresentAllowed">Initialization value for <see cref="IDlcStorageBehavior"/>
        /// </param>
        public DlcStorageBehavior(bool serviceNotPresentAllowed)
        {
            ServiceNotPresentAllowed = serviceNotPresentAllowed;
        }
    }
}
