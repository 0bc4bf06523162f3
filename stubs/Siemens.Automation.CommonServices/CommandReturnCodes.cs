// Stands in for the host framework's Siemens.Automation.CommonServices.CommandReturnCodes.
namespace Siemens.Automation.CommonServices
{
    public enum CommandReturnCodes
    {
        Successful, Unsuccessful, NotSupported
    }
}
