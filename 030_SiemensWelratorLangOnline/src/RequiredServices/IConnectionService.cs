using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.RequiredServices
{
    /// <summary>
    /// Provides methods to create a connection and online target object browser from a controller
    /// target of the project space.
    /// </summary>
    internal interface IConnectionService
    {
        /// <summary>
        /// Tries to connect onlineTarget specified by a child of <see cref="ISwControllerTarget"/>. The connection result
        /// is returned via out parameter <paramref name="connection"/>.
        /// </summary>
        /// <param name="desiredLevel">The protection level to be used for the connection.</param>
        /// <returns><see cref="ConnectResult"/></returns>
        ConnectResult TryConnect(ISwControllerTarget target, NeededProtectionLevel desiredLevel, out IConnectionSurrogate connection);

        /// <summary>
        /// Tries to connect onlineTarget specified by a child of <see cref="ISwControllerTarget"/>. The connection result
        /// is returned via out parameter <paramref name="connection"/>.
        /// </summary>
        /// <param name="desiredLevel">The protection level to be used for the connection.</param>
        /// <param name="requestPasswordFromUser">If the user should be prompted for a password </param>
        ConnectResult TryConnect(ISwControllerTarget target, NeededProtectionLevel desiredLevel, bool requestPasswordFromUser, out IConnectionSurrogate connection);
    }
}
