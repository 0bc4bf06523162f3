/*
 * Connects the memory check box of a cross-reference filter to the property-adapter framework. Its
 * value is kept in the shared filter under "MemoryChecked". Each non-null write, and each
 * validation, makes the memory text box adapter editable or read-only. The partner is found in
 * FilterPropertyContainer.PropertyAdapterList under "MemoryTextBox", so it has to be registered
 * before the check box value is set. The partner's enable-changed event fires first; then this
 * adapter stores the value and raises its own PropertyChanged.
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
	internal class MemoryCheckBoxAdapter : IPropertyAdapter, IPropertyValidateValue
	{

        #region fields

        private bool m_ReadOnly = false;
        internal EventHandler m_ValueChanged = null;
        /// <summary>
        /// Set from each non-null value the PropertyValue setter receives, starting at true. It is
        /// read only right after being set, to decide the text box's read-only state.
        /// </summary>
        private bool m_Checked = true;

        /// <summary>
        /// Source of both the filter that holds "MemoryChecked" and the adapter list used to find
        /// the text box, so it must be non-null before PropertyValue is used.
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
        public MemoryCheckBoxAdapter(FilterPropertyContainer propertyContainer)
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
                // Reads from the shared filter on each call, so external changes to
                // "MemoryChecked" show up without any notification from this adapter.
                return FilterPropertyContainer.FilterManager.Filter["MemoryChecked"];
            }
            set
            {
                // Null leaves everything unchanged and raises no event.
                if (value != null)
                {
                    // Text such as "False" converts normally, while unparsable text throws
                    // FormatException here, before the text box or the filter is touched.
                    m_Checked = Convert.ToBoolean(value);
                    // Checked enables the memory text box and cleared disables it. The hard cast
                    // throws InvalidCastException for an entry of another type. The text box
                    // raises its enable-changed event before the filter write below.
                    if (m_Checked == true)
                    {
                        ((MemoryTextBoxAdapter)FilterPropertyContainer.PropertyAdapterList["MemoryTextBox"]).ReadOnly = false;
                    }
                    else
                    {
                        ((MemoryTextBoxAdapter)FilterPropertyContainer.PropertyAdapterList["MemoryTextBox"]).ReadOnly = true;
                    }
                    // The raw incoming object is written, not m_Checked, so the filter keeps
                    // whatever type the caller passed.
                    FilterPropertyContainer.FilterManager.Filter["MemoryChecked"] = value;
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
                return("MemoryCheckBox");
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
		/// Raises PropertyChanged with default arguments, with no error info and no change reason
		/// set.
		/// </summary>
		public virtual void OnPropertyChanged()
		{
			if(this.PropertyChanged != null)
				PropertyChanged(this, new PropertyAdapterUpdateEventArgs());
		}

		/// <summary>
		/// Hands out this adapter only for IPropertyValidateValue, so the framework can call
		/// ValidateValue; other requests get null.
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
        /// Switches the text box during validation, so its enabled state tracks the input before it
        /// is committed. It always returns true. Because of the as-cast, a null or mistyped text
        /// box entry is skipped rather than throwing. A null input converts to false and makes the
        /// text box read-only.
        /// </summary>
        bool IPropertyValidateValue.ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            //inputValue == true  -> inputBox enabled;
            //inputValue == false -> inputBox disabled;
            if (FilterPropertyContainer != null)
            {
                if (FilterPropertyContainer.PropertyAdapterList != null)
                {
                    if (FilterPropertyContainer.PropertyAdapterList.Contains("MemoryCheckBox"))
                    {
                        MemoryTextBoxAdapter memoryTextBoxAdapter = FilterPropertyContainer.PropertyAdapterList["MemoryTextBox"] as MemoryTextBoxAdapter;
                        if (Convert.ToBoolean(inputValue) == true)
                        {

                            if (memoryTextBoxAdapter != null)
                            {
                                memoryTextBoxAdapter.ReadOnly = false;
                            }
                        }
                        else
                        {
                            if (memoryTextBoxAdapter != null)
                            {
                                memoryTextBoxAdapter.ReadOnly = true;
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
