namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands.SystemWebPages.CommandItems
{
    /// <summary>
    /// The default web application of a CPU, once the command has run.
    /// </summary>
    public interface IGetDefaultWebApplicationCommandItem : IBaseCommandItem
    {
        IWebApplicationData SelectedWebApplication { get; }
    }
}
