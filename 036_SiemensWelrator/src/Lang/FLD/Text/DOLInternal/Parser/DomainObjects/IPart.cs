namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// A part (instruction or call) of a parsed text network.
    /// </summary>
    public interface IPart : INetworkElement
    {
        string Name { get; }

        IAdditionalAttributes AdditionalAttributes { get; }
    }
}
