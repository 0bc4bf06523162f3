namespace Siemens.Welrator.Lang.Tags.DOLExternal.Notification
{
    /// <summary>
    /// Undef is zero. Do and Undo tell normal edits apart from reverted ones.
    /// </summary>
    public enum ChangeReason
    {
        Undef = 0,
        Do,
        Undo,
        // Members the callers name that this copy lacked.
        Commit = 3,
        UserModification = 4,
    }
}
