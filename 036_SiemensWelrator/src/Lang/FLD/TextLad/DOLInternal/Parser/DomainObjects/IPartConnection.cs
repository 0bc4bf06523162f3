namespace Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// A connection of a wire of a parsed text ladder network to a pin of a part.
    /// </summary>
    public interface IPartConnection : IConnection
    {
        IPart Part { get; }

        string PinName { get; }
    }
}
