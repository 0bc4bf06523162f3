using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.RequiredServices
{
    /// <summary>
    /// Provides a specific online connection establishment function for
    /// the Lifelist to allow the user to select a card in the card reader to
    /// get the logical online target. In the back the function does not browse
    /// the card reader but directly creates a non verified lifelist target.
    /// </summary>
    internal interface IConnectionServiceLifelistNonVerified
    {
        /// <summary>
        /// Tries to connect onlineTarget specified by a child of <see cref="ISwControllerTarget"/>. 
        /// The function suppresses asking OMS connections for card data to prevent expensive CPU reading -
        /// instead a 'non verified' connection is established to browse the card reader content.
        /// </summary>
        /// <param name="desiredLevel">The protection level to be used for the connection.</param>
        /// <param name="requestPasswordFromUser">If the user should be prompted for a password </param>
        ConnectResult TryConnect(ISwControllerTarget target, NeededProtectionLevel desiredLevel,
            bool requestPasswordFromUser, out IConnectionSurrogate connection);
    }
}
