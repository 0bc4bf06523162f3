using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.DomainLogic
{
    /// <summary>
    /// Gives the access to a CPU's web server settings.
    /// </summary>
    internal interface IWebServerDomainAccessFactory
    {
        IWebServerDomainAccess Create(IConfigObject cpu);
    }
}
