namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands.SystemWebPages.CommandItems
{
    /// <summary>
    /// Deletes a web application of a CPU when the command runs.
    /// </summary>
    public interface IDeleteWebApplicationCommandItem : IBaseCommandItem
    {
    }
}
