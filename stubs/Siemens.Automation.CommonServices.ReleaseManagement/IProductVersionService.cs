// Stands in for the host framework's Siemens.Automation.CommonServices.ReleaseManagement interface IProductVersionService, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.ReleaseManagement
{
    public interface IProductVersionService
    {
        /// <summary>The versions of the products installed.</summary>
        System.Collections.Generic.IEnumerable<IProductVersion> GetProductVersions();

        /// <summary>The versions of the products installed, as the product overview lists them.</summary>
        System.Collections.Generic.IEnumerable<IProductVersion> GetOverviewProductVersions();

        /// <summary>The installed products of that type.</summary>
        System.Collections.Generic.IEnumerable<IProductVersion> GetProductVersions(ProductType productType);

        /// <summary>The product as installed now (with the updates installed since the list was read).</summary>
        IProductVersion GetUpdatedProductVersion(IProductVersion productVersion);
    }
}
