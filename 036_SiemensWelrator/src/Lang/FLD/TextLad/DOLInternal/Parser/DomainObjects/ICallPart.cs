namespace Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// A call (of a block) in a parsed text ladder network.
    /// </summary>
    public interface ICallPart : IPart
    {
    }
}
