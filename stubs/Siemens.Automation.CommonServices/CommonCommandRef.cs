// Stands in for the host framework's Siemens.Automation.CommonServices.CommonCommandRef: the ids of the program's common commands.
namespace Siemens.Automation.CommonServices
{
    public static class CommonCommandRef
    {
        public const string Delete = "Application.Delete";
    }
}
