/*
 * Read-only adapter named "IsNotSupportedReason" that returns the message cell explaining why the
 * owner is unsupported. A cell assigned through PropertyValue takes precedence. Without one, the
 * reason comes from the owner's object state, and the result is null when no state exists. Event
 * subscription, access prefix selection, caption and compile validation follow the same pattern as
 * the IsNotSupported adapter. SetValueWithoutCommand always throws.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockLogic.PropertyAdapter;
using Siemens.Welrator.Lang.Model.Blocks;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal sealed class PropertyAdapterIsNotSupportedReason : PropertyAdapterCommon, IPropertyAdapterExtend
    {
        /// <summary>
        /// An explicitly assigned reason; while it is null, reads fall through to the object state.
        /// </summary>
        IMessageCell m_MessageCell;
        string m_AccessPrefix;
        private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;

        public PropertyAdapterIsNotSupportedReason(ICoreObject coreObject) :
            base(coreObject, null, false)
        {
            this.m_AccessPrefix = "PlcLanguages.BlockLogic.Block";
            if (coreObject.IsTypeOf(typeof(UserTypeData)))
            {
                this.m_AccessPrefix = "PlcLanguages.BlockLogic.PLCDatatype";
            }
        }

        #region IPropertyAdapter Members

        bool IPropertyAdapter.Browsable
        {
            get { return false; }
        }

        bool IPropertyAdapter.Enable
        {
            get { return true; }
        }

        event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
        {
            add
            {
                if (m_PropertyChanged == null || Array.IndexOf(m_PropertyChanged.GetInvocationList(), value) < 0)
                    m_PropertyChanged += value;
            }
            remove
            {
                if (m_PropertyChanged != null)
                    m_PropertyChanged -= value;
            }
        }

        string IPropertyAdapter.PropertyName
        {
            get { return "IsNotSupportedReason"; }
        }

        object IPropertyAdapter.PropertyOwner
        {
            get { return null; }
        }

        Type IPropertyAdapter.PropertyType
        {
            get { return typeof(bool); }
        }

        object IPropertyAdapter.PropertyValue
        {
            get
            {
                // Precedence: the assigned cell first, then state.Reason. The state is not
                // invalidated here, unlike in the IsNotSupported adapter.
                var reason = m_MessageCell;
                if (reason is null)
                {
                    IObjectState state = IECPLObject.ObjectState;
                    // A missing state gives null rather than an exception.
                    if (state == null)
                        return null;

                    reason = state.Reason;
                }

                return reason;
            }

            set
            {
                // Any value that is not null and not an IMessageCell throws InvalidCastException.
                // Null clears the override so later reads use the state again. No change event is
                // raised.
                m_MessageCell = (IMessageCell)value;
            }
        }

        bool IPropertyAdapter.ReadOnly
        {
            get { return true; }
        }

        void IPropertyAdapter.SetValueWithoutCommand(object value)
        {
            // Always throws, although the explicit PropertyValue setter above does store values.
            throw new InvalidOperationException("Propety adapter can not be set");
        }

        TypeConverter IPropertyAdapter.TypeConverter
        {
            get { return TypeDescriptor.GetConverter(((IPropertyAdapter)this).PropertyType); }
        }

        object IPropertyAdapter.TypeEditor
        {
            get { return TypeDescriptor.GetEditor(((IPropertyAdapter)this).PropertyType, typeof(UITypeEditor)); }
        }

        #endregion

        #region IServiceProvider Members

        object IServiceProvider.GetService(Type serviceType)
        {
            return null;
        }

        #endregion

        #region IPropertyAdapterExtend

        Siemens.Automation.Basics.MultiLanguageString IPropertyAdapterExtend.Caption
        {
            get { return new Siemens.Automation.Basics.MultiLanguageString(""); }
        }

        string IPropertyAdapterExtend.AccessPrefix
        {
            get
            {
                return m_AccessPrefix;
            }

            set
            {
                m_AccessPrefix = value;
            }
        }

        void IPropertyAdapterExtend.FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs)
        {
            // Does nothing when there are no handlers; null arguments become
            // VisualizationChangedUpdateArgs.
            m_PropertyChanged?.Invoke(this, (eventArgs ?? VisualizationChangedUpdateArgs));
        }

        bool IPropertyAdapterExtend.IsAccessValid(string accessPrefix)
        {
            // Exact, case-sensitive comparison; a prefix set through AccessPrefix replaces the
            // constructor's choice.
            return m_AccessPrefix.Equals(accessPrefix, StringComparison.InvariantCulture);
        }

        bool IPropertyAdapterExtend.ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell message)
        {
            // Always passes with no message.
            message = null;
            return true;
        }

        #endregion
    }
}
