/*
 * Connects the timer value text box of a cross-reference filter to the property-adapter framework,
 * with its text kept in the shared filter under "TimerValue". Enable is the inverse of ReadOnly.
 * ReadOnly starts false, so the field begins enabled, and every assignment to it raises an
 * enable-changed PropertyChanged. A changed value raises a PropertyChanged that clears the error
 * display. Storage goes through FilterPropertyContainer.FilterManager, and validation goes to
 * AdapterHelper with the FilterManager given to the constructor.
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
	internal class TimerTextBoxAdapter : IPropertyAdapter, IPropertyValidateValue
	{

        #region fields

        private bool m_ReadOnly = false;
        internal EventHandler m_ValueChanged = null;

        private FilterPropertyContainer m_FilterPropertyContainer = null;

        /// <summary>
        /// Passed to AdapterHelper in ValidateValue only. It is a separate reference from the
        /// container's FilterManager, which holds "TimerValue".
        /// </summary>
        private FilterManager m_FilterManager = null;
         
        #endregion

        #region constructor

        /// <summary>
        /// Arguments are kept unchecked. A null container throws NullReferenceException on the
        /// first PropertyValue access.
        /// </summary>
        public TimerTextBoxAdapter(FilterPropertyContainer propertyContainer, FilterManager filterManager)
        {
            this.FilterPropertyContainer = propertyContainer;
            m_FilterManager = filterManager;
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
                // Returns the filter's current entry each time; there is no local copy.
                return FilterPropertyContainer.FilterManager.Filter["TimerValue"];
            }
            set
            {
                string helpValue;
                // If the key exists, the previous value is captured as text before being replaced,
                // to feed the change check below.
                if(FilterPropertyContainer.FilterManager.Filter.ContainsKey("TimerValue"))
                {
            	    object storedValue = FilterPropertyContainer.FilterManager.Filter["TimerValue"];
            	    helpValue = storedValue == null ? null : storedValue.ToString();
                    FilterPropertyContainer.FilterManager.Filter["TimerValue"] = value;
                }
                else
                {
                	helpValue = value == null ? null : value.ToString();
                    FilterPropertyContainer.FilterManager.Filter.Add("TimerValue", value);
                }
                // object.Equals pits the new object against the text in helpValue, so only string
                // input can count as unchanged. For example, "100" over "100" stays silent, "200"
                // over "100" raises the event, an int 100 over "100" raises it, and null over null
                // stays silent.
                if (!object.Equals(value, helpValue))
                {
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
                return m_ReadOnly;
            }
            set
            {
                m_ReadOnly = value;
                // Notifies an enable change on every assignment, even if the flag did not change.
                OnPropertyChanged(true);
            }
        }

        public bool Enable
		{
			get
			{
				// Enable mirrors ReadOnly inverted; with the default false, the field starts
				// enabled.
				if(this.ReadOnly == true)
					return(false);
				else
					return(true);
			}
		}

		public Type PropertyType
		{
			get
			{
				return(typeof(string));
			}
		}

        public string PropertyName
        {
            get
            {
                return("TimerTextBox");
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
        /// Value-change event. It leaves the enable state alone (UpdateControlState false) and
        /// resets errors with an Ok RolloutInfo and an empty message.
        /// </summary>
        public virtual void OnPropertyChanged()
        {
            if (this.PropertyChanged != null)
            {
                PropertyAdapterUpdateEventArgs e = new PropertyAdapterUpdateEventArgs();
                e.UpdateControlState = false;
                e.ErrorInfo = new RolloutInfo(string.Empty, ErrorState.Ok);
                PropertyChanged(this, e);
            }
        }

        /// <summary>
        /// Enable-change event with UpdateControlState true and ItemEnableChanged. The argument is
        /// not read; it only selects this overload.
        /// </summary>
        public virtual void OnPropertyChanged(bool checkBox)
        {
            if (this.PropertyChanged != null)
            {
                PropertyAdapterUpdateEventArgs e = new PropertyAdapterUpdateEventArgs();
                e.UpdateControlState = true;
                e.PropertyChangedReason = PropertyChangedReason.ItemEnableChanged;
                PropertyChanged(this, e);

            }
        }

		/// <summary>
		/// Exposes this adapter only as IPropertyValidateValue; any other request returns null.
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

        bool IPropertyValidateValue.ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
             // The outcome is whatever AdapterHelper.ValidateFilterInput returns for the
             // constructor's FilterManager. errorInfo goes by ref from this method's own
             // parameter, so a replacement assigned by the helper stays local, while changes to
             // the supplied object reach the caller.
             return AdapterHelper.ValidateFilterInput(m_FilterManager, inputValue, ref errorInfo);
        }
        #endregion

        #region properties of PropertyAdapter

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

        #endregion
    }
}
