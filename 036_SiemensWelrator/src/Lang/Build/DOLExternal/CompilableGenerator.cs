namespace Siemens.Welrator.Lang.Build.DOLExternal
{
    /// <summary>
    /// Stored as a byte; values are explicit.
    /// </summary>
    public enum CompilableGenerator : byte
    {
        UserBlock = 0,
        RSE = 1,
        Energy = 2,
        CFC = 3,
        Failsafe = 4,
        ProDiag = 5
    }
}
