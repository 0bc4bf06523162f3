namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData
{
    /// <summary>
    /// The ident data, as its users build and read it.
    /// </summary>
    public class IdentData
    {
    }
}
