/*
 * Connects the output check box of a cross-reference filter to the property-adapter framework,
 * storing its value in the shared filter under "OutputChecked". Each non-null write, and each
 * validation, sets the output text box adapter to editable or read-only. That partner comes from
 * FilterPropertyContainer.PropertyAdapterList under "OutputTextBox" and must be registered before
 * the check box is written. The partner's enable-changed event is raised before this adapter
 * stores the value and raises its own PropertyChanged.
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
	internal class OutputCheckBoxAdapter : IPropertyAdapter, IPropertyValidateValue
	{

        #region fields

        private bool m_ReadOnly = false;
        internal EventHandler m_ValueChanged = null;
        /// <summary>
        /// Last non-null value of the setter converted to bool, initially true. It is only used to
        /// pick the text box's read-only state in the same call.
        /// </summary>
        private bool m_Checked = true;

        /// <summary>
        /// Supplies the filter holding "OutputChecked" and the adapter list containing the output
        /// text box; PropertyValue fails while it is null.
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
        public OutputCheckBoxAdapter(FilterPropertyContainer propertyContainer)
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
                // Reads the shared filter each time, so the displayed state is whatever is
                // currently stored under "OutputChecked".
                return FilterPropertyContainer.FilterManager.Filter["OutputChecked"];
            }
            set
            {
                // A null value changes nothing and raises no event.
                if (value != null)
                {
                    // Accepts a bool or bool text. Other text throws FormatException before any
                    // state changes.
                    m_Checked = Convert.ToBoolean(value);
                    // Checked makes the output text box editable, cleared makes it read-only. The
                    // hard cast throws InvalidCastException if the entry has another type. The
                    // text box's enable-changed event therefore fires before the filter is
                    // written.
                    if (m_Checked == true)
                    {
                        ((OutputTextBoxAdapter)FilterPropertyContainer.PropertyAdapterList["OutputTextBox"]).ReadOnly = false;
                    }
                    else
                    {
                        ((OutputTextBoxAdapter)FilterPropertyContainer.PropertyAdapterList["OutputTextBox"]).ReadOnly = true;
                    }
                    // Stores the caller's object unchanged rather than the converted bool.
                    FilterPropertyContainer.FilterManager.Filter["OutputChecked"] = value;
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
				return("OutputCheckBox");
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
		/// Plain notification with default arguments; no error info or reason is attached.
		/// </summary>
		public virtual void OnPropertyChanged()
		{
			if(this.PropertyChanged != null)
				PropertyChanged(this, new PropertyAdapterUpdateEventArgs());
		}

		/// <summary>
		/// The framework obtains ValidateValue through this; any service type other than
		/// IPropertyValidateValue returns null.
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
        /// Performs the same text box switching as the setter at validation time, so the text box
        /// reacts before the value is committed. It always returns true. The as-cast turns a null
        /// or wrongly typed partner into a no-op, and a null input converts to false, making the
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
                    if (FilterPropertyContainer.PropertyAdapterList.Contains("OutputCheckBox"))
                    {
                        OutputTextBoxAdapter outputTextBoxAdapter = FilterPropertyContainer.PropertyAdapterList["OutputTextBox"] as OutputTextBoxAdapter;
                        if (Convert.ToBoolean(inputValue) == true)
                        {

                            if (outputTextBoxAdapter != null)
                            {
                                outputTextBoxAdapter.ReadOnly = false;
                            }
                        }
                        else
                        {
                            if (outputTextBoxAdapter != null)
                            {
                                outputTextBoxAdapter.ReadOnly = true;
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
