/*
 * Exposes one boolean attribute of a class block as a property adapter for property grids and data
 * binding. Reads go through the owner's IECPL object, cast to IClassBlock and queried as an
 * expando attribute, and only two attribute names can yield true. Writes go through the working
 * context's command processor, while SetValueWithoutCommand writes straight to the object.
 * Read-only state combines the constructor flag with the owner's context. IsAccessValid decides
 * which access prefixes address this adapter, built from m_AccessPrefix and the optional
 * attribute-set type.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Automation.Basics;
using System.Drawing.Design;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Adapter for readonly properties of the class 
    /// <see cref="Siemens.Welrator.PlcLanguages.BlockLogic.ClassBlock"/>
    /// which are not part of the <see cref="Siemens.Welrator.PlcLanguages.BlockLogic.IClassAttributes"/>
    /// atribute sets like
    /// </summary>
    internal sealed class PropertyAdapterClassBlockAttributes : IPropertyAdapterExtend, IPropertyValidateValue, IPropertyDefaultValue
    {
        //
        // Fields
        //

        private readonly ICoreObject m_PropertyOwner;
        /// <summary>
        /// Used both to pick the expando attribute that is read and as the key for direct writes in
        /// SetValueWithoutCommand.
        /// </summary>
        private readonly string m_PropertyName;
        /// <summary>
        /// Optional; when null, IsAccessValid matches only the bare access prefix.
        /// </summary>
        private readonly Type m_AttributeSetType;
        private readonly bool m_ReadOnly;
        /// <summary>
        /// Backing delegate for PropertyChanged, invoked only from FirePropertyChangedEvent.
        /// </summary>
        private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;
        /// <summary>
        /// Base of the access path compared in IsAccessValid; it can be replaced through the
        /// AccessPrefix setter, which changes which prefixes are accepted.
        /// </summary>
        private string m_AccessPrefix = "PlcLanguages.BlockLogic.ClassBlock";


        //
        // Constructors
        //
        /// <summary>
        /// Instanciates new PropertyAdapterClassBlockAttributes
        /// </summary>
        /// <param name="propertyOwner">Owning CoreObject</param>        
        /// <param name="propertyName">Name of property</param>
        /// <param name="readOnly">Shows if property is read only</param>
        public PropertyAdapterClassBlockAttributes(ICoreObject propertyOwner, Type attributeSetType, string propertyName, bool readOnly)
        {
            // attributeSetType is deliberately not checked, since null is a valid value that
            // narrows IsAccessValid to the bare prefix.
            if (propertyOwner == null)
            {
                throw new ArgumentNullException("propertyOwner");
            }

            // Empty names are rejected with the same exception type as null ones.
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }

            m_PropertyOwner = propertyOwner;
            m_AttributeSetType = attributeSetType;
            m_PropertyName = propertyName;
            m_ReadOnly = readOnly;
        }


        //
        // Properties
        //

        private IIECPLObject IECPLObject
        {
            get
            {
                // Resolved again on every access rather than cached, so it always reflects the
                // owner's current IECPL object.
                return IecplUtilities.GetIECPLObject(m_PropertyOwner);
            }
        }


        private IClassBlock ClassBlock
        {
            get
            {
                // Hard cast: an owner whose IECPL object is not an IClassBlock throws
                // InvalidCastException on any read through this property.
                return (IClassBlock)IECPLObject;
            }
        }

        private IWorkingContext WorkingContext
        {
            get
            {
                return m_PropertyOwner.GetWorkingContext();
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

        /// <summary>
        /// Gets the name of the property for which this property adapter exists.
        /// </summary>
        public string PropertyName
        {
            get
            {
                return m_PropertyName;
            }
        }


        /// <summary>
        /// Gets the element which owns the property for which this
        /// property adapter exists
        /// </summary>
        public object PropertyOwner
        {
            get
            {
                return m_PropertyOwner;
            }
        }


        /// <summary>
        /// returns the property type
        /// </summary>
        public Type PropertyType
        {
            get
            {
                // Fixed to bool whatever the property name, which also makes TypeConverter return
                // the boolean converter.
                return typeof(System.Boolean);
            }
        }


        /// <summary>
        /// Gets or sets the contained property's value
        /// </summary>
        public object PropertyValue
        {
            get
            {
                //for local blocks some class attributes shall not be accessible
                if ((m_PropertyName == "IecCheck") || (m_PropertyName == "SetEnoFlagAutomatically"))
                {
                    object attributeResult = ((IExpandoAttributeAccess)this.ClassBlock).GetExpandoBlockAttribute(m_PropertyName);
                    // A result that is not a bool, such as null for an attribute that is absent,
                    // falls through to false like any other property name.
                    if (attributeResult is bool)
                    {
                        return attributeResult;
                    }
                }
                return false;
            }

            set
            {
                // The write becomes a command on the working context's command processor instead
                // of touching the object directly.
                ICommandProcessor commandProcessor = this.WorkingContext.GetCommonService<ICommandProcessor>();
                commandProcessor.ExecuteSetPropertyCommand(this, value);
            }
        }



        /// <summary>
        /// Returns whether a property is read only withour respecting parent or environment read only
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                // A constructor flag of true wins outright; otherwise a read-only owner context
                // still makes the property read-only.
                bool isReadOnly = m_ReadOnly;
                if (!isReadOnly)
                {
                    if (m_PropertyOwner.Context.IsReadOnly)
                    {
                        return true;
                    }
                }

                return isReadOnly;
            }
        }

        public TypeConverter TypeConverter
        {
            get
            {
                return TypeDescriptor.GetConverter(((IPropertyAdapter)this).PropertyType);
            }
        }

        public Object TypeEditor
        {
            get
            {
                return null;
            }
        }

        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                m_PropertyChanged += value;
            }

            remove
            {
                m_PropertyChanged -= value;
            }
        }

        public void SetValueWithoutCommand(object value)
        {
            ((IPropertyDirectAccess)IECPLObject).SetValueWithoutCommand(m_PropertyName, value);
        }


        /// <summary>
        /// Returns a service object, for example a <see cref="IPropertyAdapter">IPropertyAdapter</see>.
        /// </summary>
        /// <param name="serviceType">The requested service type.</param>
        /// <returns>An instance of the service type or null.</returns>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyAdapter))
            {
                // The adapter itself answers for each of the three interfaces it implements; any
                // other type gives null.
                return this;
            }
            else if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }

            else if (serviceType == typeof(IPropertyDefaultValue))
            {
                return this;
            }
            else
            {
                return null;
            }
        }



        MultiLanguageString IPropertyAdapterExtend.Caption
        {
            get
            {
                return new MultiLanguageString("");
            }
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
            if (m_PropertyChanged == null)
                return;

            // When no arguments are passed, the shared visualization-changed arguments are used;
            // nothing fires while no handler is subscribed.
            PropertyAdapterUpdateEventArgs args = (eventArgs == null ? PropertyAdapterCommon.VisualizationChangedUpdateArgs : eventArgs);
            m_PropertyChanged(this, args);
        }

        bool IPropertyAdapterExtend.IsAccessValid(string accessPrefix)
        {
            // Example: for an attribute-set type with Name Flags and FullName A.Flags, the
            // accepted prefixes are PlcLanguages.BlockLogic.ClassBlock.Flags and A.Flags; with no
            // type only PlcLanguages.BlockLogic.ClassBlock matches.
            string prefixCombination = m_AccessPrefix;

            if (m_AttributeSetType != null)
                prefixCombination = prefixCombination + "." + m_AttributeSetType.Name;

            if (prefixCombination.CompareTo(accessPrefix) == 0)
            {
                return true;
            }
            //local blocks not capable to use BRIVOBEX so no check of OldPrefix here
            //old accesss - some documents, e.g. in OFM use it as a main prefix
            if (m_AttributeSetType == null)
                return false;

            // Second chance: the attribute-set type's full name on its own is also accepted as a
            // prefix.
            prefixCombination = m_AttributeSetType.FullName;
            if (prefixCombination.CompareTo(accessPrefix) == 0)
            {
                return true;
            }
            return false;
        }


        bool IPropertyAdapterExtend.ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell message)
        {
            // Compile-time validation always passes and produces no message.
            message = null;
            return true;
        }

        public bool ValidateValue(Object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Every input is accepted; the error info is set to Success and its description is
            // left as it was.
            SetErrorInfo(errorInfo, ErrorState.Success);
            return true;
        }

        public bool IsDefaultValue
        {
            get
            {
                // The default is false, so the property counts as default whenever the getter
                // yields false, including for names the getter never reads.
                bool isDefaultValue = !((bool)this.PropertyValue);
                return isDefaultValue;
            }
        }

        private static void SetErrorInfo(IErrorInfo errInfo, ErrorState errState, string errDescr = null)
        {
            // The description is overwritten only when one is passed; with the optional parameter
            // left null the previous text remains.
            errInfo.ErrorState = errState;
            if (errDescr != null)
            {
                errInfo.ErrorDescription = errDescr;
            }
        }

    }
}
