namespace Siemens.Welrator.Lang.Library
{
    /// <summary>
    /// The library changed action values its users tell apart.
    /// </summary>
    public enum LibraryChangedAction
    {
        ReplaceCompletely,
        Create,
        Delete,
        UpdateToLatestLastVersion
    }
}
