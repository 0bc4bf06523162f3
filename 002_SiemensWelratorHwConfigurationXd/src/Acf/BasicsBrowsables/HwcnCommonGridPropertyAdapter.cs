using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using System;
using System.ComponentModel;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.BasicsBrowsables
{
    /// <summary>
    /// PropertyAdapter providing browsable collections for grid properties.
    /// HwConfiguration Basics version
    /// </summary>
    internal class HwcnCommonGridPropertyAdapter<T> : IPropertyAdapter, IServiceProvider
    {
        /// <summary>
        /// T only sets the reported PropertyType. The value read is always a browsable collection
        /// built from the config object.
        /// </summary>
        private readonly string m_PropertyName;
        private bool m_ReadOnly;
        private bool m_Enable = true;
        private bool m_Browsable = true;
        private object m_PropertyOwner;
        /// <summary>
        /// May be null; it is handed out unchanged through GetService.
        /// </summary>
        private IPropertyValidateValue m_PropertyValidateValue;
        private IConfigObject m_ConfigObject;
        private event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

        /// <summary>
        /// Both configObject and propertyName are required. An empty name is rejected with
        /// ArgumentNullException, just like a null one.
        /// </summary>
        internal HwcnCommonGridPropertyAdapter(string propertyName, IPropertyValidateValue propertyValidateValue, IConfigBase configObject)
        {
            if (configObject == null)
            {
                throw new ArgumentNullException("configObject");
            }

            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }

            m_PropertyName = propertyName;
            m_PropertyValidateValue = propertyValidateValue;
            m_ConfigObject = (IConfigObject)configObject;

        }

        #region IServiceProvider Members

        /// <summary>
        /// Only IPropertyValidateValue is served, and it is null when no validator was passed in.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            // I am responsible for type IPropertyValidateValue
            if (serviceType == typeof(IPropertyValidateValue))
            {
                return m_PropertyValidateValue;
            }

            return null;
        }
        #endregion



        /// <summary>
        /// Sets the value it getting a command executed.
        /// </summary>
        /// <param name="value"></param>
        void IPropertyAdapter.SetValueWithoutCommand(object value)
        {
            ((IPropertyAdapter)this).PropertyValue = value;
        }


        #region IPropertyAdapter Members


        /// <summary>
        /// the value of the property adapter.
        /// </summary>
        public object PropertyValue
        {
            get
            {
                // Every read builds a new collection through the factory, so two reads never
                // return the same instance.
                return HwcnGridBrowsableCollectionFactory.CreateBrowsableCollectionForGrid(m_ConfigObject, m_PropertyName);
            }
            set
            {
                // If this property is read-only, throw exception
                if (m_ReadOnly)
                {
                    // Read-only blocks writes only; reads still build the collection.
                    throw new System.InvalidOperationException("Unexpected PropertyValue_Set() on read-only property adapter.");
                }

                // The value is not stored in this adapter. It is passed with the adapter to the
                // Common.SetProperty command, and the changed event with reason DataExchanged is
                // raised only after Execute returns without throwing.
                ICommandProcessor commandProcessor = ((IDlc)m_ConfigObject.ConfigObject.CoreObject.Context).WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;
                ICommand setPropertyCommand = commandProcessor.CreateCommand("Common.SetProperty");
                setPropertyCommand.Arguments.Add("PropertyAdapter", this);
                setPropertyCommand.Arguments.Add("Value", value);
                commandProcessor.Execute(setPropertyCommand);

                // fire property changed event
                PropertyAdapterUpdateEventArgs eventArgs = new PropertyAdapterUpdateEventArgs();
                eventArgs.PropertyChangedReason = PropertyChangedReason.DataExchanged;
                OnPropertyChanged(eventArgs);
            }
        }

        /// <summary>
        /// TypeConverter: not supported
        /// </summary>
        System.ComponentModel.TypeConverter IPropertyAdapter.TypeConverter
        {
            get
            {
                return null;
            }
        }


        /// <summary>
        /// TypeEditor: not supported
        /// </summary>
        object IPropertyAdapter.TypeEditor
        {
            get
            {
                return null;
            }
        }


        /// <summary>
        /// PropertyAdapter is read only
        /// </summary>
        public bool ReadOnly
        {
            set
            {
                m_ReadOnly = value;
            }
            get
            {
                return m_ReadOnly;
            }
        }


        /// <summary>
        /// PropertyAdapter is hidden
        /// </summary>
        public bool Browsable
        {
            set
            {
                m_Browsable = value;
            }
            get
            {
                return m_Browsable;
            }
        }


        /// <summary>
        /// PropertyAdapter is enabled
        /// </summary>
        public bool Enable
        {
            set
            {
                // Goes through SetEnable so that subscribers are told about the change. ReadOnly
                // and Browsable raise no event when set.
                SetEnable(value);
            }
            get
            {
                return m_Enable;
            }
        }


        /// <summary>
        /// The property name of the property adapter.
        /// </summary>
        string IPropertyAdapter.PropertyName
        {
            get { return m_PropertyName; }
        }


        /// <summary>
        /// The owner of the property adapter.
        /// </summary>
        object IPropertyAdapter.PropertyOwner
        {
            get { return m_PropertyOwner; }
        }


        /// <summary>
        /// The type of the property.
        /// </summary>
        Type IPropertyAdapter.PropertyType
        {
            get { return typeof(T); }
        }


        /// <summary>
        /// Handler has to be called if some value of the IPropertyAdapter has been changed.
        /// </summary>
        event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }
        #endregion

        /// <summary>
        /// Sets the enable state of the PropertyAdapter.
        /// </summary>
        /// <param name="value">True if the PropertyAdapter should be enabled, false if it shouldn't.</param>
        private void SetEnable(bool value)
        {
            // Setting the value it already has raises nothing. A real change reports
            // PropertiesCreated with a control-state update, unlike a value write, which reports
            // DataExchanged.
            if (m_Enable != value)
            {
                m_Enable = value;
                PropertyAdapterUpdateEventArgs eventArgs = new PropertyAdapterUpdateEventArgs();
                eventArgs.UpdateControlState = true;
                eventArgs.PropertyChangedReason = PropertyChangedReason.PropertiesCreated;
                OnPropertyChanged(eventArgs);
            }
        }



        /// <summary>
        /// Raise 'PropertyChanged'-event.
        /// </summary>
        /// <param name="args">The event arguments.</param>
        protected virtual void OnPropertyChanged(PropertyAdapterUpdateEventArgs args)
        {
            // The delegate is copied first so that a handler removed between the null check and
            // the call cannot cause a null invocation.
            EventHandler<PropertyAdapterUpdateEventArgs> propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, args);
            }
            
        }//OnPropertyChanged



    }
}
