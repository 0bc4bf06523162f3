namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    /// <summary>
    /// Counts of <see cref="JobResultArgs.Changes"/> that callers name: NONE means no change is
    /// left to apply.
    /// </summary>
    public static class DebugChanges
    {
        public const int NONE = 0;
    }
}
