// Stand-in for the host framework: the exception a framework service throws when its application fails.
namespace Siemens.Automation.Basics
{
    public class ApplicationFailedException : System.Exception
    {
        public ApplicationFailedException()
        {
        }

        public ApplicationFailedException(string message)
            : base(message)
        {
        }
    }
}
