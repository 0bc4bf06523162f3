using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands.SystemWebPages.CommandItems;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.DomainLogic
{
    /// <summary>
    /// The web applications of a CPU's web server and which of them is the default one.
    /// </summary>
    internal interface IDefaultWebPagesRole
    {
        IWebApplicationData GetDefaultWebApplication();

        IEnumerable<IWebApplicationData> GetAllWebApplications();

        void SetDefaultWebApplication(IWebApplicationData webApplicationData);
    }
}
