// Stands in for the host framework's Siemens.Automation.ObjectFrame exception CoreFileException: the file of a core file
// object (an external source) could not be taken or given.
namespace Siemens.Automation.ObjectFrame
{
    public class CoreFileException : CoreException
    {
    }
}
