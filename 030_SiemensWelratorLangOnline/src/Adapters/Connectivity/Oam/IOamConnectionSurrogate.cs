using Siemens.Automation.OnlineAccess.OnlineInterface;

namespace Siemens.Welrator.Lang.Online.Adapters.Connectivity.Oam
{
    /// <summary>
    /// Adapter specific connection surrogates
    /// </summary>
    internal interface IOamConnectionSurrogate : IPeConnectionSurrogate 
    {
        /// <summary>
        /// The internal connection object
        /// </summary>
        ISPS7Connection SPS7Connection { get; }
    }
}
