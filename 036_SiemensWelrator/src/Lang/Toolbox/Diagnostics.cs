namespace Siemens.Welrator.Lang.Toolbox
{
    /// <summary>
    /// Checks of the PLC languages' own invariants: a condition that does not hold is reported as a failed
    /// assertion with the formatted message (in debug builds).
    /// </summary>
    public static class Diagnostics
    {
        public static void Verify(bool condition)
        {
            System.Diagnostics.Debug.Assert(condition);
        }

        public static void Verify(bool condition, string message, params object[] args)
        {
            if (!condition)
            {
                System.Diagnostics.Debug.Fail(args == null || args.Length == 0 ? message : string.Format(message, args));
            }
        }
    }
}
