namespace Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider
{
    /// <summary>
    /// The display string provider, as its users build and read it.
    /// </summary>
    public class DisplayStringProvider
    {
    }
}
