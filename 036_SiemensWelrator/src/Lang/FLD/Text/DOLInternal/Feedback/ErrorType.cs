namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.Feedback
{
    /// <summary>
    /// The kind of an error of a text network import: an error in the text, or an internal one.
    /// </summary>
    public enum ErrorType
    {
        TextError,
        INTERNAL,
        Parser,
    }
}
