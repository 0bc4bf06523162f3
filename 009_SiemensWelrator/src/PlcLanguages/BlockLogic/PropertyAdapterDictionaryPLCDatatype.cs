/*
 * Creates, caches and hands out property adapters for a user data type's business logic object,
 * building each adapter only the first time its attribute name is requested, through one large
 * switch. The indexer, TryGetAdapter and change notification all accept names of the form
 * "prefix.local": they try the local part first and keep it only when the adapter accepts that
 * access prefix, otherwise they retry with the whole name. Read-only state is a nesting counter
 * shared by creation, SetReadOnly and UpdateReadOnlyStates. An online dictionary starts the
 * counter at one and never lets it drop below that, so its adapters stay read-only.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.InfrastructureExternal.CommandInterface;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.NamedValueTypes;
using Siemens.Welrator.Lang.BlockLogicInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Interface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Editors.Base.Validation.Lib.Validation;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.PropertyDescription;
using Siemens.Welrator.Lang.BlockLogicInternal.Opns;
using Siemens.Welrator.Lang.BlockLogicInternal.Opns.State;
using Siemens.Welrator.Lang.BlockHandling.DOL.BlockLogic;
using Siemens.Welrator.Lang.Blocks.BlockLogic;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Automation.CommonServices.Reference;
using Siemens.Welrator.Lang.BlockLogicInternal.ProDiag;
using Siemens.Automation.Basics.Collections;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.ComponentModel;
using Siemens.Automation.HmiManager.ObjectFactory;
using Siemens.Automation.Opns.ObjectModel;
using Siemens.Automation.Opns.Mapper;
using Siemens.Automation.Opns.State;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Opns.Veto;
using Siemens.Automation.Opns.Features.Block;
using Siemens.Automation.UI.Controls.TracedLists;
using Siemens.Automation.OnlineDiagnostics.Core;
using Siemens.Welrator.Lang.OnlineInternal.State;
using Siemens.Automation.Domain.Services.Core.Operations;
using Siemens.Automation.CommonServices.OpnsPropertyDescription;
using Siemens.Automation.Basics.GenericUnits;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Dictionary for all available property adapters of a pou.
    /// The properties are lazily created when required.
    /// </summary>
    internal sealed class PropertyAdapterDictionaryPLCDatatype : IPropertyAdapterDictionary
    {
        /// <summary>
        /// Container for the available property adapters.
        /// </summary>
        private readonly PEDictionary<string, IPropertyAdapter> m_Adapters;
        /// <summary>
        /// Names reported by Properties: seven names are seeded in the constructor, and
        /// GetOrCreatePropertyAdapter appends each newly created key that is not yet listed.
        /// AddAdapter, RemoveAdapter and Clear do not change this list.
        /// </summary>
        private readonly IList<string> m_PropertyNames;

        /// <summary>
        /// Access to the UserDatatype business logic object.
        /// The user datatype logic object stores the context.
        /// </summary>
        private IUserDataType UserDatatypeBL
        {
            get
            {
                return m_UserDatatype;
            }
        }

        /// <summary>
        /// Container for the available property adapters.
        /// </summary>
        private PEDictionary<string, IPropertyAdapter> Dictionary
        {
            get
            {
                return m_Adapters;
            }
        }

        /// <summary>
        /// Whether this adapter dictionary is used for online or offline attributes
        /// </summary>
        private bool IsOnlineDictionary
        {
            get
            {
                return m_IsOnline;
            }
        }

        #region Initialize and Destroy

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyAdapterDictionaryPLCDatatype"/> class
        /// </summary>
        /// <param name="userDatatype">The user datatype business logic object.</param>
        public PropertyAdapterDictionaryPLCDatatype(IUserDataType userDatatype, bool isOnline, Siemens.Welrator.PlcLanguages.Utilities.IIecplFacade iecplFacade = null)
        {
            // When no facade is passed, the shared facade instance is used. The facade is only
            // asked whether the core object lies inside a library environment, for Title, Comment
            // and InterfaceChecksum.
            m_IecplFacade = iecplFacade ?? Siemens.Welrator.PlcLanguages.Utilities.IecplUtilitiesFacade.Instance;
            m_UserDatatype = userDatatype;
            m_IsOnline = isOnline;
            // Online dictionaries start at one, so every adapter they create gets
            // SetReadOnly(true). SetReadOnly(false) never decrements while online, so the counter
            // cannot return to zero.
            m_ReadOnly = isOnline ? 1 : 0;
            m_Adapters = new PEDictionary<string, IPropertyAdapter>();
            // This is the initial content of Properties, listed even before any adapter exists.
            // The names need not match switch keys exactly, and creating an adapter later under
            // one of them does not add a duplicate.
            m_PropertyNames = new List<string>()
            {
                "PlcLanguages.BlockLogic.PLCDatatypes.UDTUserLibraryElementData",
                "PlcLanguages.BlockLogic.PLCDatatype.LibraryConformance",
                "PlcLanguages.BlockLogic.PLCDatatype.Number",
                "PlcLanguages.BlockLogic.PLCDatatype.Supervisions",
                "PlcLanguages.BlockLogic.PLCDatatype.Supervised",
                "PlcLanguages.BlockLogic.PLCDatatype.IsFailsafeCompliant",
                "FullName",
            };
        }

        #endregion

        #region IPropertyAdapterGroup Members

        /// <summary>
        /// Searches a property adapter with a given name. 
        /// If the property adapter with it does not exist the adapter will instantiated.
        /// </summary>
        /// <param name="attribute">The name of the searched property adapter. Example (see also IPropertyContainer.Properties):PlcLanguages.Blocks.Offline.IBlock.HeaderVersion</param>
        /// <returns>An IPropertyAdapter or null if property adapter for the given name could be found or could be created.</returns>
        internal IPropertyAdapter GetOrCreatePropertyAdapter(string attribute)
        {
            IPropertyAdapter adapter;

            // Is it already an known adapter ?
            if ( Dictionary.TryGetValue(attribute, out adapter) )
            {
                // A cached adapter is returned as is. Its read-only state is kept current by
                // SetReadOnly and UpdateReadOnlyStates, not here.
                return adapter;
            }

            // Otherwise we try to create it on first access...
            switch ( attribute )
            {
                #region Optional: attributes
                // Title is created read-only when the dictionary is online or the core object lies
                // inside a library environment. Otherwise it starts writable until the counter or
                // the object state says otherwise.
                case Siemens.Welrator.PlcLanguages.Utilities.DisplayPropertyConstants.Title :
                    {
                        bool createReadOnly = IsOnlineDictionary || m_IecplFacade.IsInsideLibraryEnvironment(UserDatatypeBL.CoreObject);
                        adapter = new PropertyAdapterCoreTextAttribute(UserDatatypeBL.CoreObject, "Title", typeof(string), BaseTypeConstants.PLCDATATYPE_ACCESSPREFIX,  createReadOnly);
                        break;
                    }
                case Siemens.Welrator.PlcLanguages.Utilities.DisplayPropertyConstants.InterfaceChecksum:
                    {
                        bool isInisdeLibraryContext = IsOnlineDictionary || m_IecplFacade.IsInsideLibraryEnvironment(UserDatatypeBL.CoreObject);
                        // Unlike Title and Comment, the checksum adapter gets no read-only flag
                        // and no access prefix. It is built from the property name and the core
                        // object alone.
                        adapter = new Siemens.Welrator.PlcLanguages.Compare.DOL.SplCompareExtensionDetailedPropertyAdapter("InterfaceChecksum", UserDatatypeBL.CoreObject);
                        break;
                    }
                case Siemens.Welrator.PlcLanguages.Utilities.DisplayPropertyConstants.Comment:
                    {
                        // Same read-only rule as Title: online, or inside a library environment.
                        bool createReadOnly = IsOnlineDictionary || m_IecplFacade.IsInsideLibraryEnvironment(UserDatatypeBL.CoreObject);
                        adapter = new PropertyAdapterCoreTextAttribute(UserDatatypeBL.CoreObject, "Comment", typeof(string), BaseTypeConstants.PLCDATATYPE_ACCESSPREFIX,  createReadOnly);
                        break;
                    }

                case BlockLogicKeyword.ITIMESTAMP_STRING_ABSOLUTENAME:
                    {
                        // The absolute name adapter is always created with the flag set to true,
                        // whether the dictionary is online or offline.
                        adapter = new PropertyAdapterPLCDatatype(UserDatatypeBL.CoreObject, BlockLogicKeyword.ITIMESTAMP_STRING_ABSOLUTENAME, typeof(string), true, null);
                        break;
                    }

                case BlockLogicKeyword.IPLCHEADER_STRING_HEADER_VERSION:
                    {
                        // The four header attributes (version, family, author, name) are read-only
                        // only in an online dictionary. Library membership does not affect them,
                        // unlike Title and Comment.
                        bool createReadOnly = m_IsOnline;
                        adapter = new PropertyAdapterStringAttribute(
                            UserDatatypeBL.CoreObject,
                            typeof( VelvoTroHeaderData ),
                            "HeaderVersion",
                            BaseTypeConstants.PLCDATATYPE_ACCESSPREFIX,
                            createReadOnly
                        );
                        break;
                    }

                case BlockLogicKeyword.IPLCHEADER_STRING_HEADER_FAMILY:
                    {                        
                        bool createReadOnly = m_IsOnline;

                        adapter = new PropertyAdapterStringAttribute(
                            UserDatatypeBL.CoreObject,
                            typeof( VelvoTroHeaderData ),
                            "HeaderFamily",
                            BaseTypeConstants.PLCDATATYPE_ACCESSPREFIX,
                            createReadOnly
                        );
                        
                        break;
                    }
                case BlockLogicKeyword.IPLCHEADER_STRING_HEADER_AUTHOR:
                    {
                        bool createReadOnly = m_IsOnline;

                        adapter = new PropertyAdapterStringAttribute(
                            UserDatatypeBL.CoreObject,
                            typeof( VelvoTroHeaderData ),
                            "HeaderAuthor",
                            BaseTypeConstants.PLCDATATYPE_ACCESSPREFIX,
                            createReadOnly
                        );

                        break;
                    }
                case BlockLogicKeyword.IPLCHEADER_STRING_HEADER_NAME:
                    {
                        bool createReadOnly = m_IsOnline;

                        adapter = new PropertyAdapterStringAttribute(
                            UserDatatypeBL.CoreObject,
                            typeof( VelvoTroHeaderData ),
                            "HeaderName",
                            BaseTypeConstants.PLCDATATYPE_ACCESSPREFIX,
                            createReadOnly
                        );
                        break;
                    }
                case BlockLogicKeyword.ITIMESTAMP_STRING_MODIFIED:
                    {
                        // Modified, creation time, interface modified and load relevant modified
                        // timestamps are always created with the read-only flag true and no
                        // dynamic read-only state.
                        adapter = new PropertyAdapterStringAttribute( UserDatatypeBL.CoreObject, typeof( ITimestampData ), ICoreAttributesConstants.MODIFIED, BaseTypeConstants.PLCDATATYPE_ACCESSPREFIX, true, null );
                        break;
                    }
                case "PlcLanguages.BlockLogic.PLCDatatype.Supervisions":
                    {
                        // Each creation passes a new supervision handling factory. Because the
                        // result is cached, this happens once per key unless the entry is removed
                        // or cleared.
                        adapter = new PropertyAdapterSupervision(UserDatatypeBL.CoreObject, SupervisionPropertyAdapterName.Supervisions, new Siemens.Welrator.Lang.Openness.ProDiag.OpnsSupervisionHandlingFactory());
                        break;
                    }
                case "PlcLanguages.BlockLogic.PLCDatatype.Supervised":
                    {
                        adapter = new PropertyAdapterSupervised ( UserDatatypeBL.CoreObject, typeof (bool) );
                        break;
                    }
                case "PlcLanguages.BlockLogic.PLCDatatype.ITimestampData.ModifiedValue":
                    {
                        // This adapter is built from the business logic object itself rather than
                        // its core object, reading the "ModifiedValue" member of the timestamp
                        // data.
                        adapter = new PropertyAdapterValueAttribute(
                            UserDatatypeBL,
                            typeof( ITimestampData ),
                            "ModifiedValue"
                        );
                        break;
                    }
                case CommonServicesPropertyDescriptionTypes.PROPERTY_CREATIONTIME:
                    {
                        adapter = new PropertyAdapterStringAttribute(
                            UserDatatypeBL.CoreObject,
                            typeof( ICoreAttributes ),
                            ICoreAttributesConstants.CREATION_TIME,
                            BaseTypeConstants.PLCDATATYPE_ACCESSPREFIX,
                            true,
                            null
                        );
                        break;
                    }
                case BlockLogicKeyword.IPLCHEADER_STRING_INTERFACE_MODIFIED:
                    {
                        adapter = new PropertyAdapterStringAttribute(
                            UserDatatypeBL.CoreObject,
                            typeof( ITimestampData ),
                            ICoreAttributesConstants.INTERFACE_MODIFIED,
                            BaseTypeConstants.PLCDATATYPE_ACCESSPREFIX,
                            true,
                            null
                        );
                        break;
                    }
                case BlockLogicKeyword.IPLCHEADER_STRING_LOAD_RELEVANT_MODIFIED:
                    {
                        adapter = new PropertyAdapterStringAttribute(
                            UserDatatypeBL.CoreObject,
                            typeof( ITimestampData ),
                            ICoreAttributesConstants.LOAD_RELEVANT_MODIFIED,
                            BaseTypeConstants.PLCDATATYPE_ACCESSPREFIX,
                            true,
                            null
                        );
                        break;
                    }
                case CoreObjectPropertyConstants.NAME:
                    {
                        ICoreObject coreObject = UserDatatypeBL.CoreObject;

                        bool createReadOnly = m_IsOnline;

                        // Offline, a dynamic read-only state is obtained for the core object's
                        // target so the name's editability can change at runtime. Online, none is
                        // needed because the adapter is created read-only.
                        IDynamicReadOnlyState dynReadOnlyState =
                            ( createReadOnly ) ? null : PropertyAdapterDynamicReadOnlyState.GetOrCreateInstance( coreObject.GetTarget() );

                        // Unlike the other attributes here, the name adapter uses the block access
                        // prefix rather than the PLC data type prefix. Access checks on prefixed
                        // names therefore follow the block prefix.
                        adapter = new PropertyAdapterStringAttribute(
                            coreObject,
                            typeof( ICoreAttributes ),
                            ICoreAttributesConstants.NAME,
                            BaseTypeConstants.BLOCK_ACCESSPREFIX,
                            createReadOnly,
                            dynReadOnlyState
                        );
                        
                        break;
                    }

                case BlockLogicKeyword.ISRCREF_STRING_XML_INTERFACE:
                    {
                        adapter = new PropertyAdapterPLCDatatype(UserDatatypeBL.CoreObject,  BlockLogicKeyword.ISRCREF_STRING_XML_INTERFACE, typeof(string), false, null);
                        break;
                    }

                case BlockLogicKeyword.IPLCHEADER_STRING_EOM_XML_INTERFACE:
                    {
                        adapter = new PropertyAdapterInterface(UserDatatypeBL.CoreObject, BlockLogicKeyword.IPLCHEADER_STRING_EOM_XML_INTERFACE, typeof(string), false);
                        break;
                    }

                case BlockLogicKeyword.IDATATYPEINFO_STRING_NUMBER:
                    {
                        // This property access the typenumber property of the opns user datatype object
                        adapter = new PropertyAdapterPLCDatatype(UserDatatypeBL.CoreObject, BlockLogicKeyword.IDATATYPEINFO_STRING_NUMBER, typeof(int), false, typeof(IGeneralBlockSourceData));
                        break;
                    }

                case Siemens.Welrator.PlcLanguages.Utilities.DisplayPropertyConstants.UINumber:
                    {
                        // The recursive call resolves the Number adapter first, and it is cached
                        // under its own key before this UINumber adapter is added. If no case
                        // matches that key, the UINumber adapter receives null.
                        // DisplayInReadOnlyState is handed over as a delegate and is evaluated by
                        // that adapter when it decides how to display.
                        adapter = new PropertyAdapterDataTypeUINumber(
                            UserDatatypeBL.CoreObject,
                            Siemens.Welrator.PlcLanguages.Utilities.DisplayPropertyConstants.UINumber,
                            GetOrCreatePropertyAdapter(Siemens.Welrator.PlcLanguages.Utilities.DisplayPropertyConstants.Number),
                            DisplayInReadOnlyState
                        )
                        {
                            AccessPrefix = BaseTypeConstants.PLCDATATYPE_ACCESSPREFIX
                        };
                        break;
                    }

                case Siemens.Welrator.Lang.Model.PropertyAccessConstats.SUPPLEMENTED_P_PVC_PNV_VISIBLE:
                    {
                        adapter = new PropertyAdapterPLCDatatype(UserDatatypeBL.CoreObject, Siemens.Welrator.Lang.Model.PropertyAccessConstats.SUPPLEMENTED_P_PVC_PNV_VISIBLE, typeof( bool ), true, null);
                        break;
                    }
                case Siemens.Welrator.Lang.Model.PropertyAccessConstats.SUPPLEMENTED_P_PVC_CONTENT_DESCRIPTIONS:
                    {
                        // The content description adapter takes the business logic object rather
                        // than its core object, like the extra icon and full name adapters below.
                        adapter = new PropertyAdapterPvcContentDescription(UserDatatypeBL, Siemens.Welrator.Lang.Model.PropertyAccessConstats.SUPPLEMENTED_P_PVC_CONTENT_DESCRIPTIONS);
                        break;
                    }
                case CommonServicesPropertyDescriptionTypes.PROPERTY_DISPLAY_READ_ONLY:
                    {
                        adapter = new PropertyAdapterDisplayReadOnly(UserDatatypeBL.CoreObject);
                        break;
                    }
                case CommonServicesPropertyDescriptionTypes.PROPERTY_ISBLOCK_UNSUPPORTED_REASON:
                    {
                        adapter = new PropertyAdapterIsNotSupportedReason(UserDatatypeBL.CoreObject);
                        break;
                    }
                case CommonServicesPropertyDescriptionTypes.PROPERTY_EXTRAICON:
                    {
                        adapter = new PropertyAdapterExtraIcon(UserDatatypeBL);
                        break;
                    }
                case CommonServicesPropertyDescriptionTypes.PROPERTY_FULLNAME:
                    {
                        adapter = new PropertyAdapterFullName(UserDatatypeBL);
                        break;
                    }
                case CommonServicesPropertyDescriptionTypes.PROPERTY_IS_BLOCK_UNSUPPORTED:
                    {
                        adapter = new PropertyAdapterIsNotSupported(UserDatatypeBL.CoreObject);
                        break;
                    }
                case "PlcLanguages.BlockLogic.PLCDatatype.DetailedSupportInformation":
                    {
                        // Reads the "DetailedSupportInformation" value from the business logic
                        // object as a string.
                        adapter = new PropertyAdapterInternalValuePicker(UserDatatypeBL, typeof(string), "DetailedSupportInformation");
                        break;
                    }
                case Siemens.Welrator.PlcLanguages.Utilities.DisplayPropertyConstants.LibraryTypeDisplayVersion:
                    {
                        adapter = new PropertyAdapterPLCDatatype(UserDatatypeBL.CoreObject, Siemens.Welrator.PlcLanguages.Utilities.DisplayPropertyConstants.LibraryTypeDisplayVersion, typeof(string), true, null);
                        break;
                    }

                case Siemens.Welrator.PlcLanguages.Utilities.DisplayPropertyConstants.LibraryTypeState:
                    {
                        adapter = new PropertyAdapterPLCDatatype(UserDatatypeBL.CoreObject, Siemens.Welrator.PlcLanguages.Utilities.DisplayPropertyConstants.LibraryTypeState, typeof(Siemens.Automation.ObjectFrame.CoreLibObjectState), true, null);
                        break;
                    }
                case "IsConsistent":
                    {
                        adapter = new PropertyAdapterPLCDatatype(UserDatatypeBL.CoreObject, "IsConsistent", typeof(bool), true, null);
                        break;
                    }
                case "PlcLanguages.BlockLogic.PLCDatatypes.UDTUserLibraryElementData":
                    {
                        adapter = new PropertyAdapterUserLibraryElementData(UserDatatypeBL.CoreObject, "PlcLanguages.BlockLogic.PLCDatatypes.UDTUserLibraryElementData");
                        break;
                    }
                case "PlcLanguages.BlockLogic.PLCDatatype.LibraryConformance":
                    {
                        adapter = new PropertyAdapterLibraryConformance(this.UserDatatypeBL.CoreObject, BaseTypeConstants.PLCDATATYPE_ACCESSPREFIX);
                        break;
                    }

                case "PlcLanguages.BlockLogic.PLCDatatype.IsFailsafeCompliant":
                    {
                        adapter = new PropertyAdapterIsFailsafeCompliantOpns(this.UserDatatypeBL.CoreObject);
                        break;
                    }
                case Siemens.Welrator.Lang.Model.PropertyAccessConstats.USED_CULTURES:
                    {
                            adapter = new PropertyAdapterStringAttribute(UserDatatypeBL.CoreObject,
                                null,
                                Siemens.Welrator.PlcLanguages.Utilities.DisplayPropertyConstants.AssignedCultures, BaseTypeConstants.PLCDATATYPE_ACCESSPREFIX,
                                true);
                            break;
                    }
                case Siemens.Welrator.Lang.Model.PropertyAccessConstats.USED_CULTURES_INFO:
                    {
                            adapter = new PropertyAdapterStringAttribute(UserDatatypeBL.CoreObject,
                                null,
                                Siemens.Welrator.PlcLanguages.Utilities.DisplayPropertyConstants.UsedCultures,
                                BaseTypeConstants.PLCDATATYPE_ACCESSPREFIX,
                                true);

                            break;
                    }

                    case "PlcLanguages.BlockLogic.PLCDatatype.SplNamespace":
                    {
                        // Three services are loaded by name from the working context's manager and
                        // cast directly. A loaded object of the wrong type throws
                        // InvalidCastException here, and nothing is cached for this key.
                        IDlcManager manager = UserDatatypeBL.GetWorkingContext().DlcManager;
                        var constraintFactory = (Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint.INameConstraintFactory)manager.Load("Lang.Platform.Namespaces.NameConstraintFactory");
                        var treeFactory = (Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.ISemanticTreeFactory)manager.Load("Lang.Symbols.SemanticModel.SemanticTreeFactory");
                        var coreToDomainObject = (Siemens.Automation.DomainObject.ObjectFrameLegacy.ICoreToDomainObjectSupport)manager.Load("Siemens.Welrator.Lang.SwTarget.Legacy.CoreToSplDomainObjectSupport");
                        // The software target is looked up only when the data type has a unit code
                        // element; otherwise null is passed to the namespace adapter.
                        var sw = UserDatatypeBL.UnitCodeElement == null ? null : coreToDomainObject.TryGetDomainObject(typeof(Siemens.Welrator.Lang.SwTarget.DOLExternal.ISplSwTarget), this.UserDatatypeBL.ControllerTarget) as Siemens.Welrator.Lang.SwTarget.DOLExternal.ISplSwTarget;
                        // As with the name attribute, only an offline dictionary gets a dynamic
                        // read-only state, here tied to the controller target.
                        IDynamicReadOnlyState dynReadOnlyState = IsOnlineDictionary ? null : PropertyAdapterDynamicReadOnlyState.GetOrCreateInstance(UserDatatypeBL.ControllerTarget);
                        adapter = new PropertyAdapterPLCDataTypeNamespace(UserDatatypeBL, constraintFactory, treeFactory, sw, dynReadOnlyState);
                        break;
                    }
                    case CommonServicesPropertyDescriptionTypes.NAMESPACE:
                        // The lookup of the namespace adapter is wrapped in a delegate instead of
                        // being made here. It goes through the core object's GetAdapter rather
                        // than this dictionary's cache directly.
                        adapter = new PropertyAdapterNamespaceWrapperForPE(() => UserDatatypeBL.CoreObject.GetAdapter("PlcLanguages.BlockLogic.PLCDatatype.SplNamespace"));
                        break;
                    case "PlcLanguages.BlockLogic.PLCDatatype.NameExtension":
                        // The name extension uses the general base adapter with the flag set to
                        // true and the PLC data type access prefix set after construction.
                        adapter = new PropertyAdapterBase(UserDatatypeBL.CoreObject, null, "NameExtension", typeof(string), true)
                        {
                            AccessPrefix = BaseTypeConstants.PLCDATATYPE_ACCESSPREFIX
                        };
                        break;
                #endregion
            } // end switch

            // If we get the adapter we inform him that the dictionary is read only and add him to the dictionary.
            if ( adapter != null )
            {
                // When the counter is above zero, the new adapter is made read-only before it
                // becomes reachable through the cache.
                if (m_ReadOnly > 0)
                {
                    (adapter as IIecplPropertyAdapter)?.SetReadOnly(true);
                }
                // A key already seeded in the constructor or added earlier is not listed twice.
                if (!m_PropertyNames.Contains(attribute))
                {
                    m_PropertyNames.Add(attribute);
                }
                // The adapter is stored under the exact name the switch matched. For the indexer
                // this may be the local part or the full name, whichever succeeded.
                Dictionary.Add(attribute, adapter);
                // UpdateReadOnlyState returns the same reference it was given. It re-evaluates
                // read-only from the counter and the object state, so offline adapters also pick
                // up whether the object can be edited.
                adapter = UpdateReadOnlyState(adapter);
            }
            
            return adapter;
        }

        private bool DisplayInReadOnlyState(IPropertyAdapter adapter)
        {
            // A null adapter counts as read-only, and so does any positive counter value, whether
            // from being online or from nested SetReadOnly(true) calls.
            if (adapter == null || m_ReadOnly > 0)            
                return true;

            // if something is not editable, display the attribute as readonly
            ICoreObject co = UserDatatypeBL.CoreObject;
            // Offline with an editable dictionary, the display is still read-only when there is no
            // core object, or when it is read-only, deleted or IsTRef.
            return co == null || co.IsReadOnly || co.IsDeleted || co.IsTRef;
        }

        /// <summary>
        /// Sets the states of the properties adapters in readOnly/writable mode.
        /// </summary>
        /// <param name="readOnly">Whether the adapters should be readonly.</param>
        public void SetReadOnly(bool readOnly)
        {
            // Calls nest. For example, two SetReadOnly(true) calls on an offline dictionary take
            // the counter from 0 to 2, and two SetReadOnly(false) calls are needed before the
            // adapters become writable again.
            if ( readOnly )
            {
                // Each nested online datatype causes an increment to, ensure readonly state.
                m_ReadOnly++;
            }
            else
            {
                // At zero a further false is ignored, so the counter never goes negative. Online
                // the counter is never decremented, keeping the dictionary read-only.
                if (m_ReadOnly == 0 || IsOnlineDictionary)
                    return;
                else
                    m_ReadOnly--;
            }

            // Cached adapters are only updated when the counter lands on 0 or 1. Offline, 0→1
            // makes them read-only, 1→2 leaves them as they are, 2→1 sets read-only again, and 1→0
            // makes them writable. Adapters that do not implement the read-only interface are
            // skipped.
            if ( m_ReadOnly == 0 || m_ReadOnly == 1 )
            {
                foreach ( IPropertyAdapter adapter in Dictionary.Values )
                {
                    (adapter as IIecplPropertyAdapter)?.SetReadOnly(m_ReadOnly == 1);
                }
            }
        }

        /// <summary>
        /// Get the readonly state.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return m_ReadOnly > 0;
            }
        }

        /// <summary>
        /// Optional event for representing property changes (like BlockProperties of the OPNS data model)
        /// respectively structural changes (tree classifications)
        /// </summary>
        public event EventHandler ObjectChanged
        {
            add
            {
                // Not supported, must pull from PAO
            }

            remove
            {
                // Not supported, must pull from PAO
            }
        }

        #endregion
        #region IPropertyAdapterDictionary members
        /// <summary>
        /// Gets a list of the properties names of this container.
        /// </summary>
        public IList<string> Properties
        {
            // Returns the live list instance, so callers see names added by later adapter
            // creation. It lists seeded and created names, not the current cache keys.
            get { return m_PropertyNames; }
        }

        /// <summary>
        /// Get the adapter for the specified attribute name.
        /// Use this to get the adapter for reading and setting attributes.
        /// </summary>
        /// <param name="name">Name of the property to get the adapter for.</param>
        public IPropertyAdapter this[string name]
        {
            get
            {
                if ( name == null )
                    throw new ArgumentNullException("name");

                // A dot at index 0 or no dot at all skips the split and goes straight to the
                // whole-name lookup. An empty name ends in the switch with no match and returns
                // null.
                int pos = name.LastIndexOf('.');
                if (pos > 0)
                {
                    string prefix = name.Substring(0, pos);
                    pos++;
                    string local = name.Substring(pos, name.Length - pos);
                    // Creating by the local part may cache an adapter under that key even if the
                    // prefix check then fails. For
                    // "PlcLanguages.BlockLogic.PLCDatatype.Supervisions" the local part
                    // "Supervisions" matches none of the literal cases, so the fall-through below
                    // creates it under the full name.
                    var candidate = GetOrCreatePropertyAdapter(local) as IPropertyAdapterExtend;
                    if (candidate != null && candidate.IsAccessValid(prefix))
                        return candidate;
                }

                // Reached when there is no usable dot, when the local part yields no extended
                // adapter, or when the adapter rejects the prefix. The full name may itself be a
                // switch key.
                return GetOrCreatePropertyAdapter(name);
            }
        }

        ///<summary>
        /// Fire the PropertyChanged event for all nested property adapters.
        ///</summary>
        public void FireAllPropertyChangedEvent()
        {
            // Only adapters that support change notification are signalled. Each receives null as
            // its argument.
            foreach (IPropertyAdapterExtend adapter in Dictionary.Values.OfType<IPropertyAdapterExtend>())
                adapter.FirePropertyChangedEvent(null);
        }

        /// <summary>
        /// Fire the PropertyChanged event for a certain adapter.
        /// Used if a property has multiple accesses and a change is recognized.
        /// </summary>
        /// <param name="attributeSetName">Name of Changed property access.</param>
        /// <param name="attributeName">Logical name of changed property.</param>
        public void FirePropertyChangedEvent(string attributeSetName, string attributeName)
        {
            // For example, ("PlcLanguages.BlockLogic.PLCDatatype", "Supervised") becomes
            // "PlcLanguages.BlockLogic.PLCDatatype.Supervised". An empty or null set name uses the
            // attribute name alone.
            var name = String.IsNullOrEmpty(attributeSetName) ? attributeName : attributeSetName + "." + attributeName;
            // The lookup only reads the cache and never creates an adapter. Notifications for
            // properties no one has requested yet are dropped.
            IPropertyAdapterExtend adapter = GetPropertyAdapter(name) as IPropertyAdapterExtend;

            if (adapter != null)
            {
                adapter.FirePropertyChangedEvent(null);
            }
        }
        #endregion

        /// <summary>
        /// add the adapter to the dictionary
        /// </summary>
        /// <param name="attributeName">The attribute name for property adapter</param>
        /// <param name="adapter">The property adapter to add</param>
        public void AddAdapter(string attributeName, IPropertyAdapter adapter)
        {
            // The indexer assignment replaces any existing entry. The added adapter gets no
            // read-only state applied and is not added to Properties.
            Dictionary[attributeName] = adapter;
        }

        /// <summary>
        /// remove the adapter with a special name
        /// </summary>
        /// <param name="attributeName">The attribute name for property adapter</param>
        public void RemoveAdapter(string attributeName)
        {
            // After removal, the next request through the indexer builds a new adapter via the
            // switch. The name stays in Properties.
            Dictionary.Remove(attributeName);
        }

        /// <summary>
        /// clear all adapter
        /// </summary>
        public void Clear()
        {
            // Every cached adapter is dropped, and later requests rebuild them on demand.
            // Properties still lists all names seen so far.
            Dictionary.Clear();
        }

        /// <summary>
        /// Udpate ther read only state for all cached prpoeprty adapters
        /// </summary>
        public void UpdateReadOnlyStates()
        {
            // Re-evaluates every cached adapter against the counter and the current object state,
            // for example after the object's editability has changed.
            InternalUpdateReadOnlyStates();
        }

        /// <summary>
        /// Return the property adapter with the given attribute name if any, else null.
        /// </summary>
        /// <param name="attributeName">Name of the property.</param>
        /// <returns>The property adapter or null.</returns>
        public IPropertyAdapter TryGetAdapter(string attributeName)
        {
            // Cache-only lookup: unlike the indexer, it never creates a missing adapter and
            // returns null instead.
            return GetPropertyAdapter(attributeName);
        }

        /// <summary>
        /// Return the property adapter with the given attribute name if any, else null.
        /// </summary>
        /// <param name="name">Name of the property.</param>
        /// <returns>The property adapter or null.</returns>
        private IPropertyAdapter GetPropertyAdapter(string name)
        {
            IPropertyAdapter adapter;
            var pos = name.LastIndexOf('.');
            if (pos > 0)
            {
                var prefix = name.Substring(0, pos);
                pos++;
                var local = name.Substring(pos, name.Length - pos);
                // Same split as the indexer, but read from the cache only. A local adapter that
                // fails the prefix check falls through to the full name lookup below.
                Dictionary.TryGetValue(local, out adapter);
                IPropertyAdapterExtend candidate = adapter as IPropertyAdapterExtend;
                if (candidate != null && candidate.IsAccessValid(prefix))
                    return candidate;
            }
            // Names without a usable dot, and names whose local part gave no match, are looked up
            // under the whole string. The result is null when it is absent.
            Dictionary.TryGetValue(name, out adapter);
            return adapter;
        }

        /// <summary> 
        /// update the read only state for the given property adapter 
        /// </summary> 
        /// <param name="propertyAdapter">The property adapter. (may be null)</param> 
        /// <returns>The updated property adapter</returns> 
        private IPropertyAdapter UpdateReadOnlyState(IPropertyAdapter propertyAdapter)
        {
            // Adapters that do not implement the read-only interface are returned untouched, so
            // their state is whatever they were created with.
            IIecplPropertyAdapter iecplAdapter = propertyAdapter as IIecplPropertyAdapter;
            
            // propertyAdapter is null or an OPNS Property Adapter which represents an OPNS Attribute then exit this method
            if (iecplAdapter == null)
                return propertyAdapter;

            // A positive counter always wins. Only at zero is the object state consulted.
            bool isReadOnly = m_ReadOnly > 0;

            if (!isReadOnly)
            {
                IObjectState objectState = UserDatatypeBL.ObjectState;

                // Read-only unless the object state is both supported and editable. For example,
                // IsSupported true with CanEdit false gives read-only, and IsSupported false gives
                // read-only regardless of CanEdit.
                isReadOnly = !(objectState.IsSupported && objectState.CanEdit);
            }

            // The result is applied even when it is false, so an adapter created read-only by the
            // counter check can become writable here once the counter is zero and the object can
            // be edited.
            iecplAdapter.SetReadOnly(isReadOnly);
            return propertyAdapter;
        }

        /// <summary>
        /// Update all readonlystate for all cached nested adapter.
        /// </summary>
        private void InternalUpdateReadOnlyStates()
        {
            // With an empty cache nothing is copied or updated.
            if (Dictionary.Values.Count >= 1)
            {
                //we need a copy of the adapter names because while iterating over the dictionary an exception can occur if
                //a new entry is added on the fly
                IPropertyAdapter[] copiedValues = Dictionary.Values.ToArray();
                foreach (IPropertyAdapter adapter in copiedValues)
                {
                    // UpdateReadOnlyState tolerates null and adapters without the read-only
                    // interface, returning them unchanged.
                    UpdateReadOnlyState(adapter); // null is ok
                }
            }
        }

        #region IEnumerable Members

        /// <summary>
        /// Enumerates the cached adapter entries, which can differ from the names reported by
        /// Properties.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return m_Adapters.GetEnumerator();
        }

        #endregion

        private IPropertyAdapter GetPropertyAdapter_SplNamespace()
        {
            // Fetches the namespace adapter through the core object's GetAdapter, the same lookup
            // the NAMESPACE case defers into its delegate.
            return UserDatatypeBL.CoreObject.GetAdapter("PlcLanguages.BlockLogic.PLCDatatype.SplNamespace");
        }

        private readonly IUserDataType m_UserDatatype;
        private readonly bool m_IsOnline;
        /// <summary>
        /// Read-only nesting depth: zero means writable, any positive value means read-only. It is
        /// set to one for online dictionaries and changed only by SetReadOnly.
        /// </summary>
        private int m_ReadOnly;
        private readonly Siemens.Welrator.PlcLanguages.Utilities.IIecplFacade m_IecplFacade;
    }
}
