using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Hidden, always read-only adapter that exposes the icon of a class instance data block as an
    /// ImageResource. Writes through PropertyValue or SetValueWithoutCommand change nothing.
    /// </summary>
    internal class PropertyAdapterClassDBIcon : PropertyAdapterCommonBase, IPropertyAdapter, IServiceProvider
    {
        //
        // Fields
        //
        private readonly ICoreObject m_CoreObject;
        private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;
        private ImageResource m_IconDBOfCB;

        //
        // Constructors
        //

        /// <summary>
        /// Initializes a new instance of class "PropertyAdapterClassDBIcon"
        /// </summary>
        /// <param name="coreObject">The property owner.</param>
        public PropertyAdapterClassDBIcon(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            m_CoreObject = coreObject;
        }

        internal IIECPLObject IECPLObject
        {
            get { return IecplUtilities.GetIECPLObject(m_CoreObject); }
        }

        internal IWorkingContext WorkingContext
        {
            get { return m_CoreObject.GetWorkingContext(); }
        }

        internal Object IconDBOfCB
        {
            get
            {
                // Created on first read and reused for the life of this adapter, so each adapter
                // holds its own ImageResource.
                if (m_IconDBOfCB == null)
                {
                    m_IconDBOfCB = new ImageResource(typeof(DataBlockData), "$this.DB.CB.Icon");
                }
                return m_IconDBOfCB;
            }
        }

        //
        // IServiceProvider implementation
        //

        /// <summary>
        /// Returns a service object, for example a <see cref="IPropertyAdapter">PropertyAdapter</see>.
        /// </summary>
        /// <param name="serviceType">The requested service type.</param>
        /// <returns>An instance of the service type or null.</returns>
        public object GetService(Type serviceType)
        {
            // A null type throws instead of returning null. Only IPropertyAdapter is served.
            if (serviceType == null)
            {
                throw new ArgumentNullException("serviceType");
            }

            if (serviceType == typeof(IPropertyAdapter))
            {
                return this;
            }

            return null;
        }



        //
        // IProperyAdapter implementation
        //

        /// <summary>
        /// Event for signaling <see cref="PropertyAdapter">PropertyAdapter</see> updates.
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add { m_PropertyChanged += value; }
            remove { m_PropertyChanged -= value; }
        }


        /// <summary>
        /// Sets the contained property value without triggering a command.
        /// </summary>
        /// <param name="value">The new value to set.</param>
        public void SetValueWithoutCommand(object value)
        {
        }


        /// <summary>
        /// Returns whether the property is readonly in the current context.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the property TypeEditor.
        /// </summary>
        public object TypeEditor
        {
            get
            {
                // The editor is looked up for ImageResource, following PropertyType.
                return TypeDescriptor.GetEditor(((IPropertyAdapter)this).PropertyType, typeof(System.Drawing.Design.UITypeEditor));
            }
        }

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public object PropertyValue
        {
            get
            {
                return IconDBOfCB;
            }

            set
            {
            }
        }

        /// <summary>
        /// Returns the <see cref="System.ComponentModel.TypeConverter"/> which is able to handle conversions of this property's value.
        /// If no <see cref="System.ComponentModel.TypeConverter"/> is specified, the standard converter for the property's type is returned.
        /// </summary>
        public TypeConverter TypeConverter
        {
            get
            {
                return TypeDescriptor.GetConverter(PropertyType);
            }
        }

        /// <summary>
        /// Returns the property owner.
        /// </summary>
        public object PropertyOwner
        {
            get
            {
                return m_CoreObject;
            }
        }


        /// <summary>
        /// Returns the property type.
        /// </summary>
        public Type PropertyType
        {
            get
            {
                return typeof(ImageResource);
            }
        }

        /// <summary>
        /// Returns whether the property is browsable.
        /// Browsable or not is a property.
        /// </summary>
        public bool Browsable
        {
            get
            {
                // Not browsable. The icon is still readable through PropertyValue.
                return false;
            }
        }


        /// <summary>
        /// Returns the property name.
        /// </summary>
        public String PropertyName
        {
            get
            {
                return "Icon";
            }
        }

        /// <summary>
        /// Returns whether the property can be written. Write permission can be 
        /// revoked e.g. depending on current UI focus.
        /// </summary>
        public bool Enable
        {
            get { return true; }
        }
    }
}
