namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// A connection of a wire of a parsed text network to the power rail.
    /// </summary>
    public interface IPowerRail : IConnection
    {
    }
}
