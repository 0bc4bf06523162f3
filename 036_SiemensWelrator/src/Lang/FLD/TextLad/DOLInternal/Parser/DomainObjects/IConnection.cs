namespace Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// A connection of a wire of a parsed text ladder network (to a pin of a part or to a reference).
    /// </summary>
    public interface IConnection
    {
        /// <summary>
        /// Whether the wire of this connection is a power line.
        /// </summary>
        bool IsPowerLine { get; }
    }
}
