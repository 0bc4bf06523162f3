/*
 * Exposes the fail-safe compliance flag of a PLC data type as a boolean dynamic attribute for
 * Openness data exchange and property handling. Reads and writes go straight to the owner's
 * IFailSafe attribute set, and setting true is allowed only when fail-safe support is installed
 * for the owner's target. The attribute's full name joins the fixed access prefix and property
 * name, and Access decides read-only state by looking that name up in the owner's property
 * container. The class serves itself as the services it implements; its type converter is injected
 * later through SetTypeConverter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Openness.ObjectModel.DataExchange;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Blocks.DOL.Openness;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
using Siemens.Welrator.Compile;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    class PropertyAdapterIsFailsafeCompliantOpns : IPropertyAdapter, IDynamicAttribute, IAttributeSimple, IAttributePropertyAdapter, IAttribute, IAttributeReadAccess, IAttributeWriteAccess, ISimpleTypes, IAttributeServiceProvider, IAttributeDataExchangeService, IAttributeService, IDataExchangeTypeConverter, IPropertyDefaultValue
    {
        /// <summary>
        /// Name and prefix are fixed here, so every instance publishes the same attribute name for
        /// its owner.
        /// </summary>
        public PropertyAdapterIsFailsafeCompliantOpns(ICoreObject propertyOwner)
        {
            if (propertyOwner == null)
            {
                throw new ArgumentNullException("propertyOwner");
            }

            this.m_PropertyOwner = propertyOwner;
            this.m_PropertyName = "IsFailsafeCompliant";
            this.m_AccessPrefix = "PlcLanguages.BlockLogic.PLCDatatype";
        }

        protected IWorkingContext WorkingContext 
        { 
            get
            {
                // Resolved from the owner on each access rather than stored.
                return this.m_PropertyOwner.GetWorkingContext();
            }
        }

		#region IPropertyAdapter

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
                return false;
			}
		}

		public string PropertyName
		{
			get
			{
                return this.m_PropertyName;
			}
		}

		public object PropertyOwner
		{
			get
			{
                return this.m_PropertyOwner;
			}
		}

		public Type PropertyType
		{
			get
			{
                return typeof(bool);
			}
		}

		public object PropertyValue
        {
            get
            {
                // Read live from the owner's IFailSafe attribute set; the adapter caches nothing.
                return m_PropertyOwner.GetAttributeSet<IFailSafe>().IsFailsafeCompliant;
            }

            set
            {
                // True is applied only when fail-safe support is installed; otherwise a
                // UserException is thrown. Setting false clears the flag. A non-bool value throws
                // InvalidCastException.
                if ((bool)value)
                {
                    if (OpnsUtilities.IsFailSafeInstalled(IecplUtilities.GetTargetInfo(m_PropertyOwner)))
                    {
                        this.m_PropertyOwner.GetAttributeSet<IFailSafe>().IsFailsafeCompliant = (bool)value;
                    }
                    else
                    {
                        throw new UserException("FeedbackOpenness", "Openness_Fbk_WrongIsFailsafeCompliant");
                    }
                }
                else
                {
                    this.m_PropertyOwner.GetAttributeSet<IFailSafe>().IsFailsafeCompliant = false;
                }
            }
        }

        public bool ReadOnly
		{
			get
			{
                return false;
			}
		}

		public TypeConverter TypeConverter
		{
			get
			{
                // Null until SetTypeConverter has been called.
                return this.m_TypeConverter;
			}
		}

		public object TypeEditor
		{
			get
			{
                return null;
			}
		}

		public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

        protected void CommonFirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs)
        {
            // Raises PropertyChanged with arguments supplied by the caller, and skips the call
            // when there are no subscribers.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, eventArgs);
            }
        }

		public object GetService(Type serviceType)
		{
            // Only these two service types return the adapter; the generic
            // IAttributeServiceProvider.GetService below behaves differently, returning it for any
            // type it implements and throwing otherwise.
            if (serviceType == typeof(IPropertyAdapter) || serviceType == typeof(IPropertyDefaultValue))
            {
                return this;
            }

			return null;
		}

		public void SetValueWithoutCommand(object value)
		{
            // Goes through the normal setter, so the fail-safe installation check and its
            // UserException apply here too.
            this.PropertyValue = value;
		}

		#endregion IPropertyAdapter

		#region IDynamicAttribute

        /// <summary>
        /// Gets the name of the with prefix.
        /// </summary>
        /// <value>The name of the with prefix.</value>
        public string DynamicAttributeNameWithPrefix 
        {
            get
            {
                // Example: the prefix and name set in the constructor give
                // "PlcLanguages.BlockLogic.PLCDatatype.IsFailsafeCompliant".
                return this.m_AccessPrefix + '.' + this.m_PropertyName;
            }
        }

		#endregion IDynamicAttribute

		#region IPropertyAdapterExtend

        /// <summary>
        /// Gets the name of the property adapter. This name has to be the same as in the property container.
        /// </summary>
        public string PropertyAdapterName
        {
            get
            {
                // The same string as DynamicAttributeNameWithPrefix, which Access also uses as the
                // property container key.
                return DynamicAttributeNameWithPrefix;
            }
        }

        /// <summary>
        /// Determines whether an attribute value is only up to date for default value (default) 
		/// or always (non default) if the parent object is read.
        /// </summary>
        public bool IsDefaultValue
        {
            get
            {
                // False counts as the default, so the attribute is at its default exactly when the
                // flag is not set; the value is read live each time.
                return !(bool)PropertyValue;
            }
		}

		#endregion IPropertyAdapterExtend

		#region IAttributeSimple

        /// <summary>
        /// Gets the attribute name.
        /// </summary>
        /// <value>The attribute name.</value>
        public string Name
        {
            get
            {
                return this.m_PropertyName;
            }
        }

		#endregion IAttributeSimple

		#region IAttributeReadAccess

        /// <summary>
        /// Gets the publication provider which has to be used for reading the attribute.
        /// </summary>
        public IPublicationProvider ReadPublicationProvider
        {
            get
            {
                // Reads use the published data exchange provider while writes use the system one,
                // so read and write are published through different providers.
                return  PublicationProvider.PublishedDataExchange;
            }
        }

		#endregion 

		#region IAttributeWriteAccess

        /// <summary>
        /// Gets the publication provider which has to be used for writing the attribute.
        /// </summary>
        public IPublicationProvider WritePublicationProvider
        {
            get
            {
                return PublicationProvider.SystemDataExchange; 
            }
        }

		#endregion 

		#region ISimpleTypes

        /// <summary>
        /// Contains the list of primitive types.
        /// </summary>
        public IEnumerable<Type> SimpleTypes
        {
            get
            {
                // A one-element array holding bool, built anew on each access.
                return new Type[] { PropertyType };
            }
        }

		#endregion 

		#region IAttributeDataExchangeService

        /// <summary>
        /// Is the attribute dynamic.
        /// </summary>
        /// <param name="attributeName">The attribute name.</param>
        /// <returns>True if the attribute is dynamic else false.</returns>
        public bool IsDynamicAttribute(string attributeName)
        {
            // Every attribute name counts as dynamic; the argument is not inspected.
            return true;
        }

		#endregion 

		#region IAttributeSimpleTypes

        /// <summary>
        /// Gets the access.
        /// </summary>
        /// <value>The access.</value>
        public DataExchangeAttributeAccess Access
        {
            get
            {
                // This local hides the property of the same name; it holds the prefixed attribute
                // name used as the container key.
                string PropertyAdapterName = this.PropertyAdapterName;
                bool isReadOnly = false;

                // A missing property container leaves the attribute read-write, while a container
                // that has no entry under this name throws BlockLogicException.
                var propertyContainer = IecplUtilities.GetIECPLObject(m_PropertyOwner).GetService<IPropertyContainer>();
                if (propertyContainer != null && PropertyAdapterName != null)
                {
                    var propertyAdapter = propertyContainer[PropertyAdapterName];
                    if (propertyAdapter == null)
                    {
                        throw new BlockLogicException("Error getting PropertyAdapter '" + PropertyAdapterName + "' from CoreObject of Type '" + IecplUtilities.GetIECPLObject(m_PropertyOwner).GetType() + "'!");
                    }
                    // Read-only state comes from whatever adapter the container holds under this
                    // name, not from this instance's ReadOnly, which always returns false.
                    isReadOnly = propertyAdapter.ReadOnly;
                }

                if (isReadOnly)
                {
                    return DataExchangeAttributeAccess.ReadOnly;
                }

                return DataExchangeAttributeAccess.ReadWrite;
            }
        }

		#endregion 

		#region IDataExchangeTypeConverter

        public void SetTypeConverter(TypeConverter typeConverter)
        {
            this.m_TypeConverter = typeConverter;
        }

        #endregion

		#region "Explicit Implementation"
		#region IAttributeServiceProvider

        /// <summary>
        /// Gets the service.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns>Service like IAttributeTypeConverter and IPropertyAdapter</returns>
        T IAttributeServiceProvider.GetService<T>() 
        {
            // Returns the adapter itself for any T it implements, such as IPropertyAdapter or
            // IDataExchangeTypeConverter; any other T throws NotSupportedException naming the
            // type.
            T result = this as T;

            if (result == null)
            {
                throw new NotSupportedException(string.Format("Service '{0}' not supported.", typeof(T)));
            }

            return result;
        }

		#endregion 

		#endregion 

        private readonly ICoreObject m_PropertyOwner;
        private readonly string m_PropertyName;
        private readonly string m_AccessPrefix;
        /// <summary>
        /// Not readonly, because the converter is injected after construction.
        /// </summary>
        private TypeConverter m_TypeConverter;

    }
}
