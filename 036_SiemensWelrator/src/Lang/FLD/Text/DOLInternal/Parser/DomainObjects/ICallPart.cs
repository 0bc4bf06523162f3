namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// A call (of a block) in a parsed text network.
    /// </summary>
    public interface ICallPart : IPart
    {
    }
}
