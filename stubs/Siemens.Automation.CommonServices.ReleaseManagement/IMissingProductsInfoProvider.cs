// Stand-in for the host framework: offered by the result of a failed project open, it lists the products the
// project needs and the installation lacks.
using System.Collections.Generic;

namespace Siemens.Automation.CommonServices.ReleaseManagement
{
    public interface IMissingProductsInfoProvider
    {
        IList<IProductVersion> GetMandatoryProducts();
    }
}
