using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices.Printing;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.Lang.VatService.DOLExternal.Dva;
using Siemens.Welrator.Lang.VatService.DOLExternal.Tracing;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Printing.PropertyAdapters;
using Siemens.Welrator.Lang.VatService.Internal;

namespace Siemens.Welrator.PlcLanguages.VatService.Printing
{
    /// <summary>
    /// A printable version of the <see cref="VarLine"/>. This object exists for each <see cref="VarLine"/>
    /// object inside the <see cref="VarTable"/>.
    /// </summary>
    internal class VarLinePrinting : IVarLinePrinting, IDomainGridObject, IDisposable, IServiceProvider
    {
        #region Private member variables
        /// <summary>
        /// Shows if this object is already disposed or not
        /// </summary>
        private Boolean m_IsDisposed;

        /// <summary>
        /// Shows if this object is in its disposing phase or not.
        /// </summary>
        private Boolean m_IsDisposing;

        /// <summary>
        /// Reference to the <see cref="IVarLineStorage"/>
        /// </summary>
        private IVarLineStorage m_Storage;

        /// <summary>
        /// Reference to the parent object.
        /// </summary>
        private IVarTablePrinting m_VarTablePrinting;

        /// <summary>
        /// Reference to the address handling object. This object is printable using VarLinePrinting.Address.DisplayAddess.
        /// </summary>
        private VarAddressPrinting m_VarAddressPrinting;

        /// <summary>
        /// Reference to the monitor value printable handling object. This object is printable, using VarLinePrinting.MonitorValue.DisplayValue.
        /// The <see cref="VarValuePrinting"/> is planned to be used for PC Target, where <see cref="TagValueType"/> is important. It
        /// does not distinguish between absolute and symbolic values.
        /// </summary>
        private VarValuePrinting m_MonitorValuePrinting;

        /// <summary>
        /// Reference to the modify value printable handling object. This object is printable, using VarLinePrinting.ModifyValue.DisplayValue.
        /// The <see cref="VarValuePrinting"/> is planned to be used for PC Target, where <see cref="TagValueType"/> is important. It
        /// does not distinguish between absolute and symbolic values.
        /// </summary>
        private VarValuePrinting m_ModifyValuePrinting;

        /// <summary>
        /// Reference to the PLC specific modify value printable handling object. This object is printable, using VarLinePrinting.ModifyValue.DisplayValue.
        /// The <see cref="VarValuePrintingS7300"/> is distinguishing between wheter the value is symbolic, or if
        /// it is absolute.
        /// </summary>
        private VarValuePrinting m_ForceValuePrinting;

        /// <summary>
        /// Reference to the printable varline collection (children).
        /// </summary>
        private VarLinePrintingCollection m_VarLinePrintingCollection;

        /// <summary>
        /// Reference to the property container, which provides data bindable properties for GUI.
        /// NOTE: Accessing every attribute, would prevent from the disposing of the printable properties.
        /// </summary>
        private VarLinePrintingProperties m_VarLinePrintingProperties;

        #endregion

        #region Internal Properties

        /// <summary>
        /// Returns the current position of this element in the table
        /// </summary>
        internal Int32 LineNum
        {
            get
            {
                return Table.VarLines.IndexOf(this);
            }
        }

        /// <summary>
        /// Alias for Storage.RefId - unique number referencing the related operand object
        /// </summary>
        internal int RefId
        {
            get { return m_Storage.RefId; }
        }

        /// <summary>
        /// Shows if this object is already disposed or not
        /// </summary>
        internal Boolean IsDisposed
        {
            get { return m_IsDisposed; }
        }

        /// <summary>
        /// Shows if this object is in its disposing phase or not.
        /// </summary>
        internal Boolean IsDisposing
        {
            get { return m_IsDisposing; }
        }

