using System;
using System.Collections;
using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Settings {

    /// <summary>
    /// Converter to be used with wrapped by-value custom controls.
    /// </summary>
    public class FramePropertyAdapter : IPropertyAdapter, IServiceProvider {

        private string m_PropertyName = string.Empty;

        private object m_PropertyValue;

        /// <summary>
        /// Decides both how values are parsed in the setter and which PropertyType is reported.
        /// </summary>
        private TypeConverter m_TypeConverter;
        /// <summary>
        /// Constructor taking a property name and a collection of standard values
        /// </summary>
        /// <param name="propertyname">Name of the property</param>
        /// <param name="standardvalues">Collection of standard values</param>
        public FramePropertyAdapter(string propertyname, ICollection standardvalues) {
            // A list of allowed strings gives a StringConverter subclass, so PropertyType reports
            // string.
            m_PropertyName = propertyname;
            m_TypeConverter = new PropertyTypeConverter(standardvalues);
        }

        /// <summary>
        /// Constructor taking a property name and a typeconverter
        /// </summary>
        /// <param name="propertyname">Name of the property</param>
        /// <param name="converter">Type converter</param>
        public FramePropertyAdapter(string propertyname, TypeConverter converter) {
            m_PropertyName = propertyname;
            m_TypeConverter = converter;
        }

        #region IPropertyAdapter implementation

        /// <summary>
        /// Gets whether the property is browsable
        /// </summary>
        public bool Browsable {
            get {
                return true;
            }
        }

        /// <summary>
        /// Gets whether the property is enabled
        /// </summary>
        public bool Enable {
            get {
                return true;
            }
        }

        /// <summary>
        /// Raised when the property has been changed
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

        /// <summary>
        /// Raises the PropertyChanged event with the given event arguments
        /// </summary>
        /// <param name="args">Event arguments</param>
        private void OnPropertyChanged(PropertyAdapterUpdateEventArgs args) {
           // Copied to a local so that a handler removed between the null check and the call
           // cannot cause a null dereference.
           EventHandler<PropertyAdapterUpdateEventArgs> handler = PropertyChanged;
            if(handler != null) {
                handler(this, args);
            }
        }

        /// <summary>
        /// Gets the name of the property
        /// </summary>
        public string PropertyName {
            get { return m_PropertyName; }
        }

        /// <summary>
        /// Gets the owner of the property
        /// </summary>
        public object PropertyOwner {
            get { return this; }
        }

        /// <summary>
        /// Gets the type of the property
        /// </summary>
        public virtual Type PropertyType {
            get {
                // Any StringConverter, including the private list converter, maps to string; every
                // other converter reports Int32.
                if(m_TypeConverter is StringConverter) {
                    return typeof(string);
                }

                return typeof(Int32);
            }
        }

        /// <summary>
        /// Gets or sets the value of the property
        /// </summary>
        public virtual object PropertyValue {
            get {
                return m_PropertyValue;
            }
            set {
                // The incoming raw value is compared with the stored converted value. The string
                // "10" never equals a stored int 10, so it is converted again and notified. The
                // first assignment always converts. A null value cannot be handled on either
                // branch.
                if(m_PropertyValue == null || !value.Equals(m_PropertyValue)) {
                    // If the converter cannot parse the text, it throws here; the stored value
                    // stays as it was and no event is raised.
                    m_PropertyValue = m_TypeConverter.ConvertFromString(value.ToString());
                    OnPropertyChanged(new PropertyAdapterUpdateEventArgs());
                } else {
                    // For any other converter, an equal value raises nothing.
                    if(value.Equals(m_PropertyValue) && m_TypeConverter is PropertyInt32PercentageConverter) {
                        // In this case, the property value has not changed, but if a property-converter is used, the suffix 
                        // is still misssed in TinyView. So (for example), if a value like "10" is set for zoom, the property value 
                        // will not change, because this already equals the previous value. Only the suffix "%" will be missed.
                        // That's why the following line is added. Even if the property value has not changed, it should be 
                        // notified that the property value has changed (PJ#51449).
                        OnPropertyChanged(new PropertyAdapterUpdateEventArgs()); 
                    }
                }
            }
        }

        /// <summary>
        /// Gets whether the property is read-only
        /// </summary>
        public bool ReadOnly {
            get {
                return false;
            }
        }

        /// <summary>
        /// Setting the value without creating a command is not supported
        /// </summary>
        /// <param name="value">Value of the property</param>
        public void SetValueWithoutCommand(object value) {
            // Always throws; values must be set through PropertyValue.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the associated <see cref="TypeConverter" />
        /// </summary>
        public TypeConverter TypeConverter {
            get { return m_TypeConverter; }
        }

        /// <summary>
        /// Gets the type editor for this property, which is always null
        /// </summary>
        public object TypeEditor {
            get { return null; }
        }

        /// <summary>
        /// Gets a service object of the given type or returns null.
        /// </summary>
        /// <param name="serviceType">Service type</param>
        /// <returns>The service object of the given type or null</returns>
        public object GetService(Type serviceType) {
            // This adapter offers no services, so every request gets null.
            return null;
        }
        #endregion

        /// <summary>
        /// Converter depending on a collection of standard values
        /// </summary>
        private class PropertyTypeConverter : StringConverter {

            /// <summary>
            /// Collection of standard values
            /// </summary>
            private readonly StandardValuesCollection m_Items;

            /// <summary>
            /// Constructor taking a collection of standard values
            /// </summary>
            /// <param name="standardvalues">Collection of standard values</param>
            public PropertyTypeConverter(ICollection standardvalues) {
                m_Items = new StandardValuesCollection(standardvalues);
            }

            /// <summary>
            /// Returns whether ther possible values are a complete list or simply suggestions
            /// </summary>
            /// <param name="context">Type descriptor context</param>
            /// <returns>Always true (Complete list)</returns>
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
                // Together with the exclusive flag below, only the listed strings are offered.
                // PropertyInt32Converter differs: it lets other numbers be typed.
                return true;
            }

            /// <summary>
            /// Returns whether the property has a fixed set of possible values
            /// </summary>
            /// <param name="context">Type descriptor context</param>
            /// <returns>Always true</returns>
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {
                return true;
            }

            /// <summary>
            /// Gets the list of standard values
            /// </summary>
            /// <param name="context">Type descriptor context</param>
            /// <returns>List of standard values</returns>
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
                return m_Items;
            }
        }
    }
}
