/*
 * Answers questions about F-library elements from the V13 knowledge base held in a
 * LibraryDataSetPlusV13. Lookups scan the input list in order and match an input by id
 * (case-insensitive, with an optional trailing wildcard), CPU target family, coded flag and safety
 * system or display version. They then read the output stored under that input's OutputId.
 * Functional signatures are chosen from an output's signature list by a filter, falling back to
 * the only entry when the list has one. The standard library version service is built lazily from
 * the factory and is used only to check display versions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.Basics.MultiLang;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.Assignment;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess.KLBV13 {
    /// <summary>
    /// Implementation of <see cref="ILibraryKnowHowPlus"/> for the F-library.
    /// </summary>
    internal partial class LibraryKnowHowPlusV13 : ILibraryKnowHowPlus {
        /// <summary>
        /// Lazy defers the factory call until a display-version check first needs the service;
        /// after that the same instance is reused.
        /// </summary>
        private readonly Lazy<ILibraryVersionService> m_StandardLibraryVersionService;

        internal LibraryKnowHowPlusV13(Func<ILibraryVersionService> libraryVersionServiceFactory) {
            if (libraryVersionServiceFactory == null) {
                throw new ArgumentNullException("libraryVersionServiceFactory");
            }
            m_StandardLibraryVersionService = new Lazy<ILibraryVersionService>(libraryVersionServiceFactory);
            PlusLibraryDataSet = new LibraryDataSetPlusV13();
        }

        private ILibraryDataSetPlusV13 PlusLibraryDataSet { get; }

        private ILibraryVersionService StandardLibraryVersionService {
            get {
                return m_StandardLibraryVersionService.Value;
            }
        }

        public ILibElementInfo GetLibElementInfo(ILibElementInput input)
        {
            if (input == null) {
                throw new ArgumentNullException("input");
            }
            // The dictionary indexer throws KeyNotFoundException when no output is stored under
            // the input's OutputId, unlike the TryGetValue lookups elsewhere.
            return PlusLibraryDataSet.LkbOutputs[input.OutputId];
        }

        /// <summary>
        /// Returns the output of the first input, in list order, whose id, target family and coded
        /// flag match and whose version check passes. An input that depends on neither the system
        /// version nor the display version is never returned here. An input whose version matches
        /// but whose OutputId has no output is skipped, and the scan goes on. No match gives null.
        /// </summary>
        public ILibElementInfo GetLibElementInfo(IFCpu target, String id, Boolean isCoded = false) {
            if (target == null) {
                throw new ArgumentNullException("target");
            }
            ILibElementInfo resultInfo = null;
            foreach (ILibElementInput input in PlusLibraryDataSet.LkbInputs) {
                if (IdEquals(id, input) && input.TargetFamilies.Contains(target.TargetFamily) && input.IsCoded == isCoded) {
                    if (input.DependsOnSystemVersion) {
                        // System-version inputs match by plain string equality with the CPU's
                        // F-program safety system version: an input for "V2.0" fits only a CPU set
                        // to exactly "V2.0".
                        if (IsSafetySystemVersionMatching(target.FProgramSettings.SafetySystemVersion, input) &&
                            PlusLibraryDataSet.LkbOutputs.TryGetValue(input.OutputId,out resultInfo))
                        {
                            return resultInfo;
                        }
                    } else if (input.DependsOnDisplayVersion) {
                        // The output is fetched first because the display-version check compares
                        // its GUIDs with the version stored for the CPU. That check throws
                        // InvalidDataException for an output without GUIDs.
                        if (PlusLibraryDataSet.LkbOutputs.TryGetValue(input.OutputId,out resultInfo) && IsDisplayVersionMatching(target, resultInfo)) {
                            return resultInfo;
                        }
                    }
                }
            }
            // No matching input was found.
            return null;
        }

        /// <summary>
        /// The cast to IFBlock throws InvalidCastException for a block of another type. Plain
        /// library source blocks and KCompiler runtime blocks are rejected before any lookup.
        /// </summary>
        public bool TryGetLibElementInfo(IOfflineBlockBase block, out ILibElementInfo libElementInfo, bool isCoded = false) {
            libElementInfo = null;
            var fBlock = (IFBlock)block;
            if (IsPlainLibrarySourceSource(fBlock) || IsPlainLibraryCoded(fBlock)) {
                return false;
            }

            // For an instance data block, only the name used for the lookup is taken from its
            // function block. The extension, the CPU and the library part name still come from the
            // instance data block itself.
            var fBlockInstanceDataBlock = block as IFInstanceDataBlock;
            if (fBlockInstanceDataBlock != null) {
                block = fBlockInstanceDataBlock.FunctionBlock;
            }
            var libraryBlock = fBlock.FBlockExtension as IFLibraryBlock;
            if (libraryBlock != null) {
                libElementInfo = GetLibElementInfo(((IHasFcpu)fBlock).FCpu, libraryBlock.LibraryPartDisplayName, isCoded);
            }
            else {
                libElementInfo = GetLibElementInfo(((IHasFcpu)fBlock).FCpu, block.BlockName, isCoded);
            }
            if (libElementInfo == null) {
                // When nothing was found for a coded system block that has a plain block, the
                // lookup is repeated on that plain block. The repeat passes through the same
                // checks and keeps the isCoded flag.
                var elreViatemBlock = fBlock.FBlockExtension as IFCodedSystemBlock;
                if (elreViatemBlock!= null && elreViatemBlock.HasPlainBlock) {
                    return TryGetLibElementInfo(elreViatemBlock.PlainBlock.FBlock, out  libElementInfo, isCoded);
                }
            }
            return libElementInfo != null;
        }

        /// <summary>
        /// The element is looked up with the coded flag false. Example: with enoIsEnabled false,
        /// srcType "Int" and destType empty, a signature with EnoIsEnabled false, SourceOperandType
        /// "Int" and no DestinationOperandType passes, but one with DestinationOperandType "Real"
        /// fails. No element, or no chosen signature, gives 0.
        /// </summary>
        public UInt32 GetFunctionalSignature(IFCpu cpu, String nameInLib, Boolean enoIsEnabled = false, String srcType = "", String destType = "") {
            Func<ILibElementFunctionalSignature, Boolean> filter = GetFunctionalSignatureFilter(enoIsEnabled, srcType, destType);
            ILibElementInfo libElementInfo = GetLibElementInfo(cpu, nameInLib);

            ILibElementFunctionalSignature libElementFunctionalSignature;
            if (libElementInfo != null && TryGetFunctionalSignatureByFilter(libElementInfo, filter, out libElementFunctionalSignature)) {
                return libElementFunctionalSignature.FunctionalSignatureValue;
            }

            return 0;
        }

        public string GetSystemBlockVersionGuid(IFCpu target, string fSubBlockType) {
            if (target == null) {
                throw new ArgumentNullException("target");
            }

            return GetVersionGuid(fSubBlockType, target.TargetFamily, target.FProgramSettings.SafetySystemVersion);
        }

        /// <summary>
        /// Unlike GetLibElementInfo, this compares each input's SafetySystemVersion directly,
        /// without looking at DependsOnSystemVersion or the coded flag. The first input whose
        /// output exists supplies the GUID, and no match gives string.Empty.
        /// </summary>
        private string GetVersionGuid(string libElementName, string targetFamily, string safetySystemVersion) {
            foreach (ILibElementInput input in PlusLibraryDataSet.LkbInputs) {
                if (IdEquals(libElementName, input) && input.TargetFamilies.Contains(targetFamily) && input.SafetySystemVersion == safetySystemVersion) {
                    ILibElementInfo resultInfo;
                    if (PlusLibraryDataSet.LkbOutputs.TryGetValue(input.OutputId, out resultInfo)) {
                        return resultInfo.VersionGuid;
                    }
                }
            }
            return string.Empty;
        }

        private bool IsPlainLibraryCoded(IFBlock fBlock) {
            return fBlock.FBlockExtension.Origin == BlockOrigin.KCompiler &&
                   fBlock.FBlockExtension.Role == BlockMainRole.Runtime;
        }

        private bool IsPlainLibrarySourceSource(IFBlock fBlock) {
            return IsBlockAPlainLibraryBlock(fBlock) &&
                   fBlock.FBlockExtension.Group == BlockGroup.Code &&
                   fBlock.FBlockExtension.BlockName == BlockName.PlainLibrarySource;
        }

        /// <summary>
        /// A null or invalid block gives false before its extension is read, because &amp;&amp;
        /// stops at the first false operand.
        /// </summary>
        private Boolean IsBlockAPlainLibraryBlock(IFBlock block)
        {
            return block != null && block.IsValid && (block.FBlockExtension.Origin == BlockOrigin.KCompiler
                                                      && block.FBlockExtension.Role == BlockMainRole.Notused);
        }

        /// <summary>
        /// Throws InvalidDataException only when both GUIDs are missing; a TypeGuid that is not a
        /// GUID string makes the Guid constructor throw FormatException instead. The stored version
        /// GUID must equal the output's VersionGuid exactly, using a case-sensitive string
        /// comparison.
        /// </summary>
        private bool IsDisplayVersionMatching(IFCpu target, ILibElementInfo output)
        {
            if (output.TypeGuid.IsNullOrEmpty() && output.VersionGuid.IsNullOrEmpty())
            {
                throw new System.IO.InvalidDataException("Output in Knowledgebase found which has to have GUIDs defined, but has not");
            }
            return StandardLibraryVersionService.GetStoredElementVersionGuidByTypeGuid(target.ExtractEncapsulatedCoreObject(), new Guid(output.TypeGuid)) == output.VersionGuid;
        }

        /// <summary>
        /// Re-checks DependsOnSystemVersion, so an input that does not depend on the system version
        /// never matches, whatever its SafetySystemVersion holds.
        /// </summary>
        private Boolean IsSafetySystemVersionMatching(String safetySystemVersion, ILibElementInput elementInput) {
            return elementInput.DependsOnSystemVersion && safetySystemVersion == elementInput.SafetySystemVersion;
        }

        /// <summary>
        /// The overFlow argument is compared with EnoIsEnabled, and an empty or null operand type
        /// on a signature accepts any requested type.
        /// </summary>
        private Func<ILibElementFunctionalSignature, Boolean> GetFunctionalSignatureFilter(Boolean overFlow, String srcType, String destType) {
            return libElementFunctionalSignature =>
                   libElementFunctionalSignature.EnoIsEnabled == overFlow &&
                   (String.IsNullOrEmpty(libElementFunctionalSignature.SourceOperandType) || (libElementFunctionalSignature.SourceOperandType == srcType)) &&
                   (String.IsNullOrEmpty(libElementFunctionalSignature.DestinationOperandType) || (libElementFunctionalSignature.DestinationOperandType == destType))
                ;
        }

        /// <summary>
        /// Returns the first signature the filter accepts, in list order. If none is accepted but
        /// the list has exactly one entry, that entry is returned anyway, so a lone signature with
        /// EnoIsEnabled true is returned for a request with false. An empty list, or several
        /// entries with no match, gives false.
        /// </summary>
        private bool TryGetFunctionalSignatureByFilter(ILibElementInfo libElementInfo, Func<ILibElementFunctionalSignature, Boolean> filter,
                                               out ILibElementFunctionalSignature libElementFunctionalSignature) {
            libElementFunctionalSignature = null;
            
            if (libElementInfo.FunctionalSignatureInfo != null && libElementInfo.FunctionalSignatureInfo.HasFunctionalSignatures) {
                IList<ILibElementFunctionalSignature> resultIioLibElementFunctionalSignatureList =
                    libElementInfo.FunctionalSignatureInfo.FunctionalSignatures;
                if (resultIioLibElementFunctionalSignatureList != null) {
                    ILibElementFunctionalSignature retVal =
                        resultIioLibElementFunctionalSignatureList.FirstOrDefault(filter);
                    if (retVal != null) {
                        libElementFunctionalSignature =  retVal;
                        return true;
                    }
                    if (resultIioLibElementFunctionalSignatureList.Count == 1) {
                        libElementFunctionalSignature =
                            resultIioLibElementFunctionalSignatureList.First();
                        return  true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// With a wildcard, the input's id is a prefix: an input "ABC" marked as wildcard matches
        /// "abc_1". Without a wildcard, the whole id must match. Both cases compare
        /// case-insensitively with the invariant culture.
        /// </summary>
        private Boolean IdEquals(String idToSearch, ILibElementInput input) {
            if (input.IdEndsWithWildCard) {
                return idToSearch.StartsWith(input.Id, StringComparison.InvariantCultureIgnoreCase);
            }
            return input.Id.Equals(idToSearch, StringComparison.InvariantCultureIgnoreCase);
        }

        public IBlockInterfaceMemberInformations BlockInterfaceMemberInformations { get; }

        // The V13 knowledge base: its inputs and outputs answer the questions about library elements; the safety
        // system versions and the local data come from the CPU's attributes, as in the current knowledge base.

        public List<ILibElementInfo> GetAllLibElementInfos(IFCpu target) {
            if (target == null) {
                throw new ArgumentNullException("target");
            }
            // Collects outputs for inputs of the CPU's family, ignoring the coded flag and the
            // display version. Inputs tied to a system version count only when that version equals
            // the CPU's. Outputs are added per input, so an output named by several matching
            // inputs appears several times.
            var infos = new List<ILibElementInfo>();
            foreach (ILibElementInput input in PlusLibraryDataSet.LkbInputs.Where(t => t.TargetFamilies.Contains(target.TargetFamily))) {
                ILibElementInfo info;
                if ((!input.DependsOnSystemVersion || IsSafetySystemVersionMatching(target.FProgramSettings.SafetySystemVersion, input))
                    && PlusLibraryDataSet.LkbOutputs.TryGetValue(input.OutputId, out info)) {
                    infos.Add(info);
                }
            }
            return infos;
        }

        public IEnumerable<ILibElementInput> GetInputs(string inputId) {
            // Unlike IdEquals, this matches ids exactly and case-sensitively and has no wildcard.
            // The query is deferred, so it reads the input list only when enumerated.
            return PlusLibraryDataSet.LkbInputs.Where(t => t.Id == inputId);
        }

        public IEnumerable<ILibElementInput> GetAllLibElementInputsForDisplayVersionRelevantElements() {
            return PlusLibraryDataSet.LkbInputs.Where(t => t.DependsOnDisplayVersion);
        }

        public IEnumerable<ILibElementInfo> GetAllDefinedLibElementInfos() {
            // ToList returns a snapshot of the outputs, so later changes to the dictionary do not
            // show in it.
            return PlusLibraryDataSet.LkbOutputs.Values.ToList();
        }

        public UInt32 GetFunctionalSignatureByExtName(string versionGuid, string extName) {
            if (versionGuid == null) {
                throw new ArgumentNullException("versionGuid");
            }
            // VersionGuid matches case-insensitively and ExtName exactly. Because of the
            // single-entry fallback, an output with one signature yields it even when its ExtName
            // differs. The first matching output wins, and no match gives 0.
            foreach (ILibElementInfo info in PlusLibraryDataSet.LkbOutputs.Values.Where(t => versionGuid.Equals(t.VersionGuid, StringComparison.InvariantCultureIgnoreCase))) {
                ILibElementFunctionalSignature functionalSignature;
                if (TryGetFunctionalSignatureByFilter(info, signature => signature.ExtName == extName, out functionalSignature)) {
                    return functionalSignature.FunctionalSignatureValue;
                }
            }
            return 0;
        }

        public bool IsTypeGuidSpecifyingFailsafeLibraryElement(IFCpu fCpu, string typeGuid) {
            // TypeGuid is compared case-sensitively here, unlike the version GUID in
            // GetFunctionalSignatureByExtName.
            return GetAllLibElementInfos(fCpu).Any(t => t.TypeGuid == typeGuid);
        }

        /// <summary>
        /// The V13 knowledge base holds no block identity assignments.
        /// </summary>
        public IDictionary<string, IEnumerable<IFBlockIdentityAssignment>> GetVersionGuidIdentitiesMap() {
            // A new empty dictionary is built on each call, so one caller's changes never reach
            // other callers.
            return new Dictionary<string, IEnumerable<IFBlockIdentityAssignment>>();
        }

        public string DetermineCompilerSelector(IFBlockExtension blockExtension) {
            if (blockExtension == null) {
                throw new ArgumentNullException("blockExtension");
            }
            // As the current knowledge base decides: only the safety system library's coded blocks, its
            // instructions outside the standard group and its library source go to the safety compiler.
            if (blockExtension.Origin == BlockOrigin.SafetySystemLibrary
                && (blockExtension.Role == BlockMainRole.Coded
                    || (blockExtension.Role == BlockMainRole.Instruction && blockExtension.Group != BlockGroup.Standard)
                    || (blockExtension.Role == BlockMainRole.PlainSource && blockExtension.BlockName == BlockName.LibrarySource))) {
                return "Siemens.Simatic.FPlus.FEngine";
            }
            // Every other block, including all blocks of other origins, gets this selector.
            return "Siemens.Simatic.IECPL";
        }

        public int GetLocalDataMinimum(IFCpu fCpu) {
            if (fCpu == null) {
                throw new ArgumentNullException("fCpu");
            }
            // The minimum depends only on the CPU's target family.
            return Siemens.Welrator.Safety.Tia.KnowHow.SafetySystemAttributesAccess.GetLocalDataForTargetFamily(fCpu.TargetFamily);
        }

        /// <summary>
        /// The versions both the CPU's attributes and the V13 knowledge base (for the CPU's family) list.
        /// </summary>
        public List<string> GetApplicableSafetySystemVersions(IFCpu fCpu) {
            if (fCpu == null) {
                throw new ArgumentNullException("fCpu");
            }
            // The query is deferred and runs inside Intersect, which keeps the order of the
            // attribute versions and drops duplicates.
            var knowledgeBaseVersions = PlusLibraryDataSet.LkbInputs
                .Where(t => t.DependsOnSystemVersion && t.TargetFamilies.Contains(fCpu.TargetFamily))
                .Select(t => t.SafetySystemVersion);
            return Siemens.Welrator.Safety.Tia.KnowHow.SafetySystemAttributesAccess.GetAvailableSafetySystemVersions(fCpu).Intersect(knowledgeBaseVersions).ToList();
        }

        public string GetHighestAvailableSafetySystemVersion(IFCpu cpu) {
            // Starting from 0.0, each version that converts to something greater replaces the
            // current best. So ties keep the earlier string, a version not above 0.0 is never
            // chosen, and an empty list gives string.Empty.
            string highestVersionString = string.Empty;
            Version highestVersion = new Version(0, 0);
            foreach (string versionString in GetApplicableSafetySystemVersions(cpu)) {
                Version version = Siemens.Welrator.Safety.Interface.Utilities.CommonUtilities.ToVersion(versionString);
                if (version.CompareTo(highestVersion) > 0) {
                    highestVersion = version;
                    highestVersionString = versionString;
                }
            }
            return highestVersionString;
        }

        /// <summary>
        /// A V13 program's safety system version stands in its F-program settings (the V13 knowledge base knows
        /// no library of the standard library service).
        /// </summary>
        public string GetCurrentSafetySystemVersionFromStandardLibService(IFCpu fCpu) {
            if (fCpu == null) {
                throw new ArgumentNullException("fCpu");
            }
            return fCpu.FProgramSettings.SafetySystemVersion;
        }
    }
}
