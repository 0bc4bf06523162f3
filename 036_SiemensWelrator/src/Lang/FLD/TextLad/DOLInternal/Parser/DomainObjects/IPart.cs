namespace Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// The part, as its users call it.
    /// </summary>
    public interface IPart
    {
        string Name { get; }

        IAdditionalAttributes AdditionalAttributes { get; }
    }
}
