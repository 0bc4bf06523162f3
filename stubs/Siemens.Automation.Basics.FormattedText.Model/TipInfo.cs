// Stands in for the host framework's Siemens.Automation.Basics.FormattedText.Model class TipInfo, as the PLC languages name it.
namespace Siemens.Automation.Basics.FormattedText.Model
{
    public class TipInfo
    {
        /// <summary>The text the tip shows.</summary>
        public string Text { get; set; }

        /// <summary>The images the tip's text refers to, by name; none: null.</summary>
        public System.Collections.Generic.IDictionary<string, System.IO.Stream> ImageStreams { get; set; }
    }
}
