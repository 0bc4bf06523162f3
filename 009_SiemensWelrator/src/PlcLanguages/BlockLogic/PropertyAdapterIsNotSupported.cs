/*
 * Read-only Boolean adapter named "IsNotSupported" that reports whether the owning object's state
 * marks it as unsupported. Each read invalidates that state and returns the negation of
 * IsSupported. Assigning null acts as a refresh request: it raises PropertyChanged when handlers
 * exist and otherwise only invalidates the state; any other value throws. The access prefix
 * depends on whether the owner is a user data type. Extend-interface calls report an empty
 * caption, accept only the matching prefix and always pass compile validation.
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
    internal class PropertyAdapterIsNotSupported : PropertyAdapterCommon, IPropertyAdapterExtend
    {
        /// <summary>
        /// The block prefix by default, the PLC data type prefix for UserTypeData owners; the
        /// AccessPrefix setter can replace it.
        /// </summary>
        string m_AccessPrefix;
        private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;

        public PropertyAdapterIsNotSupported(ICoreObject coreObject) :
            base(coreObject, null, false)
        {
            this.m_AccessPrefix = "PlcLanguages.BlockLogic.Block";
            if( coreObject.IsTypeOf(typeof(UserTypeData)))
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
                // A handler already in the invocation list is not added again, so each distinct
                // handler is called at most once per event.
                if (m_PropertyChanged == null || Array.IndexOf(m_PropertyChanged.GetInvocationList(), value) < 0)
                    m_PropertyChanged += value;
            }
            remove
            {
                // Removing from an empty event is skipped.
                if (m_PropertyChanged != null)
                    m_PropertyChanged -= value;
            }
        }

        string IPropertyAdapter.PropertyName
        {
            get { return "IsNotSupported"; }
        }

        object IPropertyAdapter.PropertyOwner
        {
            // Reports null as owner even though the constructor receives one.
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
                // A missing state is treated as an error here, not as "supported" or
                // "unsupported".
                IObjectState state = IECPLObject.ObjectState;
                if (state == null)
                    throw new BlockLogicException("Couldn't load iecpl support informatin business logic!!!");

                // The state is invalidated on every read before IsSupported is queried. The result
                // is negated, so true means not supported.
                state.Invalidate();
                return !state.IsSupported;
            }

            set
            {
                // Only null is accepted, as a refresh trigger rather than a stored value.
                if (value != null)
                    throw new InvalidOperationException("Propety adapter can not be set");

                // With subscribers, only the event is raised with EmptyUpdateArgs and the state is
                // left as is; without subscribers, the state is invalidated directly.
                if (this.m_PropertyChanged != null && this.m_PropertyChanged.GetInvocationList().Length > 0)
                    this.m_PropertyChanged(this, EmptyUpdateArgs);
                else
                {
                    this.IECPLObject.ObjectState.Invalidate();
                }
            }
        }

        bool IPropertyAdapter.ReadOnly
        {
            get { return true; }
        }

        /// <summary>
        /// Throws for every value, including the null that the PropertyValue setter accepts.
        /// </summary>
        void IPropertyAdapter.SetValueWithoutCommand(object value)
        {
            throw new InvalidOperationException("Propety adapter can not be set");
        }

        TypeConverter IPropertyAdapter.TypeConverter
        {
            // Converter and editor are looked up for bool, the declared property type.
            get { return TypeDescriptor.GetConverter(((IPropertyAdapter)this).PropertyType); }
        }

        object IPropertyAdapter.TypeEditor
        {
            get { return TypeDescriptor.GetEditor(((IPropertyAdapter)this).PropertyType, typeof(UITypeEditor)); }
        }

        #endregion

        #region IServiceProvider Members

        /// <summary>
        /// Returns null for every service type, including null.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            return null;
        }

        #endregion

        #region IPropertyAdapterExtend

        MultiLanguageString IPropertyAdapterExtend.Caption
        {
            get { return new MultiLanguageString(string.Empty); }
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
            // With no handlers this does nothing; null arguments are replaced by
            // VisualizationChangedUpdateArgs.
            if (m_PropertyChanged == null)
                return;

            m_PropertyChanged(this, (eventArgs == null) ? VisualizationChangedUpdateArgs : eventArgs);
        }

        bool IPropertyAdapterExtend.IsAccessValid(string accessPrefix)
        {
            // Exact, case-sensitive comparison against the current prefix.
            return m_AccessPrefix.Equals(accessPrefix, StringComparison.InvariantCulture);
        }

        bool IPropertyAdapterExtend.ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell message)
        {
            // Never reports a problem: message is always null and the result is always true.
            message = null;
            return true;
        }

        #endregion
    }
}
