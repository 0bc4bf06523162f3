// Stands in for the host framework's Siemens.Automation.Basics.WorkingContextEnvironment: the kind of
// environment a working context belongs to (the project, or a library).
namespace Siemens.Automation.Basics
{
    public enum WorkingContextEnvironment
    {
        Project = 0,
        LibraryWorkingContext = 5
    }
}
