/*
 * Two sealed dictionaries map attribute keys of a data block to property adapters that are created
 * on first request and then reused, so that property views can bind to block attributes.
 * GetOrCreatePropertyAdapter returns a cached adapter, builds one for the keys its switch knows,
 * or passes any other key to the base class. Each adapter it builds is stored under the exact key
 * requested and then passed to UpdateReadOnlyState; its initial read-only flag comes from
 * IsOnlineDictionary, from IsFailsafeBlock, or is fixed to true. Change notices travel the other
 * way: FirePropertyChangedEvent rebuilds the same key from a set name and an attribute name and
 * signals the matching adapter. The second class is built from an IDataBlock and handles the keys
 * of the first class plus array-bound, memory, assignment, icon, access and retentivity keys.
 */
using BlockProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using System;
using Siemens.Automation.DomainObject;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockHandling.DOL;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.Internals.Utilities;
using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Welrator.Lang.BlockLogic.Internals;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Infrastructure2;
using Siemens.Welrator.Lang.Platform.Internal.Engine;
using Siemens.Welrator.Lang.Platform.Internal.Utilities;
using Siemens.Welrator.Lang.Platform.UserInterface;
using DatablockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    // PropertyAdapterDictionaryDataBlock
    internal sealed class PropertyAdapterDictionaryDataBlock : PropertyAdapterDictionaryBase, IPropertyAdapterDictionary
    {
        /// <summary>
        /// Takes any IBlock and passes it to the base with a null second argument; the switch below
        /// reaches it again through BlockBL and its CoreObject.
        /// </summary>
        public PropertyAdapterDictionaryDataBlock(IBlock block)
            : base(block, null)
        {
        }

        // the base implementation does not work for the multi edit case in a certain situation,
        // i.e., one tree view item is selected and then, all user files are multiselected.
        public void FireAllPropertyChangedEvent()
        {
            // Each extended adapter is signalled with a null argument, whether or not its value
            // changed, so bound views re-read every property in one pass.
            foreach (IPropertyAdapterExtend adapter in PropertyAdapterExtends)
            {
                adapter.FirePropertyChangedEvent(null);
            }
        }

        /// <summary>
        /// Builds the lookup key the same way the switch cases spell it, for example set
        /// "PlcLanguages.BlockLogic.Block" and name "OfSystemLibElement" give
        /// "PlcLanguages.BlockLogic.Block.OfSystemLibElement".
        /// </summary>
        public void FirePropertyChangedEvent(string attributeSetName, string attributeName)
        {
            string attribute;

            // A null or empty set name yields the bare attribute name, which matches the short
            // case labels such as "NonRetain".
            if (string.IsNullOrEmpty(attributeSetName))
            {
                attribute = attributeName;
            }
            else
            {
                attribute = attributeSetName + "." + attributeName;
            }

            // The "as" cast yields null both when no adapter is found and when the adapter does
            // not implement IPropertyAdapterExtend, and both cases take the fallback below.
            IPropertyAdapterExtend propertyAdapterExtend = GetPropertyAdapter(attribute) as IPropertyAdapterExtend;

            if (propertyAdapterExtend != null)
            {
                propertyAdapterExtend.FirePropertyChangedEvent(null);
            }
            else
            {
                // The fallback receives the original two parts rather than the joined key, so the
                // base class can resolve them in its own way.
                InternalFirePropertyChangedEvent(attributeSetName, attributeName);
            }
        }

        /// <summary>
        /// AddAdapter, RemoveAdapter and UpdateReadOnlyStates only forward to the base class's
        /// internal members so that they can be reached through IPropertyAdapterDictionary.
        /// </summary>
        public void AddAdapter(string attributeName, Siemens.Automation.Basics.DataBinding.IPropertyAdapter adapter)
        {
            InternalAddAdapter(attributeName, adapter);
        }

        public void RemoveAdapter(string attributeName)
        {
            InternalRemoveAdapter(attributeName);
        }

        public void UpdateReadOnlyStates()
        {
            InternalUpdateReadOnlyStates();
        }

        /// <summary>
        /// Returns a cached adapter if there is one; otherwise it builds one for a known key,
        /// caches it and refreshes its read-only state. A null result means the attribute does not
        /// apply to this block, and nothing is cached, so the same checks run again on the next
        /// request.
        /// </summary>
        internal override Siemens.Automation.Basics.DataBinding.IPropertyAdapter GetOrCreatePropertyAdapter(string attribute)
        {
            Siemens.Automation.Basics.DataBinding.IPropertyAdapter propertyAdapter;

            // Cache hit: the adapter is returned as stored, and its read-only state is not
            // re-evaluated here.
            if (Dictionary.TryGetValue(attribute, out propertyAdapter))
            {
                return propertyAdapter;
            }
            else
            {
                // Keys with a case are built here; every other key goes to the base class through
                // the default branch.
                switch (attribute)
                {
                    // Entries created with a literal true last argument stay read-only no matter
                    // whether the dictionary is online or the block is failsafe.
                    case "DatablockTypestring":
                        propertyAdapter = new PropertyAdapterDataBlock(
                            ((IBusinessLogicObject)BlockBL).CoreObject, null, "DatablockTypestring", typeof(string), true);
                        break;

                    case "Standard":
                        // The editable flag depends only on whether the dictionary is online, so
                        // in an offline dictionary this attribute can be edited even on a failsafe
                        // block.
                        bool standardReadOnly = IsOnlineDictionary;
                        propertyAdapter = new PropertyAdapterDataBlock(
                            ((IBusinessLogicObject)BlockBL).CoreObject,
                            typeof(IExpandoInformationData),
                            Siemens.Welrator.PlcLanguages.PLInterface.BlockAttribute.Standard.ToString(),
                            typeof(bool),
                            standardReadOnly);
                        break;

                    case "Unlinked":
                        // Editing is blocked in an online dictionary and also for failsafe blocks;
                        // for example, an offline failsafe block gives false || true = true.
                        bool unlinkedReadOnly = IsOnlineDictionary || IsFailsafeBlock;
                        propertyAdapter = new PropertyAdapterDataBlock(
                            ((IBusinessLogicObject)BlockBL).CoreObject,
                            typeof(IExpandoInformationData),
                            "Unlinked",
                            typeof(bool),
                            unlinkedReadOnly);
                        break;

                    // Both the qualified and the short key lead to an adapter for
                    // "IsWriteProtectedInAS", but each is cached under the key that was asked for,
                    // so asking for both yields two separate adapter instances.
                    case "PlcLanguages.BlockLogic.DataBlock.IExpandoInformationData.IsWriteProtectedInAS":
                    case "IsWriteProtectedInAS":
                        bool writeProtectedInASReadOnly = IsOnlineDictionary || IsFailsafeBlock;
                        propertyAdapter = new PropertyAdapterDataBlock(
                            ((IBusinessLogicObject)BlockBL).CoreObject,
                            typeof(IExpandoInformationData),
                            "IsWriteProtectedInAS",
                            typeof(bool),
                            writeProtectedInASReadOnly);
                        break;

                    case "NonRetain":
                        bool nonRetainReadOnly = IsOnlineDictionary;
                        propertyAdapter = new PropertyAdapterDataBlock(
                            ((IBusinessLogicObject)BlockBL).CoreObject,
                            typeof(IExpandoInformationData),
                            "NonRetain",
                            typeof(bool),
                            nonRetainReadOnly);
                        break;

                    case "Type":
                        propertyAdapter = new PropertyAdapterDataBlock(
                            ((IBusinessLogicObject)BlockBL).CoreObject,
                            typeof(IGeneralDataBlockSourceData),
                            "Type", typeof(DatablockType), true);
                        break;

                    case "OfNumber":
                        // If AttributeIsSupported returns false, propertyAdapter stays null, the
                        // break reaches the null check below, and the method returns null without
                        // caching anything.
                        if (AttributeIsSupported(attribute))
                        {
                            propertyAdapter = new PropertyAdapterDataBlock(
                                ((IBusinessLogicObject)BlockBL).CoreObject,
                                typeof(IGeneralDataBlockSourceData),
                                "OfNumber",
                                typeof(uint), true);
                        }
                        break;

                    case "OfType":
                        if (AttributeIsSupported(attribute))
                        {
                            propertyAdapter = new PropertyAdapterDataBlock(
                                ((IBusinessLogicObject)BlockBL).CoreObject,
                                typeof(IGeneralDataBlockSourceData),
                                "OfType",
                                typeof(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass), true);
                        }
                        break;

                    case "IsPLCDB":
                        if (AttributeIsSupported(attribute))
                        {
                            propertyAdapter = new PropertyAdapterDataBlock(
                                ((IBusinessLogicObject)BlockBL).CoreObject,
                                null,
                                "IsPLCDB", typeof(bool), true);
                        }
                        break;

                    // In this class the instance type name is exposed as a string; the second
                    // class types the same key as BlockType.
                    case "InstanceTypeName":
                        propertyAdapter = new PropertyAdapterDataBlock(
                            ((IBusinessLogicObject)BlockBL).CoreObject,
                            null, "InstanceTypeName",
                            typeof(string), true);
                        break;

                    // As with the write-protection keys, the two labels share one adapter recipe
                    // but get separate cache entries.
                    case "PlcLanguages.BlockLogic.Block.OfSystemLibElement":
                    case "OfSystemLibElement":
                        propertyAdapter = new PropertyAdapterDataBlock(
                             ((IBusinessLogicObject)BlockBL).CoreObject,
                             typeof(IGeneralBlockSourceData),
                             "OfSystemLibElement",
                             typeof(string), true);
                        break;

                    case "PlcLanguages.BlockLogic.Block.OfSystemLibVersion":
                    case "OfSystemLibVersion":
                        propertyAdapter = new PropertyAdapterDataBlock(
                                 ((IBusinessLogicObject)BlockBL).CoreObject,
                                 typeof(IGeneralBlockSourceData),
                                 "OfSystemLibVersion",
                                 typeof(Version), true);
                        break;


                    // The base result is returned directly and bypasses the Dictionary.Add and
                    // UpdateReadOnlyState steps below, so the base class handles its own caching
                    // for these keys.
                    default:
                        return base.GetOrCreatePropertyAdapter(attribute);
                }

                // The null check covers the unsupported-attribute cases; Dictionary.Add cannot hit
                // a duplicate here because TryGetValue has just missed the same key.
                if (propertyAdapter != null)
                {
                    Dictionary.Add(attribute, propertyAdapter);
                    UpdateReadOnlyState(propertyAdapter);
                }

                // The cache entry is written before this return, so any later request for the same
                // key takes the TryGetValue path.
                return propertyAdapter;
            }
        }
    }

    // PropertyAdapterDictionaryPlusDataBlock
    internal sealed class PropertyAdapterDictionaryPlusDataBlock : PropertyAdapterDictionaryBase, IPropertyAdapterDictionary
    {
        /// <summary>
        /// Unlike the first class, this one requires an IDataBlock, and the Icon case later casts
        /// BlockBL to IDataBlock.
        /// </summary>
        public PropertyAdapterDictionaryPlusDataBlock(IDataBlock block)
            : base(block, null)
        {
        }

        // the base implementation does not work for the multi edit case in a certain situation,
        // i.e., one tree view item is selected and then, all user files are multiselected.
        public void FireAllPropertyChangedEvent()
        {
            foreach (IPropertyAdapterExtend adapter in PropertyAdapterExtends)
            {
                adapter.FirePropertyChangedEvent(null);
            }
        }

        public void FirePropertyChangedEvent(string attributeSetName, string attributeName)
        {
            string attribute;

            if (string.IsNullOrEmpty(attributeSetName))
            {
                attribute = attributeName;
            }
            else
            {
                attribute = attributeSetName + "." + attributeName;
            }

            // Same key joining and fallback as in the first class: a qualified name such as
            // "PlcLanguages.BlockLogic.PlusDataBlock.ArrayDataBlockType" is looked up when a set
            // name is given.
            IPropertyAdapterExtend propertyAdapterExtend = GetPropertyAdapter(attribute) as IPropertyAdapterExtend;

            if (propertyAdapterExtend != null)
            {
                propertyAdapterExtend.FirePropertyChangedEvent(null);
            }
            else
            {
                InternalFirePropertyChangedEvent(attributeSetName, attributeName);
            }
        }

        public void AddAdapter(string attributeName, Siemens.Automation.Basics.DataBinding.IPropertyAdapter adapter)
        {
            InternalAddAdapter(attributeName, adapter);
        }

        public void RemoveAdapter(string attributeName)
        {
            InternalRemoveAdapter(attributeName);
        }

        public void UpdateReadOnlyStates()
        {
            InternalUpdateReadOnlyStates();
        }

        /// <summary>
        /// Same caching flow as in the first class, with extra keys. Several cases may produce null
        /// (array keys on a non-array block, ProDiag on an unsuitable block, retentivity while the
        /// feature is disabled), and each of those returns null uncached.
        /// </summary>
        internal override Siemens.Automation.Basics.DataBinding.IPropertyAdapter GetOrCreatePropertyAdapter(string attribute)
        {
            Siemens.Automation.Basics.DataBinding.IPropertyAdapter propertyAdapter;

            if (Dictionary.TryGetValue(attribute, out propertyAdapter))
            {
                return propertyAdapter;
            }
            else
            {
                // The shared keys are built as in the first class, except that write protection
                // uses PropertyAdapterPlusDataBlock and InstanceTypeName is typed as BlockType.
                switch (attribute)
                {
                    case "DatablockTypestring":
                        propertyAdapter = new PropertyAdapterDataBlock(
                            ((IBusinessLogicObject)BlockBL).CoreObject, null, "DatablockTypestring", typeof(string), true);
                        break;

                    case "Standard":
                        bool standardReadOnly = IsOnlineDictionary;
                        propertyAdapter = new PropertyAdapterDataBlock(
                            ((IBusinessLogicObject)BlockBL).CoreObject,
                            typeof(IExpandoInformationData),
                            Siemens.Welrator.PlcLanguages.PLInterface.BlockAttribute.Standard.ToString(),
                            typeof(bool),
                            standardReadOnly);
                        break;

                    case "NonRetain":
                        bool nonRetainReadOnly = IsOnlineDictionary;
                        propertyAdapter = new PropertyAdapterDataBlock(
                            ((IBusinessLogicObject)BlockBL).CoreObject,
                            typeof(IExpandoInformationData),
                            "NonRetain",
                            typeof(bool),
                            nonRetainReadOnly);
                        break;

                    case "Type":
                        propertyAdapter = new PropertyAdapterDataBlock(
                            ((IBusinessLogicObject)BlockBL).CoreObject,
                            typeof(IGeneralDataBlockSourceData),
                            "Type", typeof(DatablockType), true);
                        break;

                    case "OfNumber":
                        if (AttributeIsSupported(attribute))
                        {
                            propertyAdapter = new PropertyAdapterDataBlock(
                                ((IBusinessLogicObject)BlockBL).CoreObject,
                                typeof(IGeneralDataBlockSourceData),
                                "OfNumber",
                                typeof(uint), true);
                        }
                        break;

                    case "OfType":
                        if (AttributeIsSupported(attribute))
                        {
                            propertyAdapter = new PropertyAdapterDataBlock(
                                ((IBusinessLogicObject)BlockBL).CoreObject,
                                typeof(IGeneralDataBlockSourceData),
                                "OfType",
                                typeof(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass), true);
                        }
                        break;

                    case "IsPLCDB":
                        if (AttributeIsSupported(attribute))
                        {
                            propertyAdapter = new PropertyAdapterDataBlock(
                                ((IBusinessLogicObject)BlockBL).CoreObject,
                                null,
                                "IsPLCDB", typeof(bool), true);
                        }
                        break;

                    case "PlcLanguages.BlockLogic.Block.OfSystemLibElement":
                    case "OfSystemLibElement":
                        propertyAdapter = new PropertyAdapterDataBlock(
                            ((IBusinessLogicObject)BlockBL).CoreObject,
                            typeof(IGeneralBlockSourceData),
                            "OfSystemLibElement",
                            typeof(string), true);
                        break;

                    case "PlcLanguages.BlockLogic.Block.OfSystemLibVersion":
                    case "OfSystemLibVersion":
                        propertyAdapter = new PropertyAdapterDataBlock(
                            ((IBusinessLogicObject)BlockBL).CoreObject,
                            typeof(IGeneralBlockSourceData),
                            "OfSystemLibVersion",
                            typeof(Version), true);
                        break;

                    // This is the only shared key that uses PropertyAdapterPlusDataBlock here; its
                    // read-only rule is still online or failsafe.
                    case "PlcLanguages.BlockLogic.DataBlock.IExpandoInformationData.IsWriteProtectedInAS":
                    case "IsWriteProtectedInAS":
                        bool writeProtectedInASReadOnly = IsOnlineDictionary || IsFailsafeBlock;
                        propertyAdapter = new PropertyAdapterPlusDataBlock(
                            ((IBusinessLogicObject)BlockBL).CoreObject,
                            typeof(IExpandoInformationData),
                            "IsWriteProtectedInAS",
                            typeof(bool),
                            writeProtectedInASReadOnly);
                        break;

                    case "Unlinked":
                        bool unlinkedReadOnly = IsOnlineDictionary || IsFailsafeBlock;
                        propertyAdapter = new PropertyAdapterDataBlock(
                            ((IBusinessLogicObject)BlockBL).CoreObject,
                            typeof(IExpandoInformationData),
                            "Unlinked",
                            typeof(bool),
                            unlinkedReadOnly);
                        break;

                    // This flag and the two memory figures below are always created read-only, and
                    // the memory figures are exposed as strings.
                    case "ToFB_IDB":
                        propertyAdapter = new PropertyAdapterPlusDataBlock(
                            ((IBusinessLogicObject)BlockBL).CoreObject,
                            typeof(IGeneralDataBlockSourceData),
                            "ToFB_IDB", typeof(bool), true);
                        break;

                    case "WorkMemoryRequirement":
                        propertyAdapter = new PropertyAdapterPlusDataBlock(
                            ((IBusinessLogicObject)BlockBL).CoreObject,
                            null,
                            "WorkMemoryRequirement",
                            typeof(string), true);
                        break;

                    case "LoadMemoryRequirement":
                        propertyAdapter = new PropertyAdapterPlusDataBlock(
                            ((IBusinessLogicObject)BlockBL).CoreObject,
                            null,
                            "LoadMemoryRequirement",
                            typeof(string), true);
                        break;

                    // Typed as BlockType rather than string, so bindings to this key receive a
                    // different value type than in the first class.
                    case "InstanceTypeName":
                        propertyAdapter = new PropertyAdapterDataBlock(
                            ((IBusinessLogicObject)BlockBL).CoreObject,
                            null,
                            "InstanceTypeName",
                            typeof(Siemens.Welrator.Lang.Model.Idents.BlockType), true);
                        break;

                    // The three array keys share CreateArrayDBAdapter; each returns null unless
                    // the block is an array data block.
                    case "PlcLanguages.BlockLogic.PlusDataBlock.ArrayDataBlockLowerBound":
                        propertyAdapter = CreateArrayDBAdapter<ArrayDataBlockAdapterLowerBound>(
                            ((IBusinessLogicObject)BlockBL).CoreObject);
                        break;

                    case "PlcLanguages.BlockLogic.PlusDataBlock.ArrayDataBlockUpperBound":
                        propertyAdapter = CreateArrayDBAdapter<ArrayDataBlockAdapterUpperBound>(
                            ((IBusinessLogicObject)BlockBL).CoreObject);
                        break;

                    case "PlcLanguages.BlockLogic.PlusDataBlock.ArrayDataBlockType":
                        propertyAdapter = CreateArrayDBAdapter<ArrayDataBlockAdapterType>(
                            ((IBusinessLogicObject)BlockBL).CoreObject);
                        break;

                    // The ProDiag adapter is created only for blocks that IsValidDataBlock
                    // accepts; every other block gets null and no cache entry.
                    case "PlcLanguages.BlockLogic.Block.AssignedProDiagFB":
                    case "AssignedProDiagFB":
                        if (IsValidDataBlock(((IBusinessLogicObject)BlockBL).CoreObject))
                        {
                            propertyAdapter = new PropertyAdapterAssignedProDiagFBForOpns(
                                ((IBusinessLogicObject)BlockBL).CoreObject);
                        }
                        break;

                    case "PlcLanguages.BlockLogic.PlusDataBlock.AssignedSupervisionFb":
                        propertyAdapter = new PropertyAdapterPlusDataBlock(
                            ((IBusinessLogicObject)BlockBL).CoreObject,
                            null,
                            "AssignedSupervisionFb",
                            typeof(string), true);
                        break;

                    // Only class-instance data blocks get a dedicated icon adapter; other types
                    // return the base result directly, which is not cached here.
                    case "Icon":
                        if (((IDataBlock)BlockBL).DatablockType.Type == DatablockType.ClassInstance)
                        {
                            propertyAdapter = new PropertyAdapterClassDBIcon(
                                ((IBusinessLogicObject)BlockBL).CoreObject);
                        }
                        else
                        {
                            // This return skips the caching below, just like the default branch
                            // does.
                            return base.GetOrCreatePropertyAdapter(attribute);
                        }
                        break;

                    // The OPC UA and web server access flags are editable offline and read-only in
                    // an online dictionary, and failsafe blocks get no special treatment.
                    case "DBAccessibleFromOPCUA":
                        bool dbAccessibleFromOpcReadOnly = IsOnlineDictionary;
                        propertyAdapter = new PropertyAdapterPlusDataBlock(
                            ((IBusinessLogicObject)BlockBL).CoreObject,
                            typeof(IExpandoInformationData),
                            "DBAccessibleFromOPCUA",
                            typeof(bool),
                            dbAccessibleFromOpcReadOnly);
                        break;

                    case "DBAccessibleFromWebserver":
                        bool dbAccessibleFromWebReadOnly = IsOnlineDictionary;
                        propertyAdapter = new PropertyAdapterPlusDataBlock(
                            ((IBusinessLogicObject)BlockBL).CoreObject,
                            typeof(IExpandoInformationData),
                            "DBAccessibleFromWebserver",
                            typeof(bool),
                            dbAccessibleFromWebReadOnly);
                        break;

                    // The feature switch is checked when the adapter is created; with the feature
                    // off, null is returned and the check runs again on the next request.
                    case "PlcLanguages.BlockLogic.Block.Retentivity":
                        if (BlockUtil.IsRetentivityFeatureEnabled())
                        {
                            bool readOnly = IsOnlineDictionary;
                            propertyAdapter = new PropertyAdapterRetentivity(
                                ((IBusinessLogicObject)BlockBL).CoreObject,
                                readOnly);
                        }
                        break;

                    // Any key not listed above is handled entirely by the base class.
                    default:
                        return base.GetOrCreatePropertyAdapter(attribute);
                }

                // After caching, UpdateReadOnlyState gets the new adapter, so the flag passed to
                // the constructor is only its starting value.
                if (propertyAdapter != null)
                {
                    Dictionary.Add(attribute, propertyAdapter);
                    UpdateReadOnlyState(propertyAdapter);
                }

                return propertyAdapter;
            }
        }

        /// <summary>
        /// Builds an adapter of type T for array data blocks only, creating it by reflection with
        /// the core object as the single constructor argument. T therefore needs a public
        /// constructor that accepts that core object, or Activator.CreateInstance throws at
        /// runtime.
        /// </summary>
        private static Siemens.Automation.Basics.DataBinding.IPropertyAdapter CreateArrayDBAdapter<T>(Siemens.Automation.ObjectFrame.ICoreObject coreObject)
            where T : ArrayDataBlockAdapterBase
        {
            // The "as" cast yields null if the resolved object is not an IDataBlock, and the next
            // check turns that into a null result instead of an exception.
            IDataBlock arrayDataBlock = IecplUtilities.GetIECPLObject(coreObject) as IDataBlock;

            // Standard and instance data blocks fail this test and get null, which leaves the
            // array-bound keys without an adapter.
            if (arrayDataBlock == null || arrayDataBlock.DatablockType.Type != DatablockType.ArrayDataBlock)
            {
                return null;
            }

            // Creating the adapter through Activator keeps one helper for all three adapter types,
            // which share ArrayDataBlockAdapterBase.
            return (Siemens.Automation.Basics.DataBinding.IPropertyAdapter)Activator.CreateInstance(
                typeof(T), coreObject);
        }

        /// <summary>
        /// Returns true for an instance data block unless its source is an BRIVOBEX code block. It also
        /// returns true for a device data model system class instance whose source is an OB. Every
        /// other data block type returns false.
        /// </summary>
        private bool IsValidDataBlock(Siemens.Automation.ObjectFrame.ICoreObject dataBlockCoreObject)
        {
            // The object is dereferenced right away, so this check assumes the core object
            // resolves to an IDataBlock.
            IDataBlock dataBlock = IecplUtilities.GetIECPLObject(dataBlockCoreObject) as IDataBlock;
            DatablockTypeStructure dataBlockType = dataBlock.DatablockType;
            IIECPLObject underlyingBlock = dataBlock.SourceObject;

            // Instance data blocks are judged by the language of their source; a null source is
            // not an ICodeBlock and so returns true.
            if (dataBlockType.Type == DatablockType.InstanceDataBlock)
            {
                // Example: a source code block whose language is BRIVOBEX gives false || false =
                // false, while a non-code source gives true at once.
                return !(underlyingBlock is ICodeBlock)
                    || ((ICodeBlock)underlyingBlock).Language != BlockProgrammingLanguage.BRIVOBEX;
            }
            else if (dataBlockType.Type == DatablockType.SystemClassInstance
                && dataBlockType.OfType.BlockClass == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.DeviceDataModel)
            {
                // A device-data-model system class instance without a source is rejected before
                // Kind is read.
                if (underlyingBlock == null)
                {
                    return false;
                }

                // Accepted only if the source block's kind is OB; any other kind returns false.
                return underlyingBlock.Kind == Siemens.Welrator.Lang.Blocks.DOLExternal.BlockKind.OB;
            }

            // Global, array, class-instance and all other data block types end here and get no
            // ProDiag adapter.
            return false;
        }
    }
}
