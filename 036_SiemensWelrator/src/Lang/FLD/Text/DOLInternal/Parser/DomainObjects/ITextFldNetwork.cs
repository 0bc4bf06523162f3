namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// The text fld network, as its users call it.
    /// </summary>
    public interface ITextFldNetwork
    {
    }
}
