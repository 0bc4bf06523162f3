/*
 * Exposes one column of a table owned by a PnDxTableServiceObject as a data-binding property
 * adapter, with the column picked by its attribute id. Values are read from the owner each time
 * through GetSupportedAttributeValues, and writes through the adapter have no effect. A cell is
 * editable only on the owner's empty row, and then only in the Relation and Type columns. When the
 * first PropertyChanged handler subscribes, the adapter registers with the owner's data-binding
 * event, and it unregisters when the last handler leaves. Error information is computed lazily
 * through ValidateValue on the first read of either error property.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Application.UserInterface.ControlBasics;
using Siemens.Welrator.HwConfiguration.PNFunctions.CCPN;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using Siemens.Welrator.HwConfiguration.Application.UserInterface.TypeEditors;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxFunctions;
using Siemens.Welrator.HwConfiguration.PNFunctions.Services;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas
{
    class PnDxPropertyAdapter : IPropertyAdapter, IServiceProvider, IPropertyValidateValue, IErrorInfo
    {
        /// <summary>
        /// Supplies the values, the current row and the data-binding registration; set once by the
        /// constructor.
        /// </summary>
        private PnDxTableServiceObject m_Owner;
        private string m_AttributeId = string.Empty;
        /// <summary>
        /// Turns true after the first lazy validation in either error getter; nothing in this class
        /// sets it back to false.
        /// </summary>
        private bool m_ErrorInfoValid = false;
        private string m_ErrorDescription = null;
        private Siemens.Automation.Basics.DataBinding.ErrorState m_ErrorState;

        private event EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChangedEvent;

        public PnDxPropertyAdapter(PnDxTableServiceObject owner, string attributeId)
        {
            this.m_Owner = owner;
            this.m_AttributeId = attributeId;
        }

        private ITypeEditorFactory TypeEditorFactory
        {
            get
            {
                return null;
            }
        }
        bool IPropertyAdapter.Enable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Writable only when the owner and its data element both exist, the current item is the
        /// empty-row marker, and the column is Relation or Type. For example, Relation on the empty
        /// row is writable, while Address1 on the empty row, or Relation on any other row, is
        /// read-only.
        /// </summary>
        bool IPropertyAdapter.ReadOnly
        {
            get
            {
                var propertyOwner = GetOwner();
                if (propertyOwner != null)
                {
                    PnDxAttributeSet pnDxAttributeSet = propertyOwner.GetDataElement;;
                    if (pnDxAttributeSet != null)
                    {
                        if ((pnDxAttributeSet.CurrentItem as string) == PnDxTableServiceObject.c_EmptyRow)
                        {
                            if (m_AttributeId == PnDxTableColumns.Column1Relation || m_AttributeId == PnDxTableColumns.Column3Type)
                            {
                                return false;
                            }
                        }
                    }
                }
                return true;
            }
        }

        string IPropertyAdapter.PropertyName
        {
            get
            {
                return m_AttributeId;
            }
        }

        object IPropertyAdapter.PropertyOwner
        {
            get
            {
                return m_Owner;
            }
        }

        bool IPropertyAdapter.Browsable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// This declared type is the key that TypeEditor uses to look up the editor.
        /// </summary>
        Type IPropertyAdapter.PropertyType
        {
            get
            {
                return typeof(IList);
            }
        }

        public object TypeEditor
        {
            get
            {
                if (TypeEditorFactory != null)
                {
                    EditorAttribute DDE_TABLE_TYPE_EDITOR_ATTR = new EditorAttribute("Siemens.Welrator.HwConfiguration.Application.UserInterface.TypeEditors.DDE.DDETypeEditorTarget",typeof(Siemens.Automation.Basics.DataBinding.UITypeEditorBase));                                        
                    return TypeEditorFactory.CreateTypeEditor(DDE_TABLE_TYPE_EDITOR_ATTR);
                }
                // Returns the UITypeEditor registered for IList, because IList is the value of
                // PropertyType.
                return TypeDescriptor.GetEditor(((IPropertyAdapter)this).PropertyType, typeof(UITypeEditor));
            }
        }

        object IPropertyAdapter.PropertyValue
        {
            get
            {
                // Fetched from the owner on every read, with no caching here; the error getters
                // also pass this value to validation.
                return m_Owner.GetSupportedAttributeValues(m_AttributeId);
            }
            set
            {

            }
        }

        TypeConverter IPropertyAdapter.TypeConverter
        {
            get
            {
                return null;
            }
        }

        void IPropertyAdapter.SetValueWithoutCommand(object value)
        {

        }
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {

            add
            {
                // The owner is registered only when the handler list goes from empty to its first
                // handler, so adding more handlers does not register again.
                if (this.m_PropertyChangedEvent == null)
                {
                    ((PnDxTableServiceObject)((IPropertyAdapter)this).PropertyOwner).RegisterDataBindingEvent();
                }
                this.m_PropertyChangedEvent = (EventHandler<PropertyAdapterUpdateEventArgs>)Delegate.Combine(this.m_PropertyChangedEvent, value);
            }
            remove
            {
                if (this.m_PropertyChangedEvent != null)
                {
                    // After removal the delegate becomes null once no handlers remain, which is
                    // the condition tested on the next line.
                    this.m_PropertyChangedEvent = (EventHandler<PropertyAdapterUpdateEventArgs>)Delegate.Remove(this.m_PropertyChangedEvent, value);
                    // The owner's data-binding event is unregistered only once the last handler
                    // has been removed.
                    if (this.m_PropertyChangedEvent == null && ((IPropertyAdapter)this).PropertyOwner != null)
                    {
                        ((PnDxTableServiceObject)((IPropertyAdapter)this).PropertyOwner).UnregisterDataBindingEvent();
                    }
                }
            }
        }

        string IErrorInfo.ErrorDescription
        {
            get
            {
                // Validation runs only on the first read. ValidateValue returns true and never
                // writes to errorInfo, so this returns whatever the setter stored, or null if the
                // setter was never called.
                if (!this.m_ErrorInfoValid)
                {
                    ((IPropertyValidateValue)this).ValidateValue(((IPropertyAdapter)this).PropertyValue, new PETypeDescriptorContext(null, (IPropertyAdapter)this), CultureInfo.CurrentUICulture, (IErrorInfo)this);
                    this.m_ErrorInfoValid = true;
                }
                return this.m_ErrorDescription;
            }
            set
            {
                this.m_ErrorDescription = value;
            }
        }

        Siemens.Automation.Basics.DataBinding.ErrorState IErrorInfo.ErrorState
        {
            get
            {
                // The same lazy check as ErrorDescription; whichever error getter is read first
                // sets the flag for both.
                if (!this.m_ErrorInfoValid)
                {
                    ((IPropertyValidateValue)this).ValidateValue(((IPropertyAdapter)this).PropertyValue, new PETypeDescriptorContext(null, (IPropertyAdapter)this), CultureInfo.CurrentUICulture, (IErrorInfo)this);
                    this.m_ErrorInfoValid = true;
                }
                return this.m_ErrorState;
            }

            set
            {
                this.m_ErrorState = value;
            }
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyContainer))
            {
                return this;
            }
            //IPropertyValidateValue is needed for first time update hint.
            if (m_AttributeId == PnDxTableColumns.Column4Address1 && serviceType == typeof(IPropertyValidateValue) && m_Owner.GetDataElement.CurrentItem == PnDxTableServiceObject.c_EmptyRow)
            {
                return this;
            }
            // All other service requests return null, including IPropertyValidateValue for other
            // columns or for rows that are not empty.
            return null;
        }

        /// <summary>
        /// Accepts every input and ignores all arguments, so it reports no error.
        /// </summary>
        bool IPropertyValidateValue.ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            return true;
        }

        public PnDxTableServiceObject GetOwner()
        {
            return m_Owner;
        }

        /// <summary>
        /// Returns the combined handler list, or null when no handler is subscribed; callers must
        /// check for null before invoking it.
        /// </summary>
        public EventHandler<PropertyAdapterUpdateEventArgs> GetPropertyChangedEvent()
        {
            return m_PropertyChangedEvent;
        }
    }
}
