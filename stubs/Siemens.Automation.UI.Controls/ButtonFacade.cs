// Stand-in for the host framework: binds a button to a property adapter.
namespace Siemens.Automation.UI.Controls
{
    public class ButtonFacade
    {
        public ButtonFacade(System.Windows.Forms.Button button)
        {
            Control = button;
        }

        public System.Windows.Forms.Button Control { get; }
    }
}
