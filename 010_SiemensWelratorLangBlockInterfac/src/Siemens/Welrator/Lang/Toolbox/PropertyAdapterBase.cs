using System;
using System.Drawing.Design;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Controls.Editors;
using Siemens.Automation.Basics.Controls.TypeConverters;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System.Diagnostics.CodeAnalysis;

using CmpMdl = System.ComponentModel;

namespace Siemens.Welrator.Lang.Toolbox
{
    /// <summary>
    /// Base class for the <see cref="IPropertyAdapter"/>
    /// </summary>
    internal abstract class PropertyAdapterBase 
        : IPropertyAdapter
        , IServiceProvider
        , IPromptTextServiceProvider
        , IErrorInfo
        , IPropertyValidateValue
    {
        private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChangedEvent;
        public abstract UiObjectAdapterBase UiObjectAdapterBase { get; }
        public abstract string PropertyNameString { get; }
        public abstract object PropertyValue { get; set; }

        #region IServiceProvider Member

        /// <summary>
        /// Only the prompt-text and validation services are served, both by this adapter; all other
        /// types give null.
        /// </summary>
        public virtual object GetService(Type serviceType)
        {
            if (serviceType == typeof (IPromptTextServiceProvider))
            {
                // Return this, because this object is an IPromptTextServiceProvider
                return this;
            }

            if (serviceType == typeof (IPropertyValidateValue))
            {
                return this;
            }

            return null;
        }

        #endregion

        #region IPropertyValue Members

        string IPropertyAdapter.PropertyName
        {
            get { return this.PropertyNameString; }
        }

        /// <summary>
        /// Writes directly, bypassing the command, so no undo entry is made and no change event
        /// fires.
        /// </summary>
        public virtual void SetValueWithoutCommand(object value)
        {
            this.PropertyValue = value;
        }

        object IPropertyAdapter.PropertyValue
        {
            get
            {
                return this.PropertyValue;
            }
            set
            {
                // Writing through the interface always goes through an undoable command; the event
                // fires only when the processor reports Succeeded, not TargetSucceeded alone.
                var commandResult = this.UiObjectAdapterBase.ExecuteSetProperty(this, value);
                if (commandResult.ReturnCode == CommandReturnCodes.Succeeded)
                {
                    this.FirePropertyChangedEvent(PropertyChangedReason.AllPropertiesChanged);
                }
            }
        }

        public virtual System.ComponentModel.TypeConverter TypeConverter
        {
            get { return CmpMdl.TypeDescriptor.GetConverter(this.PropertyType); }
        }

        public virtual object TypeEditor
        {
            get { return CmpMdl.TypeDescriptor.GetEditor(this.PropertyType, typeof (UITypeEditor)); }
        }
        public virtual System.Type PropertyType
        {
            get { return typeof (string); }
        }
        public virtual bool ReadOnly
        {
            get { return true; }
        }

        public virtual bool Browsable
        {
            get { return true; }
        }

        public virtual bool Enable
        {
            get { return true; }
        }

        #endregion

        public object PropertyOwner
        {
            get
            {
                return this.UiObjectAdapterBase.PropertyOwner;
            }
        }

        /// <summary>
        /// Event signalling a retrieval notice changed and the control shall be repainted.
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                // Container and adapter register only for the first subscriber; the remove
                // accessor undoes both for the last one, so the pair must stay balanced.
                if (null == this.m_PropertyChangedEvent)
                {
                    // Register container of property adapter, this could change because it is lazy initialized when needed
                    this.UiObjectAdapterBase.RegisterEvents(true);

                    // Register this property adapter
                    this.RegisterEvents(true);
                }

                this.m_PropertyChangedEvent += value;

                // Check, whether the object is currently in an error state
                if (this.ErrorState != ErrorState.OK)
                {
                    // fire event immediately to update the gui
                    var args = new PropertyAdapterUpdateEventArgs(PropertyChangedReason.ErrorStateChanged, true, true);
                    args.ErrorInfo = this;

                    if (null != value)
                    {
                        value(this, args);
                    }
                }
            }

            remove
            {
                this.m_PropertyChangedEvent -= value;
                // Removing a handler that was never added while none remain still deregisters, and
                // the container then throws if its count is zero.
                if (null == this.m_PropertyChangedEvent)
                {
                    // last item is removed, unregister this property adapter
                    this.RegisterEvents(false);

                    // Unregister container of this property adapter
                    this.UiObjectAdapterBase.RegisterEvents(false);
                }
            }
        }

        /// <summary>
        /// Will be called, when adapter is registered for the first time (<see cref="PropertyChanged"/>) and at least one class subscribes 
        /// to <see cref="IPropertyAdapter.PropertyChanged"/> event.
        /// </summary>
        [SuppressMessage("IDisposableAnalyzers.Correctness", "IDISP008:Don't assign member with injected and created disposables.", Justification = "FIXME: Missing Description")]
        protected virtual void RegisterEvents(bool register)
        {
        }

        [SuppressMessage("IDisposableAnalyzers.Correctness", "IDISP008:Don't assign member with injected and created disposables.", Justification = "FIXME: Missing Description")]
        protected bool IsClientRegistered
        {
            get { return null != this.m_PropertyChangedEvent; }
        }


        /// <summary>
        /// Will be called by inheriting PropertyAdapter in case the property has changed (no matter weather it is a user or system invlaved change)
        /// </summary>
        public virtual void FirePropertyChangedEvent(PropertyChangedReason reason)
        {
            var evt = this.m_PropertyChangedEvent;
            if (null != evt)
            {
                // Error-state changes pass false for the third argument, every other reason passes
                // true.
                var checkGui = (reason & PropertyChangedReason.ErrorStateChanged) != 0;
                var args = new PropertyAdapterUpdateEventArgs(reason, true, !checkGui) { ErrorInfo = this };
                evt(this, args);
            }
        }

        #region IPromptTextServiceProvider Member

        object IPromptTextServiceProvider.GetPromptText(CmpMdl.ITypeDescriptorContext typeDescriptorContext, CultureInfo cultureInfo)
        {
            if (null != this.PromptText)
            {
                // Needs to be a MultiLanguageString in order to find the localized text
                return new MultiLanguageString(this.PromptText, cultureInfo);
            }
            return null;
        }

        public virtual bool IsPromptText(CmpMdl.ITypeDescriptorContext typeDescriptorContext)
        {
            // The hint applies only when there is hint text and the current value is a null or
            // empty string; non-string values never show the hint.
            if (this.PromptText.IsNullOrEmpty())
            {
                // Return false, if no PromptText is avaliable
                return false;
            }

            // Convert the displayed string of the Datagrid to a string
            var displayed = this.PropertyValue as string;
            if (string.IsNullOrEmpty(displayed))
            {
                // Return true, if there is no diplayed value
                return true;
            }

            // Return false, if there is a value
            return false;
        }

        public virtual string PromptText { get; set; }

        #endregion

        #region IErrorInfo Member

        public virtual ErrorState ErrorState { get; set; }

        public virtual string ErrorDescription { get; set; }

        #endregion

        #region IPropertyValidateValue Member

        public virtual bool ValidateValue(object inputValue, CmpMdl.ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            return true;
        }

        #endregion

        public virtual MultiLanguageString DisplayName
        {
            get
            {
                // The display name is the last part of the property name string.
                var name = this.PropertyNameString.LastPart();

                return new MultiLanguageString(name);
            }
        }
    }
}
