// Stands in for the host framework's Siemens.Automation.CommonServices enum MessageClass, as the PLC languages name it.
// Callers use it as an enum (default parameter values, comparisons): the kind of a logged message.
namespace Siemens.Automation.CommonServices
{
    public enum MessageClass
    {
        Undefined = 0,
        Success,
        Debug,
        Info,
        Information,
        Message,
        Decision,
        Diagnosis,
        Warning,
        Error,
        InternalError,
        Severe,
        SevereError,
        CriticalError,
        ModalError,
        Fatal,
        FatalError
    }
}
