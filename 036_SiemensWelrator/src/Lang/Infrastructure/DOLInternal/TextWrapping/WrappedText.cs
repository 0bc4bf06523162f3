namespace Siemens.Welrator.Lang.Infrastructure.DOLInternal.TextWrapping
{
    /// <summary>
    /// Container class for a text that might be wrapped.
    /// </summary>
    public class WrappedText
    {
        /// <summary>
        /// Creates an instance of the 'WrappedText' class.
        /// </summary>
        /// <param name="wrappedText">The text with newlines inserted when wrapping is performed.</param>
        /// <param name="isWrapped">True if wrapping has happened.</param>
        /// <param name="lines">Number of lines in the wrapped text.</param>
        public WrappedText(string wrappedText, bool isWrapped, int lines)
        {
            // Values are fixed at construction because the setters are private.
            Text = wrappedText;
            IsWrapped = isWrapped;
            // Lines is stored as given. It is not recomputed from Text, so the caller must keep
            // the two consistent.
            Lines = lines;
        }

        /// <summary>
        /// Number of lines in the wrapped text.
        /// </summary>
        public int Lines
        {
            get;
            private set;
        }

        /// <summary>
        /// True if the text has been wrapped, false if wrapping would not be possible in any sense.
        /// </summary>
        public bool IsWrapped
        {
            get;
            private set;
        }

        /// <summary>
        /// The text with newlines inserted when wrapping is performed.
        /// </summary>
        public string Text
        {
            get;
            private set;
        }
    }
}
