/*
 * Connects the counter value text box of a cross-reference filter to the property-adapter
 * framework. Its text lives in the shared filter under "CounterValue", and its enabled state is
 * always the inverse of ReadOnly. The counter check box adapter toggles ReadOnly, and each toggle
 * raises PropertyChanged marked as an enable change. Value writes raise a different
 * PropertyChanged that resets the error display and leaves control state alone. Values are stored
 * through FilterPropertyContainer.FilterManager, while validation goes to AdapterHelper with the
 * FilterManager given to the constructor.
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
	internal class CounterTextBoxAdapter : IPropertyAdapter, IPropertyValidateValue
	{

        #region fields

        private bool m_ReadOnly = false;
        internal EventHandler m_ValueChanged = null;

        private FilterPropertyContainer m_FilterPropertyContainer = null;
        /// <summary>
        /// Used only in ValidateValue. Stored values go through
        /// FilterPropertyContainer.FilterManager, which is a separate reference.
        /// </summary>
        private FilterManager m_FilterManager = null;
         
        #endregion

        #region constructor

        /// <summary>
        /// Neither argument is checked. A null container makes the first PropertyValue access throw
        /// NullReferenceException, and a null filterManager is passed on to AdapterHelper as it is.
        /// </summary>
        public CounterTextBoxAdapter(FilterPropertyContainer propertyContainer, FilterManager filterManager)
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
                // Reads the live filter entry on every call; the adapter keeps no copy of the
                // value.
                return FilterPropertyContainer.FilterManager.Filter["CounterValue"];
            }
            set
            {
                string helpValue;
                // When the key exists, the old value is captured as text before it is overwritten,
                // so the check below can compare new against old.
                if(FilterPropertyContainer.FilterManager.Filter.ContainsKey("CounterValue"))
                {
              	    object storedValue = FilterPropertyContainer.FilterManager.Filter["CounterValue"];
              	    helpValue = storedValue == null ? null : storedValue.ToString();
                    FilterPropertyContainer.FilterManager.Filter["CounterValue"] = value;	
                }
                else
                {
                	helpValue = value == null ? null : value.ToString();
                    FilterPropertyContainer.FilterManager.Filter.Add("CounterValue", value);
                }
    
                // object.Equals compares the new object with the text in helpValue, so only a
                // string value can match. Storing "5" over "5" raises nothing, "7" over "5" raises
                // the event, and the int 5 over "5" always raises it. Null over null counts as
                // unchanged.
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
                // Every assignment raises the enable-changed event, even if the value is the same,
                // so setting the same state twice notifies listeners twice.
                OnPropertyChanged(true);
            }
        }

        public bool Enable
		{
			get
			{
				// Follows ReadOnly directly, so the control is disabled whenever the check box
				// adapter has set ReadOnly to true.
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
                return("CounterTextBox");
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
        /// Marks a value change. UpdateControlState false leaves the enable state untouched, and
        /// the Ok RolloutInfo with an empty message replaces any error shown earlier for the field.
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
        /// Marks an enable change caused by ReadOnly, with UpdateControlState true and reason
        /// ItemEnableChanged. The bool argument is never read; it only selects this overload.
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
		/// Returning this for IPropertyValidateValue routes validation to ValidateValue below; any
		/// other service type gets null.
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
        /// The result comes entirely from AdapterHelper.ValidateFilterInput, using the
        /// constructor's FilterManager. errorInfo is passed by ref from this method's own
        /// parameter, so the helper can change the caller's object, but any replacement object it
        /// assigns stays local.
        /// </summary>
        bool IPropertyValidateValue.ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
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
