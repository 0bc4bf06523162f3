namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.Feedback
{
    /// <summary>
    /// The text fld message, as its users call it.
    /// </summary>
    public interface ITextFldMessage
    {
    }
}
