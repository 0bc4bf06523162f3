// Stands in for the host framework's Siemens.Automation.Basics.MultilingualText: a text of a message (e.g. a
// parameter of a user message), here given as one plain text.
namespace Siemens.Automation.Basics
{
    public class MultilingualText
    {
        private readonly string m_Text;

        public MultilingualText()
        {
        }

        public MultilingualText(string text)
        {
            m_Text = text;
        }

        public override string ToString() => m_Text ?? string.Empty;

        /// <summary>The text in the given culture's language (here the one plain text).</summary>
        public string ToString(System.IFormatProvider culture) => ToString();

        public static implicit operator MultilingualText(string text) => text == null ? null : new MultilingualText(text);

        /// <summary>The text, where a plain string is wanted (e.g. a column caption).</summary>
        public static implicit operator string(MultilingualText text) => text?.ToString();

        /// <summary>The text as a multi-language string (of its text in the current language).</summary>
        public static implicit operator MultiLanguageString(MultilingualText text) => text == null ? null : new MultiLanguageString(text.ToString());
    }
}
