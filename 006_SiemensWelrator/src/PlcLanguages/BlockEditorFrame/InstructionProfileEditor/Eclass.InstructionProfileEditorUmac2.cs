using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.InstructionProfileEditor                           
{
    /// <summary>
    /// The container for the properties in the InstructionProfileEditor.
    /// </summary>
    public class InstructionProfileEditorPropertyContainer : Automation.Basics.DataBinding.IPropertyContainer
    {
        /// <summary>
        /// The dictionary containing all properties in the actual view.
        /// </summary>
        private System.Collections.Generic.IDictionary<string, Automation.Basics.DataBinding.IPropertyAdapter> m_PropertyAdapters;

        /// <summary>
        /// The Event to signal if the properties of the view have changed.
        /// </summary>
        private event EventHandler m_ObjectChanged;

        /// <summary>
        /// The constructor initalizes the dictionary for property adapters.
        /// </summary>
        public InstructionProfileEditorPropertyContainer()
        {
            // Keys are property names, compared with the default case-sensitive string comparer.
            m_PropertyAdapters = new Dictionary<string, Automation.Basics.DataBinding.IPropertyAdapter>();
        }

        /// <summary>
        /// Adds a property to the property container
        /// </summary>
        /// <param name="propertyAdapter">The property to add.</param>
        public void AddProperty(Automation.Basics.DataBinding.IPropertyAdapter propertyAdapter)
        {
            // Dictionary.Add throws on a duplicate name, so each name can be registered only once.
            // In that case the handler below is never attached.
            m_PropertyAdapters.Add(propertyAdapter.PropertyName, propertyAdapter);
            // The container never detaches this handler, so it keeps listening to the adapter for
            // as long as the adapter lives.
            propertyAdapter.PropertyChanged += PropertyAdapter_PropertyChanged;
        }

        /// <summary>
        /// Indexer to get the property.
        /// <param name="name">property name</param>
        /// </summary>
        public Automation.Basics.DataBinding.IPropertyAdapter this[string name]
        {
            get
            {
                Automation.Basics.DataBinding.IPropertyAdapter RetVal = null;
                // An unknown name yields null rather than throwing.
                m_PropertyAdapters.TryGetValue(name, out RetVal);

                return RetVal;
            }
        }

        /// <summary>
        /// Gets a list of available properties: their names.
        /// </summary>
        public System.Collections.Generic.IList<string> Properties
        {
            get
            {
                // Returns a new list each time, so changing the result does not affect the
                // container.
                return new System.Collections.Generic.List<string>(m_PropertyAdapters.Keys);
            }
        }

        /// <summary>
        /// The event that is signaled if the properties have changed.
        /// </summary>
        public event EventHandler ObjectChanged
        {
            add { m_ObjectChanged += value; }
            remove { m_ObjectChanged -= value; }
        }

        /// <summary>
        /// Gets called if any property in the property container has changed.
        /// </summary>
        /// <param name="propertyAdapter">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void PropertyAdapter_PropertyChanged(object propertyAdapter, Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs e)
        {
            // Any single property change is reported as a change of the whole object, with the
            // adapter as sender.
            RaiseObjectChanged(propertyAdapter);
        }

        /// <summary>
        /// Signals that the properties have changed.
        /// </summary>
        /// <param name="propertyAdapter">The sender of the event.</param>
        private void RaiseObjectChanged(object propertyAdapter)
        {
            if (m_ObjectChanged != null)
            {
                // Raised only when at least one listener is attached. It carries empty EventArgs,
                // so listeners cannot tell which property changed except through the sender.
                System.EventArgs eventArgs = new System.EventArgs();
                m_ObjectChanged(propertyAdapter, eventArgs);
            }
        }
    }
}
