namespace Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// A connection of a wire of a parsed text ladder network to the power rail.
    /// </summary>
    public interface IPowerRail : IConnection
    {
    }
}
