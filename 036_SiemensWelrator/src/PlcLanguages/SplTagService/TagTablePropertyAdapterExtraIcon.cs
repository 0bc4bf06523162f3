/*
 * Exposes a read-only "ExtraIcon" property for a core object's tag table. The value is a
 * not-supported icon when the tag table's online logic reports it unsupported, and null otherwise.
 * The icon resource is created once, lazily, and shared statically. Each read asks the
 * IOnlineTagTableBL service again, so the badge follows the current support state. Validation
 * repeats the same check and puts the not-supported message into the error info as its
 * description, leaving the state at NoError.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.SplTagService
{
    /// <summary>
    /// Provides extra icons to show the badge of the plc tag table for e.g. "Not Supported".
    /// </summary>
    internal sealed class TagTablePropertyAdapterExtraIcon : IPropertyAdapter, IServiceProvider, IPropertyValidateValue
    {
        static Siemens.Automation.Basics.ImageResource s_IconNotSuppported = null;

        /// <summary>
        /// Created on first use and reused afterwards; ValidateValue relies on getting this same
        /// instance because it compares by reference.
        /// </summary>
        static object IconNotSupported => s_IconNotSuppported ?? (s_IconNotSuppported = new Siemens.Automation.Basics.ImageResource(typeof(Siemens.Automation.Basics.Icons), "ICO_PE_StatusUnsupported"));

        private readonly ICoreObject m_CoreObject;

        /// <summary>
        /// Resolved from the core object on every access instead of being cached.
        /// </summary>
        private IOnlineTagTableBL OnlineTagTableBl => m_CoreObject.GetService<IOnlineTagTableBL>();

        private bool IsTagTableSupported
        {
            get { return OnlineTagTableBl.IsSupported(out Siemens.Automation.CommonServices.IMessageCell nonSupportedMessage); }
        }

        public TagTablePropertyAdapterExtraIcon(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            m_CoreObject = coreObject;
        }

        bool IPropertyAdapter.Browsable => false;

        bool IPropertyAdapter.Enable => true;

        /// <summary>
        /// No change events are raised; the value is recomputed on each read instead.
        /// </summary>
        event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
        {
            add { }
            remove { }
        }

        string IPropertyAdapter.PropertyName => "ExtraIcon";

        object IPropertyAdapter.PropertyOwner => m_CoreObject;

        Type IPropertyAdapter.PropertyType => typeof(Siemens.Automation.Basics.ImageResource);

        object IPropertyAdapter.PropertyValue
        {
            get { return IsTagTableSupported ? null : IconNotSupported; }
            set { throw new InvalidOperationException("PropertyAdapter is ReadOnly"); }
        }

        bool IPropertyAdapter.ReadOnly => true;

        /// <summary>
        /// Writes without a command are ignored here, while the PropertyValue setter throws.
        /// </summary>
        void IPropertyAdapter.SetValueWithoutCommand(object value)
        {
        }

        TypeConverter IPropertyAdapter.TypeConverter => TypeDescriptor.GetConverter((this as IPropertyAdapter).PropertyType);

        object IPropertyAdapter.TypeEditor
        {
            get { return TypeDescriptor.GetEditor((this as IPropertyAdapter).PropertyType, typeof(UITypeEditor)); }
        }

        /// <summary>
        /// Only the adapter and validation interfaces are served, both by this instance; every
        /// other type gets null.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyAdapter) || serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }
            return null;
        }

        bool IPropertyValidateValue.ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, Siemens.Automation.Basics.DataBinding.IErrorInfo errorInfo)
        {
            if (inputValue == null)
            {
                return false;
            }

            SetErrorInfo(errorInfo, ErrorState.NoError, string.Empty);

            OnlineTagTableBl.IsSupported(out Siemens.Automation.CommonServices.IMessageCell nonSupportedMessage);

            // Only the exact shared icon instance is accepted, and only while a not-supported
            // message exists. Its text becomes the description while the state stays NoError.
            if (nonSupportedMessage != null && inputValue == IconNotSupported)
            {
                SetErrorInfo(errorInfo, ErrorState.NoError, nonSupportedMessage.Text.ToString());
                return true;
            }
            return false;
        }

        /// <summary>
        /// A null error info is ignored, and a null description leaves the existing description
        /// unchanged.
        /// </summary>
        private void SetErrorInfo(Siemens.Automation.Basics.DataBinding.IErrorInfo errInfo, ErrorState errState, string errDescr = null)
        {
            if (errInfo == null)
            {
                return;
            }

            errInfo.ErrorState = errState;

            if (errDescr != null)
            {
                errInfo.ErrorDescription = errDescr;
            }
        }
    }
}
