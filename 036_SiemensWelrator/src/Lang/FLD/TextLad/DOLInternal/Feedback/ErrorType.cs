namespace Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Feedback
{
    /// <summary>
    /// The kind of an error of a text ladder import: an error in the text, or an internal one.
    /// </summary>
    public enum ErrorType
    {
        TextError,
        INTERNAL,
    }
}
