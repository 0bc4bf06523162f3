/*
 * Exposes a fixed, read-only string as the member "Name" property adapter. The value comes from
 * the constructor, where it defaults to an empty string, and is returned unchanged as
 * PropertyValue. Any write throws NotSupportedException, through the setter or
 * SetValueWithoutCommand. Subscribing to PropertyChanged also throws, while unsubscribing is
 * accepted silently. GetService returns the adapter only when asked for exactly IPropertyAdapter.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System;
    using Siemens.Automation.Basics;
    using System.ComponentModel;
    using Siemens.Automation.Basics.DataBinding;

    /// <summary>
    /// Extension name property adapter.
    /// </summary>
    internal class NamePropertyAdapter : IPropertyAdapter, IServiceProvider
    {
        /// <summary>
        /// Set once in the constructor and never changed, which is why ReadOnly can always report
        /// true.
        /// </summary>
        private readonly string m_ExtendedName;

        public NamePropertyAdapter(string extendedName = "")
        {
            this.m_ExtendedName = extendedName;

        }

        #region IPropertyAdapter members
        bool IPropertyAdapter.Browsable
        {
            get
            {
                return true;
            }
        }
        bool IPropertyAdapter.Enable
        {
            get
            {
                return true;
            }
        }
        string IPropertyAdapter.PropertyName
        {
            get
            {
                return OpennessStringDefs.NamePropertyAdapter;
            }
        }
        /// <summary>
        /// There is no owner object behind this value.
        /// </summary>
        object IPropertyAdapter.PropertyOwner
        {
            get
            {
                return null;
            }
        }
        Type IPropertyAdapter.PropertyType
        {
            get
            {
                return typeof(string);
            }
        }
        object IPropertyAdapter.PropertyValue
        {
            get
            {
                return this.m_ExtendedName;
            }
            set
            {
                throw new NotSupportedException();
            }
        }
        bool IPropertyAdapter.ReadOnly
        {
            get
            {
                return true;
            }
        }
        TypeConverter IPropertyAdapter.TypeConverter
        {
            get
            {
                return null;
            }
        }
        object IPropertyAdapter.TypeEditor
        {
            get
            {
                return null;
            }
        }
        /// <summary>
        /// Adding a handler throws, so no listener is ever registered; removing a handler therefore
        /// has nothing to do.
        /// </summary>
        event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
        {
            add
            {
                throw new NotSupportedException();
            }
            remove
            {
            }
        }
        /// <summary>
        /// Uses an exact type comparison, so requests for any other type, including other
        /// implemented interfaces, return null.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyAdapter))
            {
                return this;
            }
            return null;
        }
        void IPropertyAdapter.SetValueWithoutCommand(object value)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
