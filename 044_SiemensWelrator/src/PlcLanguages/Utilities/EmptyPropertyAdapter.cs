/*
 * Read-only placeholder property adapter that exposes only a name: its value is an empty string of
 * type string, writes throw NotSupportedException, and it has no owner, type editor or services.
 * Change subscriptions are ignored. PropertyValue and ReadOnly are virtual, so a subclass can
 * supply a value or make the adapter writable.
 */
using Siemens.Automation.Basics.DataBinding;
using System;
using System.ComponentModel;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    public class EmptyPropertyAdapter : IPropertyAdapter, IServiceProvider
    {
        private readonly string m_PropertyName;

        public EmptyPropertyAdapter(string propertyName)
        {
            m_PropertyName = propertyName;
        }

        public virtual object PropertyValue
        {
            get
            {
                return string.Empty;
            }
            set
            {
                throw new NotSupportedException();
            }
        }
        public void SetValueWithoutCommand(object value)
        {
            throw new NotSupportedException();
        }

        public TypeConverter TypeConverter
        {
            get
            {
                // A new base TypeConverter is created on every access, so callers must not expect
                // the same instance twice.
                return new TypeConverter();
            }
        }

        public object TypeEditor
        {
            get
            {
                return null;
            }
        }

        public virtual bool ReadOnly
        {
            get
            {
                return true;
            }
        }

        public bool Browsable
        {
            get
            {
                return true;
            }
        }

        public bool Enable
        {
            get
            {
                return true;
            }
        }

        public string PropertyName
        {
            get
            {
                return m_PropertyName;
            }
        }

        public object PropertyOwner
        {
            get
            {
                return null;
            }
        }

        public Type PropertyType
        {
            get
            {
                return typeof(string);
            }
        }

        /// <summary>
        /// Handlers are neither stored nor raised, so subscribing never leads to a notification.
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
            }
            remove
            {
            }
        }

        /// <summary>
        /// Returns null for every requested service type.
        /// </summary>
        public object GetService(Type serviceType)
        {
            return null;
        }
    }
}
