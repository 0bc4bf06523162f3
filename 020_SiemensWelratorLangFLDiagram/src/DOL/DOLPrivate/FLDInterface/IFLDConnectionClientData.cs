namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    /// <summary>
    /// The fldconnection client data, as its users call it.
    /// </summary>
    public interface IFLDConnectionClientData
    {
    }
}
