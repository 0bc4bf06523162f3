/*
 * Connects the memory value text box of a cross-reference filter to the property-adapter
 * framework, keeping its text in the shared filter under "MemoryValue". Enable is the inverse of
 * ReadOnly, which the memory check box adapter sets. Each ReadOnly assignment raises an
 * enable-changed PropertyChanged. A changed value raises a PropertyChanged that resets the error
 * display. Storage uses FilterPropertyContainer.FilterManager, and validation passes the
 * constructor's FilterManager to AdapterHelper.ValidateFilterInput.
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
	internal class MemoryTextBoxAdapter : IPropertyAdapter, IPropertyValidateValue
	{

        #region fields

        private bool m_ReadOnly = false;
        internal EventHandler m_ValueChanged = null;

        private FilterPropertyContainer m_FilterPropertyContainer = null;
        /// <summary>
        /// Given only to AdapterHelper during validation. It is a separate reference from the
        /// container's FilterManager, which holds the stored value.
        /// </summary>
        private FilterManager m_FilterManager = null;
         
        #endregion

        #region constructor
        /// <summary>
        /// The arguments are stored unchecked. A null container surfaces as NullReferenceException
        /// on the first PropertyValue access.
        /// </summary>
        public MemoryTextBoxAdapter(FilterPropertyContainer propertyContainer, FilterManager filterManager)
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
                // Returns the live filter entry each time; this adapter never caches it.
                return FilterPropertyContainer.FilterManager.Filter["MemoryValue"];
            }
            set
            {
                // The old value is captured before the write for change detection; a missing or
                // null "MemoryValue" counts as null.
                object storedValue = FilterPropertyContainer.FilterManager.Filter["MemoryValue"];
                string helpValue = storedValue == null ? null : storedValue.ToString();
                FilterPropertyContainer.FilterManager.Filter["MemoryValue"] = value;
                // The new object is compared with the old text, so only string input can count as
                // unchanged. For example, "10" over "10" raises nothing, "12" over "10" raises the
                // event, and a boxed int 10 over "10" always raises it.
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
                // Raises the enable-changed event on every assignment, whether or not the flag
                // actually changed.
                OnPropertyChanged(true);
            }
        }

        public bool Enable
		{
			get
			{
				// Enable is simply the inverse of ReadOnly, so the control is disabled while the
				// check box is cleared.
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
                return("MemoryTextBox");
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
        /// Value-change notification. UpdateControlState false keeps the control's enable state,
        /// and the Ok RolloutInfo with empty text clears a previous error.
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
        /// Enable-change notification for ReadOnly: UpdateControlState true with ItemEnableChanged.
        /// The argument is ignored and exists only to pick this overload.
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
		/// Only IPropertyValidateValue resolves to this adapter; other service types return null.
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
        /// Validation is decided by AdapterHelper.ValidateFilterInput against the constructor's
        /// FilterManager. The by-ref errorInfo is this method's own parameter, so a new object
        /// assigned by the helper does not reach the caller; changes made to the supplied object
        /// do.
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
