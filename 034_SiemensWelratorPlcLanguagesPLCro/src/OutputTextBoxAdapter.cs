/*
 * Connects the output value text box of a cross-reference filter to the property-adapter
 * framework, holding its text in the shared filter under "OutputValue". Enable is the inverse of
 * ReadOnly, which the output check box adapter switches, and each switch raises an enable-changed
 * PropertyChanged. A changed value raises a PropertyChanged that clears the error display. Values
 * are stored through FilterPropertyContainer.FilterManager, while validation uses the
 * FilterManager kept in this adapter's own FilterManager property.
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
	internal class OutputTextBoxAdapter : IPropertyAdapter, IPropertyValidateValue
	{

        #region fields

        private bool m_ReadOnly = false;
        internal EventHandler m_ValueChanged = null;

        private FilterPropertyContainer m_FilterPropertyContainer = null;
        /// <summary>
        /// Backing field of the FilterManager property. It is read only by ValidateValue, not by
        /// the value getter or setter.
        /// </summary>
        private FilterManager m_FilterManager = null;
         
        #endregion

        #region constructor

        /// <summary>
        /// Both references are stored without checks. A null container fails on the first
        /// PropertyValue access.
        /// </summary>
        public OutputTextBoxAdapter(FilterPropertyContainer propertyContainer, FilterManager filterManager)
        {
            this.FilterPropertyContainer = propertyContainer;
            this.FilterManager = filterManager;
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
                // Reads the current filter entry on every call.
                return FilterPropertyContainer.FilterManager.Filter["OutputValue"];
            }
            set
            {
                // The old value is read before it is overwritten so a change can be detected; a
                // missing or null "OutputValue" counts as null.
                object storedValue = FilterPropertyContainer.FilterManager.Filter["OutputValue"];
                string helpValue = storedValue == null ? null : storedValue.ToString();
                FilterPropertyContainer.FilterManager.Filter["OutputValue"] = value;
                // Compares the new object with the old value's text, so a non-string value always
                // counts as changed. For example, "3" over "3" is silent, "4" over "3" raises the
                // event, and an int 3 over "3" raises it.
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
                // Every assignment notifies listeners of an enable change, even when the flag is
                // unchanged.
                OnPropertyChanged(true);
            }
        }

        public bool Enable
		{
			get
			{
				// Inverse of ReadOnly, so the field is disabled exactly while ReadOnly is true.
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
                return "OutputTextBox";
            }
        }

        public object PropertyOwner
        {
            get
            {
                return FilterPropertyContainer;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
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
        /// Reports a value change without asking for a control-state update, and resets the error
        /// display with an Ok RolloutInfo and an empty message.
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
        /// Reports an enable change: UpdateControlState true, reason ItemEnableChanged. The bool
        /// argument is unused and only distinguishes the overload.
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
		/// Returns this for IPropertyValidateValue so validation reaches this adapter; null
		/// otherwise.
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
        /// Delegates to AdapterHelper.ValidateFilterInput with m_FilterManager. Because errorInfo
        /// is passed by ref from a by-value parameter, only changes to the supplied object, not a
        /// replacement, are visible to the caller.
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

        /// <summary>
        /// Changing this swaps the filter that ValidateValue checks against; where PropertyValue
        /// stores the text does not change.
        /// </summary>
        internal FilterManager FilterManager
        {
            get
            {
                return m_FilterManager;
            }
            set
            {
                m_FilterManager = value;
            }
        }

        #endregion

    }
}
