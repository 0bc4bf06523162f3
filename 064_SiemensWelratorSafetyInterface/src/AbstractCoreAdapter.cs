using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Base of the property adapters that bind a control to a value: the control's state, its error
    /// marks, the change event and the release of what the adapter watches.
    /// </summary>
    public abstract class AbstractCoreAdapter : IPropertyAdapter, IPropertyValidateValue, IDisposable
    {
        /// <summary>
        /// Tells the control to show value, state and error anew.
        /// </summary>
        protected static readonly PropertyAdapterUpdateEventArgs AllReasonUpdateAllEventArgs =
            new PropertyAdapterUpdateEventArgs(PropertyChangedReason.All, true, false);

        /// <summary>
        /// Tells the control to show its state (enabled, read only, input mode) anew.
        /// </summary>
        protected static readonly PropertyAdapterUpdateEventArgs VisualizationChangedUpdateState =
            new PropertyAdapterUpdateEventArgs(PropertyChangedReason.PropertyVisualizationChanged, true, true);

        /// <summary>
        /// The kind of an input error the adapter reports.
        /// </summary>
        protected enum ErrorType
        {
            Unknown,
        }

        private bool m_Disposed;

        /// <summary>Whether the adapter is disposed (its owner then binds it no more).</summary>
        public bool Disposed => m_Disposed;

        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

        /// <summary>
        /// The control the adapter is bound to.
        /// </summary>
        public Control Control { get; protected set; }

        public abstract string PropertyName { get; }

        public virtual object PropertyOwner => this;

        public virtual Type PropertyType { get; protected set; } = typeof(string);

        /// <summary>
        /// The value the control shows; an adapter whose value is only shown keeps no value set.
        /// </summary>
        public virtual object PropertyValue
        {
            get { return null; }
            set { }
        }

        public virtual bool ReadOnly { get; set; }

        public virtual bool Enable { get; set; } = true;

        public virtual bool Browsable { get; protected set; } = true;

        public virtual System.ComponentModel.TypeConverter TypeConverter => null;

        public virtual object TypeEditor => null;

        public void SetValueWithoutCommand(object value)
        {
            PropertyValue = value;
        }

        public abstract object GetService(Type serviceType);

        public abstract bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo);

        /// <summary>
        /// Works out the control's state again and shows the value anew.
        /// </summary>
        public virtual void Revalidate()
        {
            OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
        }

        protected void OnPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            PropertyChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Tells the listeners that the adapter's value changed: its control shows value, state and error anew.
        /// </summary>
        protected void OnPropertyChanged()
        {
            OnPropertyChanged(this, AllReasonUpdateAllEventArgs);
        }

        /// <summary>
        /// Tells the listeners that the adapter's error changed to the given one (its control shows its state anew).
        /// </summary>
        protected void OnPropertyChanged(IErrorInfo errorInfo)
        {
            OnPropertyChanged(this, new PropertyAdapterUpdateEventArgs(errorInfo, PropertyChangedReason.ErrorChanged, true));
        }

        /// <summary>
        /// Sets the error text and state; the error code is not kept, the error info holds text and
        /// state only.
        /// </summary>
        protected void ErrorInfoChange(IErrorInfo errorInfo, string errorDescription, ErrorState errorState, int errorCode = 0)
        {
            if (errorInfo == null)
            {
                return;
            }
            errorInfo.ErrorDescription = errorDescription;
            errorInfo.ErrorState = errorState;
        }

        protected void ErrorInfoChange(IErrorInfo errorInfo, string errorDescription, ErrorState errorState, ErrorType errorType)
        {
            ErrorInfoChange(errorInfo, errorDescription, errorState, (int)errorType);
        }

        /// <summary>
        /// Marks the input as wrong: the edit is refused with the message.
        /// </summary>
        protected void SetHardErrorIndication(IErrorInfo errorInfo, string message)
        {
            ErrorInfoChange(errorInfo, message, ErrorState.Error);
        }

        protected void RemoveHardIndication(IErrorInfo errorInfo)
        {
            ErrorInfoChange(errorInfo, string.Empty, ErrorState.NoError);
        }

        /// <summary>
        /// Marks the control's value as questionable without refusing it.
        /// </summary>
        protected void SetSoftErrorIndication()
        {
            if (Control != null)
            {
                Control.BackColor = Color.Yellow;
            }
        }

        protected void RemoveSoftIndication()
        {
            if (Control != null)
            {
                Control.BackColor = Color.Empty;
            }
        }

        /// <summary>
        /// Releases the operators and events the adapter watches; may run more than once.
        /// </summary>
        protected abstract void DisposingEvents();

        protected virtual void Disposing(bool disposing)
        {
            if (disposing)
            {
                DisposingEvents();
            }
        }

        public void Dispose()
        {
            if (m_Disposed)
            {
                return;
            }
            Disposing(true);
            m_Disposed = true;
        }
    }
}
