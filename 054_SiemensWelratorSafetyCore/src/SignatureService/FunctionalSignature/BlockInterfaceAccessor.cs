/*
 * Translates between the compile-interface members of safety blocks and the section names and
 * positions used in functional signatures. It also decides whether a member or a call connection
 * belongs to a library block's diagnosis (ignore) members or store members.
 * GetMemberDefinitionsByNames walks a member-name path, descends into multi-instance interfaces,
 * and emits one section/position pair per step, ending with a dotted name when it reaches a UDT
 * member. The diagnosis and store checks fetch the block's member infos from the library know-how
 * once per block and member kind and cache them. They then turn each matching member into its
 * index within its section and test whether the given node is the call connection at that index.
 * Diagnosis members are skipped when positions are counted and rejected when definitions are
 * built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.BlockInterface.Entities;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;


namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    internal class BlockInterfaceAccessor : IBlockInterfaceAccessor
    {
        private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;
        /// <summary>
        /// Cache keyed by block and then by member kind, filled lazily by GetSpecialMemberInfos and
        /// never cleared; blocks are matched by the dictionary's default equality for IFBlock.
        /// </summary>
        private readonly IDictionary<IFBlock, IDictionary<SpecialMemberType, IEnumerable<IMemberInfo>>>
            m_SpecialMembers = new Dictionary<IFBlock, IDictionary<SpecialMemberType, IEnumerable<IMemberInfo>>>();

        private readonly IDictionary<Section, BlockInterfaceSectionEnum> m_Section2SectionEnum =
            new Dictionary<Section, BlockInterfaceSectionEnum>
            {
                { Section.Input, BlockInterfaceSectionEnum.Input },
                { Section.Output, BlockInterfaceSectionEnum.Output },
                { Section.InOut, BlockInterfaceSectionEnum.InOut },
                { Section.Return, BlockInterfaceSectionEnum.Return },
                { Section.Static, BlockInterfaceSectionEnum.Static },
                { Section.Temp, BlockInterfaceSectionEnum.Temp }
            };

        /// <summary>
        /// Lists which know-how member types count as each special kind; only these two kinds are
        /// keys, so MemberTypesEqual throws KeyNotFoundException for any other kind.
        /// </summary>
        private readonly IDictionary<SpecialMemberType, IEnumerable<MemberTypeEnum>> m_SpecialMemberTypes2MemberTypeEnum =
            new Dictionary<SpecialMemberType, IEnumerable<MemberTypeEnum>>
            {
                {
                    SpecialMemberType.StandardIgnoreMembers,
                    new List<MemberTypeEnum> { MemberTypeEnum.IgnoreVariable }
                },
                {
                    SpecialMemberType.StandardStoreMembers,
                    new List<MemberTypeEnum> { MemberTypeEnum.StoreVariable }
                }
            };

        public BlockInterfaceAccessor(ILibraryKnowHowPlus libraryKnowHowPlus)
        {
            if (libraryKnowHowPlus == null)
            {
                throw new ArgumentNullException("libraryKnowHowPlus");
            }

            m_LibraryKnowHowPlus = libraryKnowHowPlus;
        }

        /// <summary>
        /// Returns the member at interfacePos counting only the section's non-diagnosis members, so
        /// positions match the signature's view; e.g. children [diag D, X, Y] with interfacePos 1
        /// give Y. Returns null when the section is absent or the position lies past the last
        /// counted member.
        /// </summary>
        public ICompileInterfaceMember GetDataMemberByIndex(ICompileInterface compileInterface,
            BlockInterfaceSectionEnum blockInterfaceSectionEnum, int interfacePos)
        {
            Section section = GetSection(blockInterfaceSectionEnum);

            // if the section doesn't exist, we don't have the member...
            if (compileInterface.HasSection(section))
            {
                int actualPos = 0;

                foreach (ICompileInterfaceMember member in compileInterface.GetSection(section).Children)
                {
                    // don't regard diagnostic members
                    if (IsDiagnosisMember(member))
                    {
                        continue;
                    }

                    // The post-increment compares before counting, so interfacePos is zero-based.
                    if (actualPos++ == interfacePos)
                    {
                        return member;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Resolves a path of names, e.g. ["Inst","Udt","Field"] where Inst is a multi-instance
        /// member and Udt a UDT member, into (Inst section, position), (Udt section, position) and
        /// ("Udt.Field", 0); each step searches the interface returned by the previous step.
        /// </summary>
        public IEnumerable<InterfaceMemberDefinition> GetMemberDefinitionsByNames(ICompileInterface compileInterface,
            IList<string> memberNames)
        {
            IList<InterfaceMemberDefinition> interfaceMemberDefinition = new List<InterfaceMemberDefinition>();

            for (int i = 0; i < memberNames.Count; i++)
            {
                string memberName = memberNames.ElementAt(i);

                // compileInterface is null when the caller passed null or when the previous step
                // was not a multi-instance member, so a path that continues past such a member
                // throws here.
                if (compileInterface == null)
                {
                    throw new FunctionalSignatureException(
                        "Tried to evtalin member of a undefined blockinterface");
                }

                var member = compileInterface.GetCompileInterfaceMember(memberName);

                if (member.AreYouA(DataMemberContext.UDTSimpleMember) || member.AreYouA(DataMemberContext.UDTStructMember))
                {
                    GetInterfaceMemberPosition(member, interfaceMemberDefinition);

                    // A UDT member that ends the path contributes only its section and position.
                    if (i >= memberNames.Count - 1)
                    {
                        break;
                    }

                    // The qualified name starts at the UDT member itself and joins every remaining
                    // name, so the loop ends after this step.
                    string qualifiedUDTMemberName = this.GetQualifiedUDTMemberName(compileInterface.Block, memberNames, i);

                    // In case of the udt, the second (2) parameter is always 0
                    interfaceMemberDefinition.Add(InterfaceMemberDefinition.Create(data1: qualifiedUDTMemberName,
                        data2: 0));
                    break;
                }
                else
                {
                    // A non-UDT step returns the multi-instance interface to search next, or null,
                    // which makes a further iteration throw above.
                    compileInterface = GetInterfaceMemberPosition(member, interfaceMemberDefinition);
                }
            }

            return interfaceMemberDefinition;
        }

        /// <summary>
        /// True only when the block has a return section whose first child has a type other than
        /// Void.
        /// </summary>
        public bool HasBlockReturnValueWithDataType(IOfflineBlockBase blockBase)
        {
            var returnMember = blockBase.BlockInterface.HasReturns? blockBase.BlockInterface.Returns.Children.FirstOrDefault() 
                : null;
            return returnMember != null && returnMember.TypeData.OperandType != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Void;
        }

        /// <summary>
        /// Diagnosis check for a call connection: only blocks whose extension is a library block
        /// qualify, and the node must be the connection bound to one of the block's ignore members
        /// in the given section.
        /// </summary>
        public bool IsDiagnosisMember(IOfflineBlockBase plainBlock, BlockInterfaceSectionEnum blockInterfaceSectionEnum,
            IFNode currentNode, IFNodeInfo fNode)
        {
            var plainFBlock = plainBlock as IFBlock;
            return plainFBlock != null && plainFBlock.HasBlockExtension && 
                plainFBlock.FBlockExtension is IFLibraryBlock && 
                this.CheckIsSpecialLibBlockMember(plainFBlock, blockInterfaceSectionEnum, currentNode, fNode, SpecialMemberType.StandardIgnoreMembers);
        }

        /// <summary>
        /// Works like the diagnosis check but looks at store members and also requires the block to
        /// be in the FLib group.
        /// </summary>
        public bool IsSpecialLibBlockMember(IOfflineBlockBase plainBlock,
            BlockInterfaceSectionEnum blockInterfaceSectionEnum,
            IFNode currentNode, IFNodeInfo fNode)
        {
            var plainFBlock = plainBlock as IFBlock;
            if (plainFBlock != null && plainFBlock.HasBlockExtension)
            {
                IFBlockExtension blockExtension = plainFBlock.FBlockExtension;
                if (blockExtension is IFLibraryBlock && blockExtension.Group == BlockGroup.FLib)
                {
                    return this.CheckIsSpecialLibBlockMember(plainFBlock, blockInterfaceSectionEnum, currentNode,
                        fNode, SpecialMemberType.StandardStoreMembers);
                }
            }

            return false;
        }

        /// <summary>
        /// Returns false both when the block has no members of this kind and when the node is not
        /// connected to any of them.
        /// </summary>
        private bool CheckIsSpecialLibBlockMember(IFBlock plainFBlock,
            BlockInterfaceSectionEnum blockInterfaceSectionEnum, IFNode currentNode,
            IFNodeInfo fNode, SpecialMemberType specialMemberType)
        {
            bool isSpecialLibBlockMember;
            if (CheckNodeIsConnectedToSpecialMember(blockInterfaceSectionEnum, currentNode, fNode, plainFBlock, specialMemberType,
                out isSpecialLibBlockMember))
            {
                return isSpecialLibBlockMember;
            }

            return false;
        }

        /// <summary>
        /// The return value says whether the block has any members of the kind; the out flag is
        /// computed from the filtered connections only in that case.
        /// </summary>
        private bool CheckNodeIsConnectedToSpecialMember(
            BlockInterfaceSectionEnum blockInterfaceSectionEnum, IFNode currentNode, IFNodeInfo fNode,
            IFBlock plainFBlock, SpecialMemberType specialMemberType, out bool isSpecialLibBlockMember)
        {
            IEnumerable<IMemberInfo> memberInfos = GetSpecialMemberInfos(plainFBlock, specialMemberType);
            isSpecialLibBlockMember = false;
            if (memberInfos.Any())
            {
                IEnumerable<IFNode> filteredConnections = GetFilteredConnections(plainFBlock, blockInterfaceSectionEnum,
                    fNode, memberInfos);
                isSpecialLibBlockMember = filteredConnections.Contains(currentNode);
                return true;
            }

            return false;
        }

        /// <summary>
        /// True for the FLib and FPlugin groups, for plain library extensions, and for instance
        /// data blocks whose function block has a plain library extension.
        /// </summary>
        public bool CanHaveDiagnosisMember(IFBlock block)
        {
            IFBlockExtension blockExtension = block.FBlockExtension;
            if (blockExtension.Group == BlockGroup.FLib || blockExtension.Group == BlockGroup.FPlugin)
            {
                return true;
            }

            if (blockExtension is IFPlainLibraryBlock)
            {
                return true;
            }

            var iDataBlock = block as IFInstanceDataBlock;
            if (iDataBlock != null)
            {
                if (iDataBlock.FunctionBlock.FBlockExtension is IFPlainLibraryBlock)
                {
                    return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// The name comparison here is exact and case-sensitive, while GetParameterIndex matches
        /// names while ignoring case.
        /// </summary>
        public bool IsDiagnosisMember(IFBlock block, string memberName)
        {
            return this.CanHaveDiagnosisMember(block) &&
                   this.GetSpecialMemberInfos(block, SpecialMemberType.StandardIgnoreMembers).Any(t => t.Name == memberName);
        }

        private bool IsDiagnosisMember(ICompileInterfaceMember member)
        {
            IFBlock block = member.Block as IFBlock;
            return block != null && IsDiagnosisMember(block, member.Name);
        }

        /// <summary>
        /// Joins memberNames from index p to the end with dots. For coded blocks each name first
        /// loses its last two characters (the length of "_C"), so ["U_C","V_C"] gives "U.V". A name
        /// shorter than two characters makes Remove throw ArgumentOutOfRangeException.
        /// </summary>
        private string GetQualifiedUDTMemberName(IOfflineBlockBase block, IList<string> memberNames, int p)
        {
            bool isCodedBlock = IsCodedFBlock(block);

            StringBuilder qualifiedUdtMemberNameBuilder = new StringBuilder();
            bool isFirstRun = true;

            for (int i = p; i < memberNames.Count; i++)
            {
                if (!isFirstRun)
                {
                    qualifiedUdtMemberNameBuilder.Append(".");
                }

                string memberName = memberNames.ElementAt(i);
                if (isCodedBlock)
                {
                    int lengthOfSplitChar = "_C".Length;
                    memberName = memberName.Remove(memberName.Length - lengthOfSplitChar, lengthOfSplitChar);
                }

                qualifiedUdtMemberNameBuilder.Append(memberName);

                isFirstRun = false;
            }

            return qualifiedUdtMemberNameBuilder.ToString();
        }

        /// <summary>
        /// Appends the member's section name and one-based position, and returns the multi-instance
        /// block's interface for the next path step, or null for any other member. Diagnosis
        /// members must not enter a signature, so they throw
        /// FunctionalSignatureCalculationException.
        /// </summary>
        private ICompileInterface GetInterfaceMemberPosition(ICompileInterfaceMember member, IList<InterfaceMemberDefinition> definitions)
        {
            if (this.IsDiagnosisMember(member))
            {
                throw new FunctionalSignatureCalculationException(
                    "The member " + member.Name + " is a diagnosis member but wanted to be integrated in the functional siganture " +
                    member.Block.Name + ".");
            }

            uint index = member.LocalPosition;
            string section = member.Section.ToString();

            // Offset of the first parameter in the O-section 
            // Because ReturnValue will be mapped in the functional signatue to O[0]
            // instead of O[255] as usual for offset-caluclations.
            if (member.Section == Section.Output && member.Block is IFFunction && HasBlockReturnValueWithDataType(member.Block))
            {
                // For a function with a typed return, the return value takes the first output
                // slot, so an output with LocalPosition 0 is recorded as Output 2.
                index++;
            }

            if (member.Section == Section.Return)
            {
                // Return members are recorded under the Output section name, as slot 1 when their
                // LocalPosition is 0.
                section = Section.Output.ToString();
            }

            definitions.Add(InterfaceMemberDefinition.Create(data1: section, data2: index + 1));

            if (member.AreYouA(DataMemberContext.MultiInstanceMember))
            {
                return member.MultiInstanceBlock.CompileInterface;
            }

            return null;
        }

        private bool IsCodedFBlock(IOfflineBlockBase blockBase)
        {
            var fBlock = blockBase as IFBlock;
            return fBlock != null && fBlock.FBlockExtension is IFCodedBlock;
        }

        private Section GetSection(BlockInterfaceSectionEnum blockInterfaceSectionEnum)
        {
            switch (blockInterfaceSectionEnum)
            {
                case BlockInterfaceSectionEnum.Input:
                    return Section.Input;
                case BlockInterfaceSectionEnum.Output:
                    return Section.Output;
                case BlockInterfaceSectionEnum.InOut:
                    return Section.InOut;
                case BlockInterfaceSectionEnum.Static:
                    return Section.Static;
                case BlockInterfaceSectionEnum.Temp:
                    return Section.Temp;
                case BlockInterfaceSectionEnum.Return:
                    return Section.Return;
                default:
                    return Section.NoSection;
            }
        }

        public BlockInterfaceSectionEnum GetBlockInterfaceSectionEnum(Section section)
        {
            if (m_Section2SectionEnum.ContainsKey(section))
            {
                return m_Section2SectionEnum[section];
            }

            throw new FunctionalSignatureException(
                string.Format("Unknown section {0} was requested to convert to sectionEnum.", section));
        }

        /// <summary>
        /// Finds the member by case-insensitive name among all interface children, where the last
        /// match wins, and returns how many members precede it in its own section. Unlike in
        /// GetDataMemberByIndex, diagnosis members are counted here. Throws
        /// InvalidOperationException when no name matches.
        /// </summary>
        private int GetParameterIndex(string memberName, ICompileInterface compileInterface)
        {
            ICompileInterfaceMember memberForName = null;
            foreach (ICompileInterfaceMember interfaceMember in compileInterface.Children)
            {
                if (interfaceMember.Name.ToUpper(CultureInfo.InvariantCulture)
                    .Equals(memberName.ToUpper(CultureInfo.InvariantCulture)))
                {
                    memberForName = interfaceMember;
                }
            }

            if (memberForName == null)
            {
                throw new InvalidOperationException();
            }

            return
                compileInterface.GetSection(memberForName.Section)
                    .Children
                    .TakeWhile(t => !t.Equals(memberForName))
                    .Count();
        }

        /// <summary>
        /// Maps each special member of the requested section to the call connection at its
        /// parameter index and returns those nodes in member-info order.
        /// </summary>
        private IEnumerable<IFNode> GetFilteredConnections(IFBlock plainBlock,
            BlockInterfaceSectionEnum blockInterfaceSectionEnum, IFNodeInfo fNode, IEnumerable<IMemberInfo> memberInfos)
        {
            // An enable input comes first among the input connections, so input indices shift by
            // one; e.g. parameter index 2 on a call with EN reads connection 3.
            int offsetEnableInput =
                blockInterfaceSectionEnum == BlockInterfaceSectionEnum.Input && fNode.CallHasEn ? 1 : 0;
            // This query is lazy: GetParameterIndex runs only when the loop below enumerates it,
            // once per matching member.
            IEnumerable<int> indices = memberInfos.Where(m => InterfaceSectionsEqual(blockInterfaceSectionEnum, m))
                .Select(t => this.GetParameterIndex(t.Name, plainBlock.CompileInterface));

            // preinitialize with BindingList to prevent exception if connections are null.
            IEnumerable<IFNode> connections = new BindingList<IFNode>();
            // The Static, Temp and Return sections keep the empty list.
            switch (blockInterfaceSectionEnum)
            {
                case BlockInterfaceSectionEnum.Input:
                    connections = fNode.Connections.Inputs;
                    break;
                case BlockInterfaceSectionEnum.Output:
                    connections = fNode.Connections.Outputs;
                    break;
                case BlockInterfaceSectionEnum.InOut:
                    // For CPU communication blocks, InOut members are looked up among the input
                    // connections.
                    if (plainBlock.FBlockExtension is IFCpuComBlock)
                    {
                        connections = fNode.Connections.Inputs;
                    }
                    else
                    {
                        connections = fNode.Connections.InOuts;
                    }
                    break;
            }

            List<IFNode> filteredConnections = new List<IFNode>();
            foreach (int index in indices)
            {
                // ElementAt throws ArgumentOutOfRangeException when the shifted index reaches past
                // the connection count.
                filteredConnections.Add(connections.ElementAt(index + offsetEnableInput));
            }

            return filteredConnections;
        }

        /// <summary>
        /// Loads the block's member infos from the library know-how only on the first request per
        /// block and kind; ToList stores the filtered result so later calls reuse it.
        /// </summary>
        private IEnumerable<IMemberInfo> GetSpecialMemberInfos(IFBlock plainBlock,
            SpecialMemberType specialMemberType)
        {
            if (!m_SpecialMembers.ContainsKey(plainBlock))
            {
                m_SpecialMembers.Add(plainBlock, new Dictionary<SpecialMemberType, IEnumerable<IMemberInfo>>());
            }

            if (!(m_SpecialMembers[plainBlock].ContainsKey(specialMemberType)))
            {
                IMemberInfos memberInfos =
                    m_LibraryKnowHowPlus.BlockInterfaceMemberInformations.GetMemberInfosFor(plainBlock);
                m_SpecialMembers[plainBlock][specialMemberType] =
                    memberInfos.Where(t => MemberTypesEqual(t, specialMemberType))
                               .ToList();
            }

            return m_SpecialMembers[plainBlock][specialMemberType];
        }

        private bool MemberTypesEqual(IMemberInfo memberInfo, SpecialMemberType specialMemberType)
        {
            return m_SpecialMemberTypes2MemberTypeEnum[specialMemberType].Contains(memberInfo.MemberType);
        }

        /// <summary>
        /// Compares names across two different enum types while ignoring case, so a member info's
        /// section must carry the same name as the BlockInterfaceSectionEnum value.
        /// </summary>
        private bool InterfaceSectionsEqual(BlockInterfaceSectionEnum blockInterfaceSectionEnum, IMemberInfo memberInfo)
        {
            return
                memberInfo.Section.ToString()
                    .ToUpper(CultureInfo.InvariantCulture)
                    .Equals(blockInterfaceSectionEnum.ToString().ToUpper(CultureInfo.InvariantCulture));
        }
    }
}
