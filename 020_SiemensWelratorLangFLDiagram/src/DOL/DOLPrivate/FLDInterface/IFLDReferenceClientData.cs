namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    /// <summary>
    /// The fldreference client data, as its users call it.
    /// </summary>
    public interface IFLDReferenceClientData
    {
    }
}
