namespace Siemens.Welrator.Lang.Platform.DOL.Workflow.Rename
{
    /// <summary>
    /// How a rename ended. The rename command treats every result other than Cancelled and Failed
    /// as done.
    /// </summary>
    public enum RenameResult
    {
        Succeeded,
        Cancelled,
        Failed
    }
}
