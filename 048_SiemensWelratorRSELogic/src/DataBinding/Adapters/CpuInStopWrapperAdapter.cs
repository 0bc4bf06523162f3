/*
 * Presents an existing settings adapter under the property name "CpuInStop" by forwarding
 * browsability, enable state, owner, type, value access, converter, editor, change subscriptions
 * and service lookups to the wrapped adapter. Only the name and ReadOnly are decided here, and
 * ReadOnly is the inverse of the forwarded Enable, so the cell locks whenever the wrapped adapter
 * is disabled. The wrapper keeps no state besides its reference to the wrapped adapter.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Rse.Interfaces.Logic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Enums;

namespace Siemens.Welrator.Rse.Logic.DataBinding.Adapters
{
    /// <summary>
    /// Property Adapter used for the instance "CpuInStop".
    /// </summary>
    public class CpuInStopWrapperAdapter : IPropertyAdapter, IServiceProvider
    {

        /// <summary>
        /// Must not be null: nothing here checks it, and every member dereferences it.
        /// </summary>
        private SettingsPropertyAdapterBase m_UnderlyingAdapter;

        internal CpuInStopWrapperAdapter(SettingsPropertyAdapterBase plcInStopAdapter)
        {
            this.m_UnderlyingAdapter = plcInStopAdapter;
        }

        public string PropertyName
        {
            get
            {
                return "CpuInStop";
            }
        }

        public bool ReadOnly
        {
            get { return !this.Enable; }
        }

        public bool Browsable
        {
            get { return this.m_UnderlyingAdapter.Browsable; }
        }

        public bool Enable
        {
            get { return this.m_UnderlyingAdapter.Enable; }
        }

        public object PropertyOwner
        {
            get
            {
                return this.m_UnderlyingAdapter.PropertyOwner;
            }

        }

        public Type PropertyType
        {
            get
            {
                return m_UnderlyingAdapter.PropertyType;
            }
        }

        /// <summary>
        /// Reads and writes go straight through, so any validation, undo or notification is
        /// whatever the wrapped adapter's PropertyValue does.
        /// </summary>
        public object PropertyValue
        {
            get
            {
                return this.m_UnderlyingAdapter.PropertyValue;
            }
            set
            {
                this.m_UnderlyingAdapter.PropertyValue = value;
            }
        }

        public void SetValueWithoutCommand(object value)
        {
            this.m_UnderlyingAdapter.SetValueWithoutCommand(value);
        }

        public TypeConverter TypeConverter
        {
            get { return this.m_UnderlyingAdapter.TypeConverter; }
        }

        public object TypeEditor
        {
            get { return this.m_UnderlyingAdapter.TypeEditor; }
        }

        /// <summary>
        /// Handlers are attached to the wrapped adapter's event; this wrapper never raises
        /// PropertyChanged itself.
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                this.m_UnderlyingAdapter.PropertyChanged += value;
            }
            remove
            {
                this.m_UnderlyingAdapter.PropertyChanged -= value;
            }
        }

        public object GetService(Type serviceType)
        {
            return this.m_UnderlyingAdapter.GetService(serviceType);
        }
    }
}
