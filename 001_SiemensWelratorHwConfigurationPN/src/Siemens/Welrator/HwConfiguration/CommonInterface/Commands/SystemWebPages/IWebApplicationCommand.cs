using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands.SystemWebPages.CommandItems;

namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands.SystemWebPages
{
    /// <summary>
    /// The common command on a CPU's web applications: each call adds an item that the command's
    /// Execute then carries out.
    /// </summary>
    public interface IWebApplicationCommand : IBaseCommand
    {
        IGetAllWebApplicationCommandItem GetAll(ICoreObject cpu);

        IGetDefaultWebApplicationCommandItem GetDefault(ICoreObject cpu);

        ISetDefaultWebApplicationCommandItem SetDefault(ICoreObject cpu, IWebApplicationData webApplication);

        ICreateWebApplicationCommandItem Create(ICoreObject cpu, int index);

        IDeleteWebApplicationCommandItem Delete(ICoreObject cpu, int index);
    }
}
