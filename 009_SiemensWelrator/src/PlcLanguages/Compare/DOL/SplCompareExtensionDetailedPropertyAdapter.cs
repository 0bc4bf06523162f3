/*
 * Shows a stored checksum of a block or PLC data type as a read-only string property. All adapter
 * members are explicit interface implementations, so they are reached only through
 * IPropertyAdapter, IPropertyAdapterExtend or IServiceProvider. The base PropertyAdapterCommon
 * supplies the attribute name, the deletion state and the IECPL object used for the lookup.
 * Subscribers are kept in a private delegate field that FirePropertyChangedEvent invokes.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockLogic.PropertyAdapter;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.Compare.DOL
{
    /// <summary>
    /// Read-only detailed property the compare shows for a block or PLC data type: the checksum
    /// kept in the object's expando attribute of the property's name, as hex ("0x00AB"), or "n.a."
    /// while there is none.
    /// </summary>
    internal class SplCompareExtensionDetailedPropertyAdapter : PropertyAdapterCommon, IPropertyAdapterExtend
    {
        private string m_AccessPrefix;
        private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;

        public SplCompareExtensionDetailedPropertyAdapter(string attributeName, ICoreObject coreObject)
            : base(coreObject, attributeName, true)
        {
            // The prefix depends on the object's type: a UserTypeData object gets the PLC data
            // type prefix, anything else the block prefix, and IsAccessValid later demands an
            // exact match with it.
            m_AccessPrefix = coreObject.IsTypeOf(typeof(UserTypeData))
                ? "PlcLanguages.BlockLogic.PLCDatatype"
                : "PlcLanguages.BlockLogic.Block";
        }

        #region IPropertyAdapter Members

        bool IPropertyAdapter.Browsable
        {
            get { return true; }
        }

        bool IPropertyAdapter.Enable
        {
            get { return true; }
        }

        event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
        {
            add { m_PropertyChanged += value; }
            remove { m_PropertyChanged -= value; }
        }

        string IPropertyAdapter.PropertyName
        {
            get { return AttributeName; }
        }

        object IPropertyAdapter.PropertyOwner
        {
            // No owner object is reported, unlike the block adapters that return their core
            // object.
            get { return null; }
        }

        Type IPropertyAdapter.PropertyType
        {
            get { return typeof(string); }
        }

        object IPropertyAdapter.PropertyValue
        {
            get
            {
                // A deleted object yields null instead of text, before any attribute is read.
                if (IsDeleted)
                    return null;

                object checksum = ((IExpandoAttributeAccess)IECPLObject).GetExpandoBlockAttribute(AttributeName);
                // The attribute value is converted to an unsigned 32-bit number and printed with
                // at least four upper-case hex digits: 171 gives "0x00AB", 74565 gives "0x12345".
                // A negative or non-numeric stored value makes Convert.ToUInt32 throw.
                return checksum == null ? "n.a." : string.Format("0x{0:X4}", Convert.ToUInt32(checksum));
            }

            set
            {
                throw new InvalidOperationException("Property adapter can not be set");
            }
        }

        bool IPropertyAdapter.ReadOnly
        {
            get { return true; }
        }

        void IPropertyAdapter.SetValueWithoutCommand(object value)
        {
            throw new InvalidOperationException("Property adapter can not be set");
        }

        TypeConverter IPropertyAdapter.TypeConverter
        {
            get { return TypeDescriptor.GetConverter(typeof(string)); }
        }

        object IPropertyAdapter.TypeEditor
        {
            get { return TypeDescriptor.GetEditor(typeof(string), typeof(UITypeEditor)); }
        }

        #endregion

        #region IServiceProvider Members

        object IServiceProvider.GetService(Type serviceType)
        {
            // No service is provided for any type, not even the adapter interfaces this class
            // implements.
            return null;
        }

        #endregion

        #region IPropertyAdapterExtend

        MultiLanguageString IPropertyAdapterExtend.Caption
        {
            get { return new MultiLanguageString(string.Empty); }
        }

        string IPropertyAdapterExtend.AccessPrefix
        {
            get { return m_AccessPrefix; }
            set { m_AccessPrefix = value; }
        }

        void IPropertyAdapterExtend.FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs)
        {
            m_PropertyChanged?.Invoke(this, eventArgs ?? VisualizationChangedUpdateArgs);
        }

        bool IPropertyAdapterExtend.IsAccessValid(string accessPrefix)
        {
            // The comparison is case-sensitive and uses the invariant culture, so only the prefix
            // chosen in the constructor, or one set later through AccessPrefix, passes; a null
            // argument returns false.
            return m_AccessPrefix.Equals(accessPrefix, StringComparison.InvariantCulture);
        }

        bool IPropertyAdapterExtend.ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell message)
        {
            message = null;
            return true;
        }

        #endregion
    }
}
