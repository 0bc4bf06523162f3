/*
 * Wraps another property adapter so that it can be registered in a container under a given name,
 * while its value, type metadata, error state and service lookups all come from the wrapped
 * adapter. The container and name are either passed in explicitly or copied from a wrapped
 * PropertyAdapterBase. Error members read OK and null, and ignore writes, when the wrapped adapter
 * is not an IErrorInfo. The read-only subclass differs only by reporting ReadOnly as true.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Toolbox
{
    /// <summary>
    /// Property adapter basis class which wraps a standard <see cref="IPropertyAdapter"/> instance.
    /// </summary>
    [ExcludeFromCodeCoverage] // throwing / null tests
    internal class ProperyAdapterWrapper : PropertyAdapterBase
    {
        private readonly UiObjectAdapterBase m_Container;
        private readonly string m_PropertyName;
        private readonly IPropertyAdapter m_WrappedAdapter;

        /// <summary>
        /// Used by the container's Add(string, IPropertyAdapter) to give an arbitrary adapter a
        /// container and key. Every argument is required, and a name for which IsEmpty() is true
        /// throws ArgumentNullException like the null checks.
        /// </summary>
        public ProperyAdapterWrapper(UiObjectAdapterBase container, string propertyName, IPropertyAdapter wrappedAdapter)
        {
            if (null == container)
            {
                throw new ArgumentNullException("container");
            }

            if (propertyName.IsEmpty())
            {
                throw new ArgumentNullException("propertyName");
            }

            if (null == wrappedAdapter)
            {
                throw new ArgumentNullException("wrappedAdapter");
            }

            this.m_Container = container;
            this.m_PropertyName = propertyName;
            this.m_WrappedAdapter = wrappedAdapter;
        }

        /// <summary>
        /// Takes the container and name from the wrapped adapter, so the wrapper is keyed exactly
        /// like the adapter it wraps.
        /// </summary>
        public ProperyAdapterWrapper(PropertyAdapterBase wrappedAdapter)
        {
            if (null == wrappedAdapter)
            {
                throw new ArgumentNullException("wrappedAdapter");
            }

            this.m_Container = wrappedAdapter.UiObjectAdapterBase;
            this.m_PropertyName = wrappedAdapter.PropertyNameString;
            this.m_WrappedAdapter = wrappedAdapter;
        }

        #region PropertyAdapterBase overrides

        public override UiObjectAdapterBase UiObjectAdapterBase
        {
            get { return this.m_Container; }
        }

        public override string PropertyNameString
        {
            get { return this.m_PropertyName; }
        }

        public override object PropertyValue
        {
            get { return this.m_WrappedAdapter.PropertyValue; }
            // Goes through the IPropertyAdapter interface. For a wrapped PropertyAdapterBase, that
            // explicit setter runs a set-property command through its container and, on success,
            // fires that adapter's PropertyChanged, instead of assigning the value directly.
            set
            {
                this.m_WrappedAdapter.PropertyValue = value;
            }
        }

        public override bool ReadOnly
        {
            get { return this.m_WrappedAdapter.ReadOnly; }
        }
        public override System.ComponentModel.TypeConverter TypeConverter
        {
            get { return this.m_WrappedAdapter.TypeConverter; }
        }

        public override object TypeEditor
        {
            get { return this.m_WrappedAdapter.TypeEditor; }
        }

        public override Type PropertyType
        {
            get { return this.m_WrappedAdapter.PropertyType; }
        }

        public override bool Browsable
        {
            get { return this.m_WrappedAdapter.Browsable; }
        }

        public override bool Enable
        {
            get { return this.m_WrappedAdapter.Enable; }
        }

        #endregion PropertyAdapterBase overrides

        #region PropertyAdapterExtension members

        /// <summary>
        /// Falls back to ErrorState.OK when the wrapped adapter does not implement IErrorInfo, and
        /// writes are then dropped.
        /// </summary>
        public override ErrorState ErrorState
        {
            get { return (this.m_WrappedAdapter as IErrorInfo)?.ErrorState ?? ErrorState.OK; }
            set
            {
                var errorInfo = this.m_WrappedAdapter as IErrorInfo;
                if (null != errorInfo)
                {
                    errorInfo.ErrorState = value;
                }
            }
        }

        /// <summary>
        /// Null when the wrapped adapter has no IErrorInfo; writes are then dropped as for
        /// ErrorState.
        /// </summary>
        public override string ErrorDescription
        {
            get { return (this.m_WrappedAdapter as IErrorInfo)?.ErrorDescription; }
            set
            {
                var errorInfo = this.m_WrappedAdapter as IErrorInfo;
                if (null != errorInfo)
                {
                    errorInfo.ErrorDescription = value;
                }
            }
        }

        /// <summary>
        /// Lookups go only to the wrapped adapter, so the base class's own prompt-text and
        /// validation services are not returned from here. The cast throws InvalidCastException if
        /// the wrapped adapter is not an IServiceProvider.
        /// </summary>
        public override object GetService(System.Type serviceType)
        {
            return ((IServiceProvider)this.m_WrappedAdapter).GetService(serviceType);
        }

        #endregion PropertyAdapterExtension members
    }


    /// <summary>
    /// Simple read only proxy for an <see cref="IPropertyAdapter"/>.
    /// </summary>
    [ExcludeFromCodeCoverage] // throwing / null tests
    [System.Diagnostics.DebuggerDisplay("RO={m_WrappedAdapter}")]
    internal sealed class ReadonlyProperyAdapter : ProperyAdapterWrapper
    {
        public ReadonlyProperyAdapter(PropertyAdapterBase wrappedAdapter) : base(wrappedAdapter)
        {
        }

        /// <summary>
        /// Reports true whatever the wrapped adapter says.
        /// </summary>
        public override bool ReadOnly
        {
            get { return true; }
        }
    }
}
