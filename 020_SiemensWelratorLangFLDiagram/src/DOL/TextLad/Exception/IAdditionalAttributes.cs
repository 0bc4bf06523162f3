namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Exception
{
    /// <summary>
    /// The additional attributes, as its users call it.
    /// </summary>
    public interface IAdditionalAttributes
    {
    }
}
