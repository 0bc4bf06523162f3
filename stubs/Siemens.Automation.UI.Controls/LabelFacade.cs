// Stand-in for the host framework: binds a label to a property adapter.
namespace Siemens.Automation.UI.Controls
{
    public class LabelFacade
    {
        public LabelFacade(System.Windows.Forms.Label label)
        {
            Control = label;
        }

        public System.Windows.Forms.Label Control { get; }
    }
}
