namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// An instruction part (not a call) of a parsed text network.
    /// </summary>
    public interface IInstructionPart : IPart
    {
    }
}
