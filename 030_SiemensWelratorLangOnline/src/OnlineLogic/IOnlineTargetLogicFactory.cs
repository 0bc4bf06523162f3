using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.OnlineLogic
{
    /// <summary>
    /// Creates and disposes services operating on an online target.
    /// </summary>
    internal interface IOnlineTargetLogicFactory<TService>
    {
        /// <summary>
        /// Creates a service for the given online target.
        /// </summary>
        TService Create(ISwControllerTarget onlineTarget);
        /// <summary>
        /// Disposes a service that was returned by Create.
        /// </summary>
        void Dispose(TService service);
    }
}
