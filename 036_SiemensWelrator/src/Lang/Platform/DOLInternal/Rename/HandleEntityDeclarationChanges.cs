namespace Siemens.Welrator.Lang.Platform.DOLInternal.Rename
{
    /// <summary>
    /// The handle entity declaration changes, as its users build and read it.
    /// </summary>
    public class HandleEntityDeclarationChanges
    {
    }
}
