using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands.SystemWebPages.CommandItems
{
    /// <summary>
    /// The web applications of a CPU, once the command has run.
    /// </summary>
    public interface IGetAllWebApplicationCommandItem : IBaseCommandItem
    {
        IEnumerable<IWebApplicationData> WebApplications { get; }
    }
}
