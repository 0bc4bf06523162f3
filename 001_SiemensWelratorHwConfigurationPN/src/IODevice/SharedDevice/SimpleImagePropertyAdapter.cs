/*
 * Holds a single Image value under a fixed name and serves as its own TypeConverter. PropertyValue
 * accepts only Image instances or null, ignores any other value, and raises PropertyChanged only
 * when the stored reference changes. SetValueWithoutCommand goes through that same setter. The
 * adapter is never browsable and always enabled, and it is read-only only as set in the
 * constructor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice
{
    /// <summary>
    /// A simple Image PA with very limited functionality
    /// </summary>
    internal class SimpleImagePropertyAdapter : TypeConverter, IPropertyAdapter, IServiceProvider
    {
        private object m_Value;
        private string m_Name;
        /// <summary>
        /// Fixed at construction; nothing changes it afterwards.
        /// </summary>
        private bool m_ReadOnly;

        public SimpleImagePropertyAdapter(string name, bool readOnly)
            : base()
        {
            m_Name = name;
            m_ReadOnly = readOnly;
        }

        #region IPropertyAdapter Members

        public bool Browsable
        {
            get { return false; }
        }

        public bool Enable
        {
            get { return true; }
        }

        public event System.EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

        public string PropertyName
        {
            get { return m_Name; }
        }

        public object PropertyOwner
        {
            get { return null; }
        }

        public Type PropertyType
        {
            get { return typeof(Image); }
        }

        public object PropertyValue
        {
            get => m_Value;
            set
            {
                if (value is Image || value == null)
                {
                    // This is a reference comparison: assigning the same Image instance again
                    // raises no event, while a different instance with identical content does.
                    if (value != m_Value)
                    {
                        m_Value = value;
                        PropertyChanged?.Invoke(this, new PropertyAdapterUpdateEventArgs());
                    }
                }
            }
        }

        public bool ReadOnly
        {
            get { return m_ReadOnly; }
        }

        public void SetValueWithoutCommand(object value)
        {
            // Goes through the setter, so the type filter and the change event apply here too.
            PropertyValue = value;
        }

        public TypeConverter TypeConverter
        {
            get { return this; }
        }

        public object TypeEditor
        {
            get { return null; }
        }

        #endregion

        #region IServiceProvider Members

        /// <summary>
        /// Offers no services; every requested type returns null.
        /// </summary>
        public object GetService(Type serviceType)
        {
            return null;
        }

        #endregion

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Image is the only supported target type.
            if (destinationType == typeof(Image))
                return true;
            else
                return false;
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // Passes an Image through unchanged; any other value or target type yields null rather
            // than throwing.
            if (destinationType == typeof(Image) && value is Image)
                return value;
            else
                return null;
        }
    }
}
