namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.DomainLogic
{
    /// <summary>
    /// A CPU's web server settings.
    /// </summary>
    internal interface IWebServerDomainAccess
    {
        /// <summary>Whether the CPU's web server is switched on (in its properties).</summary>
        bool IsWebserverPvcEnabled();
    }
}
