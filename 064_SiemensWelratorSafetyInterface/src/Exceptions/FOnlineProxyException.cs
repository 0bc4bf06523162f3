namespace Siemens.Welrator.Safety.Interface.Exceptions
{
    /// <summary>
    /// Summary description for FOnlineProxyException.
    /// </summary>
    public class FOnlineProxyException : FOnlineException
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">Exception message.</param>
        public FOnlineProxyException(string message) : base(message)
        {
        }
    }
}
