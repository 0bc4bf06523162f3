// Stand-in for the host framework: binds a combo box to a property adapter.
namespace Siemens.Automation.UI.Controls
{
    public class ComboBoxFacade
    {
        public ComboBoxFacade(System.Windows.Forms.ComboBox comboBox)
        {
            Control = comboBox;
        }

        public System.Windows.Forms.ComboBox Control { get; }
    }
}
