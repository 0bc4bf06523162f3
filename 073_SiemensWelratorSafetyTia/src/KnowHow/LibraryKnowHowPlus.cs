/*
 * Resolves safety library elements from a lazily loaded knowledge base data set, matching each by
 * id, CPU target family and either the safety system version or the display version held by a
 * library version service. Most lookups filter the data set's inputs; the id match allows a
 * trailing wildcard prefix, and ties fall back to the highest version. Functional signatures,
 * version GUIDs and compiler selectors are derived from the resolved elements or block extensions.
 * Applicable safety system versions are the CPU's available versions intersected with those the
 * library service reports, optionally widened by same-major versions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.Assignment;
using Siemens.Welrator.Safety.Interface.KnowHow.DataSets;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Tia.KnowHow.DataSets;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    internal class LibraryKnowHowPlus : ILibraryKnowHowPlus
    {
        /// <summary>
        /// Selector returned by DetermineCompilerSelector for every block that is not routed to the
        /// safety engine.
        /// </summary>
        private const string IecplCompilerSelectors = "Siemens.Simatic.IECPL";
        private const string SafetyCompilerSelectors = "Siemens.Simatic.FPlus.FEngine";

        /// <summary>
        /// Built from the injected factory, so the service is only created on first use and then
        /// reused for every later call.
        /// </summary>
        private readonly Lazy<ILibraryVersionService> m_StandardLibraryVersionService;
        private readonly ILibraryKnowHow m_LibraryKnowHow;
        /// <summary>
        /// The data set comes from a shared GetInstance call, deferred until a lookup first reads
        /// PlusLibraryDataSet.
        /// </summary>
        private readonly Lazy<ILibraryDataSetPlus> m_LibraryDataSet;

        private ILibraryDataSetPlus PlusLibraryDataSet
        {
            get { return m_LibraryDataSet.Value; }
        }

        private ILibraryVersionService StandardLibraryVersionService
        {
            get { return m_StandardLibraryVersionService.Value; }
        }

        /// <summary>
        /// Every dependency is null-checked here, so later members can use them without checks.
        /// </summary>
        internal LibraryKnowHowPlus(Func<ILibraryVersionService> libraryVersionServiceFactory, ILibraryKnowHow libraryKnowHow, IBlockInterfaceMemberInformations blockInterfaceMemberInformations)
        {
            if (libraryVersionServiceFactory == null)
            {
                throw new ArgumentNullException("libraryVersionServiceFactory");
            }
            if (libraryKnowHow == null)
            {
                throw new ArgumentNullException("libraryKnowHow");
            }
            if (blockInterfaceMemberInformations == null)
            {
                throw new ArgumentNullException("blockInterfaceMemberInformations");
            }
            m_StandardLibraryVersionService = new Lazy<ILibraryVersionService>(libraryVersionServiceFactory);
            m_LibraryDataSet = new Lazy<ILibraryDataSetPlus>(() => LibraryDataSetPlus.GetInstance());
            m_LibraryKnowHow = libraryKnowHow;
            BlockInterfaceMemberInformations = blockInterfaceMemberInformations;
        }

        public string GetSystemBlockVersionGuid(IFCpu target, string fSubBlockType)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            // Delegates to GetVersionGuid, which needs an exact safety system version string match
            // in addition to the id and family match.
            return GetVersionGuid(fSubBlockType, target.TargetFamily, target.FProgramSettings.SafetySystemVersion);
        }

        public ILibElementInfo GetLibElementInfo(ILibElementInput input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            // Returns the input's own block data without consulting the data set.
            return input.BlockData;
        }

        public ILibElementInfo GetLibElementInfo(IFCpu target, string id, bool isCoded = false)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            // An input matches when its id equals the requested id ignoring case, or is a prefix
            // of it for wildcard ids, and it lists the CPU's target family.
            List<ILibElementInput> matchingInputs = PlusLibraryDataSet.LkbInputs
                .Where(input => IdEquals(id, input) && input.TargetFamilies.Contains(target.TargetFamily))
                .ToList();
            if (matchingInputs.Count == 0)
            {
                return null;
            }
            // Lazy so the CPU's program settings are read only when a system-version-dependent
            // input is actually tested.
            Lazy<string> safetySystemVersion = new Lazy<string>(() => target.FProgramSettings.SafetySystemVersion);
            // The first input whose dependency matches wins; inputs depending on neither version
            // are never chosen here and only reach the fallback below.
            foreach (ILibElementInput input in matchingInputs)
            {
                if (input.DependsOnSystemVersion && IsSafetySystemVersionMatching(safetySystemVersion.Value, input))
                {
                    return input.BlockData;
                }
                if (input.DependsOnDisplayVersion && IsDisplayVersionMatching(target, input.BlockData))
                {
                    return input.BlockData;
                }
            }
            // With no exact match, the kind of the first candidate decides the sort key; for
            // example system versions V1.0 and V2.1 with the CPU on V3.0 yield the V2.1 entry.
            if (matchingInputs.First().DependsOnSystemVersion)
            {
                return matchingInputs.OrderByDescending(p => CommonUtilities.ToVersion(p.SafetySystemVersion)).First().BlockData;
            }
            return matchingInputs.OrderByDescending(p => CommonUtilities.ToVersion(p.DisplayVersion)).First().BlockData;
        }

        public bool TryGetLibElementInfo(IOfflineBlockBase block, out ILibElementInfo libElementInfo, bool isCoded = false)
        {
            libElementInfo = null;
            // Blocks without a failsafe CPU cannot be resolved, and a null block also ends here.
            IFCpu cpu = (block != null ? block.Cpu : null) as IFCpu;
            if (cpu == null)
            {
                return false;
            }
            // Plain library-source blocks from the system library group are never resolved to an
            // element.
            if (IsPlainLibrarySourceSource(block))
            {
                return false;
            }
            // Instance data blocks are looked up through their function block, so both share the
            // same element.
            IFInstanceDataBlock instanceDataBlock = block as IFInstanceDataBlock;
            if (instanceDataBlock != null)
            {
                block = instanceDataBlock.FunctionBlock;
            }
            // Library blocks are keyed by their unique library part name, all other blocks by
            // their block name.
            ILibraryBlock libraryBlock = block.BlockExtension as ILibraryBlock;
            if (libraryBlock != null)
            {
                libElementInfo = GetLibElementInfo(cpu, libraryBlock.UniqueLibraryPartName, isCoded);
            }
            else
            {
                libElementInfo = GetLibElementInfo(cpu, block.BlockName, isCoded);
            }
            IFCodedSystemBlock codedSystemBlock = (block as IFBlock)?.FBlockExtension as IFCodedSystemBlock;
            // When nothing matched, a coded system block that carries a plain block retries the
            // whole lookup on that plain block.
            if (libElementInfo == null && codedSystemBlock != null && ((IFCodedBlock)codedSystemBlock).HasPlainBlock)
            {
                return TryGetLibElementInfo(((IFCodedBlock<IFPlainSourceBlock>)codedSystemBlock).PlainBlock.FBlock, out libElementInfo, isCoded);
            }
            return libElementInfo != null;
        }

        /// <summary>
        /// Inputs that do not depend on the system version are always included; the others only
        /// when their version string equals the given one exactly.
        /// </summary>
        private List<ILibElementInfo> GetAllLibElementInfos(string safetySystemVersion, string targetFamily)
        {
            return PlusLibraryDataSet.LkbInputs
                .Where(input => input.TargetFamilies.Contains(targetFamily))
                .Where(input => !input.DependsOnSystemVersion || IsSafetySystemVersionMatching(safetySystemVersion, input))
                .Select(input => input.BlockData)
                .ToList();
        }

        public List<ILibElementInfo> GetAllLibElementInfos(IFCpu target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            return GetAllLibElementInfos(target.FProgramSettings.SafetySystemVersion, target.TargetFamily);
        }

        public IEnumerable<ILibElementInput> GetInputs(string inputId)
        {
            // Exact, case-sensitive id comparison with no wildcard handling, unlike IdEquals; the
            // query is deferred until enumerated.
            return PlusLibraryDataSet.LkbInputs.Where(t => t.Id == inputId);
        }

        public IEnumerable<ILibElementInput> GetAllLibElementInputsForDisplayVersionRelevantElements()
        {
            return PlusLibraryDataSet.LkbInputs.Where(t => t.DependsOnDisplayVersion);
        }

        public int GetLocalDataMinimum(IFCpu target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            return SafetySystemAttributesAccess.GetLocalDataForTargetFamily(target.TargetFamily);
        }

        public uint GetFunctionalSignature(IFCpu cpu, string nameInLib, bool enoIsEnabled = false, string srcType = "", string destType = "")
        {
            // The filter requires an equal ENO flag and treats empty operand types in a signature
            // as matching any requested type.
            Func<ILibElementFunctionalSignature, bool> filter = GetFunctionalSignatureFilter(enoIsEnabled, srcType, destType);
            ILibElementInfo libElementInfo = GetLibElementInfo(cpu, nameInLib, false);
            ILibElementFunctionalSignature functionalSignature;
            if (libElementInfo != null && TryGetFunctionalSignatureByFilter(libElementInfo, filter, out functionalSignature))
            {
                return functionalSignature.FunctionalSignatureValue;
            }
            // Zero is returned both when no element resolves and when no signature fits.
            return 0u;
        }

        public uint GetFunctionalSignatureByExtName(string versionGuid, string extName)
        {
            if (versionGuid == null)
            {
                throw new ArgumentNullException("versionGuid");
            }
            // Version GUIDs are compared ignoring case; several inputs may share one, and the
            // first with a usable signature wins.
            foreach (ILibElementInput input in PlusLibraryDataSet.LkbInputs.Where(input => input.BlockData.VersionGuid.Equals(versionGuid, StringComparison.InvariantCultureIgnoreCase)))
            {
                ILibElementFunctionalSignature functionalSignature;
                // Because of the single-signature fallback in TryGetFunctionalSignatureByFilter,
                // an element with exactly one signature returns it even when its ExtName differs.
                if (TryGetFunctionalSignatureByFilter(input.BlockData, signature => signature.ExtName == extName, out functionalSignature))
                {
                    return functionalSignature.FunctionalSignatureValue;
                }
            }
            return 0u;
        }

        public IDictionary<string, IEnumerable<IFBlockIdentityAssignment>> GetVersionGuidIdentitiesMap()
        {
            return PlusLibraryDataSet.BlockIdentityMap;
        }

        public bool IsTypeGuidSpecifyingFailsafeLibraryElement(IFCpu fCpu, string typeGuid)
        {
            // Only elements applicable to the CPU's family and safety system version are
            // considered; the type GUID comparison is exact and case-sensitive.
            return GetAllLibElementInfos(fCpu).Any(libElementInfo => libElementInfo.TypeGuid.Equals(typeGuid));
        }

        public string GetHighestAvailableSafetySystemVersion(IFCpu cpu)
        {
            // Returns an empty string when no version is applicable; compatible same-major
            // versions are excluded by passing false.
            string highestVersionString = string.Empty;
            Version highestVersion = new Version(0, 0);
            foreach (string versionString in GetApplicableSafetySystemVersions(cpu, false))
            {
                Version version = CommonUtilities.ToVersion(versionString);
                if (version.CompareTo(highestVersion) > 0)
                {
                    highestVersion = version;
                    highestVersionString = versionString;
                }
            }
            return highestVersionString;
        }

        public string DetermineCompilerSelector(IFBlockExtension blockExtension)
        {
            if (blockExtension == null)
            {
                throw new ArgumentNullException("blockExtension");
            }
            if (blockExtension.Origin == BlockOrigin.SafetySystemLibrary)
            {
                // Safety system library blocks go to the safety engine when coded, when a
                // non-standard instruction, or when they are the plain library source block; all
                // other blocks use the other selector.
                if (blockExtension.Role == BlockMainRole.Coded
                    || (blockExtension.Role == BlockMainRole.Instruction && blockExtension.Group != BlockGroup.Standard)
                    || (blockExtension.Role == BlockMainRole.PlainSource && blockExtension.BlockName == BlockName.LibrarySource))
                {
                    return SafetyCompilerSelectors;
                }
            }
            return IecplCompilerSelectors;
        }

        public IEnumerable<ILibElementInfo> GetAllDefinedLibElementInfos()
        {
            // Materialised with ToList, so callers get a snapshot of every element regardless of
            // target or version.
            return m_LibraryDataSet.Value.LkbInputs.Select(t => t.BlockData).ToList();
        }

        public IBlockInterfaceMemberInformations BlockInterfaceMemberInformations { get; }

        private bool IsDisplayVersionMatching(IFCpu target, ILibElementInfo output)
        {
            // Only the case where both GUIDs are empty is rejected here; the type GUID is then
            // parsed as a Guid for the service lookup.
            if (string.IsNullOrEmpty(output.TypeGuid) && string.IsNullOrEmpty(output.VersionGuid))
            {
                throw new InvalidDataException("Output in Knowledgebase found which has to have GUIDs defined, but has not");
            }
            // The element matches when the service's stored version GUID for this type on the CPU
            // equals the element's version GUID by ordinal string comparison.
            return StandardLibraryVersionService.GetStoredElementVersionGuidByTypeGuid(target.ExtractEncapsulatedCoreObject(), new Guid(output.TypeGuid)) == output.VersionGuid;
        }

        private bool IsSafetySystemVersionMatching(string safetySystemVersion, ILibElementInput input)
        {
            // Exact string comparison, so differently formatted equal versions do not match;
            // inputs not depending on the system version never match.
            return input.DependsOnSystemVersion && safetySystemVersion == input.SafetySystemVersion;
        }

        public string GetCurrentSafetySystemVersionFromStandardLibService(IFCpu fCpu)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException("fCpu");
            }
            ICoreObject coreObject = fCpu.ExtractEncapsulatedCoreObject();
            // The library GUID comes from the library description whose author is "SafeSys", the
            // same one used by GetApplicableVersionsFromLibraryService.
            Guid libGuid = new Guid(m_LibraryKnowHow.GetFLibDescrByAuthor("SafeSys").LibGUID);
            Version currentVersion = CommonUtilities.ToVersion(StandardLibraryVersionService.GetVisualizationLibDisplayVersionByLibGuid(coreObject, libGuid));
            List<Version> applicableVersions = GetApplicableSafetySystemVersions(fCpu).Select(t => CommonUtilities.ToVersion(t)).ToList();
            // A current version outside the applicable list is replaced by the highest applicable
            // version below it: with applicable V2.0, V2.2 and current V2.1 the sorted list V2.0,
            // V2.1, V2.2 yields V2.0; with current V1.5 nothing precedes it and V1.5 is kept.
            if (!applicableVersions.Contains(currentVersion))
            {
                applicableVersions.Add(currentVersion);
                currentVersion = applicableVersions
                    .OrderBy(t => t)
                    .TakeWhile(t => !t.Equals(currentVersion))
                    .DefaultIfEmpty(currentVersion)
                    .Last();
            }
            return ConvertToVersionString(currentVersion);
        }

        private string ConvertToVersionString(Version version)
        {
            // Only major and minor are kept, so 2.1.3 becomes "V2.1".
            return string.Format("V{0}.{1}", version.Major, version.Minor);
        }

        public List<string> GetApplicableSafetySystemVersions(IFCpu fCpu)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException("fCpu");
            }
            return GetApplicableSafetySystemVersions(fCpu, true);
        }

        private List<string> GetApplicableSafetySystemVersions(IFCpu fCpu, bool includeCompatibleVersions)
        {
            List<string> libraryServiceVersions = GetApplicableVersionsFromLibraryService(fCpu);
            // Only versions known both to the CPU's safety system attributes and to the library
            // service survive; the order follows the attribute list.
            List<string> availableVersions = SafetySystemAttributesAccess.GetAvailableSafetySystemVersions(fCpu).Intersect(libraryServiceVersions).ToList();
            if (includeCompatibleVersions)
            {
                AddCompatibleSafetySystemVersions(fCpu, availableVersions);
            }
            return availableVersions;
        }

        private void AddCompatibleSafetySystemVersions(IFCpu fCpu, List<string> availableVersions)
        {
            // Max throws on an empty list, so nothing is added when no version survived the
            // intersection with the library service.
            if (availableVersions.Count == 0)
            {
                return;
            }
            // Any attribute version sharing the highest surviving major is appended: with
            // attributes V1.0, V2.0, V2.1 and service versions V1.0, V2.0 the result gains V2.1.
            int highestMajor = availableVersions.Max(t => CommonUtilities.ToVersion(t).Major);
            foreach (string version in SafetySystemAttributesAccess.GetAvailableSafetySystemVersions(fCpu))
            {
                if (CommonUtilities.ToVersion(version).Major == highestMajor && !availableVersions.Contains(version))
                {
                    availableVersions.Add(version);
                }
            }
        }

        private List<string> GetApplicableVersionsFromLibraryService(IFCpu fCpu)
        {
            ICoreObject coreObject = fCpu.ExtractEncapsulatedCoreObject();
            Guid libGuid = new Guid(m_LibraryKnowHow.GetFLibDescrByAuthor("SafeSys").LibGUID);
            return StandardLibraryVersionService.GetApplicableLibraryVersions(libGuid, coreObject).ToList();
        }

        private Func<ILibElementFunctionalSignature, bool> GetFunctionalSignatureFilter(bool enoIsEnabled, string srcType, string destType)
        {
            return signature =>
            {
                if (signature.EnoIsEnabled == enoIsEnabled)
                {
                    if (string.IsNullOrEmpty(signature.SourceOperandType) || signature.SourceOperandType == srcType)
                    {
                        return string.IsNullOrEmpty(signature.DestinationOperandType) || signature.DestinationOperandType == destType;
                    }
                }
                return false;
            };
        }

        private bool TryGetFunctionalSignatureByFilter(ILibElementInfo libElementInfo, Func<ILibElementFunctionalSignature, bool> filter, out ILibElementFunctionalSignature libElementFunctionalSignature)
        {
            libElementFunctionalSignature = null;
            // A signature is found only if the element declares signatures and the list is
            // present.
            if (libElementInfo.FunctionalSignatureInfo != null && libElementInfo.FunctionalSignatureInfo.HasFunctionalSignatures)
            {
                IList<ILibElementFunctionalSignature> signatures = libElementInfo.FunctionalSignatureInfo.FunctionalSignatures;
                if (signatures != null)
                {
                    ILibElementFunctionalSignature matchingSignature = signatures.FirstOrDefault(filter);
                    if (matchingSignature != null)
                    {
                        libElementFunctionalSignature = matchingSignature;
                        return true;
                    }
                    // With no filter match, a lone signature is used regardless of the filter.
                    if (signatures.Count == 1)
                    {
                        libElementFunctionalSignature = signatures.First();
                        return true;
                    }
                }
            }
            return false;
        }

        private bool IdEquals(string idToSearch, ILibElementInput input)
        {
            // Wildcard ids match any searched id that starts with them, ignoring case; for example
            // input id "ABC" matches "abc_1".
            if (input.IdEndsWithWildCard)
            {
                return idToSearch.StartsWith(input.Id, StringComparison.InvariantCultureIgnoreCase);
            }
            return input.Id.Equals(idToSearch, StringComparison.InvariantCultureIgnoreCase);
        }

        private bool IsPlainLibrarySourceSource(IOfflineBlockBase block)
        {
            IFBlock fBlock = block as IFBlock;
            // Combines the plain-library-block check with the system library group and the library
            // source block name.
            return fBlock != null
                && IsBlockAPlainLibraryBlock(fBlock)
                && fBlock.FBlockExtension.Group == BlockGroup.SystemLibrary
                && fBlock.FBlockExtension.BlockName == BlockName.LibrarySource;
        }

        private bool IsBlockAPlainLibraryBlock(IFBlock block)
        {
            // Invalid blocks are rejected before their extension is read.
            return block != null
                && block.IsValid
                && block.FBlockExtension.Origin == BlockOrigin.SafetySystemLibrary
                && block.FBlockExtension.Role == BlockMainRole.PlainSource;
        }

        private string GetVersionGuid(string libElementName, string targetFamily, string safetySystemVersion)
        {
            // Needs id, family and an exact safety system version string match; the first such
            // input in data set order wins, and an empty string is returned when none exists.
            ILibElementInput input = PlusLibraryDataSet.LkbInputs.FirstOrDefault(i =>
                IdEquals(libElementName, i) && i.TargetFamilies.Contains(targetFamily) && i.SafetySystemVersion == safetySystemVersion);
            if (input != null)
            {
                return input.BlockData.VersionGuid;
            }
            return string.Empty;
        }
    }
}
