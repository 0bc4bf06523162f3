namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator
{
    /// <summary>
    /// The fldcontact gate, as its users call it.
    /// </summary>
    public interface IFLDContactGate
    {
    }
}
