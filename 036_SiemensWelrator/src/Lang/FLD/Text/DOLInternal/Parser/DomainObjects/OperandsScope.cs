namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// The scope of an operand in a parsed text network.
    /// </summary>
    public enum OperandsScope
    {
        None,
        Local,
        Global,
        RedundantIO,
    }
}
