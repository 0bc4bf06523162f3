namespace Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// An instruction part (not a call) of a parsed text ladder network.
    /// </summary>
    public interface IInstructionPart : IPart
    {
    }
}
