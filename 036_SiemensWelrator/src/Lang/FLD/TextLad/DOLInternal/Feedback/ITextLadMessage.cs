namespace Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Feedback
{
    /// <summary>
    /// The text lad message, as its users call it.
    /// </summary>
    public interface ITextLadMessage
    {
        void SetMessageParameters(System.Collections.Generic.IList<string> messageParameters);
    }
}
