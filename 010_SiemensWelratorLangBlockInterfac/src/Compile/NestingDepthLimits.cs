namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
    /// <summary>
    /// Nesting limits used while checking structures.
    /// </summary>
    internal static class NestingDepthLimits
    {
        // access to the n-th element of an array limits the nesting depth to n-PathLengthOfArray
        // the Plc depends on this
        internal const int PathLengthOfArray = 3;

        // old nesting depth constraint while configuring
        // it is still needed for compatibility with Plc 1200
        internal const int OldNestingStructDepthCount8 = 8;
    }
}
