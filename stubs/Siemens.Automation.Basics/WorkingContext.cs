// Stand-in for the host framework: the working context class of Siemens.Automation.Basics, which the PLC languages
// name only to reach its assembly and its static lock (their start-up preload reads the lock to run its type's
// static initialization early).
namespace Siemens.Automation.Basics
{
    public class WorkingContext
    {
        private static readonly object s_LockObject = new object();
    }
}
