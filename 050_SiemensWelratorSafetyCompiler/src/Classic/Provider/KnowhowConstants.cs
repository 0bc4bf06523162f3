namespace Siemens.Welrator.Safety.Compiler.Classic.Provider
{
    /// <summary>
    /// Numbers of the standard function blocks the F-communication providers look up in the F-program:
    /// USEND is FB 8 and URCV FB 9.
    /// </summary>
    internal static class KnowhowConstants
    {
        internal const int V_USEND = 8;

        internal const int V_URCV = 9;
    }
}
