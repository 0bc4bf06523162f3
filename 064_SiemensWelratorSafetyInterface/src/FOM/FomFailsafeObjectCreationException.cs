/*
 * Declares an exception type that passes its message unchanged to the FomException base class.
 */
namespace Siemens.Welrator.Safety.Interface.FOM
{
    public class FomFailsafeObjectCreationException : FomException
    {
        public FomFailsafeObjectCreationException(string message)
            : base(message)
        {
        }
    }
}
