namespace Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// The interface section of an operand in a parsed text ladder network.
    /// </summary>
    public enum Section
    {
        InOut,
        Static,
    }
}
