/*
 * Answers capability questions for one controller target. It reads the target's MDD service, split
 * into compile, edit and download attribute groups. It also reads the feature set context's target
 * version and family flags, feature-level overrides, and global feature flags. Plus-specific
 * queries either test the attribute group with a type check or run only after a
 * BelongsToPlusTarget or BelongsTo1500Target check, because the group is cast to its plus
 * interface. The base class allows a null context, but IsBumplessDownloadSupported is the only
 * member that tests for it. Every other member dereferences Context directly.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.Common.MDD;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.Features;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Welrator.Lang.Blocks.DOLInternal.KnowHowProtection;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.BlockHandling.Interfaces;
    using Siemens.Welrator.Lang.Internal;
    using Siemens.Welrator.Lang.MC7plus.External;
    using Siemens.Welrator.Lang.MC7plus.External.FileHandling;
    using Siemens.Welrator.Lang.Platform.DOLExternal;
    using Siemens.Welrator.Lang.Platform.DOLInternal;
    using Siemens.Welrator.Lang.Types.DOLInternal;
    using Siemens.Welrator.PlcLanguages.BlockLogic.ObjectModel.Access;
    using Siemens.Welrator.PlcLanguages.BlockTypesApi;
    using Siemens.Welrator.PlcLanguages.Internal;
    using Siemens.Welrator.PlcLanguages.OmAddonUtilities;
    using Siemens.Welrator.PlcLanguages.BRIVOBEX.Internal;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.Safety.Interfaces;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl._Enums;
    using Siemens.Welrator.HwConfiguration.Model;

    /// <summary>
    /// Helper class that holds IECPL version specific features.
    /// </summary>
    internal sealed class InternalFeatureSet : FeatureSetBase_ContextCanBeNull, IInternalFeatureSet
    {
        public InternalFeatureSet(FeatureSetContext context)
            : base(context)
        {
        }
        #region --- IInternalFeatureSet ---
        /// <summary>
        /// Returns the setting of 'Know-how protection' alias 'Encryption' from the MDD.
        /// </summary>
        EncryptionModes IInternalFeatureSet.GetKnowHowProtectionLevel()
        {
            // The raw long feature level is cast to EncryptionModes without a range check, so any
            // stored number passes through unchanged.
            return (EncryptionModes)this.Context.GetIecplFeatureLevel(MddFeature.KHPLevel);
        }

        /// <summary>
        /// Returns true if security is supported for the current context.
        /// </summary>
        bool IInternalFeatureSet.IsSecuritySupported()
        {
            var MDDService = this.MDD;
            // The compile attributes are expected to be either the plus or the classic interface.
            // Anything else makes the cast in the else branch throw InvalidCastException.
            IMDDPlusServiceCompile plusAttribues = MDDService.CompileAttributes as IMDDPlusServiceCompile;

            if (plusAttribues != null)
            {
                // Plus targets need both the MDD security flag and CSI support in the target
                // version.
                return plusAttribues.SecurityEnabled && Context.TargetVersion.IsCsiSupported;
            }
            else
            {
                return ((IMDDClassicServiceCompile)MDDService.CompileAttributes).BlockPrivacySupport;
            }
        }

        /// <summary>
        /// Returns true if dynamic binding is supported for the current context.
        /// </summary>
        bool IInternalFeatureSet.IsDynamicBindingSupported()
        {
            // Dynamic binding is reported whenever security is unsupported. Otherwise it needs the
            // dynamic-binding bit in CsiMode. For example, a CsiMode value that lacks that bit, on
            // a target with security, gives false.
            return !(this as IInternalFeatureSet).IsSecuritySupported() || ((this.Context.TargetVersion.CsiMode & (int)ECsiMode.CsiModeDynamicBinding) == (int)ECsiMode.CsiModeDynamicBinding);
        }

        bool IInternalFeatureSet.IsLightWeightDynamicBindingSupported()
        {
            // The && short-circuits before the cast, so a non-plus target, whose edit attributes
            // may not implement the plus interface, returns false instead of throwing. The three
            // binding checks below rely on the same ordering.
            return this.Context.BelongsToPlusTarget && ((IMDDPlusServiceEdit)this.MDD.EditAttributes).LightWeightBinding;
        }

        bool IInternalFeatureSet.IsDynamicBindingWithPasswordSupported()
        {
            return this.Context.BelongsToPlusTarget && ((IMDDPlusServiceEdit)this.MDD.EditAttributes).BindingWithPassword;
        }

        bool IInternalFeatureSet.IsBindingToSDCardSupported()
        {
            return this.Context.BelongsToPlusTarget && ((IMDDPlusServiceEdit)this.MDD.EditAttributes).BindingToSDCard;
        }

        bool IInternalFeatureSet.IsBindingSupported()
        {
            // Any positive BindingCapability counts as support. Zero or a negative value gives
            // false.
            return this.Context.BelongsToPlusTarget && ((IMDDPlusServiceDownload)(this.MDD.DownloadAttributes)).BindingCapability > 0;
        }

        IEnumerable<ProgrammingLanguage> IInternalFeatureSet.GetSupportedCompileUnitLanguages(ICodeBlock block)
        {
            // This throws for a null block or for a block from a different controller target
            // before any language logic runs.
            ValidateBlockAgainstContext(block);
            // The block's own language is always in the result. The HashSet absorbs any duplicate
            // additions.
            var result = new HashSet<ProgrammingLanguage> { block.Language };

            switch (block.Language)
            {
                // Example: an STL block on a 1500 target gives {STL, LAW, LAD, GRAPH}. On a
                // classic target it gives {STL, LAW, LAD}. On a target that is neither classic nor
                // 1500 it gives {STL, LAW, GRAPH}.
                case ProgrammingLanguage.STL:
                    result.Add(ProgrammingLanguage.LAW);
                    if (this.Context.BelongsToClassicTarget || this.Context.BelongsTo1500Target)
                    {
                        result.Add(ProgrammingLanguage.LAD);
                    }
                    if (!this.Context.BelongsToClassicTarget)
                    {
                        result.Add(ProgrammingLanguage.GRAPH);
                    }

                    break;
                // This mirrors the STL case with STL and LAW swapped, so both languages yield the
                // same set.
                case ProgrammingLanguage.LAW:
                    result.Add(ProgrammingLanguage.STL);
                    if (this.Context.BelongsToClassicTarget || this.Context.BelongsTo1500Target)
                    {
                        result.Add(ProgrammingLanguage.LAD);
                    }
                    if (!this.Context.BelongsToClassicTarget)
                    {
                        result.Add(ProgrammingLanguage.GRAPH);
                    }
                    break;
                // BRIVOBEX and BRIVOBEX_V1 only pair with each other; every other language returns just
                // itself.
                case ProgrammingLanguage.BRIVOBEX:
                    result.Add(ProgrammingLanguage.BRIVOBEX_V1);
                    break;
                case ProgrammingLanguage.BRIVOBEX_V1:
                    result.Add(ProgrammingLanguage.BRIVOBEX);
                    break;
            }
            return result;
        }

        bool IInternalFeatureSet.IsIecplFunctionalityDifferent(ICoreObject block)
        {
            // The result is false for every block, whatever is passed.
            return false;
        }

        /// <summary>
        /// Returns the target language level from the MDD.
        /// </summary>
        public PlcLanguageLevel GetTargetLanguageLevel()
        {
            // Zero or negative levels fall through to PlcLanguageLevel_0. A positive value is cast
            // through byte, so only its low eight bits are kept.
            long languageLevel = this.Context.GetIecplFeatureLevel(MddFeature.TargetLanguageLevel);

            if (languageLevel > 0)
            {
                return (PlcLanguageLevel)(byte)languageLevel;
            }

            return PlcLanguageLevel.PlcLanguageLevel_0;
        }

        /// <summary>
        /// Returns the Classic ES functionaly level, which is derived from the given feature context (target version).
        /// </summary>
        Version IInternalFeatureSet.GetESFunctionalityLevel()
        {
            long overrideValue;
            // When an override value exists, it replaces the target compatibility version. For
            // example, an override of 5 gives Version 5.0.0.0.
            if (FeatureSetOverride.TryGetOverrideValue(this.Context.ControllerTarget, MddFeature.ESFunctionalityLevel, out overrideValue))
            {
                return new Version((int)overrideValue, 0, 0, 0);
            }
            return this.Context.GetTargetCompatibilityVersion();
        }

        /// <summary>
        /// Gets the Classic ES language level, which is derived from the given feature context (target version).
        /// </summary>
        Version IInternalFeatureSet.GetESLanguageLevel()
        {
            long overrideValue;
            // This uses the same override-then-compatibility-version rule as the ES functionality
            // level, but keyed by MddFeature.ESLanguageLevel.
            if (FeatureSetOverride.TryGetOverrideValue(this.Context.ControllerTarget, MddFeature.ESLanguageLevel, out overrideValue))
            {
                return new Version((int)overrideValue, 0, 0, 0);
            }
            return this.Context.GetTargetCompatibilityVersion();
        }

        bool IInternalFeatureSet.IsMddCyclicTimeInMs()
        {
            var editAttributes = this.MDD.EditAttributes as IMDDPlusServiceEdit;
            // Only plus edit attributes whose CyclicInterruptResolution equals
            // EIecplCyclicInterruptResolution.iecplCirUsec give true. Non-plus targets always give
            // false.
            return (editAttributes == null) ? false : (editAttributes.CyclicInterruptResolution == (int)EIecplCyclicInterruptResolution.iecplCirUsec);
        }

        bool IInternalFeatureSet.SimplifiedArrayRIdAllocation()
        {
            // The result is derived from GetTargetLanguageLevel, so it is true for any level from
            // PlcLanguageLevel_3 upward.
            return this.GetTargetLanguageLevel() >= PlcLanguageLevel.PlcLanguageLevel_3;
        }

        bool IInternalFeatureSet.IsBumplessDownloadSupported(IIECPLObject iecplObject, bool checkSymbolicAccess)
        {
            // A null context gives false here, before any context member is touched.
            if (this.Context == null)
            {
                return false;
            }

            FeatureSetError error = this.Context.GetFeatureSetError();
            // Only no error or the listed feature set errors, or an object inside a library on an S7
            // controller target, let the check continue; any other state returns false.
            if (error != FeatureSetError.NoError && error != FeatureSetError.TargetProtocolVersionDeprecated && error != FeatureSetError.TargetProtocolVersionOutdated && !this.IsInsideLibrary(iecplObject))
            {
                return false;
            }

            // The MDD edit language feature list must contain BumplessDownload. A null object
            // means only the target is being asked about, so it passes.
            if (this.IsLanguageFeatureSupported(LanguageFeature.BumplessDownload))
            {
                if (iecplObject == null)
                {
                    return true;
                }

                return InternalFeatureSet.IsBumplessDownloadSupportedByBlock(iecplObject, checkSymbolicAccess);
            }

            return false;
        }

        /// <summary>
        /// The result is true only for a non-null object on an S7 controller target whose
        /// environment is a library master copy or a type the library helper reports as enabled.
        /// This lets library content pass the error gate above.
        /// </summary>
        private bool IsInsideLibrary(IIECPLObject iecplObject)
        {
            if (iecplObject == null)
            {
                return false;
            }

            ICoreObject controllerTarget = this.Context.ControllerTarget;
            if (controllerTarget == null)
            {
                return false;
            }

            if (!controllerTarget.IsTypeOf(S7ControllerTargetData.FullName))
            {
                return false;
            }

            ICoreObject environment = iecplObject.CoreObject.GetEnvironment();
            return environment != null && (environment.IsTypeOf(LibraryMasterCopyData.FullName) || IecplLibraryTypeHelper.EnabledVersionCoreObjectType(environment));
        }

        bool IInternalFeatureSet.IsHmiWritableSupported()
        {
            VelvoTroVersionInfo targetVersion = this.Context.TargetVersion;
            // Classic S7-400 targets and the single IxsaLor_V17_Update3 scope are excluded. Every
            // other target gives true.
            if (targetVersion.IsClassicPLC && targetVersion.PlcLibraryFamily == PlcFamily.S7400)
            {
                return false;
            }

            if (targetVersion.PlcScope == PlcScope.IxsaLor_V17_Update3)
            {
                return false;
            }

            return true;
        }

        bool IInternalFeatureSet.IsArrayDBSupported()
        {
            // A null controller target gives false before the MDD lookup, which would otherwise
            // dereference Context.Plc.
            if (this.Context.ControllerTarget == null)
            {
                return false;
            }

            return this.IsLanguageFeatureSupported(LanguageFeature.ArrayDb);
        }

        /// <summary>
        /// Returns true if block supports internal types.
        /// </summary>
        bool IInternalFeatureSet.InternalTypesAvailable(IIECPLObject block)
        {
            // Only an IBlock that is a coded failsafe block gives true. Other objects, including
            // null, give false.
            return block is IBlock iblock && iblock.IsCodedFailsafeBlock();
        }

        bool IInternalFeatureSet.IsNonPersistentReferenceSupported()
        {
            // Any non-plus compile attribute group gives false. With a plus group, the Transient
            // bit alone decides.
            return this.MDD.CompileAttributes is IMDDPlusServiceCompile compileAttributes && (compileAttributes.SupportsReferences & (int)MddReferenceFlags.Transient) != 0;
        }

        bool IInternalFeatureSet.IsNonPersistentFbtReferenceSupported()
        {
            if (!(this.MDD.CompileAttributes is IMDDPlusServiceCompile compileAttributes))
            {
                return false;
            }
            // Both the Transient and the Fbt bits must be set. For example, flags with only
            // Transient set give false.
            return (compileAttributes.SupportsReferences & (int)(MddReferenceFlags.Transient | MddReferenceFlags.Fbt)) == (int)(MddReferenceFlags.Transient | MddReferenceFlags.Fbt);
        }

        bool IInternalFeatureSet.IsPersistentReferenceSupported()
        {
            if (!(this.MDD.CompileAttributes is IMDDPlusServiceCompile compileAttributes))
            {
                return false;
            }
            int flags = compileAttributes.SupportsReferences;

            if ((flags & (int)MddReferenceFlags.Persistent) != 0) // "Always supported"
            {
                return true;
            }

            if ((flags & (int)MddReferenceFlags.Transient) != 0) // "Supported opt-in"
            {
                // With only the Transient bit set, persistent references depend on this global
                // feature flag.
                return PeFeatureSet.IsEnabled("Welrator-Lang-PersistentReferences");
            }
            // Flags with neither bit set, for example zero, give false.
            return false;
        }

        bool IInternalFeatureSet.IsSimulationSupported()
        {
            return this.Context.BelongsToPlusTarget;
        }

        bool IInternalFeatureSet.IsSimulationEnabled()
        {
            // The && short-circuits, so the project simulation setting of the environment root is
            // read only on plus targets.
            return ((IInternalFeatureSet)this).IsSimulationSupported() && AdditionalBinaryHelper.GetProjectSimulationSupport(this.Context.ControllerTarget.Context.EnvironmentRootObject);
        }

         bool IInternalFeatureSet.IsVPlcBinarySupported()
        {
            return this.Context.BelongsTo1500Target;
        }

        OOPFeatureLevel IInternalFeatureSet.OOPLevel()
        {
            VelvoTroVersionInfo targetVersion = this.Context.TargetVersion;
            // OOP is only offered in the IxsaLor scope and behind feature flags; inheritance
            // needs an extra flag on top of basic OOP.
            if (targetVersion.PlcScope != PlcScope.IxsaLor)
            {
                return OOPFeatureLevel.Disabled;
            }

            // Flags are read from the process-wide current feature set, not from the MDD.
            Siemens.Automation.Features.IFeatureSet currentFS = Siemens.Automation.Features.FeatureSet.Current;
            try
            {
                if (!currentFS.IsEnabled("Welrator-Lang-OOP"))
                {
                    return OOPFeatureLevel.Disabled;
                }
                // The inheritance flag is consulted only after the basic OOP flag is enabled, so
                // inheritance alone never enables OOP.
                return currentFS.IsEnabled("Welrator-Lang-OOP-Inheritance") ? OOPFeatureLevel.SubClasses
                                                                            : OOPFeatureLevel.BasicOOP;
            }
            catch (Siemens.Automation.Features.UnknownFeatureException)
            {
                // A flag name the feature set does not know is treated as OOP being disabled
                // rather than propagating the exception.
                return OOPFeatureLevel.Disabled;
            }
        }

        /// <inheritdoc />
        bool IInternalFeatureSet.HardwareOBsUseStandardRid()
        {
            // Non-plus download attributes give false.
            return this.MDD.DownloadAttributes is IMDDPlusServiceDownload downloadAttributes
                && downloadAttributes.HardwareOBsUseStandardRid;
        }

        bool IInternalFeatureSet.IsMarsPlc()
        {
            // Non-plus compile attributes give false.
            return this.MDD.CompileAttributes is IMDDPlusServiceCompile compileAttributes
                && compileAttributes.IsMarsPlc;
        }
        #endregion

        #region --- Implementation ---

        private IMDDService MDD
        {
            // The MDD service is resolved through Context.Plc on each access and is not cached.
            get { return this.Context.Plc.MDD; }
        }

        private void ValidateBlockAgainstContext(IBlock block)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            // The comparison uses Equals on the controller target objects. The message names the
            // block's PLC and the feature set's PLC.
            if (!this.Context.ControllerTarget.Equals(block.ControllerTarget))
            {
                throw new ArgumentException("The specified block " + block.Name + " belongs to the target " + block.PLC.Name  + " but the feature set belongs to the target " + this.Context.Plc.Name + ".", "block");
            }
        }

        /// <summary>
        /// The checks run in order and each rejection returns false. Only global DBs, array DBs
        /// whose source passes the same checks, and compilation units in the listed languages can
        /// return true.
        /// </summary>
        private static bool IsBumplessDownloadSupportedByBlock(IIECPLObject iecplObject, bool checkSymbolicAccess)
        {
            // When checkSymbolicAccess is false, the symbolic-access requirement is skipped
            // entirely.
            if (checkSymbolicAccess && !iecplObject.OnlySymbolicAccess)
            {
                return false;
            }
            
            if (!(iecplObject is IBlock block))
            {
                return false;
            }

            // Objects that the classifier places in the class-or-its-base domain are rejected.
            if (Siemens.Welrator.PlcLanguages.Utilities.Toolbox.IEPCLExtensions.DlcLocater(iecplObject).GetCommonService<IClassifier>().IsInDomain(((IBusinessLogicObject)block).CoreObject) == ClassifierResult.ClassOrItsbase)
            {
                return false;
            }

            if (iecplObject.PlcLibraryInfo != null) // not allowed for all PLC libs
            {
                return false;
            }
            
            if (iecplObject.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.GlobalDb)
            {
                IDataBlock gdbBlock = (IDataBlock)block;
                // Global-type DBs pass immediately. Array DBs are judged by their source object
                // through a recursive call with the same checkSymbolicAccess flag. Other DB types
                // fall through to false.
                if (gdbBlock.DatablockType.Type == DatablockType.Global)
                {
                    return true;
                }
                else if (gdbBlock.DatablockType.Type == DatablockType.Array)
                {
                    return InternalFeatureSet.IsBumplessDownloadSupportedByBlock(gdbBlock.SourceObject, checkSymbolicAccess);
                }
            }
            else if (iecplObject.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.CompilationUnit)
            {
                // Compilation units pass only for the listed languages. Any other language or
                // block class reaches the final false.
                switch (((IBlockBase)block).Language)
                {
                    case ProgrammingLanguage.STL:
                    case ProgrammingLanguage.LAD:
                    case ProgrammingLanguage.LAW:
                    case ProgrammingLanguage.GRAPH:
                    case ProgrammingLanguage.BRIVOBEX:
                    case ProgrammingLanguage.BRIVOBEX_V1:
                        return true;
                }
            }

            return false;
        }

        public bool IsLanguageFeatureSupported(LanguageFeature feature)
        {
            // The feature is compared by its int value against the MDD edit attribute's language
            // feature list.
            return MDD.EditAttributes.LanguageFeatures.Contains((int)feature);
        }

        bool IInternalFeatureSet.IsLowLatencySupported()
        {
            if (this.Context.BelongsToPlusTarget)
            {
                // Any nonzero low-latency working-memory level counts as support. The cast runs
                // only after the plus-target check.
                int featureLevel = ((IMDDPlusServiceEdit)this.MDD.EditAttributes).IecplLowLatencyWorkingMemory;
                return featureLevel != 0;
            }

            return false;
        }

        bool IInternalFeatureSet.IsBindingWithMultipleSerialNumbersSupported()
        {
            if (this.Context.BelongsTo1500Target)
            {
                var editAttributes = (IMDDPlusServiceEdit)this.MDD.EditAttributes;
                int featureLevel = editAttributes.IecplBindingWithMultipleSerialNumbers;
                // Only the Download and Simulation levels count as support. Any other value, and
                // any non-1500 target, gives false.
                return featureLevel == (int)IecplBindWithMultipleSerialNumbers.Download || featureLevel == (int)IecplBindWithMultipleSerialNumbers.Simulation;
            }

            return false;
        }
        #endregion
    }
}
