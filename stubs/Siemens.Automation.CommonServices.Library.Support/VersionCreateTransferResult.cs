// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Support class VersionCreateTransferResult, as the PLC languages name it:
// the outcome of creating a type version from a document.
namespace Siemens.Automation.CommonServices.Library.Support
{
    public class VersionCreateTransferResult : BaseTransferResult
    {
    }
}
