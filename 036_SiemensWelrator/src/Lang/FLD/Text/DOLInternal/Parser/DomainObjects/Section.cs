namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// The interface section of a call parameter in a parsed text network.
    /// </summary>
    public enum Section
    {
        Input,
        InOut,
    }
}
