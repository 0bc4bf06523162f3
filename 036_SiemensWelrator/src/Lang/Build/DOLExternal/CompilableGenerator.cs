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
        ProDiag = 5,
        // Members the PLC languages name that this copy lacked: the make's user and ProDiag generators are the ones above;
        // the others follow the last one.
        All = 6,
        ModelControllerGenerator = 7,
        None = 8,
        ProDiagGenerator = ProDiag,
        SOURCEFILE_CFC = 10,
        UNKNOWN = 11,
        UnresolvedBlocks = 12,
        User = UserBlock,
    }
}
