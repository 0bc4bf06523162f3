// Stand-in for the host framework: Siemens.Automation.CommonServices.TextEditor.Accessibility class
// AccessibilityDescriptionWriter, which builds an accessible object's description for UI tests: the header,
// then one ";Name=Value" per attribute (as "#AD.IEC:InfoLineObject;ConnectedTo=..." is written by hand).
using System.Globalization;
using System.Text;

namespace Siemens.Automation.CommonServices.TextEditor.Accessibility
{
    public class AccessibilityDescriptionWriter
    {
        private readonly StringBuilder m_Description;

        public AccessibilityDescriptionWriter(string header)
        {
            m_Description = new StringBuilder(header);
        }

        public void AppendDescriptionAttribute(string name, object value)
        {
            m_Description.Append(';').Append(name).Append('=').Append(System.Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        public override string ToString() => m_Description.ToString();
    }
}
