// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService class GenericClipboardFormattable, as the PLC languages name it:
// clipboard content of a named type given as text.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public class GenericClipboardFormattable : IClipboardFormattable
    {
        public GenericClipboardFormattable()
        {
        }

        public GenericClipboardFormattable(string type, string data)
        {
            Type = type;
            Data = data;
        }

        public string Type { get; }

        public string Data { get; }

        public string ObjectResolver => null;

        /// <summary>Writes the text as the content of the clipboard entry.</summary>
        public void Render(System.Xml.XmlWriter clipboardXmlWriter)
        {
            clipboardXmlWriter.WriteString(Data ?? string.Empty);
        }
    }
}
