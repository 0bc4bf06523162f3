/*
 * Declares an exception type that only forwards its message to FomFailsafeObjectCreationException.
 */
namespace Siemens.Welrator.Safety.Interface.FOM
{
    public class FailsafeNoBuilderFoundException : FomFailsafeObjectCreationException
    {
        public FailsafeNoBuilderFoundException(string message)
            : base(message)
        {
        }
    }
}
