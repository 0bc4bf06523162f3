namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands.SystemWebPages.CommandItems
{
    /// <summary>
    /// Creates a web application of a CPU when the command runs.
    /// </summary>
    public interface ICreateWebApplicationCommandItem : IBaseCommandItem
    {
    }
}
