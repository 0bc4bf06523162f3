// Stands in for the host framework's Siemens.Automation.Basics.XmlCharTool, as the PLC languages name it: checks of
// texts that are to be written into XML.
namespace Siemens.Automation.Basics
{
    public static class XmlCharTool
    {
        /// <summary>Whether the text holds a character XML can't hold (a control character, a lone surrogate ...).</summary>
        public static bool HasInvalidChars(string text)
        {
            if (text == null)
            {
                return false;
            }
            for (int i = 0; i < text.Length; i++)
            {
                if (char.IsHighSurrogate(text[i]) && i + 1 < text.Length && char.IsLowSurrogate(text[i + 1]))
                {
                    i++;
                    continue;
                }
                if (!System.Xml.XmlConvert.IsXmlChar(text[i]))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
