// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Support enum TransferResultState, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.Library.Support
{
    public enum TransferResultState
    {
        Success,
        Successful,
        SuccessfulWithErrors,
        Failed,
        Error
    }
}
