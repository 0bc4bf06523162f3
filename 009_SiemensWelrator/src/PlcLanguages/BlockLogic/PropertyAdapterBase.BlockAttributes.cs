/*
 * Adapts one attribute of a block's core object to the property grid and to the automation
 * interface. The attribute name chosen at construction drives every member: PropertyValue turns
 * block state into display strings or raw values, the setter sends writes through the command
 * processor, ReadOnly and Enable decide editability, and ValidateValue and ValidateOnCompile check
 * block numbers and passwords. State shared between calls is small: a lazily looked-up constraint,
 * a lazily built caption, and two unit namespace subscriptions that exist only while
 * PropertyChanged has handlers. Reading ReadOnly for Number or UINumber can change
 * InstanceReadOnly, which Enable and ValidateValue read later.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.KnowHowProtection;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Automation.Openness.State;
using Siemens.Welrator.Lang.Blocks.DOL.OB;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic._Resource;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using DatablockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// One instance serves one attribute of one core object. The attribute name picks the branch in
    /// PropertyValue, ReadOnly, Enable, ValidateValue and IsDefaultValue, while m_Type supplies the
    /// editor and converter. For some Yes/No attributes the adapter is its own TypeConverter
    /// through ConvertTo.
    /// </summary>
    internal sealed class PropertyAdapterBase : PropertyAdapterCommon,
        IPropertyAdapterExtend, IAccessControlWhiteListProperty, IPropertyValidateValue, IPropertyDefaultValue
    {
        /// <summary>
        /// The value type of the attribute. TypeEditor, TypeConverter and PropertyType all come
        /// from it, and ValidateValue compares the input's runtime type against it before
        /// converting.
        /// </summary>
        private readonly Type m_Type;
        /// <summary>
        /// May be null. IsAccessValid then accepts only the bare access prefix and never checks a
        /// full type name.
        /// </summary>
        private readonly Type m_AttributeSetType;
        /// <summary>
        /// Starts as the Constraints.Null marker, meaning not yet looked up. ValidateValue replaces
        /// it on first use.
        /// </summary>
        private IConstraint m_Constraint;
        /// <summary>
        /// Built on the first Caption access and reused afterwards.
        /// </summary>
        private MultiLanguageString m_Caption;
        /// <summary>
        /// Created together with the UpdateBl subscription by the first PropertyChanged handler,
        /// and disposed together with it when the last handler goes.
        /// </summary>
        private IDisposable m_SubscriptionUnitNamespaceChangedWrite;
        private IDisposable m_SubscriptionNamespaceChangedUpdateBl;
        /// <summary>
        /// Mirrors the handlers added through PropertyChanged. Its invocation list tells whether
        /// any handler is left, and OnUnitNamespaceChanged raises it.
        /// </summary>
        private event EventHandler<PropertyAdapterUpdateEventArgs> UnitNamespaceChangedEvent;

        /// <summary>
        /// Default prefix that IsAccessValid extends with the attribute set's name. AccessPrefix
        /// can replace it.
        /// </summary>
        private string m_AccessPrefix = "PlcLanguages.BlockLogic.Block";

        /// <summary>
        /// The read-only flag goes to the base. The constraint starts at the not-yet-looked-up
        /// marker, so the first ValidateValue call performs the lookup.
        /// </summary>
        public PropertyAdapterBase(ICoreObject coreObject, Type attributeSetType, string attributeName, Type type, bool readOnly)
            : base(coreObject, attributeName, readOnly)
        {
            m_Type = type;
            m_AttributeSetType = attributeSetType;
            m_Constraint = Constraints.Null;
        }

        /// <summary>
        /// Fetched from the working context on every access. A null result makes
        /// IsObjectNumberReadOnly skip the classifier step.
        /// </summary>
        private IClassifier FailSafeClassifier
        {
            get { return WorkingContextExtensionFacade.Instance.GetCommonService<IClassifier>(WorkingContext); }
        }

        /// <summary>
        /// Writes through the block object's direct-access interface, so unlike the PropertyValue
        /// setter it does not run a command through the command processor.
        /// </summary>
        public void SetValueWithoutCommand(object value)
        {
            ((IPropertyDirectAccess)IECPLObject).SetValueWithoutCommand(AttributeName, value);
        }

        /// <summary>
        /// Three layers of rules. First come reasons that end the check at once, then the block's
        /// own state. Per-attribute rules are consulted only while the block itself is still
        /// writable.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                // These checks run first and are cheap; any one of them makes the property
                // read-only no matter what the block says.
                if (AttributeReadOnly || IsDeleted)
                    return true;
                // A read-only context locks every attribute of every block in it.
                if (CoreObject.Context.IsReadOnly)
                    return true;
                // Blocks inside a library are read-only in the grid, but the automation interface
                // may still write them.
                if (!IsOpennessModeActive() && IecplUtilities.IsInsideLibaryEnvironment(CoreObject))
                    return true;

                // Block-level reasons: the instance flag, an object that PropertyAdapterCommonBase
                // does not support, or a block that reports its properties as not modifiable.
                var isReadOnly = InstanceReadOnly || !PropertyAdapterCommonBase.IsSupported(IECPLObject) ||
                                 !((IBlockBase)IECPLObject).ArePropertiesModifyable;

                if (!isReadOnly)
                {
                    // Number fields also follow per-OB and per-CPU rules; IsObjectNumberReadOnly
                    // may set InstanceReadOnly as a side effect.
                    if (AttributeName == "Number" || AttributeName == "UINumber")
                    {
                        // This replaces the earlier false result instead of combining with it.
                        // IsOpennessReadOnly below can still force true.
                        isReadOnly = IsObjectNumberReadOnly();
                    }

                    // Checked only for otherwise writable properties, and it has an effect only
                    // while the automation interface is active.
                    if (IsOpennessReadOnly())
                    {
                        isReadOnly = true;
                    }
                }

                return isReadOnly;
            }
        }

        public object TypeEditor
        {
            get
            {
                // Returns the UI editor that TypeDescriptor finds for the value type, or null when
                // none is registered.
                return TypeDescriptor.GetEditor(m_Type, typeof(UITypeEditor));
            }
        }

        /// <summary>
        /// Dispatches on AttributeName, and an unknown name falls through and returns null. Grid
        /// cases format strings such as "n.a.", "---" or "12 Bytes", while the Opns cases return
        /// raw numbers for the automation interface.
        /// </summary>
        public object PropertyValue
        {
            get
            {
                object value = null;

                // A deleted object returns null before the block is touched at all.
                if (IsDeleted)
                    return null;

                var ieBlock = IECPLObject;
                IBlockBase ieCplBlock = null;
                // IO blocks are not treated as IBlockBase, so ieCplBlock stays null for them and
                // only the cases that read ieBlock are usable.
                if(ieBlock.Blocktype != BlockClass.IO)
                {
                    ieCplBlock = ieBlock as IBlockBase;
                }

                switch (AttributeName)
                {
                    case "AbsoluteName":
                        value = IecplUtilities.GetAbsoluteName(ieCplBlock);
                        break;

                    case "NameExtension":
                        // In a non-default unit, a namespace equal to the unit namespace, compared
                        // ignoring case, is shown as null; a block with no namespace inside a unit
                        // that has one shows an empty string.
                        if (IsBelongsToUnit())
                        {
                            // Reached only when IsBelongsToUnit found a non-default unit, so the
                            // unit code element and its unit are present here.
                            var unitNamespace = IECPLObject.UnitCodeElement.Unit.DefaultNamespace;
                            var blockNamespace = ieBlock.GetService<INamespaceEntity>()?.Namespace;
                            if (string.IsNullOrEmpty(unitNamespace))
                            {
                                // In a unit without a namespace the block's own namespace is
                                // shown, and an empty one is shown as null.
                                value = string.IsNullOrEmpty(blockNamespace) ? null : blockNamespace;
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(blockNamespace))
                                {
                                    // Example: unit namespace "Plant.Line" with block namespace
                                    // "plant.line" gives null; block namespace "Plant.Other" gives
                                    // "Plant.Other".
                                    value = blockNamespace.Equals(unitNamespace, StringComparison.InvariantCultureIgnoreCase) ? null : blockNamespace;
                                }
                                else
                                {
                                    value = string.Empty;
                                }
                            }
                        }
                        else if (ieCplBlock is {} && IecplUtilities.IsInsideTypeLibrary(ieCplBlock.CoreObject))
                        {
                            // For a block in a type library the namespace comes from the library
                            // type that owns the block's visible part, not from the block itself.
                            value = IecplLibraryTypeHelper.GetTypeObjectFromTypeCoreObject(
                                    IecplLibraryTypeHelper.GetTypeCoreObjectOfVisiblePart(ieCplBlock.CoreObject))
                                .Namespace;
                        }
                        else
                        {
                            // Outside units and type libraries NameExtension falls back to the
                            // absolute name, and to null where ieCplBlock is null, as for IO
                            // blocks.
                            value = ieCplBlock != null ? IecplUtilities.GetAbsoluteName(ieCplBlock) : null;
                        }
                        break;

                    case "CompileTime":
                        // Year 1 marks a DateTime that was never set, which is shown as "n.a.",
                        // the same as an unchanged block.
                        if (ieCplBlock.CurrentChangeState != ChangeState.Same && ieCplBlock.TimeStamps.CompileTime.Year != 1)
                        {
                            // Shown in local time. The format is the current culture's short date,
                            // then " - ", then its long time.
                            var localTime = ieCplBlock.TimeStamps.CompileTime.ToLocalTime();
                            value = localTime.ToShortDateString() + " - " + localTime.ToLongTimeString();
                        }
                        else
                            value = "n.a.";
                        break;

                    case "Checksum":
                        // A checksum is shown only for a block in the Changed state that has a
                        // loadable binary; every other case shows "n.a.".
                        if (ieCplBlock.CurrentChangeState == ChangeState.Changed && ieCplBlock.HasLoadableBinary)
                        {
                            // A checksum stored as an expando attribute takes priority over the
                            // one in the loadable binary; with neither kind of binary the value is
                            // 0.
                            if (((IExpandoAttributeAccess)ieCplBlock).HasExpandoBlockAttribute("Checksum"))
                            {
                                // The expando value is cast to int and written as hex with at
                                // least four digits, for example 171 becomes 0x00AB.
                                value = $"0x{(int)((IExpandoAttributeAccess)ieCplBlock).GetExpandoBlockAttribute("Checksum"):X4}";
                            }
                            else
                            {
                            var loadableBinary = ieCplBlock.LoadableBinary;
                            value = 0;
                            // The binary is tried first as ILoadableBinary and read through the
                            // classic interface, otherwise as IPlusLoadableBinary. Both of these
                            // results stay numbers, while the expando path yields a hex string.
                            if (loadableBinary is ILoadableBinary)
                            {
                                value = ((IClassicLoadableBinary)((ILoadableBinary)loadableBinary)).Checksum;
                                break;
                            }
                            if (!(loadableBinary is IPlusLoadableBinary))
                                break;
                            value = ((IPlusLoadableBinary)loadableBinary).Checksum;
                            break;
                            }
                        }
                        else
                            value = "n.a.";
                        break;

                    case "InterfaceChecksum":
                        // Only the expando attribute is consulted, never the binary itself.
                        if (ieCplBlock.CurrentChangeState == ChangeState.Changed && ieCplBlock.HasLoadableBinary)
                        {
                            var checksum = ((IExpandoAttributeAccess)ieCplBlock).GetExpandoBlockAttribute("InterfaceChecksum");
                            if (checksum != null)
                            {
                                // The format X4 pads to at least four hex digits, for example
                                // 0x00AB; larger values show all their digits.
                                value = $"0x{(uint)checksum:X4}";
                                break;
                            }
                        }
                        // Reached both when the state or binary check fails and when the expando
                        // value is null, since the success path breaks out early.
                        value = "n.a.";

                        break;
                    case "BlockChecksum":
                        // The helper returns the safety checksum through its out parameter, and
                        // zero is treated as no checksum.
                        Helper2.GetSafetyBlockChecksum((IBlock)ieCplBlock, out int checksumBlock);
                        if (checksumBlock == 0)
                        {
                            value = "n.a.";
                        }
                        else
                        {
                            // Same four-digit hex padding as the other checksums, for example 4660
                            // gives 0x1234.
                            value = "0x" + checksumBlock.ToString("X4");
                        }
                        break;
                    case "MC7Length":
                        // -1 stands for no length, so any length of zero or more is shown,
                        // including "0 Bytes".
                        var lengthValue = -1;
                        if (ieCplBlock.HasLoadableBinary && ieCplBlock.CurrentChangeState == ChangeState.Changed)
                        {
                            // Read through the classic binary interface, only for a Changed block
                            // that has a loadable binary.
                            lengthValue = ((IClassicLoadableBinary)((ILoadableBinary)ieCplBlock.LoadableBinary)).MC7Length;
                        }

                        value = lengthValue >= 0 ? $"{lengthValue} Bytes" : "n.a.";
                        break;

                    case "LoadMemoryRequirement":
                        // IsSupported gates the memory figures. Unsupported objects show "---",
                        // while a negative length from a supported one shows "n.a.".
                        if (IsSupported(ieBlock))
                        {
                            var lengthInBytes = ieCplBlock.GetLoadMemoryLength();
                            value = lengthInBytes >= 0 ? lengthInBytes + " Bytes" : "n.a.";
                        }
                        else
                            value = "---";
                        break;

                    case "LoadMemoryRequirementOpns":
                        // Automation interface variant: a raw number, with -1 for unsupported
                        // objects, instead of a formatted string.
                        value = IsSupported(IECPLObject) ? IECPLObject.GetLoadMemoryLength() : -1;
                        break;

                    case "WorkMemoryRequirement":
                        if (IsSupported(ieBlock))
                        {
                            var lengthInBytes = ieCplBlock.GetWorkMemoryLength();
                            value = lengthInBytes >= 0 ? lengthInBytes + " Bytes" : "n.a.";
                        }
                        else
                            value = "---";
                        break;

                    case "WorkMemoryRequirementOpns":
                        value = IsSupported(IECPLObject) ? IECPLObject.GetWorkMemoryLength() : -1;
                        break;

                    case "DownloadTime":
                        var downloadTime = ieCplBlock.TimeStamps.LastDownload;
                        // Both an unset DateTime and the Unix epoch date mean that the block was
                        // never downloaded.
                        if (downloadTime.Year == 1)
                        {
                            value = "n.a.";
                        }
                        else if (downloadTime.Year == 1970 && downloadTime.Month == 1 && downloadTime.Day == 1)
                        {
                            value = "n.a.";
                        }
                        else
                        {
                            // Same local-time display format as CompileTime.
                            var localTime = downloadTime.ToLocalTime();
                            value = localTime.ToShortDateString() + " - " + localTime.ToLongTimeString();
                        }
                        break;

                    case "CompileArtifacts":
                        string status;
                        // Three outcomes. Same without a binary gives NoBinary, Changed gives
                        // UpToDate or the protected variant, and every other case gives OutOfDate,
                        // including Same with a binary.
                        if (ieCplBlock.CurrentChangeState == ChangeState.Same && ieCplBlock.HasLoadableBinary == false)
                        {
                            status = "NoBinary";
                        }
                        else if (ieCplBlock.CurrentChangeState == ChangeState.Changed)
                        {
                            status = "UpToDate";
                            // The protection check can override UpToDate only inside the Changed
                            // branch.
                            if (MakeUtilities.IsS7ObjectProtectedOutOfDate((IExpandoAttributeAccess)ieCplBlock))
                            {
                                status = "ProtectedForDifferentCPUFamily";
                            }
                        }
                        else
                        {
                            status = "OutOfDate";
                        }
                        // The status is joined into a resource key, for example
                        // "CompileStatusUpToDateResX".
                        value = GetMenuString("CompileStatus" + status + "ResX");
                        break;

                    case "ProtectionString":
                        if (ieCplBlock.IsKnowHowProtected)
                        {
                            var statusText = GetMenuString("KnowHowProtectionOnResX");
                            var keyPhraseId = string.Empty;
                            if (ieBlock is IBlock eLang)
                            {
                                // Only a block that is also an IBlock supplies a protection
                                // identifier. Any other block gets an empty id, so the text ends
                                // with the status text and a space.
                                var protectionInfo = ProtectionInfo.CreateFromBlock(eLang);
                                keyPhraseId = protectionInfo.KhpIdentifier;
                            }
                            value = statusText + " " + keyPhraseId;
                        }
                        else
                            value = GetMenuString("KnowHowProtectionOffResX");

                        break;

                    case "LanguageUIString":
                        // A null language string shows as empty, while an unsupported object shows
                        // "---".
                        if (IsSupported(ieBlock))
                            value = ieCplBlock.LanguageString == null ? string.Empty : ieCplBlock.LanguageString.ToString(System.Globalization.CultureInfo.CurrentUICulture);
                        else
                            value = "---";
                        break;

                    case "LanguageType":
                        // Outside the automation interface the raw language is returned, with no
                        // export check and no name mapping.
                        value = ieCplBlock.Language;
                        if (!IsOpennessModeActive())
                            break;
                        // In export mode the automation interface rejects LAD, LAD with statement
                        // list and CEM blocks instead of exporting them.
                        if (OpnsStaticHelper.GetEngineeringState(WorkingContext).ExportMode)
                        {
                            if (ieCplBlock.Language == ProgrammingLanguage.Ladder || ieCplBlock.Language == ProgrammingLanguage.LAD_StatementList || ieCplBlock.Language == ProgrammingLanguage.CEM)
                            {
                                throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedProgrammingLanguage",
                                    OpnsStaticHelper.GetOpnsLanguageName(ieCplBlock.Language));
                            }
                        }
                        // Internal language variants are reported under their public names, for
                        // example SOURCE_GRAPH as GRAPH.
                        switch ((ProgrammingLanguage)value)
                        {
                            case ProgrammingLanguage.SOURCE_GRAPH:
                                value = ProgrammingLanguage.GRAPH;
                                break;
                            case ProgrammingLanguage.BRIVOBEX_MULTIDOMAIN:
                                value = ProgrammingLanguage.BRIVOBEX;
                                break;
                            case ProgrammingLanguage.UDT_TYPENAME:
                                // Projects of an engineering version before V17 report
                                // UDT_TYPENAME as undefined.
                                if (EngineeringVersion.GetCurrentVersion().Version.CompareTo(ProjectVersionConstants.V17_00) < 0)
                                    value = ProgrammingLanguage.OPNS_UNDEFINED;
                                break;
                            case ProgrammingLanguage.IDB_TYPENAME:
                                // IDB_TYPENAME maps to itself, so the value is unchanged.
                                value = ProgrammingLanguage.IDB_TYPENAME;
                                break;
                        }
                        break;

                    case "BlockTypeReadOnly":
                    case "Blocktype":
                    case "BlockType":
                    case "DosTypeReadOnly":
                        // All four names read the same block type. Enable turns off the two
                        // ReadOnly names once its earlier rules have passed.
                        value = ieCplBlock.Blocktype;
                        break;

                    case "UINumber":
                    case "Number":
                        // Number and UINumber read the same value. Enable treats them differently:
                        // UINumber is turned off for non-OB blocks of a non-default unit.
                        value = ieBlock.Number;
                        break;

                    case "AutoNumber":
                        value = ieBlock.AutoNumber;
                        break;

                    case "Password":
                        // The password is never read back; it always shows as empty.
                        value = string.Empty;
                        break;

                    case "Title":
                        if (IsSupported(ieBlock))
                            value = ieBlock.Header.Title ?? string.Empty;
                        else
                            value = "---";
                        break;

                    case "Comment":
                        if (IsSupported(ieBlock))
                            value = ieBlock.Header.Comment ?? string.Empty;
                        else
                            value = "---";
                        break;

                    case "CoreObject":
                        value = ieCplBlock.CoreObject;
                        break;

                    case "IsUnlocked":
                        // The protection service is fetched from the block's language services on
                        // every read.
                        value = InternalUtilities.GetLanguageService<IIecplObjectProtection>(ieBlock).IsUnlocked;
                        break;

                    case "IsConsistent":
                        value = ieCplBlock.BuildInfo.IsConsistent;
                        break;

                    case "OnlySymbolicAccess":
                        if (IsSupported(ieBlock))
                        {
                            // OnlySymbolicAccess and OptimizationYesNo read the same block
                            // attribute. For unsupported objects the automation interface gets
                            // false and the grid gets "---".
                            value = ieCplBlock.GetBlockAttribute(BlockAttribute.OnlySymbolicAccess);
                            break;
                        }

                        if (IsOpennessModeActive())
                        {
                            value = false;
                            break;
                        }
                        value = "---";
                        break;

                    case "Optimization":
                        // Stays MemberValueUnknown for unsupported objects. Otherwise the
                        // symbolic-access flag is mapped to an Optimization value.
                        value = Optimization.MemberValueUnknown;
                        if (!IsSupported(ieBlock))
                            break;

                        value = OptimizationMapper.BoolToOptimization(ieCplBlock.GetBlockAttribute(BlockAttribute.OnlySymbolicAccess));
                        break;

                    case "OptimizationYesNo":
                        if (IsSupported(ieBlock))
                        {
                            value = ieCplBlock.GetBlockAttribute(BlockAttribute.OnlySymbolicAccess);
                            break;
                        }

                        if (IsOpennessModeActive())
                        {
                            value = false;
                            break;
                        }
                        value = "---";
                        break;

                    case "KnowHowProtection":
                        // Read from the core attributes. Protection modes are tested in the order
                        // know-how, write, read-write, and any other mode maps to None.
                        var protection = ((IBusinessLogicObject)ieCplBlock).CoreObject.GetCoreAttributes().Protection;
                        if (ProtectionMode.KnowHow == protection)
                        {
                            // Protection version 1 means the older V7.0 know-how protection; any
                            // other version counts as V7.5.
                            if ((int)((IExpandoAttributeAccess)ieCplBlock).GetExpandoBlockAttribute("ProtectionVersionId") == 1)
                            {
                                value = KHProtection.KH_V70;
                                break;
                            }
                            value = KHProtection.KH_V75;
                            break;
                        }
                        if (ProtectionMode.WriteProtected == protection)
                        {
                            value = KHProtection.WriteProtected;
                            break;
                        }
                        if (ProtectionMode.ReadWriteProtected == protection)
                        {
                            value = KHProtection.ReadWriteProtected;
                            break;
                        }
                        value = KHProtection.None;
                        break;

                    case "IsKnowHowProtected":
                        value = ieCplBlock.IsKnowHowProtected;
                        break;

                    case "LibraryTypeDisplayVersion":
                        value = ieBlock.LibraryTypeDisplayVersion;
                        break;

                    case "LibraryTypeState":
                        value = ieBlock.LibraryTypeState;
                        break;

                    case "FProtection":
                        // A set FProtection block attribute maps to Enabled, and anything else to
                        // Disabled.
                        if (ieCplBlock.GetBlockAttribute(BlockAttribute.FProtection))
                        {
                            value = FProtection.Enabled;
                            break;
                        }
                        value = FProtection.Disabled;
                        break;

                    case "SecondaryType":
                        // Always null. IsDefaultValue treats SecondaryType as default in every
                        // case.
                        value = null;
                        break;

                    case "LowLatencyYesNo":
                        var blockInternal = (IBlockInternal)ieCplBlock;
                        if (blockInternal.IsLowLatencySupported())
                        {
                            // The resource key is built from the flag, for example "LowLatencyYes"
                            // when the block has the low latency resource.
                            value = GetMenuString("LowLatency" + (blockInternal.Has(ResourceType.LowLatency) ? "Yes" : "No"));
                        }
                        else
                        {
                            value = "---";
                        }
                        break;

                    case "SetEnoFlagAutomatically":
                        // The flag is read from a different property of the same core object for
                        // each language family. Any other language gets a multi-language "n.a."
                        // instead of a bool.
                        switch (ieCplBlock.Language)
                        {
                            case ProgrammingLanguage.GRAPH:
                            case ProgrammingLanguage.SOURCE_GRAPH:
                                value = CoreObject.GetPropertyValue<bool>("PlcLanguages.BlockLogic.GraphProperties.SetEnoOkFlagAutomatically");
                                break;

                            case ProgrammingLanguage.FBD:
                            case ProgrammingLanguage.STL:
                            case ProgrammingLanguage.FBD_Statementlist:
                            case ProgrammingLanguage.FDT:
                            case ProgrammingLanguage.FDT_StatementList:
                            case ProgrammingLanguage.Ladder:
                                value = CoreObject.GetPropertyValue<bool>("PlcLanguages.BlockLogic.BRIVOBEXProperties.SetFlagAutomatically");
                                break;

                            default:
                                value = new MultiLanguageString("n.a.");
                                break;
                        }
                        break;
                }
                return value;
            }
            set
            {
                // On a multi-domain PLC, BRIVOBEX set through the automation interface is stored as
                // BRIVOBEX_MULTIDOMAIN, the reverse of the mapping applied in the getter.
                if (AttributeName == "LanguageType" && IsOpennessModeActive() && ((ProgrammingLanguage)value == ProgrammingLanguage.BRIVOBEX) && (IECPLObject.PLC.PlcScope == PlcScope.MultiDomain))
                {
                    value = ProgrammingLanguage.BRIVOBEX_MULTIDOMAIN;
                }
                // Runs a set-property command with this core object as the only affected object.
                // SetValueWithoutCommand is the path that bypasses the command processor.
                CommandProcessor.ExecuteSetPropertyCommand(this, value, new ICoreObject[] { this.CoreObject });
            }
        }

        /// <summary>
        /// ValidateValue also uses this converter to convert Number input. For Number and UINumber
        /// it is therefore the converter of m_Type.
        /// </summary>
        public TypeConverter TypeConverter
        {
            get
            {
                // These attributes use this adapter as their own converter so that bool values are
                // shown as Yes or No.
                if (AttributeName == "IsUnlocked" || AttributeName == "LowLatencyYesNo" || AttributeName == "OptimizationYesNo")
                    return this;
                // A unit member or UDT shows NameExtension with no converter.
                if ("NameExtension" == AttributeName && (IsBelongsToUnit() || IECPLObject is IUserDataType))
                    return null;
                return TypeDescriptor.GetConverter(m_Type);
            }
        }

        public object PropertyOwner
        {
            get { return CoreObject; }
        }

        public Type PropertyType
        {
            get { return m_Type; }
        }

        /// <summary>
        /// Every attribute handled by this adapter is shown in the grid.
        /// </summary>
        public bool Browsable
        {
            get { return true; }
        }

        public string PropertyName
        {
            get { return AttributeName; }
        }

        /// <summary>
        /// Decides grid editability separately from ReadOnly. Order matters: earlier rules return
        /// before the protection and library rules are reached.
        /// </summary>
        public bool Enable
        {
            get
            {
                // Nothing is editable when the core object has no block object behind it.
                if (!this.TryGetIeCplObject(out IIECPLObject ieCplObject))
                {
                    return false;
                }

                ISwUnitCodeElement splSwUnitCodeElement = ieCplObject.UnitCodeElement;

                // UINumber is disabled for non-OB blocks that belong to a non-default unit.
                if (this.AttributeName == "UINumber" && ieCplObject.Blocktype != BlockClass.OB && splSwUnitCodeElement != null 
                    && !splSwUnitCodeElement.Unit.IsDefaultUnit)
                {
                    return false;
                }

                // A deleted object reports enabled and skips every rule after the UINumber check.
                if (IsDeleted)
                    return true;
                if (AttributeName == "Number" || AttributeName == "UINumber")
                {
                    // For Number and UINumber, a UDT, automatic numbering, or a false
                    // AllowKhpBlockPatching result turns the field off.
                    if (ieCplObject.Kind == BlockKind.UDT)
                    {
                        return false;
                    }
                    if (ieCplObject.AutoNumber)
                    {
                        return false;
                    }
                    if (!ieCplObject.AllowKhpBlockPatching())
                    {
                        return false;
                    }
                    // For RTS and IDB blocks the check falls through to the protection and library
                    // rules below.
                    if (ieCplObject.Blocktype != BlockClass.RTS && ieCplObject.Blocktype != BlockClass.IDB)
                    {
                        // Number fields of other block types end here on the instance flag alone,
                        // without the protection and library rules.
                        return !InstanceReadOnly;
                    }
                }
                if (ieCplObject.IsKnowHowProtected || ieCplObject.IsSystem)
                {
                    IDataBlock dataBlock = ieCplObject as IDataBlock;
                    if (dataBlock != null)
                    {
                        // Protected or system data blocks other than K_STRUCT keep only Title and
                        // Comment editable.
                        if (dataBlock.DatablockType.Type != DatablockType.K_STRUCT)
                        {
                            return (AttributeName == "Title" || AttributeName == "Comment");
                        }
                    }
                    
                    // Reached by protected or system blocks that are not data blocks and by
                    // K_STRUCT data blocks, and every attribute is then turned off.
                    return false;
                }

                // Locked instances of a library user type turn off every attribute.
                if(ieCplObject.IsLockedInstanceOfLibraryUserType)
                {
                    return false;
                }

                if (AttributeName == "DosTypeReadOnly" || AttributeName == "BlockTypeReadOnly")
                {
                    return false;
                }

                // Final rule for all other cases: editable unless the instance is read-only.
                return !InstanceReadOnly;
            }
        }



        /// <summary>
        /// Each handler is added both to the private event and to the base event. It thus gets the
        /// base notifications and the re-validation raised by OnUnitNamespaceChanged.
        /// </summary>
        public override event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                // The unit namespace notifications are subscribed only for the first handler, so
                // later handlers do not add more subscriptions.
                if(UnitNamespaceChangedEvent == null || !UnitNamespaceChangedEvent.GetInvocationList().Any())
                {
                    // Only an ISplSwUnitCodeElement is subscribed. For any other element, or a
                    // null unit, the fields stay null and no namespace notification arrives.
                    if(IECPLObject.UnitCodeElement is ISplSwUnitCodeElement unitCodeElement)
                    {
                        m_SubscriptionUnitNamespaceChangedWrite = unitCodeElement.Unit?.NotificationProvider.Subscribe(NotificationType.Write, 
                            SplSwUnitChangeType.Namespace, OnUnitNamespaceChanged);
                        m_SubscriptionNamespaceChangedUpdateBl = unitCodeElement.Unit?.NotificationProvider.Subscribe(NotificationType.UpdateBl, 
                            SplSwUnitChangeType.Namespace, OnUnitNamespaceChanged);
                    }
                }
                UnitNamespaceChangedEvent += value;
                base.PropertyChanged += value;
            }
            remove
            {
                // Removal runs in the reverse order of add.
                base.PropertyChanged -= value;
                UnitNamespaceChangedEvent -= value;

                // When the last handler is removed both subscriptions are released and set to
                // null, so the next add subscribes again.
                if (UnitNamespaceChangedEvent == null || !UnitNamespaceChangedEvent.GetInvocationList().Any())
                {
                    m_SubscriptionUnitNamespaceChangedWrite?.Dispose();
                    m_SubscriptionUnitNamespaceChangedWrite = null;

                    m_SubscriptionNamespaceChangedUpdateBl?.Dispose();
                    m_SubscriptionNamespaceChangedUpdateBl = null;
                }
            }
        }

        /// <summary>
        /// Starts from success, then runs the cached constraint, the number checks and the password
        /// check in turn. A failing step returns false with its error set, and a passing run may
        /// still leave an information or warning text.
        /// </summary>
        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext,
            System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Clears any earlier result, so a value that passes every check leaves Success unless
            // a later step sets a text.
            SetErrorInfo(errorInfo, ErrorState.Success, null);

            // The constraint is looked up once and cached; UINumber shares the constraint of
            // Number. A lookup returning null means no constraint check, and the lookup is then
            // repeated on the next call.
            if (m_Constraint == Constraints.Null)
            {
                var attributeToTest = AttributeName == "UINumber" ? "Number" : AttributeName;
                 m_Constraint = Constraints.TryGetConstraint(attributeToTest, false); 
            }

            if (m_Constraint != null)
            {
                var failure = m_Constraint.Validate(inputValue);
                // Turns a failed constraint into error info before the early return.
                GetErrorInfo(failure, errorInfo);
                if (failure != ConstraintFailure.Success)
                    return false;
            }

            if (AttributeName == "Number" || AttributeName == "UINumber")
            {
                if (inputValue == null)
                {
                    // Number validation needs a value, and null throws instead of failing
                    // validation.
                    throw new ArgumentNullException(nameof(inputValue));
                }

                object typeChecked = inputValue;
                // A value of a different type is converted first; if no conversion is possible the
                // range checks are skipped and validation succeeds.
                if (inputValue.GetType() != PropertyType)
                {
                    // Uses this adapter's TypeConverter. For example, if the property type is int,
                    // a string "30" is converted to 30 by the standard int converter.
                    if (TypeConverter.CanConvertFrom(inputValue.GetType()))
                    {
                        typeChecked = TypeConverter.ConvertFrom(inputValue);
                    }
                    else
                    {
                        typeChecked = null;
                    }
                }
                if (typeChecked != null)
                {
                    var ieCplObject = IECPLObject;
                    BlockClass blockType = ieCplObject.Blocktype;

                    if (blockType == BlockClass.OB)
                    {
                        var obType = OBEventUtil.GetOBType(ieCplObject);
                        // Number checks on OBs only run when the OB type is known and the instance
                        // is editable; otherwise the value passes.
                        if (obType != null
                            && !this.InstanceReadOnly)
                        {
                            // Plus PLCs check against the OB type's own number list. Other PLCs
                            // use the OB range list of the MDD edit attributes.
                            if (ieCplObject.PLC.IsPlusPLC)
                            {
                                return CheckOBNumber(obType, typeChecked, errorInfo);
                            }
                            else
                            {
                                var validOBRanges = ieCplObject.PLC.MDD.EditAttributes.OBRangeList;
                                if (!MDDMinMax.IsNumberInsideRange((int)typeChecked, validOBRanges))
                                {
                                    // The message carries the block's current number, not the
                                    // entered value.
                                    SetErrorInfo(errorInfo, "BL_INVALID_OB_BLOCK_NUMBER", ieCplObject.Number);
                                    return false;
                                }
                                // On classic PLCs a valid OB number produces no information text
                                // and skips the conflict check.
                                return true;    //Classic without error message
                            }
                        }

                    }

                    else if (blockType == BlockClass.FB || blockType == BlockClass.FC || blockType == BlockClass.DB)
                    {
                        // FB, FC and DB use the number range of their block type. Other non-OB
                        // block types get no range check.
                        MDDMinMax range = ieCplObject.PLC.MDD.EditAttributes.GetBlockNumberRange(blockType);
                        // A number inside the range still shows the allowed range as information,
                        // and then the conflict check may turn it into an error or a warning.
                        if (range.Contains((int)typeChecked))
                        {
                            // The information text gets the range's MinValue and MaxValue as its
                            // two arguments.
                            string warningText = GetMenuString("textBoxValueRangeTT", range.MinValue, range.MaxValue);
                            SetErrorInfo(errorInfo, ErrorState.Information, warningText);
                        }
                        else
                        {
                            SetErrorInfo(errorInfo, "BL_INVALID_BLOCK_NUMBER", range.MinValue, range.MaxValue);
                            return false;
                        }
                        // Runs only for numbers inside the range. It may replace the information
                        // text with a conflict error or a warning, but validation still returns
                        // true.
                        this.SetBlockNumberError(errorInfo, ieCplObject, (int)typeChecked);
                    }
                }
            }

            if (AttributeName == "Password")
            {
                // The service is taken from the block's language services. A missing service, or
                // one of another type, skips the password check.
                var khpService = ((ILanguageServiceProvider)IECPLObject).GetLanguageService(typeof(IKnowHowProtectionService)) as IKnowHowProtectionService;
                if (khpService != null)
                {
                    var coreAttributes = CoreObject.GetCoreAttributes();
                    // The password entered is checked against the one stored in the core
                    // attributes; with no protection service every password passes.
                    if (!khpService.PasswordEqual(coreAttributes.Password, (string)inputValue))
                    {
                        SetErrorInfo(errorInfo, ErrorState.ErrorInvalidValue, "Wrong password");
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Asks the make service whether the number causes a problem. A conflict sets an error,
        /// export needed sets a warning, and any other result leaves the earlier error info. The
        /// caller's return value is never affected.
        /// </summary>
        private void SetBlockNumberError(IErrorInfo errorInfo, IIECPLObject ieCplObject, int inputValue)
        {
            var imake = WorkingContextExtensionFacade.Instance.GetCommonService<IMakeInternal>(this.WorkingContext);
            var numberError = imake.IsBlockNumberCausingError(ieCplObject.PLC, ieCplObject.Blocktype, inputValue, true);
            if (numberError == BlockNumberError.Conflict)
            {
                SetErrorInfo(errorInfo, "BL_BLOCK_NUMBER_CONFLICT");
            }
            else if (numberError == BlockNumberError.ExportNeeded)
            {
                var warningText = BlockLogicResource.GetFeedbackString("BL_BLOCK_NUMBER_CONFLICT_WARNING");
                SetErrorInfo(errorInfo, ErrorState.WarningInvalidValue, warningText);
            }
        }
 
        /// <summary>
        /// Returns the adapter itself for the three listed service types and null for any other.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyAdapter))
                return this;

            if (serviceType == typeof(IPropertyValidateValue))
                return (IPropertyValidateValue)this;

            if (serviceType == typeof(IPropertyDefaultValue))
                return (IPropertyDefaultValue)this;

            return null;
        }

        public void FirePropertyChangedEvent(PropertyAdapterUpdateEventArgs eventArgs = null)
        {
            // Without arguments, the common visualization change arguments are fired.
            CommonFirePropertyChangedEvent(eventArgs ?? VisualizationChangedUpdateArgs);
        }

        public MultiLanguageString Caption
        {
            get
            {
                if (m_Caption == null)
                {
                    if (AttributeName == "Number")
                    {
                        // Only Number gets a caption, taken from a tooltip resource.
                        // ValidateOnCompile uses it as the caption of its messages.
                        m_Caption = new MultiLanguageString("TooltipNumber", typeof(PropertiesNames));
                    }
                    else
                    {
                        m_Caption = new MultiLanguageString("");
                    }
                }
                return m_Caption;
            }
        }

        /// <summary>
        /// Two accepted forms. For attribute set type Foo in namespace N, both the prefix plus
        /// ".Foo" and "N.Foo" match. Without an attribute set only the prefix itself matches.
        /// CompareTo here is the culture-sensitive string comparison.
        /// </summary>
        public bool IsAccessValid(string accessPrefix)
        {
            var addToPrefixForChecking = m_AccessPrefix;
            if (m_AttributeSetType != null)
            {
                addToPrefixForChecking += "." + m_AttributeSetType.Name;
            }

            if (addToPrefixForChecking.CompareTo(accessPrefix) == 0)
                return true;

            //Check if accessprefix same as attribute set type name
            if (this.m_AttributeSetType == null) //Without Attribute Set no check
                return false;
            addToPrefixForChecking = m_AttributeSetType.FullName;
            if (addToPrefixForChecking.CompareTo(accessPrefix) == 0)
                return true;

            return false;
        }

        public string AccessPrefix
        {
            get { return m_AccessPrefix; }
            set { m_AccessPrefix = value; }
        }

        /// <summary>
        /// Checks the stored number when compiling, not an input value. Only Number is checked;
        /// UINumber and every other attribute pass.
        /// </summary>
        public bool ValidateOnCompile(IFeedbackContext feedbackContext, out IMessageCell messageCell)
        {
            messageCell = null;
            if (AttributeName == "Number")
            {
                var ieCplObject = IECPLObject;
                if (ieCplObject.Blocktype == BlockClass.OB && ieCplObject.PLC.IsPlusPLC)
                {
                    // Plus PLC OBs are checked against the OB type from OBData, and a null OB type
                    // counts as an invalid number.
                    var obType = ((IOnlinePlusCodeBlock)ieCplObject).OBData.OBType;
                    if (obType != null && obType.IsValidNumber(ieCplObject.Number))
                        return true;

                    var message = new MultiLanguageString("BL_INVALID_OB_BLOCK_NUMBER",
                        "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.FeedbackBlocklogic",
                        IECPLObject.Number);
                    var messageParameters = new MessageCellParameters(null, Caption, message);
                    // With no feedback context nothing is logged and messageCell stays null, but
                    // false is still returned.
                    messageCell = feedbackContext?.Log("FeedbackBlocklogic", "BL_VALIDATION_ERROR", DisplayStrategy.Advanced,
                        messageParameters);
                    return false;
                }
                else
                {
                    // Non-OB blocks and OBs on other PLCs are checked against the MDD edit
                    // attributes for their block type.
                    if (!ieCplObject.PLC.MDD.EditAttributes.IsSupported(ieCplObject.Blocktype, ieCplObject.Number))
                    {
                        var message = new MultiLanguageString("BL_INVALID_NUMBER", "Siemens.Simatic.Lang.BlockLogic",
                            "Siemens.Simatic.PlcLanguages.BlockLogic.FeedbackBlocklogic");
                        var messageParameters = new MessageCellParameters(null, Caption, message);
                        messageCell = feedbackContext?.Log("FeedbackBlocklogic", "BL_VALIDATION_ERROR", DisplayStrategy.Advanced,
                            messageParameters);
                        return false;
                    }
                }
            }
            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // The helper renders bool values as Yes or No and passes other conversions to the base
            // ConvertTo.
            return PropertyAdapterHelper.ConvertBoolYesNo(context, culture, value, destinationType, base.ConvertTo);
        }

        /// <summary>
        /// Only three attributes can report a default value; every other attribute returns false.
        /// </summary>
        public bool IsDefaultValue
        {
            get
            {
                var isDefaultValue = false;
                switch(AttributeName)
                {
                    case "AutoNumber":
                        // AutoNumber counts as default when it is on, and IsKnowHowProtected when
                        // it is off.
                        isDefaultValue = (bool)PropertyValue;
                        // The cast relies on PropertyValue returning a bool for these names, which
                        // the AutoNumber and IsKnowHowProtected cases do.
                        break;
                    case "IsKnowHowProtected":
                        isDefaultValue = !(bool)PropertyValue;
                        break;
                    case "SecondaryType":
                        isDefaultValue = true;
                        break;
                    default:
                        break;
                }
                return isDefaultValue;
            }
        }

        /// <summary>
        /// Called from ReadOnly for Number and UINumber. Every true result except online view also
        /// sets InstanceReadOnly, which Enable and ValidateValue then read.
        /// </summary>
        private bool IsObjectNumberReadOnly()
        {
            // Online view locks the number without touching the instance flag.
            if (IsOnlineViewActive(CoreObject))
            {
                return true;
            }
            var ieCplObject = IECPLObject;
            if (ieCplObject.Blocktype == BlockClass.OB)
            {
                if (ieCplObject.PLC.IsPlusPLC)
                {
                    // Example: a Numbers list holding only 1-1 locks the field, while the list 1-1
                    // and 10-20 does not.
                    var obType = ((IOnlinePlusCodeBlock)ieCplObject).OBData.OBType;
                    // A single range whose minimum equals its maximum allows exactly one number,
                    // so the field is locked and the instance is marked read-only too.
                    if (obType != null && obType.Numbers.Count == 1 && obType.Numbers[0].minimum == obType.Numbers[0].maximum)
                    {
                        InstanceReadOnly = true;
                        return true;
                    }
                }
                else
                {
                    // On a classic PLC an OB that already has a number greater than zero keeps it.
                    if (ieCplObject.Number > 0)
                    {
                        InstanceReadOnly = true;
                        return true;
                    }
                }
            }
            // The classifier can force the number read-only or release it; an unknown result
            // leaves InstanceReadOnly as it was.
            if (FailSafeClassifier != null)
            {
                var result = FailSafeClassifier.HasDomainProperty(CoreObject, "IsBlockNumberReadOnly");
                if (result == ClassifierResult.True)
                {
                    InstanceReadOnly = true;
                    return true;
                }
                if (result == ClassifierResult.False)
                {
                    InstanceReadOnly = false;
                }
            }

            // False only means these rules did not lock the number. InstanceReadOnly may still
            // hold an earlier true.
            return false;
        }

        /// <summary>
        /// Builds the allowed-number text from obType.Numbers. It then sets either that text as
        /// information or BL_INVALID_RANGES with the same text.
        /// </summary>
        private bool CheckOBNumber(IOBType obType, object inputValue, IErrorInfo errorInfo)
        {
            if (obType == null)
                return false;
            var allowedNumbers = string.Empty;
            // A non-numeric input leaves inputNumber at 0, but it is rejected anyway because
            // isNumber is false.
            var isNumber = int.TryParse(inputValue.ToString(), out int inputNumber);

            var isValidOB = obType.IsValidNumber(inputNumber);
            string seperator = null;
            // Builds the allowed-number text, for example ranges 1 and 10-20 give "1; 10-20".
            foreach (var minMax in obType.Numbers)
            {
                // The separator is null on the first pass, so the text has no leading separator.
                allowedNumbers += seperator;
                seperator = "; ";
                if (minMax.minimum == minMax.maximum)
                {
                    var number = minMax.minimum;
                    allowedNumbers += number.ToString();
                }
                else
                {
                    var min = minMax.minimum;
                    var max = minMax.maximum;
                    allowedNumbers += min.ToString() + "-" + max.ToString();
                }
            }
            if (isValidOB && isNumber)
            {
                // A valid number still shows the allowed numbers as information, and the conflict
                // check below may override that text.
                string warningText = GetMenuString("textBoxRangesTT", allowedNumbers);
                SetErrorInfo(errorInfo, ErrorState.Information, warningText);
            }
            else
            {
                SetErrorInfo(errorInfo, "BL_INVALID_RANGES", allowedNumbers);
                return false;
            }
            // The cast assumes the input is already an int, which ValidateValue ensures by
            // converting it first.
            SetBlockNumberError(errorInfo, IECPLObject, (int)inputValue);
            return true;
        }

        /// <summary>
        /// Only Optimization and AutoNumber have rules here, and only while the automation
        /// interface is active. Every other case returns false.
        /// </summary>
        private bool IsOpennessReadOnly()
        {
            var opennessReadOnly = false;

            if (IsOpennessModeActive())
            {
                var ieCplObject = IECPLObject;
                if (AttributeName == "Optimization")
                {
                    // Technological objects are read-only during import or export, and system
                    // blocks are read-only outside of it.
                    if (OpnsStaticHelper.IsOpennessExportOrImportMode(WorkingContext) && FolderStructureExchange.IsTechnologicalObject(ieCplObject.CoreObject) ||
                        ieCplObject is IBlockBase ieBlockBase && ieBlockBase.Kind == BlockKind.K_SYSTEM && !OpnsStaticHelper.IsOpennessExportOrImportMode(WorkingContext))
                    {
                        opennessReadOnly = true;
                    }

                    // From V16 on, GRAPH blocks, system IDBs and instance DBs also lock this
                    // attribute.
                    if (!opennessReadOnly && EngineeringVersion.GetCurrentVersion().CompareTo(ProjectVersionConstants.V16_00) >= 0)
                    {
                        if (ieCplObject is IBlockBase eb && OpnsStaticHelper2.IsGraph(eb.Language))
                        {
                            opennessReadOnly = true;
                        }   
                        if(ieCplObject.Blocktype == BlockClass.DB)
                        {
                            if (((IDataBlock)ieCplObject).DatablockType.Type == DatablockType.IDBNT_SYSTEM || ((IDataBlock)ieCplObject).DatablockType.Type == DatablockType.K_INSTANCE_BLOCK)
                            {
                                opennessReadOnly = true;
                            }
                        }
                        if (!opennessReadOnly && ieCplObject.CoreObject.IsInsideUnit())
                        {
                            // Inside a unit every attribute handled here is read-only for the
                            // automation interface, except during an import that goes into a
                            // source group instead of a library.
                            opennessReadOnly = true;

                            if (OpnsStaticHelper.GetEngineeringState(WorkingContext).ImportMode &&
                                OpnsStaticHelper2.SWImportOptions.HasFlag(SWImportOptions.Flags_ImportIntoSourceGroupInsteadOfLibrary)
                                )
                            {
                                opennessReadOnly = false;
                            }
                        }
                        if (!opennessReadOnly && ieCplObject.IsKnowHowProtected)
                        {
                            var datablock = ieCplObject as IDataBlock;
                            // A protected data block with source library info is left writable
                            // only when it is not an instance, CDB or user IDB; all other
                            // protected blocks stay read-only until the protection is unlocked.
                            if (datablock?.SourceLibraryInfo == null ||
                                datablock.DatablockType.Type == DatablockType.K_INSTANCE_BLOCK ||
                                datablock.DatablockType.Type == DatablockType.CDB ||
                                datablock.DatablockType.Type == DatablockType.IDBNT_USER)
                            {
                                if (!((IBlockInternal)ieCplObject).CurrentProtectionState.IsUnlocked)
                                {
                                    opennessReadOnly = true;
                                }
                            }
                        }
                    }
                }

                if (AttributeName == "AutoNumber")
                {
                    if (ieCplObject.Blocktype == BlockClass.OB)
                    {
                        // AutoNumber on an OB is always locked on classic PLCs. On other PLCs
                        // know-how protection locks it only for engineering versions above V15_00.
                        if (ieCplObject.PLC.IsClassicPLC || (ieCplObject.IsKnowHowProtected
                                                             && EngineeringVersion.GetCurrentVersion()
                                                                 .CompareTo(ProjectVersionConstants.V15_00) > 0))
                        {
                            opennessReadOnly = true;
                        }
                        else
                        {
                            var mdd = ieCplObject.PLC.MDD;
                            // Drops the first three characters of the subtype to get the key into
                            // the OB type table of the device description.
                            var obType = ieCplObject.Subtype.Remove(0, 3);
                            // An OB type that allows only one instance has a fixed number, so the
                            // automatic numbering flag cannot be changed.
                            opennessReadOnly = mdd.OBTypes[obType].MaximumInstances == 1;
                        }
                    }
                    else
                    {
                        // Outside import and export, FB, FC and DB blocks of a non-default unit
                        // cannot change AutoNumber.
                        if ((ieCplObject.Blocktype == BlockClass.FB || ieCplObject.Blocktype == BlockClass.FC || ieCplObject.Blocktype == BlockClass.DB)
                            && IsBelongsToUnit() && !OpnsStaticHelper.IsOpennessExportOrImportMode(WorkingContext))
                        {
                            opennessReadOnly = true;
                        }
                        else if (ieCplObject.IsKnowHowProtected && EngineeringVersion.GetCurrentVersion().CompareTo(ProjectVersionConstants.V16_00) >= 0)
                        {
                            opennessReadOnly = true;
                            // Protected instance DBs and system library IDBs keep a writable
                            // AutoNumber, while every other protected block is read-only from this
                            // version on.
                            if (ieCplObject.Blocktype == BlockClass.DB)
                            {
                                if (OpnsStaticHelper.IsSysLibIDB(ieCplObject) || ((IDataBlock)ieCplObject).DatablockType.Type == DatablockType.K_INSTANCE_BLOCK)
                                {
                                    opennessReadOnly = false;
                                }
                            }
                        }
                    }
                }
            }

            return opennessReadOnly;
        }

        private void GetErrorInfo(ConstraintFailure failure, IErrorInfo errorInfo)
        {
            if(failure == ConstraintFailure.Success)
            {
                // A successful constraint leaves the error info untouched.
                return;
            }
            // The state is reset before the number range message, so other attributes report a
            // failed constraint with no text.
            SetErrorInfo(errorInfo, ErrorState.Success, null);
            switch(AttributeName)
            {
                case "UINumber":
                case "Number":
                    // The range 0 to 65535 in this message is the full 16-bit number range, not
                    // the range for the CPU.
                    SetErrorInfo(errorInfo, "BL_INVALID_BLOCK_NUMBER", 0, 65535);
                    break;

                default:
                    break;
            }
        }

        private bool IsBelongsToUnit()
        {
            var splUnit = IECPLObject?.UnitCodeElement?.Unit;
            // The default unit does not count, so only membership in a non-default unit returns
            // true.
            return splUnit != null && !splUnit.IsDefaultUnit;
        }

        private bool TryGetIeCplObject(out IIECPLObject ieCplObject)
        {
            // Returns false when the core object has no block object behind it.
            ieCplObject = IecplUtilities.GetIECPLObject(CoreObject);
            return ieCplObject != null;
        }

        /// <summary>
        /// Raised for both the write and the UpdateBl namespace notifications, with the same
        /// arguments each time.
        /// </summary>
        private void OnUnitNamespaceChanged(SplSwUnitEventArgs e)
        {
            // A namespace change on the unit asks the grid to validate again, because
            // NameExtension depends on the unit namespace.
            UnitNamespaceChangedEvent?.Invoke(this, 
                new PropertyAdapterUpdateEventArgs(PropertyChangedReason.ValidateValue, true, false));
        }
    }
}
