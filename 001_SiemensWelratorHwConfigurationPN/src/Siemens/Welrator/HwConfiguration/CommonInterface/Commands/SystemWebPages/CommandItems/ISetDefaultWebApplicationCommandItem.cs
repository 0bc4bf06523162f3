namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands.SystemWebPages.CommandItems
{
    /// <summary>
    /// Makes a web application the default one of a CPU when the command runs.
    /// </summary>
    public interface ISetDefaultWebApplicationCommandItem : IBaseCommandItem
    {
    }
}
