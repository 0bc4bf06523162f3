// Stand-in for the host framework: binds a check box to a property adapter.
namespace Siemens.Automation.UI.Controls
{
    public class CheckBoxFacade
    {
        public CheckBoxFacade(System.Windows.Forms.CheckBox checkBox)
        {
            Control = checkBox;
        }

        public System.Windows.Forms.CheckBox Control { get; }
    }
}
