namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// A connection of a wire of a parsed text network (to a pin of a part or to a reference).
    /// </summary>
    public interface IConnection
    {
        /// <summary>
        /// Whether the wire of this connection is a power line.
        /// </summary>
        bool IsPowerLine { get; }
    }
}
