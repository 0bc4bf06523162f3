namespace Siemens.Welrator.Safety.ReleaseCompanion.Domain
{
    public interface IReleaseCompanionFlagValidator
    {
        /// <summary>
        /// The kind of the installed safety version (a release, a prototype ...), as the release management stores it.
        /// </summary>
        Siemens.Welrator.Safety.Interface.FailsafeVersionType OverallVersionType { get; }

        /// <summary>
        /// Whether the installed safety version is a prototype.
        /// </summary>
        bool IsPrototype();
    }
}
