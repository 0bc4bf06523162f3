/*
 * Reports as a bool whether a core object should be shown read-only, as a property that can never
 * be edited. The value is worked out fresh on every read from the persistence, context and object
 * read-only flags, the lack of an offline partner for an online object, and the "DB.CPU"
 * data-block subtype. The property is hidden from browsing, never raises change events, and
 * rejects every write and every validation.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class PropertyAdapterDisplayReadOnly : PropertyAdapterCommonBase, IPropertyAdapter, IServiceProvider, IPropertyValidateValue
    {
        #region constructor, destructor

        public PropertyAdapterDisplayReadOnly(ICoreObject coreObject)
        {
            // The object is required here because every later member reads it without a null
            // check.
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            // for this kind of Edit we need the CoreObject reference
            m_CoreObject = coreObject;
        }

        #endregion
        #region IPropertyAdapter implementation

        bool IPropertyAdapter.Browsable
        {
            get
            {
                // in any case the property connected to DisplayReadonly has an extra command and editor so
                // this connected property CANNOT be browsable to avoid 'double' representation of the setting wich
                // would lead into confusion.
                return false;
            }
        }

        bool IPropertyAdapter.Enable
        {
            get
            {
                // because this property has no effect it should always be visible
                return true;
            }
        }

        event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
        {
            // Handlers are discarded, so subscribers never get a change notification even when the
            // computed value changes.
            add
            {
            }
            remove
            {
            }
        }

        string IPropertyAdapter.PropertyName
        {
            get { return @"DisplayReadOnly"; }
        }

        object IPropertyAdapter.PropertyOwner
        {
            get { return m_CoreObject; }
        }

        Type IPropertyAdapter.PropertyType
        {
            get { return typeof(bool); }
        }

        object IPropertyAdapter.PropertyValue
        {
            get
            {
                // this logic must always be in sync with IBlockContext.IsReadOnly
                if (m_CoreObject.Persistence.IsReadOnly || m_CoreObject.Context.IsReadOnly || m_CoreObject.IsReadOnly)
                {
                    // readonly if absolute ready only context or object.
                    return true;
                }

                // An online object counts as read-only when the online service finds no offline
                // object for it.
                if (m_CoreObject.IsTypeOf(OnlineObjectData.FullName))
                {
                    ICoreObject offlineObject = ((ICoreExtensionServiceFacade)CoreExtensionFacade.Instance).GetCommonService<ISplOnlineService>(m_CoreObject).FindOfflineObject(m_CoreObject);
                    if (offlineObject == null)
                    {
                        // no offline partner for the online coreobject is found, so treat it as read only
                        return true;
                    }
                }

                // Only data blocks with the subtype "DB.CPU" take this branch; other data blocks
                // fall through to false.
                if (m_CoreObject.IsTypeOf(DataBlockData.FullName) && m_CoreObject.GetCoreSubtype() == "DB.CPU")
                {
                    return true;
                }
                return false;
            }
            set
            {
                // Writes through the setter or through SetValueWithoutCommand both throw, matching
                // the ReadOnly value of true.
                throw new NotSupportedException("DisplayReadOnly property is read only!");
            }
        }

        bool IPropertyAdapter.ReadOnly
        {
            get
            {
                return true;
            }
        }

        void IPropertyAdapter.SetValueWithoutCommand(object value)
        {
            throw new NotSupportedException("DisplayReadOnly property is read only!");
        }

        TypeConverter IPropertyAdapter.TypeConverter
        {
            // Because PropertyType is bool, the converter and editor are the standard ones for
            // bool.
            get { return TypeDescriptor.GetConverter(((IPropertyAdapter)this).PropertyType); }
        }

        object IPropertyAdapter.TypeEditor
        {
            get { return TypeDescriptor.GetEditor(((IPropertyAdapter)this).PropertyType, typeof(UITypeEditor)); }
        }
        #endregion
        #region IServiceProvider implementation

        object System.IServiceProvider.GetService(System.Type serviceType)
        {
            // Unlike the text adapter, IPropertyAdapter itself is not served here; only the
            // validation service is.
            if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }
            return null;
        }
        #endregion

        #region IPropertyValidateValue
        bool IPropertyValidateValue.ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Every input is rejected; a non-null one also resets the error info to Information
            // with an empty message.
            if (inputValue == null)
            {
                return false;
            }

            SetErrorInfo(errorInfo, ErrorState.Information, string.Empty);
            return false;
        }

        #endregion

        #region private fields
        private readonly ICoreObject m_CoreObject;

        #endregion

    }
}
