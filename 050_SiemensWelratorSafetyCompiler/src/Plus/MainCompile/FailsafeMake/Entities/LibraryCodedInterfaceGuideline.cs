using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Interfaces.Languages.Coded.Compile;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using ICodedInterfaceGuideline = Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Entities.ICodedInterfaceGuideline;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    using MemberSection = Siemens.Welrator.Safety.Interface.KnowHow.MemberSection;
    using CodedInterfaceGuidelineBase = global::Siemens.Welrator.Safety.Compiler.Trees.Coded.CodedInterfaceGuidelineBase;

    /// <summary>
    /// Implementierung einer CodedInterfaceGuideline, welche es ermöglicht Daten aus den MemberInfos
    /// einfach in das CompileInterface zu übernehmen, ohne sich um Overrides zu kümmern.
    /// </summary>
    internal class LibraryCodedInterfaceGuideline : CodedInterfaceGuidelineBase
    {
        /// <summary>
        /// Maps a stored member section to the compile interface section. The System variants fold
        /// into their plain counterparts, and the difference is kept only in the flags map below.
        /// </summary>
        private readonly Dictionary<MemberSection, Section> m_MemberSectionToSectionMap = new Dictionary<MemberSection, Section>
        {
            {MemberSection.None, Section.None},
            {MemberSection.Input, Section.Input},
            {MemberSection.SystemInput, Section.Input},
            {MemberSection.InOut, Section.InOut},
            {MemberSection.SystemInOut, Section.InOut},
            {MemberSection.Static, Section.Static},
            {MemberSection.Temp, Section.Temp},
            {MemberSection.Return, Section.Return},
            {MemberSection.Output, Section.Output},
            {MemberSection.SystemOutput, Section.Output}
        };

        /// <summary>
        /// Companion to the section map: only the System sections yield SystemGlobal. Both maps
        /// must hold the same keys, because MoveSections indexes both directly and an unknown
        /// section throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<MemberSection, InterfaceFlags> m_MemberSectionToFlagsMap = new Dictionary<MemberSection, InterfaceFlags>
        {
            {MemberSection.None, InterfaceFlags.None},
            {MemberSection.Input, InterfaceFlags.None},
            {MemberSection.SystemInput, InterfaceFlags.SystemGlobal},
            {MemberSection.InOut, InterfaceFlags.None},
            {MemberSection.SystemInOut, InterfaceFlags.SystemGlobal},
            {MemberSection.Static, InterfaceFlags.None},
            {MemberSection.Temp, InterfaceFlags.None},
            {MemberSection.Return, InterfaceFlags.None},
            {MemberSection.Output, InterfaceFlags.None},
            {MemberSection.SystemOutput, InterfaceFlags.SystemGlobal}
        };

        private readonly IMemberInfos m_MemberInfos;

        private readonly bool m_AllowOverrideSections;

        /// <summary>
        /// Update number of the compile interface at the last copy from member infos. It stays zero
        /// when there were no member infos to copy.
        /// </summary>
        private long m_CompileInterfaceUpdateNumber;

        /// <summary>
        /// Even when the base considers the interface current, a changed compile interface update
        /// number makes the copied sections stale.
        /// </summary>
        protected override bool IsInterfaceUpToDate =>
            base.IsInterfaceUpToDate && m_CompileInterfaceUpdateNumber == this.Block.CompileInterface.CompileInterfaceUpdateNumber;

        public LibraryCodedInterfaceGuideline(IDataMemberResolverInternal dataMemberResolverInternal, IMemberInfos memberInfos, ICodedTree codedTree, IOfflineBlockBase block)
            : base(dataMemberResolverInternal, codedTree, block, NeedsDynamicParents(block))
        {
            this.m_MemberInfos = memberInfos ?? throw new ArgumentNullException(nameof (memberInfos));
            // Runs before m_AllowOverrideSections is assigned, so nothing in the initial copy may
            // depend on that flag.
            this.UpdateInterfaceFromMemberInfos();
            // Only fail-safe coded blocks that have a plain block may later change sections. All
            // other library blocks keep the sections taken from member infos.
            m_AllowOverrideSections = block is IFBlock block1 && block1.FBlockExtension is IFCodedBlock fblockExtension && fblockExtension.HasPlainBlock;
        }

        private static bool NeedsDynamicParents(IOfflineBlockBase block)
        {
            if (!(block is IFBlock fblock))
                return false;
            IFBlockExtension fblockExtension = fblock.FBlockExtension;
            // Communication cover schemas and instances, together with the fixed set of
            // communication blocks below, are the ones built with dynamic parents.
            bool isCommProtocolCover = fblockExtension is ICommunicationCoverSchema || fblockExtension is ICommunicationCoverInstance;
            bool isCommProtocolDefaultFB = (fblockExtension.BlockName == BlockName.F_SENDDP || fblockExtension.BlockName == BlockName.F_RCVDP || fblockExtension.BlockName == BlockName.F_SENDS7 || fblockExtension.BlockName == BlockName.F_RCVS7 || fblockExtension.BlockName == BlockName.F_SENDBO || fblockExtension.BlockName == BlockName.F_RCVBO || fblockExtension.BlockName == BlockName.F_COMM_CTRL);
            return isCommProtocolCover | isCommProtocolDefaultFB;
        }

        private void UpdateInterfaceFromMemberInfos()
        {
            // With no member infos, nothing is overridden and the stored update number is left
            // unchanged.
            if (this.m_MemberInfos == null || !this.m_MemberInfos.Any<IMemberInfo>())
                return;
            ICompileInterface compileInterface = this.Block.CompileInterface;
            m_CompileInterfaceUpdateNumber = compileInterface.CompileInterfaceUpdateNumber;
            this.MoveSections(this.m_MemberInfos, compileInterface);
        }

        private void MoveSections(
          IEnumerable<IMemberInfo> memberInfos,
          IContainedMembersBase<IInterfaceMember> origin)
        {
            // ToList materialises every name lookup before filtering. Members that are not found,
            // or that lie outside the relevant memory sections, are skipped without notice.
            foreach (var zipped in memberInfos
                         .Select(x => new { Datamember = origin.GetChildByNameOrDefault(x.Name), MemberInfo = x })
                         .ToList()
                         .Where(x => x.Datamember != null && s_RelevantMemorySections.Contains(x.Datamember.Section))
                         .Select(x => new
                         {
                             Datamember = x.Datamember,
                             Section = this.m_MemberSectionToSectionMap[x.MemberInfo.Section],
                             OriginalSection = this.MapOriginalSection(x.MemberInfo),
                             OriginalInterfaceSection = x.MemberInfo.MemberType == MemberTypeEnum.InOutParameter ? InterfaceSection.OutputParameter : InterfaceSection.StaticVariable,
                             Flags = this.m_MemberSectionToFlagsMap[x.MemberInfo.Section]
                         }))
            {
                ICompileInterfaceMember member = Unwrap(zipped.Datamember);
                InternalOverrideSectionOf(member, zipped.Section);
                // If no original section is stored, the new section is also used as the original
                // one.
                InternalOverrideOriginalSectionOf(member, zipped.OriginalSection != Section.None ? zipped.OriginalSection : zipped.Section, zipped.OriginalInterfaceSection);
                this.SetInterfaceFlagsInternal(member, zipped.Flags);
            }
        }

        /// <summary>
        /// Unlike the direct indexing in MoveSections, an unmapped original section yields None
        /// here instead of throwing.
        /// </summary>
        private Section MapOriginalSection(IMemberInfo memberInfo)
        {
            Section section;
            if (!m_MemberSectionToSectionMap.TryGetValue(memberInfo.OriginalSection, out section))
            {
                section = Section.None;
            }
            return section;
        }

        public override void OverrideSectionOf(IInterfaceMember dataMember, Section section)
        {
            // A library block may change sections only when a plain block backs it. Otherwise the
            // call throws FCompilerException.
            if (m_AllowOverrideSections)
            {
                CheckNotLocked();
                InternalOverrideSectionOf(Unwrap(dataMember), section);
            }
            else
            {
                throw new FCompilerException($"Frame or library blocks ({Block.Name}) are not supposed to change sections of datamembers during compile.");
            }
        }

        protected override void UpdateOnInterfaceChange()
        {
            base.UpdateOnInterfaceChange();
            // Overrides are cleared first so the copy from member infos starts from a clean state.
            // Without this, stale overrides from the old interface would survive.
            this.ClearOverrides();
            UpdateInterfaceFromMemberInfos();
        }

        /// <summary>
        /// Only these sections have their members overridden; Temp, Return and None are left
        /// untouched.
        /// </summary>
        private static readonly HashSet<Section> s_RelevantMemorySections = new HashSet<Section>
        {
            Section.Input,
            Section.InOut,
            Section.Output,
            Section.Constant,
            Section.Static
        };
    }
}
