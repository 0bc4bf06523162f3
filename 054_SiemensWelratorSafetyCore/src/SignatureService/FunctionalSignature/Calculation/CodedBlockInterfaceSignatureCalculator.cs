/*
 * Computes the interface signature CRC of a block that may have a coded counterpart, and maps each
 * plain interface member to its coded member and that member's position.
 * CalculateInterfaceSignature picks the plain block and, where one exists, the coded block, then
 * starts the inherited calculation with a relevancy checker. The other public members read
 * m_PlainBlock and m_CodedBlock, so their results depend on CalculateInterfaceSignature having set
 * them first. A coded member is found by deriving a name with a _C suffix from the plain name.
 * Child positions and the function blocks of instance DBs are cached per calculator instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.BlockInterface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal class CodedBlockInterfaceSignatureCalculator : BaseBlockInterfaceSignatureCalculator, IBlockInterfaceSignatureCalculatorInternalCoded, IBisChildrenLookup
    {
        /// <summary>
        /// Source of block evaluables for the value database lookup in TryGetValueFromDataBase;
        /// Dispose sets it to null.
        /// </summary>
        private ICodedTree m_CodedTree;
        /// <summary>
        /// Cache filled by GetFunctionBlockFor, so each instance DB's FunctionBlock is read only
        /// once.
        /// </summary>
        private readonly IDictionary<IFInstanceDataBlock, IFBlock> m_AlreadyFoundFBsForIDBs;
        private bool m_Disposed;
        /// <summary>
        /// Group 1 takes everything before the last bracket pair, including an optional leading
        /// quote, and group 2 takes that bracket with its digits or star. Because the match is
        /// greedy, "A[1][2]" gives group 1 "A[1]" and group 2 "[2]".
        /// </summary>
        private const string RegexArray = "(\\\"?[\\w\\W]+)(\\[\\s*[\\d|\\*]+\\s*\\])";
        /// <summary>
        /// Maps each parent member to a lookup from child name to the child and its computed
        /// position. GetMemberChildDictionary builds each entry once, and entries are never
        /// removed.
        /// </summary>
        private readonly IDictionary<ICompileInterfaceMember, IDictionary<string, Tuple<ICompileInterfaceMember, int>>> m_MemberChildDictionary = new Dictionary<ICompileInterfaceMember, IDictionary<string, Tuple<ICompileInterfaceMember, int>>>();
        public CodedBlockInterfaceSignatureCalculator(IBlockInterfaceSignatureCalculatorFactory blockInterfaceSignatureCalculatorFactory, IDataMemberResolver dataMemberResolver, IDataMemberConverter dataMemberConverter, IFSignatureFactory signatureFactory, ICodedTree codedTree, IInterfaceMemberDescriptionBuild interfaceMemberDescriptionBuild)
        : base(blockInterfaceSignatureCalculatorFactory, dataMemberConverter, signatureFactory, dataMemberResolver, interfaceMemberDescriptionBuild)
        {
            m_CodedTree = codedTree ?? throw new ArgumentNullException("codedTree");
            m_AlreadyFoundFBsForIDBs = new Dictionary<IFInstanceDataBlock, IFBlock>();
        }

        /// <summary>
        /// Sets the plain block, and the coded block where one is paired, then runs the inherited
        /// calculation and returns the finished CRC. Where no plain counterpart applies, the block
        /// serves as its own plain block and m_CodedBlock is left unchanged.
        /// </summary>
        public override IFSignatureValue CalculateInterfaceSignature(IFSignatureCrc crcCalculator, IFBlock block, FSignatureTypeGroup fSignatureTypeGroup)
        {
            IFBlockExtension fBlockExtension = block.FBlockExtension;
            IFCodedSystemDb ifCodedSystemDb = fBlockExtension as IFCodedSystemDb;
            IFInstanceDataBlock ifInstanceDataBlock = block as IFInstanceDataBlock;
            // Instance DBs that have a function block take the IDB path, which passes the plain
            // block as both block arguments of the relevancy checker.
            if (ifInstanceDataBlock != null && ifInstanceDataBlock.HasFunctionBlock)
            {
                IFBlockExtension functionBlockExtension = GetFunctionBlockFor(ifInstanceDataBlock).FBlockExtension;
                // The IDB's own plain counterpart is used only when its function block is a coded
                // system block or a coded library block.
                if (functionBlockExtension is IFCodedSystemBlock || functionBlockExtension is IFCodedLibraryBlock)
                {
                    IFCodedSystemInstanceDb ifCodedSystemInstanceDb = fBlockExtension as IFCodedSystemInstanceDb;
                    if (ifCodedSystemInstanceDb != null && ifCodedSystemInstanceDb.HasPlainBlock)
                    {
                        m_PlainBlock = ifCodedSystemInstanceDb.PlainBlock.DataBlock;
                        m_CodedBlock = block;
                    }
                }
                // Falls back to the block itself when no plain counterpart has been set.
                if (m_PlainBlock == null)
                {
                    m_PlainBlock = block;
                }
                CheckForDataAndCalculateForIdb(block.Name, ref crcCalculator, BlockInterfaceSignatureCalculatorFactory.GetInterfaceMemberRelevancyChecker(fSignatureTypeGroup, m_PlainBlock, m_PlainBlock), fSignatureTypeGroup);
            }
            else if (ifCodedSystemDb != null)
            {
                if (ifCodedSystemDb.HasPlainBlock)
                {
                    m_PlainBlock = ifCodedSystemDb.PlainBlock.DataBlock;
                    m_CodedBlock = block;
                }
                else
                {
                    m_PlainBlock = block;
                }
                // The checker gets the plain block as its third argument only when a coded block
                // is paired; otherwise that argument is null.
                CheckForDataAndCalculateAssignedOnly(block.Name, ref crcCalculator, BlockInterfaceSignatureCalculatorFactory.GetInterfaceMemberRelevancyChecker(fSignatureTypeGroup, m_PlainBlock, (m_CodedBlock != null) ? m_PlainBlock : null), fSignatureTypeGroup);
            }
            else
            {
                IFCodedSystemBlock ifCodedSystemBlock = fBlockExtension as IFCodedSystemBlock;
                if (ifCodedSystemBlock != null && ifCodedSystemBlock.HasPlainBlock)
                {
                    m_PlainBlock = ifCodedSystemBlock.PlainBlock.FBlock;
                    m_CodedBlock = block;
                }
                if (m_PlainBlock == null)
                {
                    m_PlainBlock = block;
                }
                CheckForDataAndCalculateAssignedOnly(block.Name, ref crcCalculator, BlockInterfaceSignatureCalculatorFactory.GetInterfaceMemberRelevancyChecker(fSignatureTypeGroup, m_PlainBlock, (m_CodedBlock != null) ? m_PlainBlock : null), fSignatureTypeGroup);
            }
            return crcCalculator.CalcFuncSigCRC_End(false);
        }

        /// <summary>
        /// Returns the position of the coded counterpart, or -1 when there is no coded block or no
        /// coded member.
        /// </summary>
        public int GetPosition(IBisCalculationData bisCalculationData)
        {
            return GetPositionFromCoded(bisCalculationData);
        }

        /// <summary>
        /// Resolves a child through the cached position dictionary. An unknown name throws
        /// FunctionalSignatureException rather than returning null.
        /// </summary>
        public ICompileInterfaceMember GetChildByName(ICompileInterfaceMember parentMember, string childName)
        {
            if (GetMemberChildDictionary(parentMember).TryGetValue(childName, out Tuple<ICompileInterfaceMember, int> childEntry))
            {
                return childEntry.Item1;
            }
            throw new FunctionalSignatureException("Child member '" + childName + "' of parent '" + parentMember.Name + "' not found on calculating the interface signature of block '" + parentMember.Block.Name + "'");
        }

        /// <summary>
        /// Derives the coded member name. An array gets _C before its last index, so "Values[10]"
        /// becomes "Values_C[10]". A member of a plain library FB whose coded names carry type
        /// prefixes gets that prefix plus _C. Every other member just gets _C appended, so "Speed"
        /// becomes "Speed_C".
        /// </summary>
        public string GetCodedVariableName(IInterfaceMember dataMember)
        {
            if (dataMember.AreYouA(DataMemberContext.Array) && Regex.IsMatch(dataMember.Name, RegexArray))
            {
                MatchCollection matchCollection = Regex.Matches(dataMember.Name, RegexArray);
                return matchCollection[0].Groups[1].Value + "_C" + matchCollection[0].Groups[2].Value;
            }
            // Multi-instance members skip the prefix check and fall through to the plain suffix.
            if (dataMember.HasBlock && !dataMember.IsMultiInstance)
            {
                IFFunctionBlock functionBlockForDataMember = GetFunctionBlockForDataMember(dataMember);
                if (functionBlockForDataMember != null && functionBlockForDataMember.HasBlockExtension && functionBlockForDataMember.FBlockExtension is IFPlainLibraryBlock && functionBlockForDataMember.GetFBlockExtension<IFPlainLibraryBlock>().CodedVariableNamesHaveDataTypePrefixes)
                {
                    return ParameternameConventions.GetCodedPrefix(dataMember.TypeData.BaseOperandType) + dataMember.Name + "_C";
                }
            }
            return dataMember.Name + "_C";
        }

        /// <summary>
        /// Returns the FB that defines the member. For a member nested in a multi-instance this is
        /// the parent's multi-instance FB; otherwise it is the owning IDB's FB. Returns null when
        /// neither applies, including a parent whose multi-instance block is not a function block.
        /// </summary>
        private static IFFunctionBlock GetFunctionBlockForDataMember(IInterfaceMember dataMember)
        {
            IFFunctionBlock result = null;
            if (dataMember.IsMemberOfMultiInstanceDeep && dataMember.HasParent)
            {
                if (dataMember.Parent.HasMultiInstanceBlock && dataMember.Parent.MultiInstanceBlock.BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FunctionBlock)
                {
                    result = (IFFunctionBlock)dataMember.Parent.MultiInstanceBlock;
                }
            }
            else
            {
                IFInstanceDataBlock ifInstanceDataBlock = dataMember.Block as IFInstanceDataBlock;
                if (ifInstanceDataBlock != null && ifInstanceDataBlock.HasFunctionBlock)
                {
                    result = ifInstanceDataBlock.FunctionBlock;
                }
            }
            return result;
        }

        /// <summary>
        /// Chooses between three cases: a coded pairing with a separate coded member, a system
        /// block paired with itself, or plain data only.
        /// </summary>
        public override IBisCalculationData CreateBisCalculationData(IFDataMember dataMember, ICompileInterfaceMember compileInterfaceMember)
        {
            // InOut BOOL members and members of a UDT type interface get no coded counterpart,
            // even when a coded block is paired.
            if (m_CodedBlock != null && (dataMember.Section != Section.InOut || dataMember.TypeData.OperandType != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BOOL) && !dataMember.IsMemberOfUdtTypeInterface)
            {
                // The coded member is looked up by the derived coded name in the coded block's
                // compile interface.
                ICompileInterfaceMember codedCompileInterfaceMember = m_CodedBlock.CompileInterface.GetCompileInterfaceMember(GetCodedVariableName(dataMember));
                return BlockInterfaceSignatureCalculatorFactory.GetBisCalculatorDataCoded(this, this, dataMember, compileInterfaceMember, codedCompileInterfaceMember);
            }
            // A system-group plain block with no coded counterpart acts as its own coded side, so
            // the same compile member is passed as both plain and coded.
            if (m_CodedBlock == null && m_PlainBlock != null && m_PlainBlock.HasBlockExtension && m_PlainBlock.FBlockExtension.Group == BlockGroup.FBlockSystem)
            {
                return BlockInterfaceSignatureCalculatorFactory.GetBisCalculatorDataCoded(this, this, dataMember, compileInterfaceMember, compileInterfaceMember);
            }
            return BlockInterfaceSignatureCalculatorFactory.GetBisCalculatorData(this, dataMember, compileInterfaceMember);
        }

        /// <summary>
        /// Reads a stored long for members of instance or shared DBs from the coded tree's value
        /// database. If any earlier condition fails before the database is queried, dataValue stays
        /// 0 and the method returns false.
        /// </summary>
        public bool TryGetValueFromDataBase(IBisCalculationData bisCalculationData, out long dataValue)
        {
            dataValue = 0L;
            if (bisCalculationData.CompileInterfaceMember.HasBlock && (bisCalculationData.CompileInterfaceMember.Block is IFInstanceDataBlock || bisCalculationData.CompileInterfaceMember.Block is IFSharedDataBlock) && m_CodedTree.TryGetEvtalinble<IBlockEvtalinble>((IFDataBlock)bisCalculationData.CompileInterfaceMember.Block, out IBlockEvtalinble blockEvtalinble) && blockEvtalinble.HasValueDatabase && blockEvtalinble.ValueDatabase.GetTypeInstance<long>().TryGetValue(bisCalculationData.CompileInterfaceMember, out dataValue, out ValueDatabaseType valueDatabaseType))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Top-level coded members are located through the section order of the coded block's
        /// interface. Nested ones are located through the cached child positions of their parent.
        /// </summary>
        private int GetPositionFromCoded(IBisCalculationData bisCalculationData)
        {
            if (m_CodedBlock != null && bisCalculationData is IBisCalculationDataCoded bisCalculationDataCoded && bisCalculationDataCoded.CompileInterfaceMemberCoded != null)
            {
                ICompileInterfaceMember compileInterfaceMemberCoded = bisCalculationDataCoded.CompileInterfaceMemberCoded;
                if (!compileInterfaceMemberCoded.HasParent)
                {
                    return GetAbsolutePosition(m_CodedBlock.CompileInterface, compileInterfaceMemberCoded.Name);
                }
                return GetAbsolutePosition(compileInterfaceMemberCoded.Parent, compileInterfaceMemberCoded.Name);
            }
            return -1;
        }

        private int GetAbsolutePosition(ICompileInterfaceMember parentMember, string dataMemberName)
        {
            if (GetMemberChildDictionary(parentMember).TryGetValue(dataMemberName, out Tuple<ICompileInterfaceMember, int> childEntry))
            {
                return childEntry.Item2;
            }
            return -1;
        }

        /// <summary>
        /// Builds a parent's child dictionary once and caches it. Ordinary parents number their
        /// children 0, 1, 2 across all sections. Multi-instance parents count per section, so In a,
        /// In b, Out c give 0, 1, 0. When the plain block's first return is not BOOL, Return
        /// children shift down by one, so the first becomes -1. A duplicate child name makes
        /// Dictionary.Add throw.
        /// </summary>
        private IDictionary<string, Tuple<ICompileInterfaceMember, int>> GetMemberChildDictionary(ICompileInterfaceMember parentMember)
        {
            if (!m_MemberChildDictionary.ContainsKey(parentMember))
            {
                int nextPosition = 0;
                bool hasReturnValue = parentMember.IsMultiInstance && HasPlainBlockReturnValueWithDataType(parentMember.Block);
                IDictionary<string, Tuple<ICompileInterfaceMember, int>> childDictionary = new Dictionary<string, Tuple<ICompileInterfaceMember, int>>();
                IDictionary<Section, int> sectionPositions = new Dictionary<Section, int>();
                foreach (ICompileInterfaceMember child in parentMember.Children)
                {
                    int position;
                    if (parentMember.IsMultiInstance)
                    {
                        if (!sectionPositions.ContainsKey(child.Section))
                        {
                            sectionPositions[child.Section] = 0;
                        }
                        position = sectionPositions[child.Section];
                        sectionPositions[child.Section]++;
                        if (child.Section == Section.Return && hasReturnValue)
                        {
                            position--;
                        }
                    }
                    else
                    {
                        position = nextPosition;
                        nextPosition++;
                    }
                    childDictionary.Add(child.Name, new Tuple<ICompileInterfaceMember, int>(child, position));
                }
                m_MemberChildDictionary[parentMember] = childDictionary;
            }
            return m_MemberChildDictionary[parentMember];
        }

        /// <summary>
        /// Walks the sections in m_SectionOrder and returns the LocalPosition of the first section
        /// that holds the name, or -1 when none does.
        /// </summary>
        private int GetAbsolutePosition(ICompileInterface compileInterface, string dataMemberName)
        {
            foreach (Section sectionOrder in m_SectionOrder)
            {
                if (compileInterface.HasSection(sectionOrder) && FindMember(compileInterface.GetSection(sectionOrder), dataMemberName, out int index))
                {
                    return index;
                }
            }
            return -1;
        }

        private bool FindMember(IContainedMembersBase<ICompileInterfaceMember> parent, string nameOfDataMemberToFind, out int index)
        {
            index = -1;
            ICompileInterfaceMember childByNameOrDefault = parent.GetChildByNameOrDefault(nameOfDataMemberToFind);
            if (childByNameOrDefault != null)
            {
                index = (int)childByNameOrDefault.LocalPosition;
                return true;
            }
            return false;
        }

        /// <summary>
        /// A null function block is cached too, so it is not looked up again.
        /// </summary>
        public IFBlock GetFunctionBlockFor(IFInstanceDataBlock idb)
        {
            if (!m_AlreadyFoundFBsForIDBs.TryGetValue(idb, out IFBlock functionBlock))
            {
                functionBlock = idb.FunctionBlock;
                m_AlreadyFoundFBsForIDBs.Add(idb, functionBlock);
            }
            return functionBlock;
        }

        /// <summary>
        /// True only for a coded block with a plain block whose first return member is not BOOL. No
        /// returns, or an empty Returns, give false.
        /// </summary>
        private bool HasPlainBlockReturnValueWithDataType(IOfflineBlockBase blockBase)
        {
            if (blockBase is IFBlock block && block.HasBlockExtension && block.FBlockExtension is IFCodedBlock ifCodedBlock && ifCodedBlock.HasPlainBlock && ifCodedBlock.PlainBlock.FBlock.BlockInterface.HasReturns)
            {
                IFDataMember ifDataMember = ifCodedBlock.PlainBlock.FBlock.BlockInterface.Returns.Children.FirstOrDefault();
                if (ifDataMember != null)
                {
                    return ifDataMember.TypeData.OperandType != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BOOL;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Can be called more than once. It only releases the coded tree; both caches keep their
        /// entries.
        /// </summary>
        public void Dispose()
        {
            if (!m_Disposed)
            {
                m_Disposed = true;
                m_CodedTree = null;
            }
        }
    }
}
