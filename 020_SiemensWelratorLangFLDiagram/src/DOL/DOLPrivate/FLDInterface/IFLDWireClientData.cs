namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    /// <summary>
    /// The fldwire client data, as its users call it.
    /// </summary>
    public interface IFLDWireClientData
    {
    }
}
