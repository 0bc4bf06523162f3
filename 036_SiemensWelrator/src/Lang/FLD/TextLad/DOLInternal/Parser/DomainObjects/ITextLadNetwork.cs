namespace Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// The text lad network, as its users call it.
    /// </summary>
    public interface ITextLadNetwork
    {
    }
}
