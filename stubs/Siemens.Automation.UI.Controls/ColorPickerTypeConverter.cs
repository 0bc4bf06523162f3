// Stands in for the host framework's Siemens.Automation.UI.Controls.ColorPickerTypeConverter: converts
// colours to and from text; its standard values are the colours it is given.
using System.ComponentModel;
using System.Drawing;

namespace Siemens.Automation.UI.Controls
{
    public class ColorPickerTypeConverter : ColorConverter
    {
        readonly Color[] m_Colors;

        public ColorPickerTypeConverter() : this(new Color[0]) { }

        public ColorPickerTypeConverter(Color[] colors)
        {
            m_Colors = colors;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) => new StandardValuesCollection(m_Colors);
    }
}
