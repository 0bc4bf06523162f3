// Stand-in for the host framework: an installed (or required) product in a version.
namespace Siemens.Automation.CommonServices.ReleaseManagement
{
    public interface IProductVersion
    {
        string Id { get; }

        string DisplayName { get; }

        string DisplayVersion { get; }

        /// <summary>The options (products of their own) the product integrates.</summary>
        System.Collections.Generic.IEnumerable<IProductVersion> IntegratesOptions { get; }
    }
}
