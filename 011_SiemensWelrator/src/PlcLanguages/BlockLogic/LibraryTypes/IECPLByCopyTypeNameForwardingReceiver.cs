using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.CommonServices.Library;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// This PropertyAdapter is needed to provide a special TypeNameValidator for IEC and PLC ByCopy types.
    /// We have to check four validations:
    /// 1. check for cycle dependencies in the type structure if a new type name is entered.
    /// 2. check if one of the sub-elements (structs) of the new type have the type as sub-element (cycle references in the type system).
    /// 3. check for valid namespace and symbol name of the new type (checks based on the namespaces and symbol names feature)
    /// 4. check if the namespace of the new type is valid 
    /// </summary>
    public class IECPLByCopyTypeNameForwardingReceiver : IPropertyAdapter, IServiceProvider, IPropertyAdapterInitialize
    {
        /// <summary>
        /// the Name Attribute of the type.
        /// Due to OF already cached this value even forwarded. Do not store the value local.
        /// </summary>
        private ICoreObject m_CoreObject;

        /// <summary>
        /// contains the current set OF PropertyAdapter object,
        /// that can be used to forward service calls.
        /// </summary>
        private IPropertyAdapter m_DefaultTypeNamePropertyAdapter;

        /// <summary>
        /// Initializes a new instance of the <see cref="IECPLByCopyTypeNameForwardingReceiver" /> class.
        /// </summary>
        /// <param name="coreObject">The <see cref="ICoreObject" />.</param>
        public IECPLByCopyTypeNameForwardingReceiver(ICoreObject coreObject)
        {
            // Only the core object is kept. The type logic object and its validators are looked up
            // again on every GetService call.
            m_CoreObject = coreObject;
        }

        #region IPropertyAdapter Members

        /// <summary>
        /// Gets a value indicating whether this instance is browsable.
        /// </summary>
        /// <returns>
        /// true if this instance is browsable; otherwise, false.
        /// </returns>
        /// <exception cref="System.NotSupportedException"></exception>
        public bool Browsable
        {
            get
            {
                // This adapter serves only PropertyName and the validator service. Every other
                // member throws, and the message names the forwarding attribute that reached it,
                // so the metadata entry can be traced.
                throw new System.NotSupportedException(this.GetMessage("forwardBrowsable"));
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is editable.
        /// </summary>
        /// <returns>
        /// true if this instance is editable; otherwise, false.
        /// </returns>
        /// <exception cref="System.NotSupportedException"></exception>
        public bool Enable
        {
            get
            {
                throw new System.NotSupportedException(this.GetMessage("forwardEnable"));
            }
        }

        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        /// <returns>
        /// The name of the property.
        /// </returns>
        public string PropertyName
        {
            get
            {
                // The validators are meant for this core Name attribute, so this string has to
                // match that attribute exactly.
                return "Siemens.Automation.ObjectFrame.ICoreAttributes.Name";
            }
        }

        /// <summary>
        /// Gets the property owner.
        /// </summary>
        /// <returns>
        /// Property owner as a object.
        /// </returns>
        /// <exception cref="System.NotSupportedException"></exception>
        public object PropertyOwner
        {
            get
            {
                throw new System.NotSupportedException(this.GetMessage("forwardPropertyOwner"));
            }
        }

        /// <summary>
        /// Gets the type of the property.
        /// </summary>
        /// <returns>
        /// Type of the property.
        /// </returns>
        /// <exception cref="System.NotSupportedException"></exception>
        public Type PropertyType
        {
            get
            {
                throw new System.NotSupportedException(this.GetMessage("forwardPropertyType"));
            }
        }

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        /// <returns>
        /// Property value.
        /// </returns>
        /// <exception cref="System.NotSupportedException">
        /// </exception>
        public object PropertyValue
        {
            get
            {
                throw new System.NotSupportedException(this.GetMessage("forwardRead"));
            }

            set
            {
                throw new System.NotSupportedException(this.GetMessage("forwardWrite"));
            }
        }

        /// <summary>
        /// Gets a value indicating whether the property is read only.
        /// </summary>
        /// <returns>
        /// Property is read only.
        /// </returns>
        /// <exception cref="System.NotSupportedException"></exception>
        public bool ReadOnly
        {
            get
            {
                throw new System.NotSupportedException(this.GetMessage("forwardReadOnly"));
            }
        }

        /// <summary>
        /// Gets the type converter.
        /// </summary>
        /// <returns>
        /// Type converter.
        /// </returns>
        /// <exception cref="System.NotSupportedException"></exception>
        public TypeConverter TypeConverter
        {
            get
            {
                throw new System.NotSupportedException(this.GetMessage("forwardTypeConverter"));
            }
        }

        /// <summary>
        /// Gets the type editor.
        /// </summary>
        /// <returns>
        /// Type editor.
        /// </returns>
        /// <exception cref="System.NotSupportedException"></exception>
        [SuppressMessage("Siemens.DependencyDirection", "D1503:FullRefactorAssemblyDependencyViolation", Justification = "do not use assembly here")]
        public object TypeEditor
        {
            get
            {
                throw new System.NotSupportedException(this.GetMessage("forwardTypeEditor"));
            }
        }

        /// <summary>
        /// Set a value silently. No event is raised. Used for change names during multiselect.
        /// </summary>
        /// <param name="value">Value to set.</param>
        /// <exception cref="System.NotSupportedException"></exception>
        public void SetValueWithoutCommand(object value)
        {
            throw new System.NotSupportedException(this.GetMessage("forwardServices"));
        }

        /// <summary>
        /// Occurs when property has changed.
        /// </summary>
        /// <exception cref="System.NotSupportedException"></exception>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                // Subscribing or unsubscribing throws, so nothing can listen for changes through
                // this adapter.
                throw new System.NotSupportedException(this.GetMessage("PropertyChanged.add"));
            }

            remove
            {
                throw new System.NotSupportedException(this.GetMessage("PropertyChanged.remove"));
            }
        }
        #endregion

        #region IServiceProvider Members

        /// <summary>
        /// Gets an service instance supported by this property adapter.
        /// </summary>
        /// <param name="serviceType">Type of service.</param>
        /// <returns>service instance.</returns>
        public object GetService(Type serviceType)
        {
            // Only IPropertyValidateValue is served. Any other service type returns null.
            if (serviceType == typeof(IPropertyValidateValue))
            {
                // use the siemens.of TypeName.PropAdapter for error feedback
                var iecPlcByCopyType = (IECPLByCopyTypeLogicObject)m_CoreObject.AccessService<ITypeObject>();
                // SetBasePropertyAdapter must have run before this call, and the base adapter must
                // implement IServiceProvider. Otherwise this line throws.
                var typeNameValidator = (IPropertyValidateValue)((IServiceProvider)this.m_DefaultTypeNamePropertyAdapter).GetService(typeof(IPropertyValidateValue));
                var circularReferenceValidator = iecPlcByCopyType.GetTypeNameValidator();
                var fullyQualifiedNameValidator = iecPlcByCopyType.GetFullyQualifiedNameValidator();
                // The order matters because the wrapper stops at the first validator that sets
                // Error. The base name check runs first, then the circular reference check, then
                // the namespace check. A new wrapper is built on every request.
                return new IECPLByCopyTypeNameValidatorWrapper(new List<IPropertyValidateValue>() { typeNameValidator, circularReferenceValidator, fullyQualifiedNameValidator });
            }

            return null;
        }

        #endregion

        #region IPropertyAdapterInitialize Members

        /// <summary>
        /// Sets the base property adapter.
        /// </summary>
        /// <param name="baseAdapter">The base property adapter.</param>
        /// <exception cref="System.ArgumentNullException">baseAdapter</exception>
        public void SetBasePropertyAdapter(IPropertyAdapter baseAdapter)
        {
            // A null base adapter is rejected here so that GetService always has an adapter to ask
            // for the base name validator.
            if (baseAdapter == null)
            {
                throw new System.ArgumentNullException("baseAdapter");
            }

            this.m_DefaultTypeNamePropertyAdapter = baseAdapter;
        }
        #endregion

        #region implementation
        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <returns>Message.</returns>
        private string GetMessage(string attributeName)
        {
            // For example, "forwardRead" gives "Check OF Meta .... [forwardRead='true'] is
            // activate but not supported by this adapter!".
            return string.Format(CultureInfo.InvariantCulture, "Check OF Meta .... [{0}='true'] is activate but not supported by this adapter!", attributeName);
        }
        #endregion
    }
}
