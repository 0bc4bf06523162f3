namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// Whether loading a DLC by its id throws when the DLC can't be loaded; only Yes throws.
    /// </summary>
    public enum ThrowOnError
    {
        No,
        Yes,
        False,
        User,
        ThrowOnErrorNever,
    }
}
