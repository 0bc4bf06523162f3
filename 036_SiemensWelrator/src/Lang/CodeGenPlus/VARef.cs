namespace Siemens.Welrator.Lang.CodeGenPlus
{
    /// <summary>
    /// The varef, as its users build and read it.
    /// </summary>
    public class VARef
    {
    }
}
