/*
 * Decorates an existing property adapter with the full name of an Openness enum type. Every
 * property read, value write and SetValueWithoutCommand call is forwarded to the wrapped adapter.
 * Service lookups return this wrapper for IOpennessEnumSupport and defer to the wrapped adapter
 * for every other type.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.Openness;
using Siemens.Automation.Basics.DataBinding;
using System.ComponentModel;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Automation.Basics.GenericLog;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Openness
{
    internal class OpennessEnumPropertyAdapter : IPropertyAdapter, IServiceProvider, IOpennessEnumSupport
    {
        public OpennessEnumPropertyAdapter(IPropertyAdapter internalThinPropertyAdapter, string enumName)
        {
            m_InternalThinPropertyAdapter = internalThinPropertyAdapter;
            m_EnumFullName = enumName;
        }

        public string EnumFullName => m_EnumFullName;

        public bool Browsable => m_InternalThinPropertyAdapter.Browsable;

        public bool Enable => m_InternalThinPropertyAdapter.Enable;

        /// <summary>
        /// Handlers added here are dropped, so subscribers never receive change events through this
        /// wrapper, even if the wrapped adapter raises them.
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add { }
            remove { }
        }

        public string PropertyName => m_InternalThinPropertyAdapter.PropertyName;

        public object PropertyOwner => m_InternalThinPropertyAdapter.PropertyOwner;

        public Type PropertyType => m_InternalThinPropertyAdapter.PropertyType;

        public object PropertyValue { get => m_InternalThinPropertyAdapter.PropertyValue;
            set => m_InternalThinPropertyAdapter.PropertyValue = value; }

        public bool ReadOnly => m_InternalThinPropertyAdapter.ReadOnly;

        public void SetValueWithoutCommand(object value)
        {
            m_InternalThinPropertyAdapter.SetValueWithoutCommand(value);
        }

        public TypeConverter TypeConverter => m_InternalThinPropertyAdapter.TypeConverter;

        public object TypeEditor => m_InternalThinPropertyAdapter.TypeEditor;

        /// <summary>
        /// The wrapped adapter must also implement IServiceProvider; otherwise the cast throws
        /// InvalidCastException for every service type except IOpennessEnumSupport.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IOpennessEnumSupport))
            {
                return this;
            }
            return ((IServiceProvider)m_InternalThinPropertyAdapter).GetService(serviceType);
        }

        #region Private fields

        private readonly IPropertyAdapter m_InternalThinPropertyAdapter;

        private readonly string m_EnumFullName;

        #endregion
    }
}
