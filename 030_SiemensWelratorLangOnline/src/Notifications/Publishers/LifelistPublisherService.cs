namespace Siemens.Welrator.Lang.Online.Notifications.Publishers
{
    using Siemens.Welrator.Lang.Online.DomainModel;


    /// <summary>
    /// Fulfils the publisher service contract without doing anything, so start and stop may be
    /// called in any order.
    /// </summary>
    internal class LifelistPublisherService : IWellknownPublisherService
    {
        /// <summary>
        /// Currently, this is no real publisher service.
        ///
        /// It is simply a stub for the the upcoming lifelist feature.
        /// </summary>
        public void Dispose()
        {

        }

        public void StartPublishingFor(ISwControllerTarget onlineTarget)
        {

        }

        public void StopPublishingFor(ISwControllerTarget onlineTarget)
        {

        }
    }
}
