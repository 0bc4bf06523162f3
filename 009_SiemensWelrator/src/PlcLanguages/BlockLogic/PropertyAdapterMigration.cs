using System;
using System.ComponentModel;
using System.Collections;

using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;

using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// PropertyAdapter for object migration (TIA -> Openness).
    /// At the moment this class is used within BlockLogic only to migrate LibraryTypeInstance
    /// to Openness. But this class may be reused somewhere else too in the future.
    /// </summary>
    internal class PropertyAdapterMigration : IPropertyAdapterExtend
    {
        private readonly IBlockBase m_Block;
        private readonly string m_AttributeName;
        private readonly Type m_Type;
        /// <summary>
        /// This is the default access prefix until the AccessPrefix setter changes it.
        /// </summary>
        private string m_AccessPrefix = "PlcLanguages.BlockLogic.Block";

		/// <summary>
        /// Initializes a new instance of the <see cref="PropertyAdapterMigration"/> class.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="type">Type of the attribute.</param>
        public PropertyAdapterMigration(IBlockBase block, string attributeName, Type type)
        {
            m_Block = block;
            m_AttributeName = attributeName;
            m_Type = type;
        }

        #region IECPLPropertyAdapter Members

        /// <summary>
        /// Gets a value indicating whether this property is browsable.
        /// </summary>
        /// <value>	If <c>true</c> the property is browsable. </value> 
        /// <returns>If <c>true</c> the property is browsable. </returns> 
        public bool Browsable
        {
            // Browsable is not supported and always throws when read.
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Gets a value indicating whether this property is editable.
        /// </summary>
        /// <value>	If <c>true</c> the property is ediable. </value> 
        /// <returns>If <c>true</c> the property is editable. </returns> 
        public bool Enable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Fires, rewith if the property is rewritten.
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged { add { } remove { } }

        /// <summary>
        /// Name of property.
        /// </summary>
        /// <value>	Name of property. </value> 
        /// <returns>The name of the property. </returns> 
        public string PropertyName
        {
            get { return m_AttributeName; }
        }

        /// <summary>
        /// Gets the owner of this property.
        /// That is the CoreObject that can be modified with this property.
        /// </summary>
        /// <value>Some thing like the CoreObject or any other object registered inside the CoreObjectHost. </value> 
        /// <returns>CoreObject that can be modified with this property. </returns> 
        public object PropertyOwner
        {
            get { return m_Block; }
        }

        /// <summary>
        /// Gets the type of the modified property.
        /// </summary>
        /// <value>For instance <c>typeof(bool)</c> or <c>typeof(String)</c>. </value> 
        /// <returns>Type of the modified property. </returns> 
        public Type PropertyType
        {
            get { return m_Type; }
        }

        /// <summary>
        /// Gets or sets the value of the modified property.
        /// It has to be the type from the PropertyType property.
        /// Set can execute a command, get returns the actual value.
        /// </summary>
        /// <value>Value of the modified property. </value> 
        /// <returns>Value of the modified property. </returns> 
        public object PropertyValue
        {
            get 
            {
                // The getter always returns null. The value is only written through the setter,
                // never read back.
                return null;
            }
            set 
            {
                ((IBusinessLogicObject)m_Block).CoreObject.GetCommonService<ICommandProcessor>().ExecuteSetPropertyCommand(this, value, (IList)null);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this property is read only.
        /// </summary>
        /// <value>	If <c>true</c> the property is read only. </value> 
        /// <returns>If <c>true</c> the property is read only. </returns> 
        public bool ReadOnly
        {
            get 
            {
                return false;
            }
        }

        /// <summary>
        /// Sets the value without a command.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetValueWithoutCommand(object value)
        {
            (m_Block as IPropertyDirectAccess).SetValueWithoutCommand(m_AttributeName, value);
        }

        /// <summary>
        /// Returns the type converter for the modified property.
        /// </summary>
        /// <value>TypeConverter for the modified property. </value> 
        /// <returns>TypeConverter for modified property. </returns> 
        public TypeConverter TypeConverter
        {
            get
            {
                return TypeDescriptor.GetConverter(m_Type);
            }
        }

        /// <summary>
        /// Returns the type editor for the this type.
        /// </summary>
        /// <value>Type editor for the modified property. </value> 
        /// <returns>Type editor for modified property. </returns> 
        public object TypeEditor
        {
            get 
            {
                // This can be null when no UITypeEditor is registered for m_Type.
                return TypeDescriptor.GetEditor(m_Type, typeof(System.Drawing.Design.UITypeEditor));
            }
        }

        /// <summary>
        /// Gets the service (implementation of generic interface).
        /// </summary>
        /// <param name="serviceType">Type of the service interface, like <see cref="PropertyAdapterCommon"/>.</param>
        /// <returns>Service implementation. </returns>
        public object GetService(Type serviceType)
        {
            // This returns itself for IPropertyValidateValue as well, and null for every other
            // type, including IPropertyAdapterExtend. A null serviceType also just returns null.
            if (serviceType == typeof(IPropertyAdapter))
            {
                return this;
            }
            if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }
            return null;
        }

        #endregion IECPLPropertyAdapter Members

        #region IECPLPropertyAdapterExtend Members

        /// <summary>
        /// Fires the property changed event.
        /// Control-Adapters usually do NOT have to call this event manually, because they are visualization-driven.
        /// Use this method only, if you REALLY REALLY need some special event for a non-visual adapter!
        /// </summary>
        /// <param name="eventArgs">The port update event arguments.</param>
        public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
        {
            
        }

        /// <summary>
        /// Gets the caption of this PropertyAdapter. Could be useful for UI for instance or anything else.
        /// </summary>
        /// <value>Designation of the property. </value> 
        /// <returns>Designation of the property. </returns> 
        public Siemens.Automation.Basics.MultiLanguageString Caption
        {
            get { return (MultiLanguageString) System.String.Empty; }
        }

        /// <summary>
        /// Gets the access prefix of this propert adapter. For instance (Enable property):
        /// <para>["Assembly.Siemens.Automation.ProcessEngineering.Device.BlockIcon.FBType.Enable"]</para>.
        /// <para>in that case there would be:</para>
        /// <para>AccessPrefix[0]= "Assembly.Siemens.Automation.ProcessEngineering.Device.BlockIcon.FBType"</para>
        /// <para>AccessPrefix[1]= "Siemens.Automation.ProcessEngineering.Device.BlockIcon.FBType"</para>
        /// <para>AccessPrefix[2]= "FBType"</para>
        /// <para>AccessPrefix[3]= "OB Plc"</para>
        /// 	<para>AccessPrefix[4]= "Enable"</para>
        /// </summary>
        /// <value>	Array of access strings. </value> 
        /// <returns>Access prefix of the property adapter.</returns> 
        public string AccessPrefix 
        { 
            get { return m_AccessPrefix; } 
            set { m_AccessPrefix = value; }
        }

        /// <summary>
        /// Checks if the given access prefix is valid for the instance of this Propertyadapter.
        /// </summary>
        /// <param name="accessPrefix"><see cref="PropertyAdapterCommon"/>. </param>
        /// <returns>
        /// 	<c>true</c> if the given access prefix is valid; otherwise, <c>false</c>.
        /// </returns>
        public bool IsAccessValid(string accessPrefix)
        {
            // Every access prefix is accepted, including null.
            return true;
        }

        /// <summary>
        /// Validation on compile (e.g. BOOL variable for OBs is not permitted for instance variable).
        /// </summary>
        /// <param name="feedbackContext">The feedback context.</param>
        /// <param name="messageCell">The message.</param>
        /// <returns>
        /// 	<c>true</c> if the value is valid; otherwise, <c>false</c>.
        /// </returns>
        public bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell messageCell)
        {
            messageCell = null;
            return true;
        }

        /// <summary>
        /// Validates the value.
        /// </summary>
        /// <param name="inputValue">The new input value which should be validated.</param>
        /// <param name="typeContext">The type context.</param>
        /// <param name="cultureInfo">The culture info.</param>
        /// <param name="errorInfo">The error info.</param>
        /// <returns>
        /// 	<c>true</c> if the value is valid; otherwise, <c>false</c>.
        /// </returns>
        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            return true;
        }
        #endregion
    }
}
