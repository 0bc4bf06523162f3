// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Support class BaseTransferResult, as the PLC languages name it:
// the state and feedback messages of a library transfer (import, type or version creation).
using System.Collections.Generic;

namespace Siemens.Automation.CommonServices.Library.Support
{
    public class BaseTransferResult
    {
        public TransferResultState State { get; set; }

        public List<string> Messages { get; set; }
    }
}
