namespace Siemens.Welrator.Tech.TODiagnostics
{
    /// <summary>The state of a motion control command a diagnostics entry reports (job entry begin, running, end, error, aborted ...).</summary>
    public enum FBTypeEnum
    {
        eCHANGE,
        eICAUSE,
        eJEB,
        eJER,
        eJEE,
        eJEF,
        eJEA
    }
}
