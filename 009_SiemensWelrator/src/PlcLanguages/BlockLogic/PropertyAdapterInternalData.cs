/*
 * Exposes block-internal data as XML-string attributes that data exchange can read and write, and
 * serves as the abstract base for the concrete adapters. The attribute counts as dynamic only when
 * migration mode is off, external application mode is on and the process is the system
 * export/import executable. CheckUsagePermission throws under exactly the opposite condition, so
 * every subclass getter and setter is usable only when the attribute is offered. Subclasses supply
 * PropertyValue and may set m_TempNodeName, which ModifyRootElementName and RestoreRootElementName
 * swap with a "Value"-suffixed form on the way out and back in. The PLC-language object behind the
 * owner is looked up on first use and cached. RegisterEvents is called when the first
 * PropertyChanged subscriber arrives and again when the last one leaves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Automation.Openness.ObjectModel.DataExchange;
using Siemens.Automation.Openness.State;
using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Welrator.Lang.BlockLogic.Internal;
using Siemens.Welrator.Lang.BlockLogic.Openness;
using Siemens.Welrator.Lang.BlockLogic.PropertyAdapter;
using Siemens.Welrator.Lang.BlockLogic.TIA;
using Siemens.Welrator.Lang.BlockLogic.TIA.Openness;
using Siemens.Welrator.Lang.BlockLogic.UserLibraries.PropertyAdapters;
using Siemens.Welrator.Lang.BlockLogic.UserLibraries.TIA.Openness;
using Siemens.Welrator.Lang.BlockLogic.UserLibraries.TIA.Openness.Internal;
using Siemens.Welrator.Lang.BlockLogic.UserLibraries.TIA.PropertyAdapters.DataExchange;
using Siemens.Welrator.Lang.BlockLogic.UserLibraries.TIA.PropertyAdapters.Internal;
using Siemens.Welrator.Lang.IPI;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;
using Siemens.Welrator.PlcLanguages.Common;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal abstract class PropertyAdapterInternalData : IPropertyAdapter, IDynamicAttribute, IAttributeDataExchangeService, IDataExchangeTypeConverter
    {
        /// <summary>
        /// Required non-null owner; the working context and the cached PLC-language object are both
        /// derived from it.
        /// </summary>
        private readonly ICoreObject m_PropertyOwner;
        private readonly string m_PropertyName;
        private readonly Type m_PropertyType;

        /// <summary>
        /// Filled on the first read of IECPLObject and reused afterwards.
        /// </summary>
        private IIECPLObject m_IECPLObject;
        /// <summary>
        /// May be null after construction; SetTypeConverter fills it only while it is still null.
        /// </summary>
        private TypeConverter m_TypeConverter;
        /// <summary>
        /// Backing delegate; whether it is null decides when the PropertyChanged accessors call
        /// RegisterEvents.
        /// </summary>
        private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;

        /// <summary>
        /// Set by subclass constructors. It must be non-empty before ModifyRootElementName or
        /// RestoreRootElementName gets a non-empty value, because string.Replace rejects a null or
        /// empty search string.
        /// </summary>
        protected string m_TempNodeName;

        public abstract object PropertyValue { get; set; }

        protected IIECPLObject IECPLObject
        {
            // A null lookup result is not cached, so the lookup runs again on the next access.
            get { return m_IECPLObject ?? (m_IECPLObject = IecplUtilities.GetIECPLObject(m_PropertyOwner)); }
        }

        /// <summary>
        /// Not cached: each access asks the owner again, and the mode checks below read it several
        /// times per call.
        /// </summary>
        protected IWorkingContext WorkingContext { get => m_PropertyOwner.GetWorkingContext(); }

        //---------------------------------------------------------------------
        protected PropertyAdapterInternalData(ICoreObject propertyOwner, string propertyName, Type propertyType,
            TypeConverter typeConverter)
        {
            // Only typeConverter may be null; the other three arguments are checked, and an empty
            // name counts as missing.
            if (propertyOwner == null)
                throw new ArgumentNullException(nameof(propertyOwner));
            if (string.IsNullOrEmpty(propertyName))
                throw new ArgumentNullException(nameof(propertyName));
            if (propertyType == null)
                throw new ArgumentNullException(nameof(propertyType));

            m_PropertyOwner = propertyOwner;
            m_PropertyName = propertyName;
            m_PropertyType = propertyType;

            m_TypeConverter = typeConverter;
        }

        /// <summary>
        /// Assigns through the subclass PropertyValue setter, so the same permission check and
        /// import logic apply.
        /// </summary>
        public void SetValueWithoutCommand(object value)
        {
            PropertyValue = value;
        }

        #region IPropertyAdapter Members

        public TypeConverter TypeConverter => m_TypeConverter;

        /// <summary>
        /// The adapter reports no editor, is writable, is hidden from browsing and is always
        /// enabled; these values do not depend on the owner.
        /// </summary>
        public object TypeEditor => null;

        public bool ReadOnly => false;

        public bool Browsable => false;

        public bool Enable => true;

        public string PropertyName => m_PropertyName;

        public object PropertyOwner => m_PropertyOwner;

        public Type PropertyType => m_PropertyType;

        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                // RegisterEvents(true) runs before the first handler is stored, so the subclass
                // hook is in place before any event can be raised.
                if (m_PropertyChanged == null)
                    RegisterEvents(true);

                m_PropertyChanged += value;
            }
            remove
            {
                m_PropertyChanged -= value;

                // Removing a handler when none are left also lands here, so RegisterEvents(false)
                // can be called more than once in a row.
                if (m_PropertyChanged == null)
                    RegisterEvents(false);
            }
        }
        #endregion

        //---------------------------------------------------------------------

        #region IServiceProvider Members

        public virtual object GetService(Type serviceType)
        {
            if (null == serviceType)
                throw new ArgumentNullException(nameof(serviceType), "The parameter 'serviceType' can not be null!");

            // IPropertyAdapter is the only type answered with this instance; every other type gets
            // null.
            if (serviceType == typeof(IPropertyAdapter))
                return this;

            return null;
        }
        #endregion

        //---------------------------------------------------------------------

        protected virtual void RegisterEvents(bool register)
        { }


        #region IDynamicAttribute
        public string DynamicAttributeNameWithPrefix => m_PropertyName;

        bool IDynamicAttribute.IsDynamicAttribute(string attributeName)
        {
            var result = false;

            // Same three-part condition that CheckUsagePermission enforces; if any part fails,
            // every name yields false.
            if (!OpnsStaticHelper.GetEngineeringState(WorkingContext).MigrationMode &&
                OpnsStaticHelper.GetEngineeringState(WorkingContext).ExternalApplicationMode &&
                OpnsSystemExportImportHelper.IsSystemExportImportExe(WorkingContext))
            {
                // Each known property name maps to a test on the block kind, and unknown names
                // stay false. For example, OrganizationBlockData is dynamic only for an OB whose
                // PLC reports IsPlusPLC.
                switch (attributeName)
                {
                    case "PlcLanguages.BlockLogic.Block.OrganizationBlockData":
                        result = (IECPLObject.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.OB &&
                                       IECPLObject.PLC.IsPlusPLC);
                        break;

                    case "PlcLanguages.BlockLogic.Block.LoadableBinaries":
                        // True for any object implementing ICodeBlockInternal, whatever its block
                        // class.
                        result = IECPLObject is ICodeBlockInternal;
                        break;

                    case "PlcLanguages.BlockLogic.Block.CodeBlockUserLibraryElementData":
                        result = (IECPLObject.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FC || IECPLObject.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FB  );
                        break;

                    case "PlcLanguages.BlockLogic.PLCDatatypes.UDTUserLibraryElementData":
                        result = IECPLObject.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.UDT;
                        break;

                    default:
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// The first converter to arrive wins: a non-null converter given to the constructor is
        /// never replaced.
        /// </summary>
        void IDynamicAttribute.SetTypeConverter(TypeConverter typeConverter)
        {
            if (m_TypeConverter == null)
                m_TypeConverter = typeConverter;
        }
        #endregion

        #region IAttribute
        string IAttributePropertyAdapter.PropertyAdapterName => m_PropertyName;

        string IAttribute.Name
        {
            get
            {
                string name = string.Empty;
                // Maps the full property name to its short attribute name. For example,
                // "PlcLanguages.BlockLogic.Block.LoadableBinaries" gives "LoadableBinaries", and
                // any other name gives an empty string.
                switch (m_PropertyName)
                {
                    case "PlcLanguages.BlockLogic.Block.OrganizationBlockData":
                        name = "OBData";
                        break;

                    case "PlcLanguages.BlockLogic.Block.LoadableBinaries":
                        name = "LoadableBinaries";
                        break;

                    case "PlcLanguages.BlockLogic.Block.CodeBlockUserLibraryElementData":
                        name = "CodeBlockUserLibraryElementData";
                        break;

                    case "PlcLanguages.BlockLogic.PLCDatatypes.UDTUserLibraryElementData":
                        name = "UDTUserLibraryElementData";
                        break;

                    default:
                        break;
                }

                return name;
            }
        }

        #endregion

        #region IAttributeReadAccess
        /// <summary>
        /// Reads go through the published data-exchange provider, while writes (below) go through
        /// the system provider.
        /// </summary>
        IPublicationProvider IAttributeReadAccess.ReadPublicationProvider => PublicationProvider.PublishedDataExchange;
        #endregion

        #region IAttributeWriteAccess
        IPublicationProvider IAttributeWriteAccess.WritePublicationProvider => PublicationProvider.SystemDataExchange;
        #endregion

        #region ISimpleTypes
        /// <summary>
        /// A new one-element array on each read, holding only the declared property type.
        /// </summary>
        IEnumerable<Type> ISimpleTypes.SimpleTypes => new[] { m_PropertyType };
        #endregion

        #region IAttributeServiceProvider Members
        T IAttributeServiceProvider.GetService<T>()
        {
            // Resolves by casting this instance. GetService<IDataExchangeTypeConverter>() returns
            // this, while an interface the class does not implement throws NotSupportedException
            // instead of returning null.
            var service = this as T;
            if(service == null)
            {
                throw new NotSupportedException(string.Format("Service '{0}' not supported.", typeof(T)));
            }
            return service;
        }
        #endregion

        #region IAttributeDataExchangeService Members
        DataExchangeAttributeAccess IAttributeDataExchangeService.Access => DataExchangeAttributeAccess.ReadWrite;
        #endregion

        #region IDataExchangeTypeConverter Members
        TypeConverter IDataExchangeTypeConverter.TypeConverter => m_TypeConverter;
        #endregion IDataExchangeTypeConverter Members

        protected void CheckUsagePermission()
        {
            // Throws unless all three conditions hold, which is the inverse of the
            // IsDynamicAttribute gate.
            if (OpnsStaticHelper.GetEngineeringState(WorkingContext).MigrationMode ||
                            !OpnsStaticHelper.GetEngineeringState(WorkingContext).ExternalApplicationMode ||
                            !OpnsSystemExportImportHelper.IsSystemExportImportExe(WorkingContext))
            {
                throw new BlockLogicException("The property adapter " + this.PropertyName + " is only attended be use for ExportImportAllPlcDataOpns.");
            }
        }

        /// <summary>
        /// Example with m_TempNodeName "OBData": "&lt;OBData&gt;x&lt;/OBData&gt;" becomes
        /// "&lt;OBDataValue&gt;x&lt;/OBDataValue&gt;". Replace affects every occurrence, including
        /// text content; null or empty input gives an empty string.
        /// </summary>
        protected string ModifyRootElementName(string attributeValue)
        {
            if (string.IsNullOrEmpty(attributeValue))
                return string.Empty;

            return attributeValue.Replace(this.m_TempNodeName, this.m_TempNodeName + "Value");
        }

        /// <summary>
        /// Inverse of ModifyRootElementName: "&lt;OBDataValue/&gt;" becomes "&lt;OBData/&gt;". Null
        /// or empty input also gives an empty string here.
        /// </summary>
        protected string RestoreRootElementName(string attributeValue)
        {
            if (string.IsNullOrEmpty(attributeValue))
                return string.Empty;

            return attributeValue.Replace(this.m_TempNodeName + "Value", this.m_TempNodeName);
        }

    }   //  End of PropertyAdapterInternalData
}
