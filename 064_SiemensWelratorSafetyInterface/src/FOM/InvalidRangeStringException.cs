/*
 * Signals an invalid range string: its text becomes the message, with no inner exception.
 */
namespace Siemens.Welrator.Safety.Interface.FOM
{
    public class InvalidRangeStringException : FomException
    {
        public InvalidRangeStringException(string invalidRangeString)
            : base(invalidRangeString, null)
        {
        }
    }
}
