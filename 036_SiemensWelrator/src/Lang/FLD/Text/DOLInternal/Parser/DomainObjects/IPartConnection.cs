namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// A connection of a wire of a parsed text network to a pin of a part.
    /// </summary>
    public interface IPartConnection : IConnection
    {
        IPart Part { get; }

        string PinName { get; }
    }
}
