// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Support class TypeCreateTransferResult, as the PLC languages name it:
// the outcome of creating a library type from a document.
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.CommonServices.Library.Support
{
    public class TypeCreateTransferResult : BaseTransferResult
    {
        public IBrowsable CreatedType { get; set; }
    }
}
