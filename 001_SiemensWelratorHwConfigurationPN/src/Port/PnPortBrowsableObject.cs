using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Port
{
    /// <summary>
    /// Class to wrap a text so it can be reated as a browsable object
    /// </summary>
    class PnPortBrowsableObject : IBrowsable, IPropertyContainer, IBrowsableTypeInfo, IServiceProvider
    {
        /// <summary>
        /// The text
        /// </summary>
        MultiLanguageString m_Text;

        /// <summary>
        /// Initializes a new instance of the <see cref="PnPortBrowsableObject"/> class. 
        /// </summary>
        /// <param name="text">The text to be wrapped.</param>
        public PnPortBrowsableObject(MultiLanguageString text)
        {
            // Null is rejected because ToString and the Name property both read the text.
            m_Text = text ?? throw new ArgumentNullException("text");
        }

        #region IBrowsable Members

        /// <summary>
        /// The object serves as its own type info.
        /// </summary>
        public IBrowsableTypeInfo GetBrowsableType()
        {
            return this;
        }

        public IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            // There are no related objects, so this entry has no children when browsed.
            return null;
        }

        public bool IsDeleted
        {
            get
            {
                return false;
            }
        }

        public bool IsLink
        {
            get
            {
                return false;
            }
        }

        public bool SupportsMultiRelationQuery
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region IBrowsableTypeInfo Members

        public IBrowsableTypeInfo[] GetBaseTypes()
        {
            return new IBrowsableTypeInfo[0];
        }

        public Automation.Basics.ImageResource GetIcon()
        {
            return null;
        }

        public MultiLanguageString GetLocalizedAttributeName(string attributeName)
        {
            return null;
        }

        public MultiLanguageString GetLocalizedTypeName(bool plural)
        {
            return null;
        }

        public string GetNameOfNameAttribute()
        {
            // This must match the single entry in Properties and the key accepted by the indexer.
            return "Name";
        }

        public string TypeName
        {
            get
            {
                // A fixed type name shared by every entry that stands for an empty partner port.
                return "PNFunctions.EmptyPartnerPort";
            }
        }

        #endregion

        #region IPropertyContainer Members

        event EventHandler IPropertyContainer.ObjectChanged
        {
            // The text never changes, so handlers are ignored and the event is never raised.
            add { }
            remove { }
        }

        public IList<string> Properties
        {
            get
            {
                // A new list is returned on each call, so a caller's changes never reach this
                // object.
                return new List<string>(new string[] { "Name" });
            }
        }

        public IPropertyAdapter this[string name]
        {
            get
            {
                if (name == "Name")
                {
                    // A new adapter is created on each access. It holds the wrapped text and
                    // converts it to a string.
                    SimplePropertyAdapter propertyAdapter = new SimplePropertyAdapter("Name", typeof(MultiLanguageString));
                    {
                        propertyAdapter.PropertyValue = m_Text;
                        propertyAdapter.TypeConverter = new MultiLangaugeStringTypeConverter();
                    }
                    return propertyAdapter;
                }

                // Any name other than "Name" yields null.
                return null;
            }
        }

        #endregion

        #region IServiceProvider interface
        /// <summary>
        /// Gets the service object of the specified type
        /// </summary>
        /// <param name="serviceType">An object that specifies the type of service object to get.</param>
        /// <returns>A service object of type serviceType or null if there is no service object available</returns>
        public object GetService(Type serviceType)
        {
            if (serviceType == null)
                return null;

            // This returns the object for any interface or base type it satisfies, such as
            // IBrowsable or object.
            if (serviceType.IsInstanceOfType(this))
                return this;

            return null;
        }

        #endregion

        public override string ToString()
        {
            return m_Text.ToString();
        }
        /// <summary>
        /// Conerter class to get string representation of m_Text .
        /// </summary>
        public class MultiLangaugeStringTypeConverter : StringConverter
        {
            /// <summary>
            /// Determines whether this instance can convert to the given type.
            /// </summary>
            /// <returns><c>true</c> if this instance can convert to the given type; otherwise, <c>false</c>.</returns>
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                // Conversion is offered only to string and MultiLanguageString.
                if (destinationType == typeof(String) || destinationType == typeof(MultiLanguageString))
                    return true;

                return false;
            }

            /// <summary>
            /// Converts the given value object to the specified type, using the arguments.
            /// </summary>
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (value == null)
                    return null;

                // A value that already has the requested type is passed through unchanged.
                if (value.GetType() == destinationType)
                {
                    return value;
                }
                if (destinationType == typeof(String) && value.GetType() == typeof(MultiLanguageString))
                {
                    return value.ToString();
                }
                // Every other pairing is left to the StringConverter base.
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
