// Stands in for the basic engineering COM type library of the controller engineering host (MCOEMBasisESLib;
// no registry serves it): the handler class, created by its class id. It is not registered on this
// machine, so creating it fails as it does where the host is not installed; callers catch that.
namespace MCOEMBasisESLib
{
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("6d3b1f0e-2c61-4f0a-9a53-3f2f8c0e7a41")]
    public class UTAHIntegClass
    {
    }
}