        /// <summary>
        /// Gets the <see cref="IVarLineStorage"/>.
        /// </summary>
        internal IVarLineStorage Storage
        {
            get { return m_Storage; }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the reference to the parent object
        /// </summary>
        public IVarTablePrinting Table
        {
            get { return m_VarTablePrinting; }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="VarLinePrinting"/> object represents the
        /// empty row at the end of a var table
        /// </summary>
        /// <value><c>true</c> if this instance is last empty row; otherwise, <c>false</c>.</value>
        private Boolean IsLastEmptyRow
        {
            get
            {
              if (m_Storage == null)
                return false;

              if (LineNum != (Table.VarLines.Count - 1))
                return false;
              
              if (m_Storage.IsEmpty == true)
                return true;

              return false;
            }
        }

        /// <summary>
        /// Gets the unmodified display address string. This string may differ from the
        /// one, displayed on <see cref="Address"/>.DisplayAddress
        /// </summary>
        internal string DisplayAddressString
        {
            get
            {
                if (m_Storage == null || string.IsNullOrEmpty(m_Storage.DisplayAddressString))
                {
                    return String.Empty;
                }

                return m_Storage.DisplayAddressString;
            }
        }

        /// <summary>
        /// Gets the unmodified display address string. This string may differ from the
        /// one, displayed on <see cref="Address"/>.DisplayAddress
        /// </summary>
        internal string DisplayTagString
        {
            get
            {
                if (m_Storage == null || string.IsNullOrEmpty(m_Storage.DisplayTagString))
                {
                    return String.Empty;
                }

                return m_Storage.DisplayTagString;
            }
        }

        /// <summary>
        /// Returns the operand address to the corresponding variable monitored by this
        /// watch table. The symbol is returned if available, otherwise the address.
        /// </summary>
        /// <value>The operand address.</value>
        public string OperandAddress
        {
            get
            {
                string operandAddress = string.Empty;

                if (!string.IsNullOrEmpty(this.DisplayTagString))
                {
                    operandAddress = this.DisplayTagString;
                }
                else if (!string.IsNullOrEmpty(this.DisplayAddressString))
                {
                    operandAddress = this.DisplayAddressString;
                }

                return operandAddress;
            }
        }


        /// <summary> 
        /// Returns the localized name of the default format of the variable
        /// </summary>
        public string FormatString
        {
            get
            {
                string stringID = DefaultFormat.ToString();
                Siemens.Automation.Basics.MultiLanguageString t_format = VatService.GetMultiLanguageString(stringID, "Siemens.Simatic.Lang.VatService.dll", "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService");
                return t_format.ToString();
            }
        }

        /// <summary>
        /// Gets the storages default format setting.
        /// </summary>
        public Format DefaultFormat
        {
            get { return m_Storage.Format; }
        }

        /// <summary>
        /// Gets the monitor trigger name.
        /// </summary>
        internal string MonitorTriggerName
        {
            get { return MonitorValue.TriggerName; }
        }

        /// <summary>
        /// Gets the modify trigger name.
        /// </summary>
        /// <value>The modify trigger name.</value>
        internal string ModifyTriggerName
        {
            get { return ModifyValue.TriggerName; }
        }

        /// <summary>
        /// Gets the comment.
        /// </summary>
        /// <value>The comment.</value>
        public String Comment
        {
            get
            {
                String result = String.Empty;

                if (Table == null)
                {
                    return result;
                }

                // Access Storage directly because it may differ from what is in CoreVarLine.ModifyValue if we have pending modifications
                if (m_Storage == null)
                {
                    return result;
                }

                StringBuilder sb = new StringBuilder();

                if (IsCommentLine == true)
                {
                    sb.Append("//").Append(" ");
                }
                if (m_Storage.Comment != null)
                {
                    sb.Append(m_Storage.Comment[Table.Service.CurrentProjectLanguage]);
                }

                result = sb.ToString();
                return result;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is comment line.
        /// </summary>
        /// <value><c>true</c> if this instance is comment line; otherwise, <c>false</c>.</value>
        internal bool IsCommentLine
        {
            get { return m_Storage.IsCommentLine; }
        }

        /// <summary>
        /// Gets the <see cref="VarAddressPrinting"/> object.
        /// </summary>
        public IVarAddressPrinting Address
        {
            get { return m_VarAddressPrinting; }
        }

        /// <summary>
        /// Represents the monitor value.
        /// </summary>
        public IVarValuePrinting MonitorValue
        {
            get { return m_MonitorValuePrinting; }
        }

        /// <summary>
        /// Represents the modify value.
        /// </summary>
        public IVarValuePrinting ModifyValue
        {
            get { return m_ModifyValuePrinting; }
        }

        /// <summary>
        /// Represents the force value.
        /// </summary>
        public IVarValuePrinting ForceValue
        {
            get { return m_ForceValuePrinting; }
        }
        
        /// <summary>
        /// Returns the collection of printable <see cref="IVarLinePrinting"/> objects, if any exist.
        /// Check the returned object for null to avoid null-pointer-exceptions.
        /// </summary>
        internal VarLinePrintingCollection VarLinePrintingCollection
        {
            get
            {
                return m_VarLinePrintingCollection;
            }
        }

        /// <summary>
        /// Gets the IDomainGrid objects wrapped into properties.
        /// </summary>
        internal VarLinePrintingProperties Properties
        {
            get
            {
                if (m_VarLinePrintingProperties == null)
                {
                    m_VarLinePrintingProperties = new VarLinePrintingProperties(this);
                }

                return m_VarLinePrintingProperties;
            }
        }

        #endregion

        #region Constructor and destructor
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="table">Reference to the parent VarTablePrinting object</param>
        /// <param name="storage">Reference to the VarLineStorage object</param>
        public VarLinePrinting(IVarTablePrinting table, IVarLineStorage storage)
        {
            this.m_VarTablePrinting = table;
            this.m_Storage = storage;
            this.Initialze();
        }

        #endregion

        #region DomainGrid implementation

        object IServiceProvider.GetService(Type serviceType)
        {
            if (null == serviceType)
            {
                return null;
            }

            if (serviceType == typeof(IPropertyContainer))
                return this.Properties;

            return null;
        }

        long IDomainGridObject.ErrorState
        {
            get { return 0; }
        }

        object IDomainGridObject.Id
        {
            get { return this; }
        }

        bool IDomainGridObject.IsCategory
        {
            get
            {
                if (this.IsCommentLine == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        bool IDomainGridObject.IsEmptyRow
        {
            get
            {
                return IsLastEmptyRow;
            }
        }

        bool IDomainGridObject.IsReadOnly
        {
            get
            {
                return true;
            }
        }

        bool IDomainGridObject.IsRoot
        {
            get { return true; }
        }

        bool IDomainGridObject.IsStructureReadOnly
        {
            get { return true; }
        }

        bool IDomainGridObject.IsStructured
        {
            get
            {
                if (this.VarLinePrintingCollection != null && this.VarLinePrintingCollection.Count > 0)
                {
                    return true;
                }
                return false;
            }
        }

        IDomainGridObject IDomainGridObject.ParentItem
        {
            get { return null; }
        }

        void IDomainGridObject.Delete()
        {
            throw new NotSupportedException("Deleting VarLinePrinting objects is not supported. The object is read only!");
        }

        object IDomainGridObject.GetAttribute(string attributeId)
        {
            return 0;
        }

        long IDomainGridObject.GetAttributeState(string attributeId)
        {
            return 0;
        }

        Type IDomainGridObject.GetAttributeType(string attributeId)
        {
            return null;
        }

        string IDomainGridObject.GetCascadedTooltip(string attributeId)
        {
            return null;
        }

        string IDomainGridObject.GetTooltip(string attributeId)
        {
            return null;
        }

        IDomainGridObjectCollection IDomainGridObject.GetChildren(string policy, IDomainGridObjectCollectionContext collContext)
        {
            if (this.VarLinePrintingCollection != null && this.VarLinePrintingCollection.Count > 0)
            {
                return this.VarLinePrintingCollection;
            }

            return null;
        }

        string IDomainGridObject.GetStringAttribute(string attributeId)
        {
            if (IsDisposed == true)
            {
                return String.Empty;
            }

            if (IsLastEmptyRow == true)
            {
                return String.Empty;
            }

            switch (attributeId)
            {
                case "Address":
                case "TagName":
                case "Comment":
                case "Format":
                case "ModifyValue":
                case "ForceValue":
                    return this.Properties[attributeId].PropertyValue as string;

                case "MonitorTrigger":
                    return this.MonitorTriggerName;

                case "ModifyTrigger":
                    return this.ModifyTriggerName;

                case "MonitorValue":
                case "Value":
                case "ModifyValueCheckBox":
                case "ModifyValueBMP2":
                case "ForceValueCheckBox":
                default:
                    return String.Empty;
            }
        }

        IList IDomainGridObject.GetSupportedAttributeValues(string attributeId)
        {
            return null;
        }

        bool IDomainGridObject.IsAttributeReadOnly(string attributeId)
        {
            return true;
        }

        bool IDomainGridObject.IsAttributeSupported(string attributeId)
        {
            return true;
        }

        void IDomainGridObject.SetAttribute(string attributeId, object value)
        {
            throw new NotSupportedException("Setting the attribute " + attributeId + " on VarLinePrinting objects is not supported. The object is read only!");
        }

        void IDomainGridObject.SetAttributeState(string attributeId, long state)
        {
            //do not edit. It is not supported at this time to edit these attributes.
            throw new NotSupportedException("Setting the attribute state for" + attributeId + " on VarLinePrinting objects is not supported. The object is read only!");
        }

        void IDomainGridObject.SetStringAttribute(string attributeId, string value)
        {
            //do not edit. It is not supported at this time to edit these attributes.
            throw new NotSupportedException("Setting the attribute " + attributeId + " on VarLinePrinting objects is not supported. The object is read only!");
        }

        void IDomainGridObject.SetTooltip(string attributeId, string tooltipText)
        {
            //do not edit. It is not supported at this time to edit these attributes.
            throw new NotSupportedException("Setting the tooltip for the attribute " + attributeId + " on VarLinePrinting objects is not supported. The object is read only!");
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Dispose all sources the VarLinePrinting has occupied.
        /// </summary>
        public void Dispose()
        {
            //do not dispose anything, if this object has been disposed before.
            if (m_IsDisposed == true)
            {
                return;
            }

            //do not dispose anything, if it is in the disposing phase. Avoid recursions
            if (m_IsDisposing == true)
            {
                return;
            }

            m_IsDisposing = true;


            // Dispose all managed objects and return.
            Dispose(true);

            GC.SuppressFinalize(this);
        }
        #endregion

        #region Private methods
    
        /// <summary>
        /// Intializes this object
        /// </summary>
        private void Initialze()
        {
            #region Validity checks

            if (Table == null)
            {
                throw new VatServiceException("Cannot initialize the VarLinePrinting. The member 'm_VarTablePrinting' is null.");
            }

            if (Storage == null)
            {
                throw new VatServiceException("Cannot initialize the VarLinePrinting. The VarLine CoreObject 'm_CoreVarLine' is null.");
            }

            #endregion

            #region Initialize VarAddressPrinting

            m_VarAddressPrinting = new VarAddressPrinting(this);

            #endregion

            #region Initialze the VarValuePrinting objects

            //Monitor value only created if a value is defined at all.
            if (m_Storage.MonitorValueStorage != null)
            {
                //NOTE: VarValuePrinting handles the bits of being a PC target or a PLC target internally.
                m_MonitorValuePrinting = new VarValuePrinting(this, m_Storage.MonitorValueStorage);
            }

            //Modify values are created either with modify value or force values
            if (m_Storage.UserValueStorage != null)
            {
                if (this.Table.Storage.IsForceTable == true)
                {
                    m_ForceValuePrinting = new VarValuePrinting(this, m_Storage.UserValueStorage);
                }
                else
                {
                    m_ModifyValuePrinting = new VarValuePrinting(this, m_Storage.UserValueStorage);
                }
            }

            #endregion
        }

        /// <summary>
        /// Dispose all managed objects if not already i the disposing phase. If cleanManagedResources is false, nothing happens.
        /// </summary>
        /// <param name="cleanManagedResources"></param>
        private void Dispose(Boolean cleanManagedResources)
        {
            if (cleanManagedResources == true)
            {
                #region Clean managed resources

                if (m_VarLinePrintingCollection != null)
                {
                    m_VarLinePrintingCollection.Dispose();
                    m_VarLinePrintingCollection = null;
                }

                if (m_VarAddressPrinting != null)
                {
                    m_VarAddressPrinting.Dispose();
                    m_VarAddressPrinting = null;
                }

                if (m_MonitorValuePrinting != null)
                {
                    m_MonitorValuePrinting.Dispose();
                    m_MonitorValuePrinting = null;
                }

                if (m_ModifyValuePrinting != null)
                {
                    m_ModifyValuePrinting.Dispose();
                    m_ModifyValuePrinting = null;
                }

                if (m_ForceValuePrinting != null)
                {
                    m_ForceValuePrinting.Dispose();
                    m_ForceValuePrinting = null;
                }

                m_Storage = null;
                m_VarTablePrinting = null;
                m_Storage = null;

                m_IsDisposed = true;

                #endregion
            }
        }

        #endregion

    }
}
