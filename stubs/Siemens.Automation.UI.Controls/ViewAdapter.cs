// Stand-in for the host framework: binds controls to property adapters, each through the facade of its kind of
// control (a text box's, a combobox's).
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Automation.UI.Controls
{
    public class ViewAdapter : IViewAdapter
    {
        private readonly List<IControlFacade> m_Facades = new List<IControlFacade>();

        /// <summary>A view adapter that keeps the facades it creates or is given until it is disposed.</summary>
        public static IViewAdapter Create()
        {
            return new ViewAdapter();
        }

        /// <summary>Binds each text box and combobox under the control whose Tag names a property of the container.</summary>
        public void CreateFacades(Control control, IPropertyContainer propertyContainer)
        {
            foreach (Control child in control.Controls)
            {
                if (child.Tag is string name && propertyContainer.Properties.Contains(name)
                    && (child is System.Windows.Forms.TextBox || child is System.Windows.Forms.ComboBox))
                {
                    Register(ControlFacadeFactory(child, propertyContainer[name], null));
                }
                CreateFacades(child, propertyContainer);
            }
        }

        public void Register(IControlFacade controlFacade)
        {
            m_Facades.Add(controlFacade);
        }

        public void Dispose()
        {
            foreach (var facade in m_Facades) facade.Dispose();
            m_Facades.Clear();
        }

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
