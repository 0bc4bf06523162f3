/*
 * Builds block interface member descriptions for fail-safe blocks from XML know-how data. The
 * factory has the reader deserialize every FLX block interface file into one data list, and
 * BlockInterfaceMemberInformations searches that list by block identifier. Public lookups first
 * resolve a block to an identifier: instance data blocks go to their function block, library and
 * coded system blocks to their source, and cover blocks on Plus CPUs to a cover prefix. They then
 * filter that entry's versions by safety system version, display version and XP123 flag, and
 * either convert each matching version's parameters into MemberInfo objects or OR their block
 * flags. The cover prefix list is static and shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Flx;
using Siemens.Welrator.Safety.Flx.Parsing;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Tia.KnowHow.Utilities;
using Siemens.Welrator.Safety.ReleaseCompanion.FOM;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Tia.KnowHow.CompilerGenerated
{
    /// <summary>
    /// Class which returns the MemberInfos of a block.
    /// </summary>
    internal class BlockInterfaceMemberInformations : IBlockInterfaceMemberInformations
    {
        /// <summary>
        /// Holds the parsed data list that every lookup searches; it is set only in the
        /// constructor, which rejects null.
        /// </summary>
        internal BlockInterfaceMemberInformationDatas BlockInterfaceMemberInformationDatas { get; private set; }

        public BlockInterfaceMemberInformations(BlockInterfaceMemberInformationDatas datas)
        {
            BlockInterfaceMemberInformationDatas = datas ?? throw new ArgumentNullException(nameof(datas));
        }

        /// <summary>
        /// Gets the MemberInfos of a FBlock.
        /// </summary>
        /// <param name="blockIdentifier">The block identifier.</param>
        /// <param name="safetySystemVersion">The safety system version.</param>
        public IMemberInfos GetMemberInfosFor(string blockIdentifier, string safetySystemVersion)
        {
            // Passes null for the XP123 flag, so versions that carry any UseXp123 value are
            // filtered out and only versions without one remain.
            return GetMemberInfosFor(blockIdentifier, safetySystemVersion, Guid.Empty, null);
        }

        /// <summary>
        /// Gets the MemberInfos of a FBlock.
        /// </summary>
        /// <param name="blockIdentifier">The block identifier.</param>
        /// <param name="safetySystemVersion">The safety system version.</param>
        /// <param name="isXp123Module">The is XP123 module.</param>
        public IMemberInfos GetMemberInfosFor(string blockIdentifier, string safetySystemVersion, bool isXp123Module)
        {
            // The flag becomes the text "true" or "false", which is compared case-sensitively with
            // each version's UseXp123; versions with no UseXp123 match either way.
            return GetMemberInfosFor(blockIdentifier, safetySystemVersion, Guid.Empty, isXp123Module ? "true" : "false");
        }

        /// <summary>
        /// Gets the MemberInfos of a FBlock.
        /// </summary>
        /// <param name="blockIdentifier">The block identifier.</param>
        /// <param name="displayVersion">The display version.</param>
        public IMemberInfos GetMemberInfosFor(string blockIdentifier, Guid displayVersion)
        {
            // With a null safety system version, CompareSafetySystemVersion only matches versions
            // whose SafetySystemVersion is also null, so any version tied to a safety system
            // version is dropped here.
            return GetMemberInfosFor(blockIdentifier, null, displayVersion, null);
        }

        /// <summary>
        /// Gets the MemberInfos of a FBlock.
        /// </summary>
        /// <param name="block">The FBlock.</param>
        public IMemberInfos GetMemberInfosFor(IOfflineBlockBase block)
        {
            if (block == null)
                throw new ArgumentNullException(nameof(block));

            // Blocks on a CPU that is not an F-CPU have no member infos, and an empty collection
            // is returned rather than null.
            if (CpuIsNoFCpu(block))
                return new MemberInfos(new List<IMemberInfo>());

            var instanceDataBlock = block as IFInstanceDataBlock;
            if (instanceDataBlock != null)
            {
                // An instance data block carries the interface of its function block, so the
                // lookup continues with that block.
                block = instanceDataBlock.FunctionBlock;
            }

            var fBlock = block as IFBlock;
            if (fBlock != null)
            {
                var libraryBlock = fBlock.FBlockExtension as IFLibraryBlock;
                if (libraryBlock != null)
                {
                    // Library blocks are looked up by display name and their own version guid,
                    // with the XP123 flag fixed to "false".
                    return GetMemberInfosFor(libraryBlock.LibraryPartDisplayName, libraryBlock.FBlock.FCpu.FProgramSettings.SafetySystemVersion, libraryBlock.VersionGuid, "false");
                }

                var kitBlock = fBlock.FBlockExtension as IFCodedSystemBlock;
                if (kitBlock != null && kitBlock.HasPlainBlock)
                {
                    // Coded system blocks with a plain counterpart recurse on that plain block, so
                    // all resolution rules apply to it again.
                    return GetMemberInfosFor(kitBlock.PlainBlock.FBlock);
                }

                // Cover blocks are mapped to a cover prefix only on Plus CPUs; on other CPUs they
                // fall through to the name-based lookup below.
                if (fBlock.FBlockExtension.BlockName == BlockName.CoverTurbo
                    || fBlock.FBlockExtension.BlockName == BlockName.CoverTurboOut
                    || fBlock.FBlockExtension.BlockName == BlockName.CoverTurboInOut
                    || fBlock.FBlockExtension.BlockName == BlockName.CoverTurboCommFb
                    || fBlock.FBlockExtension.BlockName == BlockName.CoverTurboCommFbInOut
                    || fBlock.FBlockExtension.BlockName == BlockName.CoverTurboSimulationBlock)
                {
                    if (fBlock.FCpu.TypeInformation.IsPlus)
                    {
                        return GetCoverMemberInfosFor(fBlock, fBlock.FCpu.FProgramSettings.SafetySystemVersion);
                    }
                }
            }

            // A library part's unique name takes precedence over the block name. For example, a
            // non-library block named X on an F-CPU with safety system version V looks up X
            // filtered by V, with no display version and a null XP123 flag.
            string libName = (block.BlockExtension as ILibraryBlock)?.UniqueLibraryPartName;
            return GetMemberInfosFor(libName ?? block.BlockName, ((IFCpu)block.Cpu).FProgramSettings.SafetySystemVersion);
        }

        /// <summary>
        /// Gets the MemberInfos of a FBlock for a F-Cover block.
        /// </summary>
        /// <param name="fBlock">The FBlock.</param>
        /// <param name="safetySystemVersion">The safety system version.</param>
        public IMemberInfos GetCoverMemberInfosFor(IFBlock fBlock, string safetySystemVersion)
        {
            if (fBlock == null)
                throw new ArgumentNullException(nameof(fBlock));

            // The XP123 state is passed as text so that it can be compared with the UseXp123
            // string stored in the data.
            string xp123String = fBlock.IsXp123CoverBlock ? "true" : "false";

            // GetCoverIdentifier throws if the block name starts with none of the cover prefixes.
            return GetMemberInfosFor(GetCoverIdentifier(fBlock.BlockName), safetySystemVersion, Guid.Empty, xp123String);
        }

        /// <summary>
        /// Gets the flags which define e.g. the available programming languages for a block.
        /// </summary>
        /// <param name="block">The block.</param>
        public BlockFlags GetBlockFlags(IOfflineBlockBase block)
        {
            if (block == null)
                throw new ArgumentNullException(nameof(block));

            if (CpuIsNoFCpu(block))
                return BlockFlags.None;

            // ORs the flags of every matching version, and with no matching version the result
            // stays BlockFlags.None. Unlike the member lookup, versions are not filtered by XP123,
            // so the flags of all XP variants are combined.
            return GetVersions(block).Aggregate(BlockFlags.None, (f, v) => f | v.BlockFlags);
        }

        /// <summary>
        /// Gets the flags of a block by its name.
        /// </summary>
        /// <param name="fCpu">The CPU.</param>
        /// <param name="blockName">Name of the block.</param>
        public BlockFlags GetBlockFlags(IFCpu fCpu, string blockName)
        {
            if (fCpu == null)
                throw new ArgumentNullException(nameof(fCpu));
            if (blockName == null)
                throw new ArgumentNullException(nameof(blockName));

            // The name is used directly, without instance, library or cover resolution, and only
            // the CPU's safety system version filters the versions.
            return GetVersions(blockName, fCpu.FProgramSettings.SafetySystemVersion, Guid.Empty).Aggregate(BlockFlags.None, (f, v) => f | v.BlockFlags);
        }

        /// <summary>
        /// A version is kept when each of its three criteria is either unset (null) or equal to the
        /// requested value; an unknown identifier yields an empty collection.
        /// </summary>
        private IMemberInfos GetMemberInfosFor(string blockIdentifier, string safetySystemVersion, Guid displayVersion, string useXP)
        {
            var memberInfos = new List<IMemberInfo>();

            if (TryGetBlockInterfaceMemberInformationData(blockIdentifier, out var blockInterfaceMemberInformationData))
            {
                // Display versions compare the guid's ToString text with the stored text ignoring
                // case, so the stored guid may be written in upper or lower case.
                var versions = blockInterfaceMemberInformationData.Versions.Where(v =>
                    (v.SafetySystemVersion == null || CompareSafetySystemVersion(safetySystemVersion, v))
                    && (v.DisplayVersion == null || displayVersion.ToString().Equals(v.DisplayVersion, StringComparison.InvariantCultureIgnoreCase))
                    && (v.UseXp123 == null ||  v.UseXp123 == useXP));

                foreach (var version in versions)
                {
                    // Members of all matching versions are appended in version order, so several
                    // matching versions yield their combined parameter lists.
                    AddMemberInfosToList(version, memberInfos);
                }
            }

            return new MemberInfos(memberInfos);
        }

        private IEnumerable<Version> GetVersions(IOfflineBlockBase block)
        {
            var fBlock = block as IFBlock;
            if (fBlock != null)
            {
                var instanceDataBlock = fBlock as IFInstanceDataBlock;
                if (instanceDataBlock != null)
                {
                    fBlock = instanceDataBlock.FunctionBlock;
                }

                var libraryBlock = fBlock.FBlockExtension as IFLibraryBlock;
                // The library path is taken only for PLC library elements; other library blocks
                // continue to the checks below.
                if (libraryBlock != null && libraryBlock.IsPlcLibElement)
                {
                    return GetVersions(libraryBlock.LibraryPartDisplayName, libraryBlock.FBlock.FCpu.FProgramSettings.SafetySystemVersion, libraryBlock.VersionGuid);
                }

                var kitBlock = fBlock.FBlockExtension as IFCodedSystemBlock;
                if (kitBlock != null && kitBlock.HasPlainBlock)
                {
                    return GetVersions(kitBlock.PlainBlock.FBlock);
                }

                bool isFailsafeLibraryElementVersion1 = fBlock.FBlockExtension.BlockName == BlockName.CoverTurbo
                   || fBlock.FBlockExtension.BlockName == BlockName.CoverTurboOut
                   || fBlock.FBlockExtension.BlockName == BlockName.CoverTurboInOut
                   || fBlock.FBlockExtension.BlockName == BlockName.CoverTurboCommFb
                   || fBlock.FBlockExtension.BlockName == BlockName.CoverTurboCommFbInOut
                   || fBlock.FBlockExtension.BlockName == BlockName.CoverTurboSimulationBlock;

                if (isFailsafeLibraryElementVersion1)
                {
                    if (fBlock.FCpu.TypeInformation.IsPlus)
                    {
                        return GetVersions(GetCoverIdentifier(fBlock.BlockName), fBlock.FCpu.FProgramSettings.SafetySystemVersion, Guid.Empty);
                    }
                }

                return GetVersions(fBlock.BlockName, fBlock.FCpu.FProgramSettings.SafetySystemVersion, Guid.Empty);
            }

            // Blocks that are not F-blocks are looked up by their original block name with no
            // safety system version, so only versions without a SafetySystemVersion match.
            return GetVersions(block.OriginalBlockName, null, Guid.Empty);
        }

        /// <summary>
        /// Filters like the private GetMemberInfosFor but without the XP123 criterion, and returns
        /// a lazily evaluated sequence; an unknown identifier yields an empty sequence.
        /// </summary>
        private IEnumerable<Version> GetVersions(string blockIdentifier, string safetySystemVersion, Guid displayVersion)
        {
            if (TryGetBlockInterfaceMemberInformationData(blockIdentifier, out var blockInterfaceMemberInformationData))
            {
                return blockInterfaceMemberInformationData.Versions.Where(v =>
                    (v.SafetySystemVersion == null || CompareSafetySystemVersion(safetySystemVersion, v))
                    && (v.DisplayVersion == null || displayVersion.ToString().Equals(v.DisplayVersion, StringComparison.InvariantCultureIgnoreCase)));
            }

            return Enumerable.Empty<Version>();
        }

        /// <summary>
        /// Adds a prefix to the static cover list shared by all instances; when no name is given,
        /// the prefix itself is returned as the cover identifier.
        /// </summary>
        public static void AddExternalCoverIdentifier(string coverIdentifier, string coverName = null)
        {
            s_CoverIdentifiers.Add((coverIdentifier, coverName ?? coverIdentifier));
        }

        private string GetCoverIdentifier(string blockName)
        {
            // Matches the block name against each prefix with StartsWith. If no prefix matches,
            // the default tuple has a null Name and the exception below is thrown; if more than
            // one matches, SingleOrDefault throws InvalidOperationException. For example,
            // "F_PS_OUT_1" maps to "F_PS_OUT_".
            var coverIdentifier = s_CoverIdentifiers.SingleOrDefault(id => blockName.StartsWith(id.Identifier)).Name;

            if (coverIdentifier == null)
            {
                throw new ArgumentException(blockName + " has no cover identifier");
            }

            return coverIdentifier;
        }

        private static bool CompareSafetySystemVersion(string safetySystemVersion, Version version)
        {
            // Uses plain string equality, so two null values match and the comparison is
            // case-sensitive.
            return version.SafetySystemVersion == safetySystemVersion;
        }

        private bool TryGetBlockInterfaceMemberInformationData(string blockIdentifier, out BlockInterfaceMemberInformationData blockInterfaceMemberInformationData)
        {
            // Identifiers are compared with string Equals, which is case-sensitive. A null
            // identifier matches nothing, and duplicate entries for one identifier make
            // SingleOrDefault throw InvalidOperationException.
            blockInterfaceMemberInformationData =
                BlockInterfaceMemberInformationDatas.BlockInterfaceMemberInformationDataList.SingleOrDefault(t => t.BlockIdentifier.Equals(blockIdentifier));

            return blockInterfaceMemberInformationData != null;
        }

        private void AddMemberInfosToList(Version version, List<IMemberInfo> memberInfos)
        {
            foreach (var parameter in version.ParameterList)
            {
                // Section is parsed strictly, so a missing or unknown value throws. The TryParse
                // calls below instead leave the enum at its default value when parsing fails.
                MemberSection section = (MemberSection)Enum.Parse(typeof(MemberSection), parameter.Section);

                Enum.TryParse(parameter.MemberType, false, out MemberTypeEnum memberType);

                Enum.TryParse(parameter.OriginalSection, false, out MemberSection originalSection);

                Enum.TryParse(parameter.WiringRestrictions, false, out WiringRestrictionsEnum wiringRestrictionsEnum);

                // An unknown or missing data type falls back to TypeClass.All instead of the enum
                // default.
                if (!Enum.TryParse(parameter.DataType, false, out TypeClass typeClass))
                {
                    typeClass = TypeClass.All;
                }

                IAlgorithmAttribute? algorithmAttribute = null;
                if (parameter.AlgorithmAttr != null)
                {
                    // The algorithm attribute name must match an AlgorithmAttributeType member
                    // exactly, or Enum.Parse throws.
                    algorithmAttribute = new AlgorithmAttribute
                    {
                        Type = (AlgorithmAttributeType)Enum.Parse(typeof(AlgorithmAttributeType), parameter.AlgorithmAttr.Name),
                        Value = parameter.AlgorithmAttr.Value,
                    };
                }

                MultiLanguageString? commentTextId = null;
                if (parameter.CommentTextId != null)
                {
                    // The comment text id is wrapped together with the FailsafeKnowHowStrings
                    // type; a missing id leaves the comment null.
                    commentTextId = new MultiLanguageString(parameter.CommentTextId, typeof(FailsafeKnowHowStrings));
                }

                Enum.TryParse(parameter.CreationCondition, false, out CreationConditionEnum creationConditionEnum);

                List<IGctxEntry> gctxEntries = new List<IGctxEntry>();
                // Each GCTX record of the parameter becomes one entry, in list order.
                parameter.GctxEntryList.ForEach(t => gctxEntries.Add(CreateGctxEntry(t)));

                IMemberInfo memberInfo = new MemberInfo(parameter.Name, section, memberType, originalSection, wiringRestrictionsEnum, parameter.OriginalSectionIndex, typeClass,
                    parameter.VariableSettings, algorithmAttribute, parameter.LowerBound, parameter.UpperBound, parameter.DefaultValue, commentTextId, creationConditionEnum, gctxEntries);

                memberInfos.Add(memberInfo);
            }
        }

        private IGctxEntry CreateGctxEntry(Gctx gctx)
        {
            // An unknown additional signature leaves the enum at its default value.
            Enum.TryParse(gctx.AdditionalSignature, false, out GCTX_AdditionalSignature gctxAdditionalSignature);
            return new GctxEntry(gctx.MemoryArrayIndex, gctx.BlockMemoryArrayIndex, gctxAdditionalSignature, gctx.CallNumber, gctx.LocalCallNumberOfCallable);
        }

        private bool CpuIsNoFCpu(IOfflineBlockBase fBlock)
        {
            // Also true when the block has no CPU, since a null reference is not an IFCpu.
            return !(fBlock.Cpu is IFCpu);
        }

        /// <summary>
        /// Pairs each prefix with its cover name. Every built-in entry maps a prefix to itself, and
        /// no built-in prefix starts with another, so each block name matches at most one of them.
        /// </summary>
        private static List<(string Identifier, string Name)> s_CoverIdentifiers = new List<(string Identifier, string Name)>()
        {
            ("F_PS_IN_", "F_PS_IN_"),
            ("F_PS_INOUT_R_", "F_PS_INOUT_R_"),
            ("F_PS_INOUT_S_", "F_PS_INOUT_S_"),
            ("F_PS_OUT_", "F_PS_OUT_"),
            ("F_PS_COM_RCV_", "F_PS_COM_RCV_"),
            ("F_PS_COM_SEND_", "F_PS_COM_SEND_")
        };
    }

    /// <summary>
    /// Factory class to create the BlockInterfaceMemberInformations.
    /// </summary>
    internal class BlockInterfaceMemberInformationsFactory
    {
        public BlockInterfaceMemberInformations CreateBlockInterfaceMemberInformations()
        {
            var reader = new BlockInterfaceMemberInformationsReader();
            // Parses all XML data up front; the constructed object then only searches that
            // in-memory list.
            return new BlockInterfaceMemberInformations(reader.ParseXml());
        }
    }

    /// <summary>
    /// Reads the xml files to create the BlockInterfaceMemberInformationDatas.
    /// </summary>
    internal class BlockInterfaceMemberInformationsReader
    {
        /// <summary>
        /// Parse the xml files.
        /// </summary>
        public BlockInterfaceMemberInformationDatas ParseXml()
        {
            BlockInterfaceMemberInformationDatas blockInterfaceMemberInformationDatas = new BlockInterfaceMemberInformationDatas();
            // AddRange enumerates the lazy sequence, so every repository file is loaded and
            // deserialized at this point.
            blockInterfaceMemberInformationDatas.BlockInterfaceMemberInformationDataList.AddRange(ReadFromFlxRepository());

            return blockInterfaceMemberInformationDatas;
        }

        /// <summary>
        /// Reads the block interface information that is stored in the FLX repository.
        /// </summary>
        private static IEnumerable<BlockInterfaceMemberInformationData> ReadFromFlxRepository()
        {
            var resourceFileReferences = FlxFacade.BlockInterfaceInformation.Files;
            ILoadingFactory<BlockInterfaceMemberInformationDatas> loadingFactory = new LoadingFactory<BlockInterfaceMemberInformationDatas>(new XmlDeserializer<BlockInterfaceMemberInformationDatas>());
            // Each file is deserialized into its own data object and only its data list is kept;
            // the lists of all files are concatenated in file order.
            return resourceFileReferences.SelectMany((file) =>
            {
                var blockInterfaceMemberInformationDatas = loadingFactory.Load(file);
                return blockInterfaceMemberInformationDatas.BlockInterfaceMemberInformationDataList;
            });
        }
    }
}
