namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.IdentToIdentData.Impl
{
    /// <summary>
    /// The factory to eom, as its users build and read it.
    /// </summary>
    public class FactoryToEOM
    {
    }
}
