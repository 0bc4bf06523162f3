// Stands in for the host framework's Siemens.Automation.CommonServices.ReleaseManagement interface IProductVersionService, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.ReleaseManagement
{
    public interface IProductVersionService
    {
        /// <summary>The installed products.</summary>
        System.Collections.Generic.IEnumerable<IProductVersion> GetProductVersions();

        /// <summary>The installed products of that type.</summary>
        System.Collections.Generic.IEnumerable<IProductVersion> GetProductVersions(ProductType productType);
    }
}
