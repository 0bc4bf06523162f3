/*
 * Holds a single shared count, NumberOfSimParameters, fixed at 3.
 */
namespace Siemens.Welrator.Safety.Interface
{
    public static class DebugConstants
    {
        public static readonly int NumberOfSimParameters = 3;
    }
}
