/*
 * Tracks which interface section each member of a non-data block belongs to, and lets callers
 * override the current section and the original section separately. Each query first compares the
 * block's interface modification time with the last one seen and drops the cached coded-member
 * lists if it changed. It then resolves the member and forwards members of other blocks to that
 * block's guideline in the coded tree. With dynamic parents, non-structure array elements are
 * looked up under their parent, and overrides are not copied down to children. Otherwise overrides
 * recurse into compound members that AreYouAAndNotB accepts against Invisible.
 */
namespace Siemens.Welrator.Safety.Compiler.Trees.Coded
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Safety.Compiler.Common;
    using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
    using Siemens.Welrator.Safety.Interface.Common;
    using Siemens.Welrator.Safety.Interface.CompileInterface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
    using Siemens.Welrator.Safety.Interface.Technology;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;

    internal abstract class CodedInterfaceGuidelineBase : ICodedInterfaceGuidelineData
    {
        /// <summary>
        /// May stay null; only the CodedTree getter objects, and only when a foreign member has to
        /// be forwarded.
        /// </summary>
        private ICodedTree m_CodedTree;
        private readonly IDataMemberResolverInternal m_DataMemberResolverInternal;
        private readonly bool m_DynamicParents;
        /// <summary>
        /// Flat list of coded members, built on first use by GetCodeds and reset to null when the
        /// interface changes.
        /// </summary>
        private IList<ICompileInterfaceMember> m_CodedMembers;
        /// <summary>
        /// Starts at MinValue, so the first query normally counts as an interface change and runs
        /// UpdateOnInterfaceChange.
        /// </summary>
        private DateTime m_InterfaceModification = DateTime.MinValue;
        private readonly IBlockTimeStamps m_TimeStamps;

        /// <summary>
        /// Rejects a null block, any IFDataBlock and a null resolver; codedTree may be null. The
        /// timestamp object is captured once, here.
        /// </summary>
        protected CodedInterfaceGuidelineBase(IDataMemberResolverInternal dataMemberResolverInternal, ICodedTree codedTree, IOfflineBlockBase block, bool dynamicParents = false)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            if (block is IFDataBlock)
            {
                throw new ArgumentException("DataBlocks are not supported for InterfaceGuidelines!");
            }

            if (dataMemberResolverInternal == null)
            {
                throw new ArgumentNullException(nameof(dataMemberResolverInternal));
            }

            Block = block;
            CodedTree = codedTree;
            m_DataMemberResolverInternal = dataMemberResolverInternal;
            m_DynamicParents = dynamicParents;
            m_TimeStamps = block.TimeStamps;
        }

        protected IOfflineBlockBase Block { get; }

        private ICodedTree CodedTree
        {
            get
            {
                if (m_CodedTree == null)
                {
                    throw new InvalidOperationException("Interface guidelines that do not belong to a coded tree can not navigate.");
                }

                return m_CodedTree;
            }
            set
            {
                m_CodedTree = value;
            }
        }

        /// <summary>
        /// Returns the current-section override if one exists, otherwise the original section,
        /// which may itself be overridden. For example, a member declared Static and overridden to
        /// Input returns Input.
        /// </summary>
        public Section GetSectionOf(IInterfaceMember dataMember)
        {
            this.CheckUpdateNecessary();

            if (this.TryUnwrapLocalDatamember(dataMember, out var compileDataMember))
            {
                // The key is the PickParentIfNeeded result, so with dynamic parents an array
                // element sees its parent's override.
                if (!this.m_SectionOverrideMap.TryGetValue(this.PickParentIfNeeded(compileDataMember), out var overriden))
                {
                    overriden = this.GetOriginalSectionOfUnchecked(compileDataMember);
                }
                return overriden;
            }

            // The out value is set even when the member is not local, and here it is the resolved
            // member of another block.
            return this.CodedTree.GetInstructionBlock(compileDataMember.Block).InterfaceGuideline.GetSectionOf(compileDataMember);
        }

        public Section GetOriginalSectionOf(IInterfaceMember dataMember)
        {
            this.CheckUpdateNecessary();
            if (this.TryUnwrapLocalDatamember(dataMember, out var compileDataMember))
            {
                return this.GetOriginalSectionOfUnchecked(compileDataMember);
            }
            return this.CodedTree.GetInstructionBlock(compileDataMember.Block).InterfaceGuideline.GetOriginalSectionOf(compileDataMember);
        }

        public abstract void OverrideSectionOf(IInterfaceMember dataMember, Section section);

        /// <summary>
        /// Pairs (current, original), e.g. (Static, Input) gives VStatStart. Any pair missing from
        /// the table, such as (Input, Static), gives Invalid. The variable named originalSection
        /// actually holds the current section.
        /// </summary>
        public VirtualSection GetVirtualSectionOf(IInterfaceMember dataMember)
        {
            var originalSection = this.GetSectionOf(dataMember);
            var section = this.GetOriginalSectionOf(dataMember);
            // Tuple compares by value, so a freshly built key finds the table entry.
            if (!s_VirtualSectionMap.TryGetValue(new Tuple<Section, Section>(originalSection, section), out var result))
            {
                result = VirtualSection.Invalid;
            }
            return result;
        }

        public InterfaceSection GetOriginalInterfaceSectionOf(IInterfaceMember dataMember)
        {
            this.CheckUpdateNecessary();

            if (this.TryUnwrapLocalDatamember(dataMember, out var compileDataMember))
            {
                return this.GetOriginalInterfaceSectionOfUnchecked(compileDataMember);
            }
            return this.CodedTree.GetInstructionBlock((IFBlock)compileDataMember.Block).InterfaceGuideline.GetOriginalInterfaceSectionOf(compileDataMember);
        }

        public bool IsSystemGlobal(IInterfaceMember dataMember)
        {
            this.CheckUpdateNecessary();
            if (this.TryUnwrapLocalDatamember(dataMember, out var compileDataMember))
            {
                // Local members are system global only if the SystemGlobal bit is set in
                // m_FlagsMap.
                return (this.GetInterfaceFlags(compileDataMember) & InterfaceFlags.SystemGlobal) == InterfaceFlags.SystemGlobal;
            }
            // A foreign member of a DB is never system global, and the && stops before the IFBlock
            // cast.
            return compileDataMember.Block.BlockType != BlockClass.DB &&
                this.CodedTree.GetInstructionBlock((IFBlock)compileDataMember.Block).InterfaceGuideline.IsSystemGlobal(compileDataMember);
        }

        public bool IsCoded(IInterfaceMember dataMember)
        {
            this.CheckUpdateNecessary();
            if (this.TryUnwrapLocalDatamember(dataMember, out var codeDataMember))
            {
                // Being coded depends only on the naming-convention check; no override affects it.
                return ParameternameConventions.IsCodedOnBlockInterface(codeDataMember);
            }
            return this.CodedTree.GetInstructionBlock((IFBlock)codeDataMember.Block).InterfaceGuideline.IsCoded(codeDataMember);
        }

        private bool Locked { get; set; }

        /// <summary>
        /// Once set, the lock is never cleared. Only derived code that calls CheckNotLocked
        /// enforces it.
        /// </summary>
        public void Lock()
        {
            this.Locked = true;
        }

        protected void CheckNotLocked()
        {
            if (this.Locked)
            {
                throw new FCompilerException(
                    $"The interface guideline {this.GetType().Name} for block {this.Block.Name} is already locked. Modifications are not possible anymore.");
            }
        }

        [Flags]
        protected enum InterfaceFlags
        {
            None = 0,
            SystemGlobal = 1
        }

        /// <summary>
        /// Up to date means the recorded time equals the block's current interface modification
        /// time.
        /// </summary>
        protected virtual bool IsInterfaceUpToDate
        {
            get { return this.m_InterfaceModification.Equals(this.m_TimeStamps.InterfaceModificationTime); }
        }

        protected void InternalOverrideSectionOf(ICompileInterfaceMember dataMember, Section section)
        {
            // GetCodeds caches results that depend on GetSectionOf, so any override clears those
            // results, even an ignored Undefined one.
            this.m_CodedMembersInSections.Clear(); // invalidate lookup map

            // Undefined neither stores nor removes an entry.
            if (section != Section.Undefined)
            {
                // Unwrap throws for members of another block, and each recursive child is
                // unwrapped again.
                dataMember = this.Unwrap(dataMember);
                this.m_SectionOverrideMap[dataMember] = section;
                if (!this.m_DynamicParents && dataMember.AreYouAAndNotB( DataMemberContext.Compound, DataMemberContext.Invisible))
                {
                    foreach (var child in dataMember.Children)
                    {
                        this.InternalOverrideSectionOf(child, section);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the current-section override, the member is used as the key without Unwrap. For
        /// example, (Output, UNKNOWN) stores Output in both maps, while (Undefined, UNKNOWN) stores
        /// nothing but still recurses.
        /// </summary>
        protected void InternalOverrideOriginalSectionOf(ICompileInterfaceMember dataMember, Section section, InterfaceSection interfaceSection)
        {
            this.m_CodedMembersInSections.Clear(); // invalidate lookup map

            if (interfaceSection == InterfaceSection.UNKNOWN)
            {
                interfaceSection = MapInterfaceSection(section);
            }

            if (section != Section.Undefined)
            {
                this.m_OriginalSectionOverrideMap[dataMember] = section;
            }

            if (interfaceSection != InterfaceSection.UNKNOWN)
            {
                this.m_OriginalInterfaceSectionOverrideMap[dataMember] = interfaceSection;
            }

            if (!this.m_DynamicParents && dataMember.AreYouAAndNotB(DataMemberContext.Compound, DataMemberContext.Invisible))
            {
                foreach (var child in dataMember.Children)
                {
                    // Children receive the interface section already mapped from section, not
                    // UNKNOWN again.
                    this.InternalOverrideOriginalSectionOf(child, section, interfaceSection);
                }
            }
        }

        private readonly IDictionary<ICompileInterfaceMember, Section> m_SectionOverrideMap =
            new Dictionary<ICompileInterfaceMember, Section>();

        private readonly IDictionary<ICompileInterfaceMember, Section> m_OriginalSectionOverrideMap =
            new Dictionary<ICompileInterfaceMember, Section>();

        private readonly IDictionary<ICompileInterfaceMember, InterfaceSection> m_OriginalInterfaceSectionOverrideMap =
            new Dictionary<ICompileInterfaceMember, InterfaceSection>();

        /// <summary>
        /// Per-section cache of read-only lists filled by GetCodeds.
        /// </summary>
        private readonly IDictionary<Section, IEnumerable<ICompileInterfaceMember>> m_CodedMembersInSections =
            new Dictionary<Section, IEnumerable<ICompileInterfaceMember>>();

        /// <summary>
        /// An interface change drops only the caches; section overrides and flags survive.
        /// </summary>
        private void CheckUpdateNecessary()
        {
            if (!this.IsInterfaceUpToDate)
            {
                this.m_CodedMembersInSections.Clear();
                this.m_CodedMembers = null;
                this.UpdateOnInterfaceChange();
            }
        }

        /// <summary>
        /// The base version only records the timestamp. If an override skips this without also
        /// overriding IsInterfaceUpToDate, every query counts as a change.
        /// </summary>
        protected virtual void UpdateOnInterfaceChange()
        {
            this.m_InterfaceModification = this.m_TimeStamps.InterfaceModificationTime;
        }

        /// <summary>
        /// m_FlagsMap and the per-section cache are left unchanged.
        /// </summary>
        protected void ClearOverrides()
        {
            this.m_SectionOverrideMap.Clear();
            this.m_OriginalSectionOverrideMap.Clear();
            this.m_OriginalInterfaceSectionOverrideMap.Clear();
        }

        /// <summary>
        /// Returns the coded members whose current section equals section. The flat list is built
        /// once, and each section's filtered result is cached until an override or an interface
        /// change.
        /// </summary>
        public IEnumerable<ICompileInterfaceMember> GetCodeds(Section section)
        {
            this.CheckUpdateNecessary();
            IEnumerable<ICompileInterfaceMember> result;
            if (!this.m_CodedMembersInSections.TryGetValue(section, out result))
            {
                if (this.m_CodedMembers == null)
                {
                    this.m_CodedMembers = this.GetCodeds(this.Block.CompileInterface.Children).ToList();
                }

                // ToList evaluates the filter now, so the cache holds a snapshot rather than a
                // deferred query.
                result = this.m_CodedMembers.Where(x => this.GetSectionOf(x) == section).ToList().AsReadOnly();
                this.m_CodedMembersInSections[section] = result;
            }
            return result;
        }

        /// <summary>
        /// Depth-first, parent before children. The subtree of a member that is not coded is
        /// skipped entirely, even if it has coded descendants.
        /// </summary>
        private IEnumerable<ICompileInterfaceMember> GetCodeds(IEnumerable<ICompileInterfaceMember> source)
        {
            foreach(var dataMember in source)
            {
                if(ParameternameConventions.IsCodedOnBlockInterface(dataMember))
                {
                    yield return dataMember;

                    foreach (var child in this.GetCodeds(dataMember.Children))
                    {
                        yield return child;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the original-section override, falling back to the member's declared Section.
        /// </summary>
        private Section GetOriginalSectionOfUnchecked(ICompileInterfaceMember dataMember)
        {
            if (!this.m_OriginalSectionOverrideMap.TryGetValue(this.PickParentIfNeeded(dataMember), out var overriden))
            {
                overriden = dataMember.Section;
            }

            return overriden;
        }

        private InterfaceSection GetOriginalInterfaceSectionOfUnchecked(ICompileInterfaceMember dataMember)
        {
            if (!this.m_OriginalInterfaceSectionOverrideMap.TryGetValue(this.PickParentIfNeeded(dataMember), out var overriden))
            {
                // Without an override the value is derived from the original section, e.g. Temp
                // becomes Temp and Undefined becomes UNKNOWN.
                overriden = this.MapInterfaceSection(this.GetOriginalSectionOfUnchecked(dataMember));
            }

            return overriden;
        }

        ///mapping tables that convert from the ambiguous Section to the InterfaceSection.
        private static readonly IDictionary<Tuple<Section, Section>, VirtualSection> s_VirtualSectionMap = new Dictionary<Tuple<Section, Section>, VirtualSection>
        {
            {new Tuple<Section, Section>(Section.Input, Section.Input), VirtualSection.Input},
            {new Tuple<Section, Section>(Section.Output, Section.Output), VirtualSection.Output},
            {new Tuple<Section, Section>(Section.Static, Section.Input), VirtualSection.VStatStart},
            {new Tuple<Section, Section>(Section.Static, Section.Output), VirtualSection.VStatEnd},
            {new Tuple<Section, Section>(Section.Static, Section.Static), VirtualSection.Static},
            {new Tuple<Section, Section>(Section.Temp, Section.Temp), VirtualSection.Temp},
        };

        private InterfaceSection MapInterfaceSection(Section section)
        {
            // Sections missing from the table, such as Undefined, map to UNKNOWN.
            if (!this.m_SectionToInterfaceSectionMap.TryGetValue(section, out var interfaceSection))
            {
                interfaceSection = InterfaceSection.UNKNOWN;
            }

            return interfaceSection;
        }

        private readonly Dictionary<Section, InterfaceSection> m_SectionToInterfaceSectionMap = new Dictionary<Section, InterfaceSection>
        {
            {Section.Input, InterfaceSection.Input},
            {Section.Output, InterfaceSection.Output},
            {Section.Static, InterfaceSection.Static},
            {Section.Temp, InterfaceSection.Temp},

        };

        /// <summary>
        /// Holds only non-None flags; SetInterfaceFlagsInternal removes an entry instead of storing
        /// None.
        /// </summary>
        protected readonly IDictionary<ICompileInterfaceMember, InterfaceFlags> m_FlagsMap = new Dictionary<ICompileInterfaceMember, InterfaceFlags>();

        protected InterfaceFlags GetInterfaceFlags(ICompileInterfaceMember dataMember)
        {
            InterfaceFlags flags;
            if (!this.m_FlagsMap.TryGetValue(this.PickParentIfNeeded(dataMember), out flags))
            {
                flags = InterfaceFlags.None;
            }
            return flags;
        }

        /// <summary>
        /// Compound members pass the flags to every child and also keep them themselves. This
        /// happens whatever the dynamic-parents setting, unlike the section overrides.
        /// </summary>
        protected void SetInterfaceFlagsInternal(ICompileInterfaceMember dataMember, InterfaceFlags flags)
        {
            if (dataMember.AreYouA(DataMemberContext.Compound))
            {
                foreach (var child in dataMember.Children)
                {
                    this.SetInterfaceFlagsInternal(child, flags);
                }
            }
            if (flags == InterfaceFlags.None)
            {
                this.m_FlagsMap.Remove(dataMember);
            }
            else
            {
                this.m_FlagsMap[dataMember] = flags;
            }
        }

        protected ICompileInterfaceMember Unwrap(IInterfaceMember dataMember)
        {
            // The resolved member must belong to this block, otherwise ArgumentOutOfRangeException
            // is thrown.
            var resolved = this.m_DataMemberResolverInternal.UnResolve<ICompileInterfaceMember, IInterfaceMember>(dataMember);
            if (!resolved.Block.Equals(this.Block))
            {
                throw new ArgumentOutOfRangeException(nameof(dataMember));
            }

            return resolved;
        }

        /// <summary>
        /// Always fills unresolved, and the result is true only for members of this block.
        /// </summary>
        private bool TryUnwrapLocalDatamember(IInterfaceMember dataMember, out ICompileInterfaceMember unresolved)
        {
            unresolved = this.m_DataMemberResolverInternal.UnResolve<ICompileInterfaceMember, IInterfaceMember>(dataMember);
            return unresolved.Block.Equals(this.Block);
        }

        private ICompileInterfaceMember PickParentIfNeeded(ICompileInterfaceMember dataMember)
        {
            // Climbs recursively while the member is a non-structure array element. An element of
            // an array of arrays climbs twice, and structure elements keep their own entry.
            return this.m_DynamicParents && dataMember.AreYouAAndNotB( DataMemberContext.ArrayElement, DataMemberContext.Structure ) ?
                this.PickParentIfNeeded(dataMember.Parent) : dataMember;
        }

        /// <summary>
        /// Copies only the current-section overrides, not original sections, interface sections or
        /// flags.
        /// </summary>
        public void CopyToStorage(IVirtualInterfaceStorage virtualInterfaceStorage)
        {
            if (virtualInterfaceStorage == null)
            {
                throw new ArgumentNullException(nameof(virtualInterfaceStorage));
            }

            foreach (var overrideEntry in this.m_SectionOverrideMap)
            {
                virtualInterfaceStorage.Add(overrideEntry.Key, overrideEntry.Value);
            }
        }

        public void LoadFromStorage(IVirtualInterfaceStorage virtualInterfaceStorage)
        {
            if (virtualInterfaceStorage == null)
            {
                throw new ArgumentNullException(nameof(virtualInterfaceStorage));
            }

            // Replays entries through the abstract OverrideSectionOf, so the derived class's rules
            // apply. Existing overrides are kept, and stored entries overwrite them.
            foreach (var virtualInterfacemember in virtualInterfaceStorage.InterfaceMembers)
            {
                this.OverrideSectionOf(virtualInterfacemember.Item1, virtualInterfacemember.Item2);
            }
        }
    }
}
