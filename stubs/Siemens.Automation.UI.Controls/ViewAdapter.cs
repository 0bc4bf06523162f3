// Stand-in for the host framework: binds controls to property adapters, each through the facade of its kind of
// control (a text box's, a combobox's).
using System;
using System.Windows.Forms;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Automation.UI.Controls
{
    public class ViewAdapter
    {
        /// <summary>The facade that binds the control to the adapter; the services are those the control's editors may ask for.</summary>
        public static IControlFacade ControlFacadeFactory(Control control, IPropertyAdapter adapter, IServiceProvider serviceProvider)
        {
            IControlFacade facade;
            if (control is System.Windows.Forms.TextBox textBox)
                facade = new TextBoxFacade(textBox);
            else if (control is System.Windows.Forms.ComboBox comboBox)
                facade = new ComboBoxFacade(comboBox);
            else
                throw new NotSupportedException("No facade binds a " + control?.GetType().Name + " to a property adapter.");
            facade.Adapter = adapter;
            return facade;
        }
    }
}
