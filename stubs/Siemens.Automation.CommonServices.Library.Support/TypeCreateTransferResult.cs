// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Support class TypeCreateTransferResult,
// as the PLC languages name it: the result of making a library type from documents, with the type made (or null).
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.CommonServices.Library.Support
{
    public class TypeCreateTransferResult : BaseTransferResult
    {
        public IBrowsable CreatedType { get; set; }
    }
}
