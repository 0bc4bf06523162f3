// Stands in for the host framework's Siemens.Automation.ObjectFrame.CoreTextAttribute: a text in
// several cultures.
using System.Collections.Generic;
using System.Globalization;

namespace Siemens.Automation.ObjectFrame
{
    public class CoreTextAttribute : ICoreTextDataAccess
    {
        readonly Dictionary<CultureInfo, string> m_Texts = new Dictionary<CultureInfo, string>();

        public static CoreTextAttribute CreateInstance() => new CoreTextAttribute();

        public string this[CultureInfo culture]
        {
            get => m_Texts.TryGetValue(culture, out string text) ? text : null;
            set => m_Texts[culture] = value;
        }
    }
}
