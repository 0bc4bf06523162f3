/*
 * Connects the counter check box of a cross-reference filter to the property-adapter framework.
 * Its value lives in the shared filter under the key "CounterChecked". Each non-null write, and
 * each validation, switches the counter text box adapter between editable and read-only. The
 * partner is looked up in FilterPropertyContainer.PropertyAdapterList under "CounterTextBox", so
 * that entry has to be there before the check box value is set. Setting the partner's ReadOnly
 * makes it raise its own enable-changed event first; only then does this adapter store the value
 * and raise its own PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;

using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls;
using System.Resources;
using Siemens.Automation.DomainServices.Interfaces;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
	internal class CounterCheckBoxAdapter : IPropertyAdapter, IPropertyValidateValue
	{

        #region fields

        private bool m_ReadOnly = false;
        internal EventHandler m_ValueChanged = null;
        /// <summary>
        /// Holds the last non-null value converted to bool by the PropertyValue setter. It starts
        /// as true and is read only there, to choose the text box's read-only state.
        /// </summary>
        private bool m_Checked = true;

        /// <summary>
        /// All filter reads and writes and the lookup of the partner text box go through this
        /// container, so it must be non-null before PropertyValue is used.
        /// </summary>
        private FilterPropertyContainer m_FilterPropertyContainer = null;
         
        #endregion

        /// <summary>
        /// Property container
        /// </summary>
        internal FilterPropertyContainer FilterPropertyContainer
        {
            get
            {
                return m_FilterPropertyContainer;
            }
            set
            {
                m_FilterPropertyContainer = value;
            }
        }

        #region constructor
        public CounterCheckBoxAdapter(FilterPropertyContainer propertyContainer)
        {
            this.FilterPropertyContainer = propertyContainer;
        }

        #endregion

        #region IPropertyAdapter Members

        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

        public bool Browsable
        {
            get
            {
                return true;
            }
        }

        public object PropertyValue
        {
            get
            {
                // Reads straight from the shared filter on every call, so the check box shows
                // whatever was last stored under "CounterChecked"; nothing is cached in this
                // adapter.
                return FilterPropertyContainer.FilterManager.Filter["CounterChecked"];
            }
            set
            {
                // A null value is ignored completely: the filter, the text box state and the
                // events all stay as they were.
                if (value != null)
                {
                    // Convert.ToBoolean accepts a bool or text such as "True" or "false". Other
                    // text throws FormatException before anything has changed.
                    m_Checked = Convert.ToBoolean(value);
                    // True makes the counter text box editable and false makes it read-only. The
                    // hard cast throws InvalidCastException if the "CounterTextBox" entry is of
                    // another type. Because this runs before the filter write, the text box's
                    // enable-changed event fires ahead of this adapter's own event.
                    if (m_Checked == true)
                    {
                        ((CounterTextBoxAdapter)FilterPropertyContainer.PropertyAdapterList["CounterTextBox"]).ReadOnly = false;
                    }
                    else
                    {
                        ((CounterTextBoxAdapter)FilterPropertyContainer.PropertyAdapterList["CounterTextBox"]).ReadOnly = true;
                    }
                    // The incoming object is stored, not the converted bool, so a string "True"
                    // stays a string in the filter.
                    FilterPropertyContainer.FilterManager.Filter["CounterChecked"] = value;
                    OnPropertyChanged();
                }
            }
        }

        public TypeConverter TypeConverter
        {
            get
            {
                return TypeDescriptor.GetConverter(typeof(string));
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
            }
        }

        public object TypeEditor
        {
            get
            {
                return TypeDescriptor.GetEditor(typeof(string), typeof(UITypeEditor));
            }
        }

        public bool ReadOnly
		{
			get
			{
				return(m_ReadOnly);
			}
			set
			{
				m_ReadOnly = value;
			}
		}

        public bool Enable
        {
            get
            {
                return (true);
            }
        }

		public Type PropertyType
		{
			get
			{
				return(typeof(bool));
			}
		}

        public string PropertyName
        {
            get
            {
                return("CounterCheckBox");
            }
            set
            {
                if(value == null)
                    throw new ArgumentNullException("value");
            }
        }

        public object PropertyOwner
        {
            get
            {
                return(FilterPropertyContainer);
            }
            set
            {
                if(value == null)
                    throw new ArgumentNullException("value");
            }
        }

		public Type ValueType
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Raises PropertyChanged with default event arguments, carrying neither error info nor an
		/// enable-changed reason, unlike the text box adapters.
		/// </summary>
		public virtual void OnPropertyChanged()
		{
			if(this.PropertyChanged != null)
				PropertyChanged(this, new PropertyAdapterUpdateEventArgs());
		}

		/// <summary>
		/// Only IPropertyValidateValue is served, which is how the framework reaches ValidateValue
		/// on this adapter; any other service type yields null.
		/// </summary>
		public object GetService(Type serviceType)
		{
			if(serviceType == typeof(IPropertyValidateValue))
				return this;

			return null;
		}
        public void SetValueWithoutCommand(object value)
        {
            //No Undo-Redo for this object
            //so do nothing
        }
        #endregion


        #region IPropertyValidateValue Members

        /// <summary>
        /// Applies the same enable switching as the setter while the input is being validated, so
        /// the text box follows the box before the value is committed. It always returns true and
        /// reports no error. The as-cast makes a null or differently typed text box entry a silent
        /// no-op instead of an exception. A null input converts to false and makes the text box
        /// read-only.
        /// </summary>
        bool IPropertyValidateValue.ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            //inputValue == true  -> inputBox enabled;
            //inputValue == false -> inputBox disabled;
            if (FilterPropertyContainer != null)
            {
                if (FilterPropertyContainer.PropertyAdapterList != null)
                {
                    if (FilterPropertyContainer.PropertyAdapterList.Contains("CounterCheckBox"))
                    {
                        CounterTextBoxAdapter counterTextBoxAdapter = FilterPropertyContainer.PropertyAdapterList["CounterTextBox"] as CounterTextBoxAdapter;
                        if (Convert.ToBoolean(inputValue) == true)
                        {

                            if (counterTextBoxAdapter != null)
                            {
                                counterTextBoxAdapter.ReadOnly = false;
                            }
                        }
                        else
                        {
                            if (counterTextBoxAdapter != null)
                            {
                                counterTextBoxAdapter.ReadOnly = true;
                            }
                        }
                    }
                }
            }
            return true;
		}
		#endregion
    }
}
