/*
 * Answers questions about a block's compile interface for signature calculation. It finds members
 * by position or by a path of names, and tells diagnosis members apart from others. A diagnosis
 * member is a standard member, an input or in-out variable, that the library know-how reports for
 * a block that can carry standard pins. Those members are left out of position counting, and
 * trying to put one into a signature throws. GetMemberDefinitionsByNames walks nested
 * multi-instance interfaces and emits one section-and-position definition per step. The
 * IsDiagnosisMember overloads match standard members either by name or by the connection node at
 * the member's parameter index.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    internal class BlockInterfaceAccessor : IBlockInterfaceAccessor
    {
        private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;
        /// <summary>
        /// Cache of standard member infos per block, filled by GetStandardMemberInfos from the
        /// library know-how.
        /// </summary>
        private readonly IDictionary<IFBlock, IEnumerable<IMemberInfo>> m_StandardMembers = new Dictionary<IFBlock, IEnumerable<IMemberInfo>>();

        public BlockInterfaceAccessor(ILibraryKnowHowPlus libraryKnowHowPlus)
        {
            if (libraryKnowHowPlus == null)
            {
                throw new System.ArgumentNullException("libraryKnowHowPlus");
            }
            m_LibraryKnowHowPlus = libraryKnowHowPlus;
        }

        /// <summary>
        /// interfacePos is zero-based and counts only non-diagnosis members of the section. For
        /// children [a, diag, b], position 1 returns b. Returns null when the section is absent or
        /// the position is past the last counted member.
        /// </summary>
        public ICompileInterfaceMember GetDataMemberByIndex(ICompileInterface compileInterface, BlockInterfaceSectionEnum blockInterfaceSectionEnum, int interfacePos)
        {
            Section section = GetSection(blockInterfaceSectionEnum);
            if (compileInterface.HasSection(section))
            {
                int index = 0;
                foreach (var interfaceMember in compileInterface.GetSection(section).Children)
                {
                    if (!IsDiagnosisMember(interfaceMember))
                    {
                        // The index advances only for counted members, so diagnosis members never
                        // take up a position.
                        if (index++ == interfacePos)
                        {
                            return interfaceMember;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Each name is resolved in the current interface, and its definition is appended.
        /// Resolution then continues in the nested interface of a multi-instance member. For names
        /// [A, B, C], where B is a UDT member, the result is A's position, B's position and then
        /// ("B.C", 0). If a member that is not multi-instance is followed by more names, the
        /// interface becomes null and the next round throws FunctionalSignatureException.
        /// </summary>
        public IEnumerable<InterfaceMemberDefinition> GetMemberDefinitionsByNames(ICompileInterface compileInterface, IList<string> memberNames)
        {
            IList<InterfaceMemberDefinition> fSigDefinitions = new List<InterfaceMemberDefinition>();
            for (int i = 0; i < memberNames.Count; i++)
            {
                var fSigDefinitionName = memberNames.ElementAt(i);
                if (compileInterface == null)
                {
                    throw new FunctionalSignatureException("Tried to evtalin member of a undefined blockinterface");
                }
                ICompileInterfaceMember member = compileInterface.GetCompileInterfaceMember(fSigDefinitionName);
                // A UDT or result member ends the walk, because names after it are parts of its
                // structure, not interface members.
                if (member.AreYouA(DataMemberContext.CaResultPlc) || member.AreYouA(DataMemberContext.CaInterfaceMemberUdt))
                {
                    GetInterfaceMemberPosition(member, fSigDefinitions);

                    // When the UDT member is the last name, there is no sub-path to add.
                    if (i >= memberNames.Count - 1)
                        break;
                    // The qualified name starts at index i, so it includes the UDT member's own
                    // name. Its definition always carries position 0.
                    var qualifiedUDTMemberName = GetQualifiedUDTMemberName(compileInterface.Block, memberNames, i);
                    fSigDefinitions.Add(InterfaceMemberDefinition.Create(qualifiedUDTMemberName, 0));
                    break;
                }

                // The returned nested interface becomes the lookup context for the next name; null
                // means no nesting.
                compileInterface = GetInterfaceMemberPosition(member, fSigDefinitions);
            }

            return fSigDefinitions;
        }

        /// <summary>
        /// True only if a Returns section exists, has a first child, and that child's operand type
        /// is not Void.
        /// </summary>
        public bool HasBlockReturnValueWithDataType(IOfflineBlockBase blockBase)
        {
            IFDataMember returnValueMember = blockBase.BlockInterface.HasReturns ? blockBase.BlockInterface.Returns.Children.FirstOrDefault() : null;
            return returnValueMember != null && returnValueMember.TypeData.OperandType != TypeClass.Void;
        }

        /// <summary>
        /// Only blocks that can carry standard pins and have known standard members are checked.
        /// currentNode counts as diagnosis when it is one of the section's connection nodes taken
        /// at the standard members' parameter indices.
        /// </summary>
        public bool IsDiagnosisMember(IOfflineBlockBase plainBlock, BlockInterfaceSectionEnum blockInterfaceSectionEnum, IFNode currentNode, IFNodeInfo fNode)
        {
            IFBlock block = plainBlock as IFBlock;
            if (block != null && BlockContainsPossibleStandardPins(block))
            {
                var standardMemberInfos = GetStandardMemberInfos(block);
                if (standardMemberInfos.Any())
                {
                    var connections = GetFilteredConnections(block, blockInterfaceSectionEnum, fNode, standardMemberInfos);
                    return connections.Contains(currentNode);
                }
            }
            return false;
        }

        /// <summary>
        /// A member whose block is not an IFBlock is never treated as diagnosis.
        /// </summary>
        private bool IsDiagnosisMember(ICompileInterfaceMember member)
        {
            var iBlockBase = member.Block as IFBlock;
            return iBlockBase != null && IsDiagnosisMember(iBlockBase, member.Name);
        }

        /// <summary>
        /// The name comparison here is exact and case-sensitive, unlike the case-insensitive lookup
        /// in GetParameterIndex.
        /// </summary>
        public bool IsDiagnosisMember(IFBlock block, string memberName)
        {
            return  BlockContainsPossibleStandardPins(block) && GetStandardMemberInfos(block).Any(t => t.Name == memberName);
        }

        /// <summary>
        /// True for a Standard-group block that is not an instance DB, and for a block whose
        /// extension is a plain library source block or plain library block. It is also true for an
        /// instance DB whose function block has one of those two extensions. It is false for every
        /// other block.
        /// </summary>
        private bool BlockContainsPossibleStandardPins(IFBlock block)
        {
            if (block.FBlockExtension.Group != Interface.FOM.FBlockExtensions.BlockGroup.Standard 
                || block is IFInstanceDataBlock)
            {
                if (!(block.FBlockExtension is Interface.FOM.FBlockExtensions.IFPlainLibrarySourceBlock)
                    && !(block.FBlockExtension is Interface.FOM.FBlockExtensions.IFPlainLibraryBlock))
                {
                    if (!(block is IFInstanceDataBlock) || !(((IFInstanceDataBlock)block).FunctionBlock.FBlockExtension
                        is Interface.FOM.FBlockExtensions.IFPlainLibrarySourceBlock))
                    {
                        return block is IFInstanceDataBlock && ((IFInstanceDataBlock)block).FunctionBlock.FBlockExtension
                            is Interface.FOM.FBlockExtensions.IFPlainLibraryBlock;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Joins memberNames from index p to the end with dots. For coded blocks each name loses
        /// its last two characters, the length of the "_C" tag. For example, Data_C and X_C become
        /// Data.X.
        /// </summary>
        private string GetQualifiedUDTMemberName(IOfflineBlockBase block, IList<string> memberNames, int p)
        {
            var isCodedBlock = IsCodedFBlock(block);
            var idString = new System.Text.StringBuilder();
            var first = true;
            for (var i = p; i < memberNames.Count; i++)
            {
                if (!first)
                    idString.Append(".");
                string attributeString = memberNames.ElementAt(i);
                if (isCodedBlock)
                {
                    var cUdtString = "_C";
                    var tagLength = cUdtString.Length;
                    attributeString = attributeString.Remove(attributeString.Length - tagLength, tagLength);
                }
                idString.Append(attributeString);
                first = false;
            }
            return idString.ToString();
        }

        /// <summary>
        /// Throws for diagnosis members so they can never enter a signature. Otherwise it appends a
        /// one-based position, so LocalPosition 0 becomes 1. It returns the nested compile
        /// interface only for multi-instance members.
        /// </summary>
        private ICompileInterface GetInterfaceMemberPosition(ICompileInterfaceMember member, IList<InterfaceMemberDefinition> definitions)
        {
            if (IsDiagnosisMember(member))
            {
                throw new FunctionalSignatureCalculationException(
                    string.Format("The member {0} is a diagnosis member but wanted to be integrated in the functional siganture {1}.", 
                                   member.Name, member.Block.Name));
            }

            uint localPosition = member.LocalPosition;
            string sectionString = member.Section.ToString();
            // Output positions of a function with a non-void return value are shifted up by one
            // more. An Output member at LocalPosition 0 of such a function is recorded as 2.
            if ((member.Section == Section.Output) && (member.Block is IFFunction) && HasBlockReturnValueWithDataType(member.Block))
            {
                    localPosition += 1;
            }

            // Return members are reported under the Output section name.
            if (member.Section == Section.Return)
            {
                sectionString = Section.Output.ToString();
            }
            definitions.Add(InterfaceMemberDefinition.Create(sectionString, localPosition + 1));
            if (member.AreYouA(Interface.FOM.DataMemberContext.FMultiInstanceType))
            {
                return member.MultiInstanceBlock.CompileInterface;
            }
            return null;
        }

        private bool IsCodedFBlock(IOfflineBlockBase blockBase)
        {
            var fBlock = blockBase as IFBlock;
            return fBlock != null && fBlock.FBlockExtension is Interface.FOM.FBlockExtensions.IFCodedBlock;
        }

        /// <summary>
        /// Sections with no mapping give None, which HasSection is then asked
        /// about.
        /// </summary>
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
                    return Section.None;
            }
        }

        /// <summary>
        /// Finds the member by a case-insensitive, culture-invariant name match over all children,
        /// and the last match wins. It throws InvalidOperationException when no child matches. The
        /// result is the count of members before it in its own section, so z in [x, y, z] gives 2.
        /// </summary>
        private int GetParameterIndex(string memberName, ICompileInterface compileInterface)
        {
            ICompileInterfaceMember memberCompileInterfaceMember = null;
            foreach (var parameter in compileInterface.Children)
            {
                if (parameter.Name.ToUpper(System.Globalization.CultureInfo.InvariantCulture).Equals(memberName.ToUpper(System.Globalization.CultureInfo.InvariantCulture)))
                {
                    memberCompileInterfaceMember = parameter;
                }
            }

            if (memberCompileInterfaceMember == null)
            {
                throw new System.InvalidOperationException();
            }

            return compileInterface.GetSection(memberCompileInterfaceMember.Section).Children.TakeWhile(t => !t.Equals(memberCompileInterfaceMember)).Count();
        }

        /// <summary>
        /// For each standard member of the requested section, takes the connection node at that
        /// member's parameter index. Only Input, Output and InOut pick a connection list.
        /// </summary>
        private IEnumerable<IFNode> GetFilteredConnections(IFBlock plainBlock, BlockInterfaceSectionEnum blockInterfaceSectionEnum, IFNodeInfo fNode, IEnumerable<IMemberInfo> memberInfos)
        {
            // The query is deferred, so parameter indices are computed only when the loop below
            // enumerates them.
            var parameterIndices = memberInfos.Where(m => InterfaceSectionsEqual(blockInterfaceSectionEnum, m)).Select(t => GetParameterIndex(t.Name, plainBlock.CompileInterface));
            IEnumerable<IFNode> nodes = new System.ComponentModel.BindingList<IFNode>();

            switch (blockInterfaceSectionEnum)
            {
                case BlockInterfaceSectionEnum.Input:
                    nodes = fNode.Connections.Inputs;
                    break;

                case BlockInterfaceSectionEnum.Output:
                    nodes = fNode.Connections.Outputs;
                    break;

                case BlockInterfaceSectionEnum.InOut:
                    // In-out members of CPU communication blocks are looked up among the node's
                    // input connections instead of its in-out connections.
                    if (plainBlock.FBlockExtension is Interface.FOM.FBlockExtensions.IFCpuComBlock)
                    {
                        nodes = fNode.Connections.Inputs;
                    }
                    else
                    {
                        nodes = fNode.Connections.InOuts;
                    }
                    break;
            }

            var resultNodes = new List<IFNode>();
            foreach (var index in parameterIndices)
            {
                resultNodes.Add(nodes.ElementAt(index));
            }

            return resultNodes;
        }

        /// <summary>
        /// Keeps only input and in-out members of the library element info and stores them per
        /// block. A block without library element info is never cached.
        /// </summary>
        private IEnumerable<IMemberInfo> GetStandardMemberInfos(IFBlock plainBlock)
        {
            if (!m_StandardMembers.ContainsKey(plainBlock))
            {
                ILibElementInfo info;
                if (m_LibraryKnowHowPlus.TryGetLibElementInfo(plainBlock, out info, false))
                {
                    m_StandardMembers[plainBlock] = info.MemberInfos
                        .Where(MemberTypesEqual)
                        .ToList();
                }
                return new List<IMemberInfo>();
            }
            return m_StandardMembers[plainBlock];
        }

        private bool MemberTypesEqual(IMemberInfo memberInfo)
        {
            return memberInfo.MemberType == MemberTypeEnum.Inputvar || memberInfo.MemberType == MemberTypeEnum.Inoutvar;
        }

        /// <summary>
        /// Compares enum names case-insensitively, so a member section named Input matches
        /// BlockInterfaceSectionEnum.Input.
        /// </summary>
        private bool InterfaceSectionsEqual(BlockInterfaceSectionEnum blockInterfaceSectionEnum, IMemberInfo memberInfo)
        {
            return memberInfo.Section.ToString().ToUpper(System.Globalization.CultureInfo.InvariantCulture) == blockInterfaceSectionEnum.ToString().ToUpper(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
