namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands.SystemWebPages.CommandItems
{
    /// <summary>
    /// A web application of a CPU's web server.
    /// </summary>
    public interface IWebApplicationData
    {
        string Name { get; }

        string DisplayName { get; }

        bool IsDefault { get; }

        uint ApplicationType { get; }
    }
}
