namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands.SystemWebPages.CommandItems
{
    /// <summary>
    /// The item of a CPU's system web pages command: whether the pages are enabled.
    /// </summary>
    public interface IEnableSystemWebPagesCommandItem : IBaseCommandItem
    {
        bool EnableSystemWebPages { get; }
    }
}
