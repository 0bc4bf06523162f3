// Stands in for the host framework's resources of its domain services: the texts of the compile's message categories
// (the callers name the resources, e.g. as the resource id of a message's location).
namespace Siemens.Automation.DomainServices
{
    public static class Automation_DomainServices_DE
    {
        public static string GeneralErrorsResX => "General errors";

        public static string GeneralWarningsResX => "General warnings";
    }
}
