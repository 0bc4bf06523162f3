namespace Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId
{
    /// <summary>
    /// The rid2, as its users build and read it.
    /// </summary>
    public class RId2
    {
    }
}
