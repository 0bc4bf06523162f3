using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement._Interface
{
    /// <summary>
    /// Interface for checking number of more than 50 participants for a domain.
    /// </summary>
    interface IMrpDomainCountOfParticipants
    {
        /// <summary>
        /// Checks the participants for the maximum permitted number.
        /// </summary>
        bool IsMaxPermittedDevicesExceeded { get; }

        /// <summary>
        /// set the parameter to the string[] for the user information
        /// </summary>
        string[] GetParameterString( string domainName);
    }
}
