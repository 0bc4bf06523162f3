// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Support enum TransferResultState, as
// the PLC languages name it: how a library transfer (a type or version made from documents, an export) ended.
namespace Siemens.Automation.CommonServices.Library.Support
{
    public enum TransferResultState
    {
        Success,
        Successful = Success,
        SuccessfulWithErrors,
        Error,
        Failed = Error
    }
}
