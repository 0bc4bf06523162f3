/*
 * Creates and caches the property adapters for one class block on demand.
 * GetOrCreatePropertyAdapter first looks the attribute name up in the base Dictionary and, on a
 * miss, builds an adapter chosen by a switch on the short name, stores it and applies the
 * read-only state. As a result each requested name gets at most one adapter per dictionary.
 * Properties returns a fixed list of fully prefixed names without creating any adapters. Most
 * adapters receive IsOnlineDictionary as their read-only flag, and the event, add, remove and
 * read-only update members pass through to the base class's internal methods.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library.Base.Utilities;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Util;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Exceptions.DataModel.CoreExceptions;
using Siemens.Welrator.Lang.Exceptions.Internal;
using Siemens.Welrator.Lang.Execution.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Types.BasicTypes.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.Types.BasicTypes;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.Values;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.PlcContent.DataTags.Interface;
using Siemens.Welrator.PlcLanguages.PlcContent.DataTags;
using Siemens.Welrator.PlcLanguages.PLInternal.AttributeAccess.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PlcBackup.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic.TIA.Internal.Network;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockServices.Internal;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// A PropertyAdapterDictionary counts the PropertyAdapters which handles one CoreObject instance. 
    /// (Special case: A StructElement child is wired to the parent StructElement instance! This was done due to Type Initialization of System.Type!)
    /// It contains an extra list of PropertyAdapterExtends to handle the firing of events in both directions with the PropertyAdapter, the DRE and the Controls.
    /// External calls of the Editors shall only be processed in exception cases! (Errorhandling and State checking) 
    /// </summary>
    internal sealed class PropertyAdapterDictionaryClassBlock : PropertyAdapterDictionaryBase, IPropertyAdapterDictionary
    {
        /// <summary>
        /// Delegates access to BL object model.
        /// </summary>
        private IClassBlock ClassBlockBL
        {
            // The cast relies on the block passed to the constructor being an IClassBlock.
            get { return (IClassBlock)BlockBL; }
        }

        /// <summary>
        /// The list of property names for the class block.
        /// This replaces 1300 GetPropertyAdapter calls when the object model is opened.
        /// </summary>
        private readonly List<string> m_PropertyNames = new List<string>()
        {
            #region Begin region
            "PlcLanguages.BlockLogic.ClassBlock.BaseClass",
            "PlcLanguages.BlockLogic.ClassBlock.IExpandoInformationData.IecCheck",
            "PlcLanguages.BlockLogic.Block.LanguageString",
            "PlcLanguages.BlockLogic.Block.LanguageUIString",
            "PlcLanguages.BlockLogic.Block.WorkMemoryRequirement",
            "PlcLanguages.BlockLogic.Block.LoadMemoryRequirement",
            "PlcLanguages.BlockLogic.Block.IGeneralBlockResultData.CompileTime",
            "PlcLanguages.BlockLogic.Block.IGeneralBlockSourceData.CompileArtifacts",
            "PlcLanguages.BlockLogic.Block.IGeneralBlockResultData.DownloadTime",
            "PlcLanguages.BlockLogic.Block.IGeneralBlockSourceData.DosType",
            "PlcLanguages.BlockLogic.Block.IGeneralBlockSourceData.BlockType",
            "PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderVersion",
            "PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderFamily",
            "PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderAuthor",
            "PlcLanguages.BlockLogic.Block.VelvoTroHeaderData.HeaderName",
            "PlcLanguages.BlockLogic.Block.Title",
            "PlcLanguages.BlockLogic.Block.Comment",
            "PlcLanguages.BlockLogic.Block.ITimestampData.Modified",
            "PlcLanguages.BlockLogic.Block.ITimestampData.ModifiedPrecise",
            "PlcLanguages.BlockLogic.Block.ICoreAttributes.CreationTime",
            "PlcLanguages.BlockLogic.Block.ITimestampData.InterfaceModified",
            "PlcLanguages.BlockLogic.Block.ITimestampData.CodeModified",
            "PlcLanguages.BlockLogic.Block.ITimestampData.LoadRelevantModified",
            "PlcLanguages.BlockLogic.Block.ITimestampData.LoadRelevantModifiedPrecise",
            "PlcLanguages.BlockLogic.Block.ICoreAttributes.Name",
            "PlcLanguages.BlockLogic.Block.Number",
            "PlcLanguages.BlockLogic.Block.UINumber",
            "ExtraIcon",
            "DisplayReadOnly",
            "IsBlockUnsupported",
            "PlcLanguages.BlockLogic.Block.IsBlockUnsupportedReason",
            "PlcLanguages.BlockLogic.Block.BlockTypeReadOnly",
            "PlcLanguages.BlockLogic.Block.DosTypeReadOnly",
            "PlcLanguages.BlockLogic.Block.ITimestampData.InterfaceModifiedReadOnly",
            "PlcLanguages.BlockLogic.Block.ITimestampData.InterfaceModifiedReadOnlyPrecise",
            "PlcLanguages.BlockLogic.Block.ITimestampData.CodeModifiedReadOnly",
            "PlcLanguages.BlockLogic.Block.ITimestampData.CodeModifiedReadOnlyPrecise",
            "PvcContentDescriptions",
            "IECPLCompareResult",
            "PlcLanguages.BlockLogic.ClassBlock.IExpandoInformationData.SetEnoFlagAutomatically"
            #endregion
        };

        /// <summary>
        /// Initializes a new instance of the PropertyAdapterDictionaryClassBlock class.
        /// Make sure the owner is a library opened in editor mode, i.e. not read-only.
        /// </summary>
        /// <param name="classBlock">CoreObject instance corresponding to classBlock.</param>
        /// <param name="iecplFacade">Iecpl facade.</param>
        public PropertyAdapterDictionaryClassBlock(IClassBlock classBlock, IIecplFacade iecplFacade = null) :
            base(classBlock, iecplFacade)
        {
        }

        /// <summary>
        /// Returns all properties in this dictionary.
        /// This property speeds up enumeration of properties in this dictionary by
        /// returning a hard-coded list of property names.
        /// </summary>
        public override IList<string> Properties
        {
            // The same list instance is returned every time, so a caller that changes it changes
            // the property set reported by this dictionary.
            get { return m_PropertyNames; }
        }

        /// <summary>
        /// Returns the property adapter from the given attribute path.
        /// </summary>
        /// <param name="attribute">The attribute path from which the adapter is obtained.</param>
        /// <returns>The adapter corresponding to the given attribute path, null if not defined.</returns>
        internal override IPropertyAdapter GetOrCreatePropertyAdapter(string attribute)
        {
            IPropertyAdapter adapter;

            // A cache hit returns the stored adapter, so repeated requests for one name share a
            // single instance and its event subscribers.
            if (Dictionary.TryGetValue(attribute, out adapter))
            {
                return adapter;
            }

            // Cases match short attribute names, while Properties lists fully prefixed names; an
            // unmatched name leaves adapter null.
            switch (attribute)
            {
                case "BaseClass":
                    adapter = new PropertyAdapterBaseClass(ClassBlockBL.CoreObject, IsOnlineDictionary);
                    break;

                case "IecCheck":
                    adapter = new PropertyAdapterClassBlockAttributes(
                        BlockBL.CoreObject,
                        typeof(IExpandoInformationData),
                        "IecCheck",
                        IsOnlineDictionary);
                    break;

                case "LanguageString":
                    adapter = new PropertyAdapterBlockLanguage(BlockBL.CoreObject, IsOnlineDictionary);
                    break;

                case "LanguageUIString":
                    // LanguageUIString, WorkMemoryRequirement and LoadMemoryRequirement have no
                    // attribute set and are always read-only, online or offline.
                    adapter = new PropertyAdapterBase(BlockBL.CoreObject, null, "LanguageUIString", typeof(string), true);
                    break;

                case "WorkMemoryRequirement":
                    adapter = new PropertyAdapterBase(
                        BlockBL.CoreObject,
                        null,
                        "WorkMemoryRequirement",
                        typeof(string),
                        true);
                    break;

                case "LoadMemoryRequirement":
                    adapter = new PropertyAdapterBase(
                        BlockBL.CoreObject,
                        null,
                        "LoadMemoryRequirement",
                        typeof(string),
                        true);
                    break;

                case "CompileTime":
                    // CompileTime, CompileArtifacts and DownloadTime are passed false as read-only
                    // flag, so they are not forced read-only by the online state.
                    adapter = new PropertyAdapterBase(BlockBL.CoreObject, typeof(IGeneralBlockResultData), "CompileTime", typeof(string), false);
                    break;

                case "CompileArtifacts":
                    adapter = new PropertyAdapterBase(BlockBL.CoreObject, typeof(IGeneralBlockSourceData), "CompileArtifacts", typeof(string), false);
                    break;

                case "DownloadTime":
                    adapter = new PropertyAdapterBase(BlockBL.CoreObject, typeof(IGeneralBlockResultData), "DownloadTime", typeof(string), false);
                    break;

                case "DosType":
                case "BlockType":
                    // DosType and BlockType both build an adapter for the BlockType attribute of
                    // IGeneralBlockSourceData, but it is cached under the requested name, so
                    // requesting both names gives two separate adapters.
                    adapter = new PropertyAdapterBase(BlockBL.CoreObject, typeof(IGeneralBlockSourceData),
                        "BlockType", typeof(BlockClass), false);
                    break;

                case "HeaderVersion":
                    // The four header strings use the "PlcLanguages.BlockLogic.Block" prefix and
                    // are read-only only in the online dictionary.
                    adapter = new PropertyAdapterStringAttribute(BlockBL.CoreObject, typeof(VelvoTroHeaderData), "HeaderVersion",
                        "PlcLanguages.BlockLogic.Block", IsOnlineDictionary, null, null);
                    break;

                case "HeaderFamily":
                    adapter = new PropertyAdapterStringAttribute(BlockBL.CoreObject, typeof(VelvoTroHeaderData), "HeaderFamily",
                        "PlcLanguages.BlockLogic.Block", IsOnlineDictionary, null, null);
                    break;

                case "HeaderAuthor":
                    adapter = new PropertyAdapterStringAttribute(BlockBL.CoreObject, typeof(VelvoTroHeaderData), "HeaderAuthor",
                        "PlcLanguages.BlockLogic.Block", IsOnlineDictionary, null, null);
                    break;

                case "HeaderName":
                    adapter = new PropertyAdapterStringAttribute(BlockBL.CoreObject, typeof(VelvoTroHeaderData), "HeaderName",
                        "PlcLanguages.BlockLogic.Block", IsOnlineDictionary, null, null);
                    break;

                case "Title":
                    {
                        // Title and Comment are read-only online and also offline inside a library
                        // environment; this requires IecplFacade to implement
                        // IIecplWorkingContextScopeFacade.
                        bool textReadOnly = IsOnlineDictionary ||
                            ((IIecplWorkingContextScopeFacade)IecplFacade).IsInsideLibraryEnvironment(BlockBL.CoreObject);
                        adapter = new PropertyAdapterCoreTextAttribute(BlockBL.CoreObject, "Title", typeof(string),
                            "PlcLanguages.BlockLogic.Block", textReadOnly);
                    }
                    break;

                case "Comment":
                    {
                        bool textReadOnly = IsOnlineDictionary ||
                            ((IIecplWorkingContextScopeFacade)IecplFacade).IsInsideLibraryEnvironment(BlockBL.CoreObject);
                        adapter = new PropertyAdapterCoreTextAttribute(BlockBL.CoreObject, "Comment", typeof(string),
                            "PlcLanguages.BlockLogic.Block", textReadOnly);
                    }
                    break;

                case "Modified":
                case "ModifiedPrecise":
                    // Both names share one branch and pass attribute through, so the adapter reads
                    // the attribute that was actually requested; these timestamps are always
                    // read-only.
                    adapter = new PropertyAdapterStringAttribute(BlockBL.CoreObject, typeof(ITimestampData), attribute,
                        "PlcLanguages.BlockLogic.Block", true, null, null);
                    break;

                case "CreationTime":
                    // CreationTime comes from ICoreAttributes rather than ITimestampData and is
                    // always read-only.
                    adapter = new PropertyAdapterStringAttribute(BlockBL.CoreObject, typeof(ICoreAttributes), "CreationTime",
                        "PlcLanguages.BlockLogic.Block", true, null, null);
                    break;

                case "InterfaceModified":
                    adapter = new PropertyAdapterStringAttribute(BlockBL.CoreObject, typeof(ITimestampData), "InterfaceModified",
                        "PlcLanguages.BlockLogic.Block", true, null, null);
                    break;

                case "CodeModified":
                    adapter = new PropertyAdapterStringAttribute(BlockBL.CoreObject, typeof(ITimestampData), "CodeModified",
                        "PlcLanguages.BlockLogic.Block", true, null, null);
                    break;

                case "LoadRelevantModified":
                case "LoadRelevantModifiedPrecise":
                    adapter = new PropertyAdapterStringAttribute(BlockBL.CoreObject, typeof(ITimestampData), attribute,
                        "PlcLanguages.BlockLogic.Block", true, null, null);
                    break;

                case "Name":
                    {
                        ICoreObject blockCoreObject = BlockBL.CoreObject;
                        // Online adapters get no dynamic read-only state; offline, a state object
                        // is fetched or created for the block's target and handed to the Name
                        // adapter.
                        var readOnlyState = IsOnlineDictionary
                            ? null
                            : PropertyAdapterDynamicReadOnlyState.GetOrCreateInstance(blockCoreObject.GetTarget());
                        adapter = new PropertyAdapterStringAttribute(
                            blockCoreObject,
                            typeof(ICoreAttributes),
                            "Name",
                            "PlcLanguages.BlockLogic.Block",
                            IsOnlineDictionary,
                            readOnlyState);
                    }
                    break;

                case "Number":
                    // Number lives in IGeneralBlockSourceData, while UINumber has no attribute
                    // set; both are integers and read-only only online.
                    adapter = new PropertyAdapterBase(
                        BlockBL.CoreObject,
                        typeof(IGeneralBlockSourceData),
                        "Number",
                        typeof(int),
                        IsOnlineDictionary);
                    break;

                case "UINumber":
                    adapter = new PropertyAdapterBase(
                        BlockBL.CoreObject,
                        null,
                        "UINumber",
                        typeof(int),
                        IsOnlineDictionary);
                    break;

                case "ExtraIcon":
                    adapter = new PropertyAdapterExtraIcon(BlockBL);
                    break;

                case "DisplayReadOnly":
                    adapter = new PropertyAdapterDisplayReadOnly(BlockBL.CoreObject);
                    break;

                case "IsBlockUnsupported":
                    adapter = new PropertyAdapterIsNotSupported(BlockBL.CoreObject);
                    break;

                case "IsBlockUnsupportedReason":
                    adapter = new PropertyAdapterIsNotSupportedReason(BlockBL.CoreObject);
                    break;

                case "DosTypeReadOnly":
                case "BlockTypeReadOnly":
                    // Makes sure the editable BlockType adapter is created and cached before its
                    // read-only counterpart; the return value is not needed.
                    GetOrCreatePropertyAdapter("BlockType");
                    // DosTypeReadOnly and BlockTypeReadOnly both map to a BlockTypeReadOnly
                    // attribute and are cached under the requested name.
                    adapter = new PropertyAdapterBase(BlockBL.CoreObject, null, 
                        "BlockTypeReadOnly", typeof(BlockType), true);
                    break;

                case "InterfaceModifiedReadOnly":
                case "InterfaceModifiedReadOnlyPrecise":
                    // The editable InterfaceModified adapter is created and cached first; both
                    // read-only variants then get their own adapter named after the requested
                    // attribute.
                    GetOrCreatePropertyAdapter("InterfaceModified");
                    adapter = new PropertyAdapterStringAttribute(BlockBL.CoreObject, typeof(ITimestampData), attribute,
                        "PlcLanguages.BlockLogic.Block", true, null, null);
                    break;

                case "CodeModifiedReadOnly":
                case "CodeModifiedReadOnlyPrecise":
                    // Same pattern as the interface timestamps: CodeModified is cached first, then
                    // the requested read-only variant is built.
                    GetOrCreatePropertyAdapter("CodeModified");
                    adapter = new PropertyAdapterStringAttribute(BlockBL.CoreObject, typeof(ITimestampData), attribute,
                        "PlcLanguages.BlockLogic.Block", true, null, null);
                    break;

                case "PvcContentDescriptions":
                    // The InvalidOnlineVersion flag of IExpandoInformationData decides whether the
                    // PVC content adapter may be built.
                    var valueOutdated = ((IGenericAttributeSet)BlockBL.CoreObject.GetAttributeSet(typeof(IExpandoInformationData)))
                            .GetAttribute("InvalidOnlineVersion");
                    // When the flag is true the switch ends with adapter still null, so nothing is
                    // cached and the next request checks the flag again.
                    if (valueOutdated is bool b && b == true)
                    {
                        break;
                    }
                    adapter = new PropertyAdapterPvcContentDescription(BlockBL, "PvcContentDescriptions");
                    break;

                case "IECPLCompareResult":
                    adapter = new PropertyAdapterIECPLCompareResult(BlockBL.CoreObject);
                    break;

                case "SetEnoFlagAutomatically":
                    adapter = new PropertyAdapterClassBlockAttributes(BlockBL.CoreObject,
                        typeof(IExpandoInformationData), "SetEnoFlagAutomatically",
                        IsOnlineDictionary);
                    break;
                // Unknown names fall through with adapter null; the method then returns null and
                // stores nothing.
                default:
                    break;
            }

            if (adapter != null)
            {
                // Add throws on a duplicate key, but the TryGetValue miss above means this name is
                // not yet in the dictionary when it is added here.
                Dictionary.Add(attribute, adapter);

                // The read-only state is applied once, when the adapter is first created; later
                // changes need UpdateReadOnlyStates.
                UpdateReadOnlyState(adapter);
            }

            return adapter;
        }

        /// <inheritdoc/>
        public void FireAllPropertyChangedEvent()
        {
            // Only adapters registered in PropertyAdapterExtends are notified, not every adapter
            // held in Dictionary.
            foreach (IPropertyAdapterExtend propertyAdapterExtended in PropertyAdapterExtends)
            {
                propertyAdapterExtended.FirePropertyChangedEvent();
            }
        }

        /// <summary>
        /// Fires the PropertyChangedEvent for a specific attribute of any attribute set.
        /// </summary>
        /// <param name="attributeSetName">Name of the attribute set.</param>
        /// <param name="attributeName">Name of the attribute.</param>
        public void FirePropertyChangedEvent(string attributeSetName, string attributeName)
        {
            // For example, set "ITimestampData" and attribute "Modified" give
            // "ITimestampData.Modified"; a null or empty set name leaves just "Modified".
            string fullAttributeName = string.IsNullOrEmpty(attributeSetName) 
                ? attributeName 
                : attributeSetName + "." + attributeName;
            // An adapter that implements IPropertyAdapterExtend raises the event itself, and the
            // method stops there.
            var extendedAdapter = GetPropertyAdapter(fullAttributeName) as IPropertyAdapterExtend;
            if (extendedAdapter != null)
            {
                extendedAdapter.FirePropertyChangedEvent();
                return;
            }

            // With no extendable adapter for that name, the base class raises the change for the
            // set and attribute names as given.
            InternalFirePropertyChangedEvent(attributeSetName, attributeName);
        }

        /// <summary>
        /// Adds an adapter for the given attribute.
        /// </summary>
        /// <param name="attributeName">The attribute name that adapter belongs to.</param>
        /// <param name="adapter">The adapter to be added.</param>
        public void AddAdapter(string attributeName, IPropertyAdapter adapter)
        {
            // Exposes the base class's internal add through the IPropertyAdapterDictionary
            // interface.
            InternalAddAdapter(attributeName, adapter);
        }

        /// <summary>
        /// Removes an adapter for the given attribute.
        /// </summary>
        /// <param name="attributeName">The attribute name that adapter belongs to.</param>
        public void RemoveAdapter(string attributeName)
        {
            // Exposes the base class's internal remove through the IPropertyAdapterDictionary
            // interface.
            InternalRemoveAdapter(attributeName);
        }

        /// <summary>
        /// Updates read only state for adapters.
        /// </summary>
        public void UpdateReadOnlyStates()
        {
            // Re-applies read-only state to the existing adapters through the base class.
            InternalUpdateReadOnlyStates();
        }
    }
}
