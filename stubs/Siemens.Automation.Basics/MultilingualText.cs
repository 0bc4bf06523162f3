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

        public static implicit operator MultilingualText(string text) => text == null ? null : new MultilingualText(text);

        /// <summary>The text, where a plain string is wanted (e.g. a column caption).</summary>
        public static implicit operator string(MultilingualText text) => text?.ToString();
    }
}
