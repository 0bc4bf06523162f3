// Stand-in for the host framework: tells formatted (XML) tooltip text from plain text.
namespace Siemens.Automation.Basics.FormattedText
{
    public static class ClearTextExtractor
    {
        /// <summary>Whether the text looks like XML (starts with '&lt;' and ends with '&gt;', blanks aside).</summary>
        public static bool IsLikeXml(this string text)
        {
            string trimmed = text?.Trim();
            return !string.IsNullOrEmpty(trimmed) && trimmed.StartsWith("<") && trimmed.EndsWith(">");
        }
    }
}
