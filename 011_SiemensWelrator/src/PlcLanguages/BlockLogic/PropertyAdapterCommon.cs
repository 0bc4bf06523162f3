/*
 * Provides the shared base for property adapters that present one named attribute of a core object
 * to the attribute and data exchange services. Each adapter keeps its core object, its attribute
 * name, two read-only flags and a type converter handed in from outside, and it looks up the block
 * object from the core object on every use. The interface members switch on the attribute name, in
 * a short or a prefixed spelling, to produce four things: the external name, the write publication
 * provider, whether the attribute is dynamic for the current block, and the canonical adapter name
 * used to read the read-only state from the block's property container. Names that no table lists
 * fall to the virtual GetName, WritePublicationProvider and IsDynamicAttribute hooks, whose base
 * versions return an empty string, PublicationProvider.None and false. Changes are announced
 * through CommonFirePropertyChangedEvent, as SetReadOnly does when the instance flag flips.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Automation.Openness.ObjectModel.DataExchange;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Framework;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Abstract, so only derived adapters are ever built. Most interface members are implemented
    /// explicitly and are reachable only through the interface, while the public and protected
    /// members are what derived classes use and override. The explicit members decide on
    /// m_AttributeName, the adapter's own name, whereas IDynamicAttribute.IsDynamicAttribute
    /// decides on the name passed to it.
    /// </summary>
    internal abstract class PropertyAdapterCommon :
        PropertyAdapterCommonBase,
        IIecplPropertyAdapter,
        IDynamicAttribute,
        IAttributeSimple,
        IAttributePropertyAdapter,
        IAttribute,
        IAttributeReadAccess,
        IAttributeWriteAccess,
        ISimpleTypes,
        IAttributeServiceProvider,
        IAttributeDataExchangeService,
        IAttributeService,
        IDataExchangeTypeConverter
    {
        #region CommonPropertyAdapters

        /// <summary>
        /// Update args to use when sending an empty update.
        /// </summary>
        public static readonly PropertyAdapterUpdateEventArgs EmptyUpdateArgs = PropertyAdapterExtensions.EmptyUpdateArgs;
        /// <summary>
        /// Update args to use when sending an update that will inform that the visualisation changed but nothing else.
        /// </summary>
        public static readonly PropertyAdapterUpdateEventArgs VisualizationChangedUpdateArgs = PropertyAdapterExtensions.VisualizationChangedUpdateArgs;
        /// <summary>
        /// Update args to use when the structure behind the property changed (its model), so the control shows it anew.
        /// </summary>
        public static readonly PropertyAdapterUpdateEventArgs StructureChangedUpdateArgs =
            new PropertyAdapterUpdateEventArgs { PropertyChangedReason = PropertyChangedReason.Model, UpdateControlState = true };
        #endregion CommonPropertyAdapters

        #region Constants
        /// <summary>
        /// Dynamic attribute name of IsFailsafeCompliant property of PLCDatatype.
        /// </summary>
        public const string s_IsFailsafeCompliant = "PlcLanguages.BlockLogic.PLCDatatype.IsFailsafeCompliant";
        /// <summary>
        /// Access prefix of standard block attributes.
        /// </summary>
        public const string StandardBlockAccessPrefix = "PlcLanguages.BlockLogic.Block";
        /// <summary>
        /// Access prefix of standard PLC data type attributes.
        /// </summary>
        public const string StandardUdtAccessPrefix = "PlcLanguages.BlockLogic.PLCDatatype";
        #endregion Constants

        /// <summary>
        /// Corobeobject of this PropertyAdapter.
        /// </summary>
        private readonly ICoreObject m_CoreObject;
        /// <summary>
        /// Read only flag used to read the exact read only value so no caching must be done
        /// </summary>
        private bool m_InstanceReadOnly;
        /// <summary>
        /// Flag indicating if an attribute is read only
        /// </summary>
        private bool m_AttributeReadOnly;
        /// <summary>
        /// Attribute name of the PropertyAdapter.
        /// </summary>
        private readonly string m_AttributeName;
        /// <summary>
        /// Exchange-specific TypeConverter for this attribute.
        /// </summary>
        private TypeConverter m_TypeConverter;

        #region Properties
        /// <summary>
        /// The BlockLogicObject containing this PropertyAdapter.
        /// </summary>
        protected ICoreObject CoreObject
        {
            get
            {
                return m_CoreObject;
            }
        }

        /// <summary>
        /// The IEC PLobject containing this PropertyAdapter.
        /// </summary>
        protected virtual IIECPLObject IECPLObject
        {
            get
            {
                // Resolved through IecplUtilities from the stored core object on each read rather
                // than kept in a field, so the block passed to the second constructor is not
                // itself retained; derived classes may override this to supply another object.
                return IecplUtilities.GetIECPLObject(m_CoreObject);
            }
        }

        /// <summary>
        /// Checks whether this PropertyAdapter was already deleted.
        /// </summary>
        protected bool IsDeleted
        {
            get
            {
                // Asks the core object each time and caches nothing, so the value follows
                // deletions made elsewhere.
                return CoreObject.IsDeleted;
            }
        }

        /// <summary>
        /// If this property adapter is read only inside this specific instance.
        /// </summary>
        protected bool InstanceReadOnly
        {
            get
            {
                return m_InstanceReadOnly;
            }
            set
            {
                // The setter changes the flag without notifying anyone; SetReadOnly changes the
                // same field and also fires an update.
                m_InstanceReadOnly = value;
            }
        }

        /// <summary>
        /// Attribute name of the PropertyAdapter.
        /// </summary>
        protected string AttributeName
        {
            get
            {
                return m_AttributeName;
            }
        }

        /// <summary>
        /// Read only flag for the Attribute
        /// </summary>
        protected bool AttributeReadOnly
        {
            get
            {
                return m_AttributeReadOnly;
            }
            set
            {
                // Holds the constructor's readOnl value unless a derived class changes it;
                // IAttributeDataExchangeService.Access does not read this flag and asks the
                // block's property container instead.
                m_AttributeReadOnly = value;
            }
        }

        /// <summary>
        /// Working context from corobject.
        /// </summary>
        protected IWorkingContext WorkingContext
        {
            get
            {
                // Fetched from the core object on every access; both IsOpennessModeActive and
                // CommandProcessor go through it.
                return m_CoreObject.GetWorkingContext();
            }
        }

        /// <summary>
        /// Returns true, if Openness mode is active
        /// </summary>
        protected bool IsOpennessModeActive()
        {
            // Passes the current working context to the overload that takes one, so every call
            // reads the context from the core object again.
            return IsOpennessModeActive(WorkingContext);
        }

        /// <summary>
        /// Command Processor / CommandManager from corobject.
        /// </summary>
        protected virtual ICommandProcessor CommandProcessor
        {
            get
            {
                // Looked up anew as a common service of the working context on each access;
                // virtual so a derived adapter can supply a different processor.
                return ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<ICommandProcessor>(WorkingContext);
            }
        }
        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="coreObject">CoreObject of this PropertyAdapter.</param>
        /// <param name="attributeName">AttributeName of this PropertyAdapter.</param>
        /// <param name="readOnl">Flag indicating if this PropertyAdapter is read only.</param>
        protected PropertyAdapterCommon(ICoreObject coreObject, string attributeName, bool readOnl = false)
        {
            // Only the core object is required. A null attributeName is accepted, and because a
            // string switch on null takes its default branch, such an adapter later gets its name
            // from GetName(), its write provider from WritePublicationProvider(), and ReadWrite
            // access without any container lookup.
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            m_CoreObject = coreObject;
            m_AttributeName = attributeName;
            // The flag goes to the attribute-level field only; the instance-level flag starts as
            // false and changes only through InstanceReadOnly or SetReadOnly.
            m_AttributeReadOnly = readOnl;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="iecplObject">BlockLogicObject of this PropertyAdapter.</param>
        /// <param name="attributeName">AttributeName of this PropertyAdapter.</param>
        /// <param name="readOnl">Flag indicating if this PropertyAdapter is read only.</param>
        protected PropertyAdapterCommon(IIECPLObject iecplObject, string attributeName, bool readOnl = false)
        {
            if (iecplObject == null)
            {
                throw new ArgumentNullException("iecplObject");
            }

            // Only the block's core object is kept; IECPLObject resolves the block again from it
            // whenever it is needed.
            m_CoreObject = iecplObject.CoreObject;
            m_AttributeName = attributeName;
            m_AttributeReadOnly = readOnl;
        }

        #region Common Events
        /// <summary>
        /// Handles property change notification from the UI.
        /// This event is intentonally left blank - derived classes should handle based on information in UpdateEventArgs.
        /// </summary>
        public virtual event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;
        #endregion Common Events

        #region OpennessMethods
        /// <summary>
        /// Set this property adapter read only for a ceratine openness instance.
        /// </summary>
        /// <param name="readOnly">Read only flag.</param>
        public void SetReadOnly(bool readOnly)
        {
            // Fires only on a real change, so setting the same value twice raises one update.
            if (m_InstanceReadOnly != readOnly)
            {
                m_InstanceReadOnly = readOnly;
                // The visualization-changed args tell listeners that only the display state
                // changed, not the value or the model behind it.
                CommonFirePropertyChangedEvent(VisualizationChangedUpdateArgs);
            }
        }
        #endregion OpennessMethods

        #region ISimpleTypes Members
        IEnumerable<Type> ISimpleTypes.SimpleTypes
        {
            get
            {
                // A derived adapter that also implements IPropertyAdapter reports its PropertyType
                // as the single simple type, and any other adapter reports object; a new
                // one-element array is built on each read.
                if (this is IPropertyAdapter propertyAdapter)
                {
                    return new[] { propertyAdapter.PropertyType };
                }
                return new[] { typeof(object) };
            }
        }
        #endregion

        #region IAttributePropertyAdapter Members
        string IAttributePropertyAdapter.PropertyAdapterName
        {
            // The adapter name is whatever DynamicAttributeNameWithPrefix yields, which by default
            // is the raw attribute name.
            get { return DynamicAttributeNameWithPrefix; }
        }
        #endregion

        #region IAttribute Members
        string IAttribute.Name
        {
            get
            {
                // Both spellings of a name, short and prefixed, map to one external name: for
                // example, 'Optimization' and its prefixed form both give 'MemoryLayout', and
                // 'Unlinked' gives 'IsOnlyStoredInLoadMemory'. Entries whose external name equals
                // the short name, such as 'AutoNumber', are listed so that the prefixed spelling
                // does not reach the default branch.
                string attributeName = string.Empty;

                switch (m_AttributeName)
                {
                    // These names need to be translated, the names do not fit the external names for historical reasons.
                    case "PlcLanguages.BlockLogic.DataBlock.IGeneralDataBlockSourceData.OfNumber":
                    case "OfNumber":
                        {
                            // Both OfNumber spellings are published as InstanceOfNumber, just as
                            // both OfType spellings further down become InstanceOfType.
                            attributeName = "InstanceOfNumber";
                            break;
                        }
                    case "Siemens.Welrator.Lang.Model.Blocks.IGeneralBlockSourceData.Number":
                    case "Number":
                        {
                            attributeName = "Number";
                            break;
                        }
                    case "OfType":
                    case "PlcLanguages.BlockLogic.DataBlock.IGeneralDataBlockSourceData.OfType":
                        {
                            attributeName = "InstanceOfType";
                            break;
                        }
                    case "IecCheck":
                    case "PlcLanguages.BlockLogic.CodeBlock.IecCheck":
                        {
                            attributeName = "IsIECCheckEnabled";
                            break;
                        }
                    case "Unlinked":
                    case "PlcLanguages.BlockLogic.DataBlock.IExpandoInformationData.Unlinked":
                        {
                            attributeName = "IsOnlyStoredInLoadMemory";
                            break;
                        }
                    case "PlcLanguages.BlockLogic.DataBlock.IExpandoInformationData.IsWriteProtectedInAS":
                    case "PlcLanguages.BlockLogic.PlusDataBlock.IExpandoInformationData.IsWriteProtectedInAS":
                    case "IsWriteProtectedInAS":
                        {
                            attributeName = "IsWriteProtectedInAS";
                            break;
                        }
                    case "PlcLanguages.BlockLogic.PlusCodeBlock.ImplicitRegisterPassing":
                    case "ImplicitRegisterPassing":
                        {
                            // Both ImplicitRegisterPassing spellings are published under the
                            // external name ParameterPassing.
                            attributeName = "ParameterPassing";
                            break;
                        }
                    case "PlcLanguages.BlockLogic.Block.EnableVariableReadback":
                    case "EnableVariableReadback":
                        {
                            attributeName = "UDAEnableTagReadback";
                            break;
                        }
                    case "PlcLanguages.BlockLogic.Block.BlockAppearance":
                    case "BlockAppearance":
                        {
                            attributeName = "UDABlockProperties";
                            break;
                        }
                    case "BlockLocalErrorHandling":
                    case "PlcLanguages.BlockLogic.PlusCodeBlock.IExpandoInformationData.BlockLocalErrorHandling":
                        {
                            attributeName = "HandleErrorsWithinBlock";
                            break;
                        }
                    case "PlcLanguages.BlockLogic.DataBlock.IsPLCDB":
                    case "IsPLCDB":
                        {
                            attributeName = "IsPLCDB";
                            break;
                        }
                    case "MultiinstanceCapability":
                    case "PlcLanguages.BlockLogic.CodeBlock.IExpandoInformationData.MultiinstanceCapability":
                        {
                            // The external name is returned with exactly this casing, so anything
                            // matching on it must use the same spelling.
                            attributeName = "ISMultiInstanceCapable";
                            break;
                        }
                    case "PlcLanguages.BlockLogic.Block.AutoNumber":
                    case "AutoNumber":
                        {
                            attributeName = "AutoNumber";
                            break;
                        }
                    case "PlcLanguages.BlockLogic.Block.Optimization":
                    case "Optimization":
                        {
                            attributeName = "MemoryLayout";
                            break;
                        }
                    case "PlcLanguages.BlockLogic.Block.OfSystemLibElement":
                    case "OfSystemLibElement":
                        {
                            attributeName = "OfSystemLibElement";
                            break;
                        }
                    case "PlcLanguages.BlockLogic.Block.OfSystemLibVersion":
                    case "OfSystemLibVersion":
                        {
                            attributeName = "OfSystemLibVersion";
                            break;
                        }
                    default:
                        {
                            // Any name not listed, including a null name, takes its value from the
                            // virtual GetName, which returns an empty string unless a derived
                            // class overrides it.
                            attributeName = GetName();
                            break;
                        }
                }

                return attributeName;
            }
        }

        /// <summary>
        /// Get the name of this attribute.
        /// </summary>
        /// <returns>Name of the attribute.</returns>
        public virtual string GetName()
        {
            // Base result for names outside the table in IAttribute.Name; override in a derived
            // adapter to give the external name of its own attribute.
            return string.Empty;
        }
        #endregion IAttribute Members

        #region IAttributeReadAccess Members
        IPublicationProvider IAttributeReadAccess.ReadPublicationProvider
        {
            // Reads are published the same way for every attribute name; only writes differ by
            // name.
            get { return PublicationProvider.PublishedDataExchange; }
        }
        #endregion IAttributeReadAccess Members

        #region IAttributeWriteAccess Members
        IPublicationProvider IAttributeWriteAccess.WritePublicationProvider
        {
            get
            {
                // The first group is writable through user data exchange and the second through
                // system data exchange. The two spellings of a name do not always land together:
                // short 'IecCheck' is in the first group while its prefixed form is in the second.
                // Names such as 'AutoNumber' or 'Optimization' appear in neither group and reach
                // the default.
                switch (m_AttributeName)
                {
                    // Write access as user (no exceptions, other than not found or read-only).
                    case "PlcLanguages.BlockLogic.DataBlock.IExpandoInformationData.Unlinked":
                    case "Unlinked":
                    case "IecCheck":
                    case "PlcLanguages.BlockLogic.DataBlock.IExpandoInformationData.IsWriteProtectedInAS":
                    case "PlcLanguages.BlockLogic.PlusDataBlock.IExpandoInformationData.IsWriteProtectedInAS":
                    case "IsWriteProtectedInAS":
                    case "SetENOAutomatically":
                    case "Siemens.Welrator.Lang.Openness.DOL.BRIVOBEX.PropertyAdapters.SetFlagAutomatically":
                        {
                            return PublicationProvider.PublishedDataExchange;
                        }
                    // Write access as system (no exceptions, other than not found or read-only).
                    case "OfNumber":
                    case "PlcLanguages.BlockLogic.Block.EnableVariableReadback":
                    case "EnableVariableReadback":
                    case "PlcLanguages.BlockLogic.Block.BlockAppearance":
                    case "BlockAppearance":
                    case "PlcLanguages.BlockLogic.CodeBlock.IecCheck":
                    case "PlcLanguages.BlockLogic.CodeBlock.IExpandoInformationData.MultiinstanceCapability":
                    case "MultiinstanceCapability":
                    case "ImplicitRegisterPassing":
                    case "BlockLocalErrorHandling":
                    case "PlcLanguages.BlockLogic.DataBlock.IGeneralDataBlockSourceData.OfNumber":
                    case "PlcLanguages.BlockLogic.DataBlock.IGeneralDataBlockSourceData.OfType":
                    case "OfType":
                    case "PlcLanguages.BlockLogic.PlusCodeBlock.ImplicitRegisterPassing":
                    case "PlcLanguages.BlockLogic.PlusCodeBlock.IExpandoInformationData.BlockLocalErrorHandling":
                    case "PlcLanguages.BlockLogic.DataBlock.IsPLCDB":
                    case "IsPLCDB":
                    case "PlcLanguages.BlockLogic.Block.OfSystemLibElement":
                    case "PlcLanguages.BlockLogic.Block.OfSystemLibVersion":
                    case "OfSystemLibElement":
                    case "OfSystemLibVersion":
                        {
                            // System exchange covers both OfNumber and OfType spellings as well as
                            // the prefixed IecCheck name.
                            return PublicationProvider.SystemDataExchange;
                        }
                    default:
                        {
                            // Unlisted names ask the virtual hook, which gives
                            // PublicationProvider.None in the base class.
                            return WritePublicationProvider();
                        }
                }
            }
        }

        /// <summary>
        /// Write access maintained by the code instance overriding this base instance.
        /// </summary>
        /// <returns></returns>
        public virtual IPublicationProvider WritePublicationProvider()
        {
            // Override to publish writes for an attribute that the switch in
            // IAttributeWriteAccess.WritePublicationProvider does not list.
            return PublicationProvider.None;
        }

        #endregion IAttributeWriteAccess Members

        #region IDynamicAttribute Members
        bool IDynamicAttribute.IsDynamicAttribute(string attributeName)
        {
            // The block is resolved once and reused by every case. lDb is null unless the block is
            // a data block, so the data-block cases fall through for other blocks. Every case
            // label is a prefixed name tested against the argument, not against this adapter's own
            // name, so a short spelling always goes straight to the virtual IsDynamicAttribute.
            IIECPLObject lobj = IECPLObject;
            var lDb = lobj as IDataBlock;

            switch (attributeName)
            {
                case "PlcLanguages.BlockLogic.DataBlock.IGeneralDataBlockSourceData.OfNumber":
                case "PlcLanguages.BlockLogic.DataBlock.IGeneralDataBlockSourceData.OfType":
                    {
                        // OfNumber and OfType are dynamic only for a global or instance data block
                        // that has no source library info; any other data block, or a block that
                        // is not a data block, falls through to the virtual check.
                        if (lDb != null && lDb.SourceLibraryInfo == null)
                        {
                            if (lDb.DatablockType.Type == DatablockType.GlobalDb ||
                                lDb.DatablockType.Type == DatablockType.InstanceDb)
                                return true;
                        }
                        break;
                    }

                case "PlcLanguages.BlockLogic.CodeBlock.IecCheck":
                    {
                        // The IEC check applies to every code block except BRIVOBEX and STL_FS ones,
                        // and the answer is final here: the derived check is never asked for a
                        // code block.
                        if (lobj is ICodeBlock lBlock)
                        {
                            ProgrammingLanguage lang = lBlock.Language;
                            if ((lang == ProgrammingLanguage.BRIVOBEX) ||
                                (lang == ProgrammingLanguage.STL_FS))
                                return false;
                            else
                                return true;
                        }
                        // Only a block that is not a code block reaches this break and the virtual
                        // check.
                        break;
                    }

                case "PlcLanguages.BlockLogic.DataBlock.IExpandoInformationData.Unlinked":
                case "PlcLanguages.BlockLogic.DataBlock.IExpandoInformationData.IsWriteProtectedInAS":
                case "PlcLanguages.BlockLogic.PlusDataBlock.IExpandoInformationData.IsWriteProtectedInAS":
                    {
                        if (lDb != null)
                        {
                            // For any data block the answer is final: true for every type except a
                            // global data block, which gives false without asking the virtual
                            // check. For example, an instance data block returns true here.
                            return (lDb.DatablockType.Type != DatablockType.GlobalDb);
                        }
                        break;
                    }

                case "PlcLanguages.BlockLogic.PlusCodeBlock.ImplicitRegisterPassing":
                    {
                        // The PLC is reached through ITargetInfoProvider, and the PLC kind is
                        // tested before the block type, the language and the ENO attribute.
                        var iTargetInfoProvider = lobj as ITargetInfoProvider;
                        if (iTargetInfoProvider.PLC.IsPlusPLC)
                        {
                            // Implicit register passing applies only on Plus PLCs, to functions
                            // and function blocks written in BRIVOBEX whose ENO attribute is not set;
                            // any other combination falls through.
                            if (lobj.Blocktype == BlockClass.FunctionBlock || lobj.Blocktype == BlockClass.Function)
                            {
                                var b = ((IBlock)lobj).GetBlockAttribute(BlockAttribute.ENO);
                                if (((ICodeBlock)lobj).Language == ProgrammingLanguage.BRIVOBEX && !b)
                                {
                                    return true;
                                }
                            }
                        }
                        break;
                    }

                case "PlcLanguages.BlockLogic.PlusCodeBlock.IExpandoInformationData.BlockLocalErrorHandling":
                    {
                        var iTargetInfoProvider = lobj as ITargetInfoProvider;
                        if (iTargetInfoProvider.PLC.IsPlusPLC)
                        {
                            // On a Plus PLC, local error handling is dynamic for function blocks,
                            // functions and OB blocks alike, with no language test; other block
                            // types and other PLCs fall through.
                            if (lobj.Blocktype == BlockClass.FunctionBlock || lobj.Blocktype == BlockClass.Function ||
                                lobj.Blocktype == BlockClass.OB)
                            {
                                return true;
                            }
                        }

                        break;
                    }

                case "PlcLanguages.BlockLogic.DataBlock.IsPLCDB":
                    {
                        if (lDb != null)
                        {
                            // A data block gets a final answer, true only for the PlcDb type; a
                            // block that is not a data block falls through.
                            return lDb.DatablockType.Type == DatablockType.PlcDb;
                        }
                        break;
                    }

                case "PlcLanguages.BlockLogic.CodeBlock.IExpandoInformationData.MultiinstanceCapability":
                    {
                        if (lobj is ICodeBlock)
                        {
                            // For a code block the answer never reaches the virtual check: only
                            // function blocks can be true, and every other code block gets false.
                            if (lobj.Blocktype == BlockClass.FunctionBlock)
                            {
                                // True when the block is not written in FUP or the PLC is not
                                // classic, and in both cases the PLC scope is not
                                // OnlineOfflineLibrary. For example, a FUP function block on a
                                // classic PLC gives false, and the same block on a non-classic PLC
                                // outside library scope gives true.
                                return (((ICodeBlock)lobj).Language != ProgrammingLanguage.FUP
                                        || !(lobj as ITargetInfoProvider).PLC.IsClassicPLC)
                                       && !((lobj as ITargetInfoProvider).PLC.PlcScope == PlcScope.OnlineOfflineLibrary);
                            }

                            return false;
                        }
                        break;
                    }
                case "PlcLanguages.BlockLogic.Block.OfSystemLibElement":
                case "PlcLanguages.BlockLogic.Block.OfSystemLibVersion":
                    {
                        if (lDb != null)
                        {
                            // System library element and version are dynamic for a data block that
                            // OpnsStaticHelper.IsSysLibIDB accepts; any other block falls through.
                            if (OpnsStaticHelper.IsSysLibIDB(lobj))
                                return true;
                        }
                        break;
                    }
            }

            // Every case that did not return, and every name not listed, ends here so that derived
            // adapters can add dynamic attributes of their own.
            return IsDynamicAttribute(attributeName);
        }

        /// <summary>
        /// Instance overriding this methods is also overriding IsDynamicAttribute delivering further results.
        /// </summary>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public virtual bool IsDynamicAttribute(string attributeName)
        {
            // The base answer is false, so without an override only the cases in
            // IDynamicAttribute.IsDynamicAttribute can mark an attribute dynamic.
            return false;
        }

        void IDynamicAttribute.SetTypeConverter(TypeConverter typeConverter)
        {
            // Stored as handed in, replacing any earlier converter.
            // IDataExchangeTypeConverter.TypeConverter returns it, and it stays null until this is
            // called.
            m_TypeConverter = typeConverter;
        }

        /// <summary>
        /// The dynamic attribute name with prefix.
        /// </summary>
        public virtual string DynamicAttributeNameWithPrefix
        {
            // Defaults to the attribute name exactly as given to the constructor; an override that
            // returns a prefixed form also changes IAttributePropertyAdapter.PropertyAdapterName.
            get { return m_AttributeName; }
        }
        #endregion IDynamicAttribute Members

        #region IAttributeServiceProvider Members
        T IAttributeServiceProvider.GetService<T>()
        {
            // The adapter itself is the only provider. A service is returned only when this
            // instance implements T, so a request for an interface the derived class lacks throws
            // NotSupportedException instead of returning null.
            T t = this as T;
            if (t == null)
            {
                throw new NotSupportedException($"Service '{typeof(T)}' not supported.");
            }

            return t;
        }
        #endregion IAttributeServiceProvider Members

        #region IAttributeDataExchangeService Members
        DataExchangeAttributeAccess IAttributeDataExchangeService.Access
        {
            get
            {
                // The attribute name is first turned into the canonical adapter name. A name that
                // GetPropertyAdapterName does not list yields null, skips the lookup and gives
                // ReadWrite. For example, 'Unlinked' becomes the prefixed DataBlock Unlinked name,
                // and that adapter's ReadOnly decides the result.
                var adapterName = GetPropertyAdapterName(AttributeName);
                var readOnly = false;

                // The lookup runs only when the block provides an IPropertyContainer and the name
                // is listed; otherwise the access is ReadWrite. Neither read-only field of this
                // adapter is consulted.
                if (((IServiceProvider)IECPLObject).GetService(typeof(IPropertyContainer)) is IPropertyContainer propContainer && adapterName != null)
                {
                    var adapter = propContainer[adapterName];
                    if (adapter == null)
                    {
                        // A listed name whose adapter the container lacks is treated as an error
                        // rather than as ReadWrite.
                        throw new BlockLogicException("Error getting PropertyAdapter '" + adapterName
                                                          + "' from CoreObject of Type '" + IECPLObject.GetType() + "'!");
                    }
                    // The looked-up adapter's ReadOnly flag is the only input that can turn the
                    // result into ReadOnly.
                    readOnly = adapter.ReadOnly;
                }

                if (readOnly)
                {
                    return DataExchangeAttributeAccess.ReadOnly;
                }
                else
                {
                    return DataExchangeAttributeAccess.ReadWrite;
                }
            }
        }
        #endregion IAttributeDataExchangeService Members

        #region IDataExchangeTypeConverter Members
        TypeConverter IDataExchangeTypeConverter.TypeConverter
        {
            get { return m_TypeConverter; }
        }
        #endregion IDataExchangeTypeConverter Members

        #region CommonHelperMethods
        /// <summary>
        /// Provide a central way to fire the PropertyChanged event. 
        /// This function should never be overridden.Instead extend OnPropertyChanged in all derived classes to perform specific actions.
        /// </summary>
        /// <param name="eventArgs">Parameters for the changed update.</param>
        protected void CommonFirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs)
        {
            // Returns quietly when nobody has subscribed, so firing before any listener attaches
            // does nothing.
            if (PropertyChanged == null)
            {
                return;
            }

            PropertyChanged.Invoke(this, eventArgs);
        }

        /// <summary>
        /// returns the corresponding propertyadaptername to a openness name
        /// </summary>
        private static string GetPropertyAdapterName(string name)
        {
            // Accepts the short or any prefixed spelling and returns the prefixed name under which
            // the adapter is held. Unlisted names, such as 'Number', return null. Both prefixed
            // IsWriteProtectedInAS spellings map to the DataBlock form, so the PlusDataBlock form
            // is never returned for that attribute.
            string retVal = null;
            switch (name)
            {
                case "PlcLanguages.BlockLogic.DataBlock.IGeneralDataBlockSourceData.OfNumber":
                case "OfNumber":
                    retVal = "PlcLanguages.BlockLogic.DataBlock.IGeneralDataBlockSourceData.OfNumber";
                    break;
                case "PlcLanguages.BlockLogic.DataBlock.IGeneralDataBlockSourceData.OfType":
                case "OfType":
                    retVal = "PlcLanguages.BlockLogic.DataBlock.IGeneralDataBlockSourceData.OfType";
                    break;
                case "PlcLanguages.BlockLogic.PlusCodeBlock.IExpandoInformationData.BlockLocalErrorHandling":
                case "BlockLocalErrorHandling":
                    retVal = "PlcLanguages.BlockLogic.PlusCodeBlock.IExpandoInformationData.BlockLocalErrorHandling";
                    break;
                case "PlcLanguages.BlockLogic.DataBlock.IsPLCDB":
                case "IsPLCDB":
                    retVal = "PlcLanguages.BlockLogic.DataBlock.IsPLCDB";
                    break;
                case "MultiinstanceCapability":
                case "PlcLanguages.BlockLogic.CodeBlock.IExpandoInformationData.MultiinstanceCapability":
                    retVal = "PlcLanguages.BlockLogic.CodeBlock.IExpandoInformationData.MultiinstanceCapability";
                    break;
                case "Unlinked":
                case "PlcLanguages.BlockLogic.DataBlock.IExpandoInformationData.Unlinked":
                    retVal = "PlcLanguages.BlockLogic.DataBlock.IExpandoInformationData.Unlinked";
                    break;
                case "PlcLanguages.BlockLogic.DataBlock.IExpandoInformationData.IsWriteProtectedInAS":
                case "PlcLanguages.BlockLogic.PlusDataBlock.IExpandoInformationData.IsWriteProtectedInAS":
                case "IsWriteProtectedInAS":
                    retVal = "PlcLanguages.BlockLogic.DataBlock.IExpandoInformationData.IsWriteProtectedInAS";
                    break;
                case "ImplicitRegisterPassing":
                case "PlcLanguages.BlockLogic.PlusCodeBlock.ImplicitRegisterPassing":
                    retVal = "PlcLanguages.BlockLogic.PlusCodeBlock.ImplicitRegisterPassing";
                    break;
                case "IecCheck":
                case "PlcLanguages.BlockLogic.CodeBlock.IecCheck":
                    retVal = "PlcLanguages.BlockLogic.CodeBlock.IecCheck";
                    break;
                case "PlcLanguages.BlockLogic.Block.EnableVariableReadback":
                case "EnableVariableReadback":
                    retVal = "PlcLanguages.BlockLogic.Block.EnableVariableReadback";
                    break;
                case "PlcLanguages.BlockLogic.Block.BlockAppearance":
                case "BlockAppearance":
                    retVal = "PlcLanguages.BlockLogic.Block.BlockAppearance";
                    break;
                case "PlcLanguages.BlockLogic.Block.AutoNumber":
                case "AutoNumber":
                    retVal = "PlcLanguages.BlockLogic.Block.AutoNumber";
                    break;
                case "PlcLanguages.BlockLogic.Block.Optimization":
                case "Optimization":
                    retVal = "PlcLanguages.BlockLogic.Block.Optimization";
                    break;
                case "PlcLanguages.BlockLogic.Block.OfSystemLibElement":
                case "OfSystemLibElement":
                    retVal = "PlcLanguages.BlockLogic.Block.OfSystemLibElement";
                    break;
                case "PlcLanguages.BlockLogic.Block.OfSystemLibVersion":
                case "OfSystemLibVersion":
                    retVal = "PlcLanguages.BlockLogic.Block.OfSystemLibVersion";
                    break;
                case "OB_ConstantName":
                case "PlcLanguages.BlockLogic.PlusCodeBlock.OB_ConstantName":
                    retVal = "PlcLanguages.BlockLogic.PlusCodeBlock.OB_ConstantName";
                    break;
                case "PlcLanguages.BlockLogic.PlusCodeBlock.OB_EventClass":
                case "OB_EventClass":
                    retVal = "PlcLanguages.BlockLogic.PlusCodeBlock.OB_EventClass";
                    break;
                case "PlcLanguages.BlockLogic.Block.OpnsUIntPip":
                case "OpnsUIntPip":
                    retVal = "PlcLanguages.BlockLogic.Block.OpnsUIntPip";
                    break;
                case "Priority":
                case "PlcLanguages.BlockLogic.Block.Priority":
                    retVal = "PlcLanguages.BlockLogic.Block.Priority";
                    break;
                case "MaxBufferedEvents":
                case "PlcLanguages.BlockLogic.Block.MaxBufferedEvents":
                    retVal = "PlcLanguages.BlockLogic.Block.MaxBufferedEvents";
                    break;
                case "PlcLanguages.BlockLogic.Block.ReportEvents":
                case "ReportEvents":
                    retVal = "PlcLanguages.BlockLogic.Block.ReportEvents";
                    break;
                case "TimeError":
                case "PlcLanguages.BlockLogic.Block.TimeError":
                    retVal = "PlcLanguages.BlockLogic.Block.TimeError";
                    break;
                case "Threshold":
                case "PlcLanguages.BlockLogic.Block.Threshold":
                    retVal = "PlcLanguages.BlockLogic.Block.Threshold";
                    break;
                case "PlcLanguages.BlockLogic.PlusCodeBlock.CyclicTimeOpns":
                case "CyclicTimeOpns":
                    retVal = "PlcLanguages.BlockLogic.PlusCodeBlock.CyclicTimeOpns";
                    break;
                case "PlcLanguages.BlockLogic.PlusCodeBlock.PhaseShiftOpns":
                case "PhaseShiftOpns":
                    retVal = "PlcLanguages.BlockLogic.PlusCodeBlock.PhaseShiftOpns";
                    break;
                case "PlcLanguages.BlockLogic.Block.TimeOfDayStartDate":
                case "TimeOfDayStartDate":
                    retVal = "PlcLanguages.BlockLogic.Block.TimeOfDayStartDate";
                    break;
                case "PlcLanguages.BlockLogic.Block.TimeOfDayTimeOfDay":
                case "TimeOfDayTimeOfDay":
                    retVal = "PlcLanguages.BlockLogic.Block.TimeOfDayTimeOfDay";
                    break;
                case "PlcLanguages.BlockLogic.PlusDataBlock.IExpandoInformationData.DBAccessibleFromOPCUA":
                case "DBAccessibleFromOPCUA":
                    retVal = "PlcLanguages.BlockLogic.PlusDataBlock.IExpandoInformationData.DBAccessibleFromOPCUA";
                    break;
                case "PlcLanguages.BlockLogic.PlusDataBlock.IExpandoInformationData.DBAccessibleFromWebserver":
                case "DBAccessibleFromWebserver":
                    retVal = "PlcLanguages.BlockLogic.PlusDataBlock.IExpandoInformationData.DBAccessibleFromWebserver";
                    break;
                case "PlcLanguages.BlockLogic.Block.TransformationDBNumber":
                case "TransformationDBNumber":
                    retVal = "PlcLanguages.BlockLogic.Block.TransformationDBNumber";
                    break;
            }
            // Access reads a null result as having no adapter to ask.
            return retVal;
        }

        /// <summary>
        /// Returns the localized string for a specific resource constant and replaces placeholders by given parameters
        /// </summary>
        /// <param name="resourceFormatName">Resource constant</param>
        /// <param name="args">Parameters</param>
        /// <returns>The new constructed string</returns>
        public static string GetMenuString(string resourceFormatName, params object[] args)
        {
            // Resource lookup and placeholder formatting are left to BlockLogicResource; this
            // method only forwards the arguments.
            return BlockLogicResource.GetMenuString(resourceFormatName, args);
        }
        #endregion CommonHelperMethods

        /// <summary>
        /// Checks step by step and answers false as soon as a link is missing, either because the
        /// core object has no target or because the online service finds no online target for it.
        /// </summary>
        internal static bool IsOnlineViewActive(ICoreObject coreObject)
        {
            var source = coreObject.GetTarget();
            if (source == null)
            {
                return false;
            }

            var onlineService = coreObject.GetCommonService<ISplOnlineService>();
            var onlineTarget = onlineService.FindOnlineTarget(source);
            if (onlineTarget == null)
            {
                return false;
            }

            var targetData = onlineTarget.GetAttributeSet<IOnlineTargetData>();
            // Only a found online target whose state is exactly Online gives true; any other state
            // gives false.
            return targetData.OnlineState == Automation.DomainModel.TargetOnlineState.Online;
        }
    }
}
