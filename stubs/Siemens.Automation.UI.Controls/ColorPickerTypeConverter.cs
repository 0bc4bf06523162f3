// Stands in for the host framework's Siemens.Automation.UI.Controls.ColorPickerTypeConverter.
namespace Siemens.Automation.UI.Controls
{
    public class ColorPickerTypeConverter : System.ComponentModel.TypeConverter
    {
    }
}
