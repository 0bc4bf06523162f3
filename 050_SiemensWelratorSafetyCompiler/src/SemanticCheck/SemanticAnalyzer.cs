/*
 * Builds a set of lookup tables from the plain trees of every runtime group, once, when the object
 * is constructed, and then answers semantic-check queries from them. The constructor ends by
 * calling InitialAnalyze. For each tree it walks every code block and records calls with their
 * parameter wirings, module usages, fail-safe global members per group, usage types of standard DB
 * and marker accesses, and tag names in DBs. Only after every tree is done does it compute
 * overlapping marker ranges and the comm block callers. Query methods read these tables or walk
 * the trees again. The two scan methods are driven node by node from outside and keep jump, return
 * and initialization state between calls.
 */
using JetBrains.Annotations;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.BlockInterface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.CallEnvironment;
using Siemens.Welrator.Safety.Interface.FOM.CppBlocks;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck
{
	/// <summary>
	/// The constructor fills every table. After that, only the scan methods, the two Add methods,
	/// the public setters and the public InitializedNodes set change state.
	/// </summary>
	internal class SemanticAnalyzer : ISemanticAnalyzer
	{
		private readonly IFCpu m_FCpu;
		/// <summary>
		/// Top-level members of these interface sections, and only these, become tag names in
		/// ResolveTagsInDBs.
		/// </summary>
		private readonly IList<Section> m_TagSections = new List<Section> { Section.Static, Section.InOut, Section.Input, Section.Output, Section.Return };
		/// <summary>
		/// Holds the source block of every code block found in any tree during construction.
		/// AreYouCalled answers from this set.
		/// </summary>
		private readonly HashSet<IFPlainSourceBlock> m_CalledPlainBlocks;
		private readonly IBlockInterfaceFactory m_BlockInterfaceFactory;
		private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;
		private readonly ISyntaxCheck m_SyntaxCheck;
		/// <summary>
		/// Holds the marker accesses collected for each runtime group.
		/// GetAllOverlappingMemoryAddressRanges later compares all of them pairwise across all
		/// groups.
		/// </summary>
		private readonly IDictionary<IFRuntimegroup, HashSet<IMemoryAccess>> m_RtgAddressRanges;
		/// <summary>
		/// Keyed by module. Holds the runtime groups that touch the module and whether any of those
		/// touches was an IO access.
		/// </summary>
		private readonly IDictionary<IFModule, SemanticModuleInfo> m_UsedModulesInRuntimegroup;
		/// <summary>
		/// Maps a node wired to a call parameter to all of its wirings. One node can appear in
		/// wirings of several calls.
		/// </summary>
		private readonly IDictionary<IFNode, IList<WiringInfo>> m_Wirings;
		/// <summary>
		/// Filled only by AddAckReiWrittenForIdb. The same number can be stored twice, which
		/// changes nothing for the Contains lookup.
		/// </summary>
		private readonly IDictionary<IFRuntimegroup, IList<int>> m_IdbNumbersForWhichAckReiIsWritten;
		/// <summary>
		/// Leaf fail-safe global members used in each group. F-compliant UDT struct variables are
		/// stored as their children, not as a whole.
		/// </summary>
		private readonly IDictionary<IFRuntimegroup, HashSet<IContainedMembers>> m_UsedGlobalVarsInRtg;
		/// <summary>
		/// Keyed by runtime group name rather than by group object.
		/// </summary>
		private readonly IDictionary<string, IList<string>> m_VarsInDataBlocksForEachRtg;
		/// <summary>
		/// Jump and return infos in the order the scan methods saw them.
		/// </summary>
		private readonly IList<SemanticJumpInfo> m_JumpInfos;
		/// <summary>
		/// Usage types seen for each standard global member, merged over all runtime groups.
		/// </summary>
		private readonly IDictionary<IContainedMembers, HashSet<UsageType>> m_StandardGlobalAccesses = new Dictionary<IContainedMembers, HashSet<UsageType>>();
		/// <summary>
		/// Keyed by address range, so accesses whose ranges compare equal share one usage set.
		/// </summary>
		private readonly IDictionary<IFailsafeAddressRange, HashSet<UsageType>> m_StandardMarkerAccesses = new Dictionary<IFailsafeAddressRange, HashSet<UsageType>>();

		/// <summary>
		/// Assigned at the end of InitialAnalyze, after all trees have been analyzed.
		/// </summary>
		public IDictionary<IFBlock, BlockName> ExplicitCommBlockCaller { get; private set; }

		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Switch statement.")]
		public SemanticAnalyzer(IFCpu fCpu, IEnumerable<IPlainTree> rtgTrees, IBlockInterfaceFactory blockInterfaceFactory, ISyntaxCheck syntaxCheck, ISemanticCheckHelper semanticCheckHelper, ICommBlocksAnalyzer commBlocksAnalyzer, ILibraryKnowHowPlus libraryKnowHowPlus)
		{
			m_FCpu = fCpu;
			PlainTrees = rtgTrees;
			m_BlockInterfaceFactory = blockInterfaceFactory;
			m_SyntaxCheck = syntaxCheck;
			m_RtgAddressRanges = new Dictionary<IFRuntimegroup, HashSet<IMemoryAccess>>();
			AllOverlappingMemoryAddressRanges = new Dictionary<IMemoryAccess, HashSet<IMemoryAccess>>();
			CallInfos = new Dictionary<IFNode, SemanticCallInfo>();
			m_VarsInDataBlocksForEachRtg = new Dictionary<string, IList<string>>();
			m_UsedModulesInRuntimegroup = new Dictionary<IFModule, SemanticModuleInfo>();
			m_UsedGlobalVarsInRtg = new Dictionary<IFRuntimegroup, HashSet<IContainedMembers>>();
			m_Wirings = new Dictionary<IFNode, IList<WiringInfo>>();
			InitializedNodes = new HashSet<IFDataMember>();
			m_IdbNumbersForWhichAckReiIsWritten = new Dictionary<IFRuntimegroup, IList<int>>();
			RuntimegroupsThatUseAckGl = new HashSet<IFRuntimegroup>();
			AnalyserMessages = new List<IFeedbackEntry>();
			m_JumpInfos = new List<SemanticJumpInfo>();

			SemanticCheckHelper = semanticCheckHelper;
			m_LibraryKnowHowPlus = libraryKnowHowPlus;
			m_CalledPlainBlocks = new HashSet<IFPlainSourceBlock>();
			// Must stay last, because the analysis writes into every collection created above.
			// Exceptions other than the gate-type cases caught in ResolveAddressRangesAndTags
			// propagate out of the constructor.
			InitialAnalyze(commBlocksAnalyzer);
		}

		/// <summary>
		/// Tries three cases in order, and the first match decides the cast: a member of an IDB or
		/// static DB, an interface parameter lying inside a multi-instance, or a UDT ident whose
		/// whole DB interface is returned. A node with no ident, or matching none of the cases,
		/// gives false with a null out value.
		/// </summary>
		public bool TryGetGlobalAccessInterface(IFNode node, out IContainedMembers containedMembers)
		{
			containedMembers = null;

			if (node.HasIdent)
			{
				if (node.Ident.IsAnyKindContaining(IdentKind.IdbOrStaticDb) && node.Ident.HasMember)
				{
					containedMembers = ((IGlobalAccessWrapper)node.Ident).DataMember;
				}
				else if (node.Ident.IsAnyKindContaining(IdentKind.OneParameter) && node.Ident.HasMember && node.Ident.Member.IsMemberOfMultiInstanceDeep)
				{
					containedMembers = ((IInterfaceAccessWrapper)node.Ident).DataMember;
				}
				else if (node.Ident.IsAnyKindContaining(IdentKind.AnyUdt) && node.Ident.HasUdt)
				{
					containedMembers = node.Ident.DataBlockBase.BlockInterface;
				}
			}

			return containedMembers != null;
		}

		public ISemanticCheckHelper SemanticCheckHelper { get; }

		/// <summary>
		/// Returns true only for blocks that appeared as a code block of some tree during
		/// construction.
		/// </summary>
		public bool AreYouCalled(IFPlainSourceBlock khpUnlockedBlock)
		{
			if (khpUnlockedBlock == null)
			{
				throw new ArgumentNullException(nameof(khpUnlockedBlock));
			}

			return m_CalledPlainBlocks.Contains(khpUnlockedBlock);
		}

		/// <summary>
		/// Scans all trees again on every call, rather than reading the called-blocks set.
		/// </summary>
		public bool IsUsedPlainUserBlock(IFPlainBlock plainBlock)
		{
			if (plainBlock == null)
			{
				throw new ArgumentNullException(nameof(plainBlock));
			}

			foreach (IPlainTree plainTree in PlainTrees)
			{
				if (plainTree.GetAllPlainBlocks().Contains(plainBlock))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Unlike TryGetGlobalAccessInterface, this throws InvalidOperationException instead of
		/// returning null when the node is not an interface parameter access.
		/// </summary>
		public IFDataMember GetInterfaceDataMember(IFNode node)
		{
			if (node.HasIdent && node.Ident.IsAnyKindContaining(IdentKind.OneParameter))
			{
				return ((IInterfaceAccessWrapper)node.Ident).DataMember;
			}
			throw new InvalidOperationException("The node has no ident linked or is no interface access!");
		}

		/// <summary>
		/// Looks at every node reached through AllCallsOfCallable in all trees, and drops non-call
		/// nodes before asking for optional parameters of the given type.
		/// </summary>
		public IEnumerable<IOptionalParameter> GetListOfOptionalParameters(OptionalParameterType parameterType)
		{
			return PlainTrees
				.SelectMany(t => t.Callables)
				.SelectMany(t => t.AllCallsOfCallable)
				.Where(t => t.IsCall)
				.SelectMany(t => t.GetOptionalParameters(parameterType));
		}

		public IEnumerable<IPlainTree> PlainTrees { get; }

		/// <summary>
		/// The allOverlappingMemoryAddressRanges contains AND ONLY CONTAINS all memory addresses (IO and markers) which overlap with other through all PLAIN rtgs.
		/// </summary>
		public IDictionary<IMemoryAccess, HashSet<IMemoryAccess>> AllOverlappingMemoryAddressRanges { get; private set; }

		/// <summary>
		/// Reads the cache of the first tree only. Enumerable.First throws
		/// InvalidOperationException when there are no trees, so the periphery checks need at least
		/// one.
		/// </summary>
		private IDiverseModuleBitAddresses DiverseModuleBitAddresses => PlainTrees.First().CoverCache.DiverseModuleBitAddresses;

		public IDictionary<IFNode, SemanticCallInfo> CallInfos { get; }

		public IDictionary<string, IList<string>> VariablesInDatablocks
		{
			get
			{
				return m_VarsInDataBlocksForEachRtg;
			}
		}

		public HashSet<IFDataMember> InitializedNodes { get; }

		public bool IsBeforeFirstJump { get; set; }

		public bool IsBeforeFirstReturn { get; set; }

		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "We are really only replacing code.")]
		public bool IsFPeriphery(IPeripheryAccess peripheryAccess)
		{
			// The operand range that marker analysis collects is never treated as periphery.
			if (peripheryAccess.AddressRange.OperandRange == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.UserDataHigh)
			{
				return false;
			}

			// Only the start byte of the range is looked up, together with whether the range is an
			// input. Bytes after the start do not affect the result here.
			DiverseModuleBitAddress diverseModuleBitAddress = new DiverseModuleBitAddress(
				peripheryAccess.AddressRange.StartAdress.AbsoluteOffset,
				peripheryAccess.AddressRange.OperandRange == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Input);

			return IsKnownBitAddress(diverseModuleBitAddress);
		}

		/// <summary>
		/// Returns true as soon as a sampled byte differs from the start byte in being a known
		/// diverse module bit address or not. Bytes between the samples are not examined.
		/// </summary>
		public bool IsMixedFailsafeAndStandardIOAccess(IFailsafeAddressRange peripheryAddressRange)
		{
			if (peripheryAddressRange.OperandRange == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.UserDataHigh)
			{
				return false;
			}

			uint startAddress = peripheryAddressRange.StartAdress.AbsoluteOffset;
			uint endAddress = peripheryAddressRange.EndAdress.AbsoluteOffset;
			int numberOfBytes = (int)(endAddress - startAddress) + 1; //+1 as both bytes are part of the overall range
			bool isInputAddress = peripheryAddressRange.OperandRange == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Input;
			DiverseModuleBitAddress diverseModuleBitAddress = new DiverseModuleBitAddress(startAddress, isInputAddress);
			bool isKnownBitAddress = IsKnownBitAddress(diverseModuleBitAddress);

			uint addressInByteRange = (numberOfBytes > 15) ? (startAddress + 15) : endAddress; //do not look inside address range of more than 15 bytes
			numberOfBytes -= 15; //remove bytes in range check from overall numbers of bytes

			// Worked example for a range from 0 to 39 (40 bytes): the first sample is 15 with 25
			// bytes left, then 31 with 9 left, then the end 39, where the loop breaks. For a range
			// from 0 to 9 (10 bytes), only the end byte 9 is compared with the start.
			while (addressInByteRange <= endAddress)
			{
				diverseModuleBitAddress = new DiverseModuleBitAddress(addressInByteRange, isInputAddress);

				if (IsKnownBitAddress(diverseModuleBitAddress) != isKnownBitAddress)
				{
					return true;
				}

				if (addressInByteRange == endAddress)
				{
					break;
				}

				addressInByteRange = (numberOfBytes > 16) ? (addressInByteRange + 16) : endAddress; //do not look inside address range of more than 16 bytes
				numberOfBytes -= 16; //remove bytes in range check from overall numbers of bytes
			}

			return false;
		}

		public bool IsModuleUsed(IFModule fModule)
		{
			// Returns false for modules never seen. Also returns false for modules reached only
			// through fail-safe access to their driver IDB, because those are recorded with
			// IsModuleUsed false.
			return m_UsedModulesInRuntimegroup.TryGetValue(fModule, out SemanticModuleInfo moduleInfo) && moduleInfo.IsModuleUsed;
		}

		public IList<IFRuntimegroup> GetRuntimegroupsModuleIsUsedIn(IFModule fModule)
		{
			if (m_UsedModulesInRuntimegroup.TryGetValue(fModule, out SemanticModuleInfo moduleInfo))
			{
				return moduleInfo.RuntimegroupModuleUsages;
			}

			// Unknown modules get a fresh empty list rather than null.
			return new List<IFRuntimegroup>();
		}

		/// <summary>
		/// Returns a count of groups, not the groups themselves. A group counts if its used set
		/// holds the member itself or, for an F-compliant UDT, any of its elementary members.
		/// </summary>
		public int GetRuntimegroupsUsingGlobalVariable(IBlockAccess globalAccess)
		{
			int numberOfRtgsUsingGlobalVariable = 0;
			IContainedMembers containedMembers = globalAccess.AccessedMember;

			foreach (KeyValuePair<IFRuntimegroup, HashSet<IContainedMembers>> usedVariableInRtg in m_UsedGlobalVarsInRtg)
			{
				bool usedUdtElementDirectlyInRtg = globalAccess.IsFCompliantUdt && containedMembers.AllElementaryMembers.Any(x => usedVariableInRtg.Value.Contains(x));
				bool usedGlobalVarDirectlyInRtg = usedVariableInRtg.Value.Contains(containedMembers);

				if (usedUdtElementDirectlyInRtg || usedGlobalVarDirectlyInRtg)
				{
					numberOfRtgsUsingGlobalVariable++;
				}
			}
			return numberOfRtgsUsingGlobalVariable;
		}

		public bool IsIdbUsedInOtherRuntimegroups(IFInstanceDataBlock idb, IFRuntimegroup rtg)
		{
			// Runtime groups are compared with !=, which for interface-typed values is a reference
			// comparison.
			return PlainTrees.Where(t => t.Runtimegroup != rtg).Any(plainTree => plainTree.IsCalledIdb(idb));
		}

		public bool IsIdbUsedMultiple(IFInstanceDataBlock idb)
		{
			// Adds up the calls of every callable bound to this IDB in all trees. For example, two
			// callables with the IDB called once each give 2, so true; a single call gives false.
			return PlainTrees.SelectMany(plainTree => plainTree.Callables.Where(t => t.HasInstanceDataBlock && t.InstanceDataBlock.Equals(idb))).Sum(callable => callable.AllCallsOfCallable.Count()) > 1;
		}

		/// <summary>
		/// Counts trees, not calls, so five calls of the block inside one tree still give false.
		/// </summary>
		public bool IsCalledInMultipleRtg(IFBlock fBlock)
		{
			int counter = 0;
			foreach (IPlainTree plainTree in PlainTrees)
			{
				if (plainTree.Callables.Count(t => t.CalledCodeBlock.Equals(fBlock)) > 0)
				{
					counter++;
				}
			}
			return counter > 1;
		}

		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Return statement.")]
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Return statement.")]
		public bool IsAccessToNoneCodedLibraryIdbParameter(IFDataMember dataMember)
		{
			// Members whose block is not an IFBlock are never treated as a library IDB parameter.
			if (!(dataMember.Block as IFBlock is IFBlock fBlock))
			{
				return false;
			}

			IEnumerable<IMemberInfo> library_member_infos = m_LibraryKnowHowPlus.BlockInterfaceMemberInformations.GetMemberInfosFor(fBlock);
			// Only static and temp member infos of the library block remain. Matching is by name
			// only.
			IEnumerable<IMemberInfo> memberInfosStartDeclNone = library_member_infos.Where(memberInfo => memberInfo.MemberType == MemberTypeEnum.STATIC || memberInfo.MemberType == MemberTypeEnum.TEMP); //does not take care of structs

			// Matches when the member's own name equals a library name. In DB context it also
			// matches when the parent's name does.
			return
				memberInfosStartDeclNone.Any(
				memberInfo =>
					(dataMember.DataMemberContext == DataMemberContext.DBContext && dataMember.Parent.Name == memberInfo.Name) || dataMember.Name == memberInfo.Name);
		}

		/// <summary>
		/// Ignores non-call nodes. A user call goes to the FB or FC analysis by the type of the
		/// called block, and any other block type throws. A library call has its own analysis. Any
		/// other call gets an info holding only the runtime group name.
		/// </summary>
		private void AnalyzeCallNode(IFNode node, string rtgOfNode)
		{
			if (!node.IsCall)
			{
				return;
			}

			SemanticCallInfo rtgInfo;

			if (node.IsUserCall && node.HasIdent)
			{
				IFBlock blockInterface = ((ICodeBlockCallWrapper)node.Ident).CodeBlock;

				if (blockInterface is IFFunctionBlock)
				{
					rtgInfo = AnalyzeFbCall(node, rtgOfNode);
				}
				else if (blockInterface is IFFunction)
				{
					rtgInfo = AnalyzeFcCall(node, rtgOfNode);
				}
				else
				{
					throw new InvalidOperationException("The call node must be Fb or Fc.");
				}
			}
			else if (node.IsLibraryCall)
			{
				rtgInfo = AnalyzeLibraryCall((IFLibraryCallNode)node, rtgOfNode);
			}
			else
			{
				rtgInfo = new SemanticCallInfo(rtgOfNode);
			}

			// Each call node must be seen only once, because Dictionary.Add throws on a duplicate.
			// AnalyzeFcCall stores an empty info when the FC is not in the fail-safe program.
			CallInfos.Add(node, rtgInfo);
		}

		/// <summary>
		/// Wirings exist only for nodes attached to analyzed calls, which excludes nodes in
		/// know-how protected and locked blocks.
		/// </summary>
		public IList<WiringInfo> GetWirings(IFNode node)
		{
			if (m_Wirings.TryGetValue(node, out IList<WiringInfo> value))
			{
				return value;
			}

			return new List<WiringInfo>(); // A call might have no wirings at all.
		}

		/// <summary>
		/// Returns the stored list itself, the same one the scan methods append to.
		/// </summary>
		public IList<SemanticJumpInfo> GetJumpInfos()
		{
			return m_JumpInfos;
		}

		public HashSet<IFRuntimegroup> RuntimegroupsThatUseAckGl { get; }

		public IList<IFeedbackEntry> AnalyserMessages { get; }

		public bool IsAckReiWrittenForIdbInRuntimegroup(IFRuntimegroup runtimegroups, int idbNumber)
		{
			// A group with nothing recorded gives false.
			if (m_IdbNumbersForWhichAckReiIsWritten.TryGetValue(runtimegroups, out IList<int> idbNumbersForWhichAckReiIsWritten))
			{
				if (idbNumbersForWhichAckReiIsWritten.Contains(idbNumber))
				{
					return true;
				}
			}

			return false;
		}

		public void AddAckGlUsedForRuntimegroup(IFRuntimegroup runtimegroup)
		{
			RuntimegroupsThatUseAckGl.Add(runtimegroup);
		}

		public void AddAckReiWrittenForIdb(IFRuntimegroup runtimegroup, int idbNumber)
		{
			// Creates the group's list on first use.
			if (!m_IdbNumbersForWhichAckReiIsWritten.TryGetValue(runtimegroup, out IList<int> idbNumbers))
			{
				idbNumbers = new List<int>();
				m_IdbNumbersForWhichAckReiIsWritten.Add(runtimegroup, idbNumbers);
			}

			idbNumbers.Add(idbNumber);
		}

		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Switch/case to calculate correct line.")]
		public void ScanCurrentInstructionNode(IFNode node)
		{
			const int JumpListGateType = 142;
			// SPA, SPB and the gate type with the numeric value in JumpListGateType each record a
			// jump, using the ident's variable name as the label.
			if (node.GateType == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.SPA || node.GateType == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.SPB ||
				(int)node.GateType == JumpListGateType)
			{
				// Uses int.MaxValue as the target network number when no label matches. Only infos
				// already in the list are searched, and if several labels match, the last one
				// wins.
				SemanticJumpInfo jumpInfo = new SemanticJumpInfo(node.GateType, node.FNet.NetworkDisplayNumber, node.Ident.VariableName, int.MaxValue);

				foreach (SemanticJumpInfo info in GetJumpInfos())
				{
					if (info.IsLabel && node.Ident.VariableName == info.TargetLabel)
					{
						jumpInfo.NetworkDisplayNumberOfTargetLabel = info.NetworkDisplayNumberOfTargetLabel;
					}
				}

				m_JumpInfos.Add(jumpInfo);
				// Nothing in this class sets IsBeforeFirstJump back to true; only the public
				// setter can.
				IsBeforeFirstJump = false;
			}

			// Returns are recorded with an empty label and no target network.
			if (node.GateType == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.RT ||
				node.GateType == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.RTB ||
				node.GateType == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.RTC ||
				node.GateType == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.RTU)
			{
				SemanticJumpInfo jumpInfo = new SemanticJumpInfo(node.GateType, node.FNet.NetworkDisplayNumber, string.Empty, int.MaxValue);
				m_JumpInfos.Add(jumpInfo);
			}
		}

		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Switch/case to calculate correct line.")]
		public void ScanCurrentInstructionNodeAfterCheck(IFNode node)
		{
			// Clears IsBeforeFirstReturn on any return gate. As with the jump flag, only the
			// setter sets it again.
			if (node.GateType == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.RT ||
				node.GateType == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.RTB ||
				node.GateType == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.RTC ||
				node.GateType == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.RTU)
			{
				IsBeforeFirstReturn = false;
			}

			// While no jump has been scanned yet, a write to an interface parameter, or an L gate
			// on one, marks that parameter as initialized.
			if (IsBeforeFirstJump && node.HasIdent && node.Ident.IsAnyKindContaining(IdentKind.OneParameter) && node.HasXRefLocation)
			{
				if (node.XRefLocation.AccessKind == Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind.Write ||
				node.GateType == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.L)
				{
					IFDataMember dataMember = ((IInterfaceAccessWrapper)node.Ident).DataMember;
					AddMemberToInitializedNodes(dataMember);
				}
			}
		}

		private void AddMemberToInitializedNodes(IFDataMember member)
		{
			// A member matching the combined context flags is replaced by its children,
			// recursively, so only leaf members end up in InitializedNodes.
			if (member.AreYouA(DataMemberContext.Struct | DataMemberContext.StaticVariable)) // a static struct
			{
				member.Children.ForEach(AddMemberToInitializedNodes);
			}
			else
			{
				InitializedNodes.Add(member);
			}
		}

		/// <summary>
		/// Looks for the first module whose driver IDB name equals blockName and returns true at
		/// its first group with a different name. If only the same group was found, the out value
		/// is runtimegroupName. If no module matched, it stays empty.
		/// </summary>
		public bool IsDriverIdbOfModuleUsedInAnotherRuntimegroup(string blockName, string runtimegroupName, out string runtimegroupModuleUsedIn)
		{
			runtimegroupModuleUsedIn = string.Empty;

			foreach (KeyValuePair<IFModule, SemanticModuleInfo> moduleAndItsInfo in m_UsedModulesInRuntimegroup)
			{
				SemanticModuleInfo semanticModuleInfo = moduleAndItsInfo.Value;
				if (!string.IsNullOrEmpty(semanticModuleInfo.DriverIdbName) && semanticModuleInfo.DriverIdbName == blockName)
				{
					foreach (IFRuntimegroup rtg in semanticModuleInfo.RuntimegroupModuleUsages)
					{
						if (rtg.Name != runtimegroupName)
						{
							runtimegroupModuleUsedIn = rtg.Name;
							return true;
						}
						else
						{
							runtimegroupModuleUsedIn = runtimegroupName;
						}
					}
				}
			}

			return false;
		}

		public bool IsCtrlIdbOfOtherRuntimegroup(string accessedBlockName, string runtimegroupName)
		{
			// SingleOrDefault throws InvalidOperationException if more than one group has a
			// Control1Instance with this name.
			IFRuntimegroup rtg = m_FCpu.FailsafeProgram.Runtimegroups.SingleOrDefault(t => t.ControlBlocks.Control1Instance.Name == accessedBlockName);
			return rtg != null && rtg.Name != runtimegroupName;
		}

		/// <summary>
		/// The out value keeps the IDB even when the result is false, as long as the contact
		/// accesses an IDB.
		/// </summary>
		public bool IsAccessToDpDpIdOfCommBlock(IFNode node, out IFInstanceDataBlock dataBlock)
		{
			dataBlock = null;

			if (node.IsContact && node.HasIdent && node.Ident is IGlobalAccessWrapper)
			{
				dataBlock = ((IGlobalAccessWrapper)node.Ident).DataBlockBase as IFInstanceDataBlock;

				if (dataBlock != null && dataBlock.HasBlockExtension && dataBlock.HasFunctionBlock)
				{
					const string DpDpIdOfCommBlock = "DP_DP_ID";
					// True only for an F_BCE_DB instance DB whose accessed member is named
					// DP_DP_ID.
					return dataBlock.FBlockExtension.Group == BlockGroup.F_BCE_DB && node.Ident.HasMember && node.Ident.Member.Name == DpDpIdOfCommBlock;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns true when any wiring name of the node equals a standard parameter of any
		/// analyzed call in the same network. The call that owns the wiring is not compared.
		/// </summary>
		public bool IsNoneCoded(IFNode node)
		{
			if (!node.HasIdent)
			{
				return false;
			}

			IList<WiringInfo> wirings = GetWirings(node);

			if (wirings.Count > 0)
			{
				foreach (WiringInfo wiring in wirings)
				{
					// Check every call if its interface parameters are standard or not. If it is standard return true.
					foreach (KeyValuePair<IFNode, SemanticCallInfo> callInfo in CallInfos)
					{
						if (callInfo.Key.FNet.Equals(node.FNet))
						{
							foreach (string standardParameter in callInfo.Value.StandardParameters)
							{
								if (wiring.Name == standardParameter)
								{
									return true;
								}
							}
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Known means present in the diverse module bit addresses of the first tree.
		/// </summary>
		private bool IsKnownBitAddress(DiverseModuleBitAddress diverseModuleBitAddress)
		{
			return DiverseModuleBitAddresses.TryGetInfo(diverseModuleBitAddress, out _);
		}

		/// <summary>
		/// Dictionary.Add throws ArgumentException if two trees share a runtime group object or a
		/// group name.
		/// </summary>
		private void InitialAnalyze(ICommBlocksAnalyzer commBlocksAnalyzer)
		{

			foreach (IPlainTree rtgPlainTree in PlainTrees)
			{
				HashSet<IMemoryAccess> rtgMemoryAccesses = ResolveAddressRangesAndTags(rtgPlainTree);
				m_RtgAddressRanges.Add(rtgPlainTree.Runtimegroup, rtgMemoryAccesses);
				m_VarsInDataBlocksForEachRtg.Add(rtgPlainTree.Runtimegroup.Name, ResolveTagsInDBs(rtgPlainTree));

				foreach (IPlainSourceBlockContent plainBlockContent in rtgPlainTree.GetAllCodeBlocks())
				{
					m_CalledPlainBlocks.Add(plainBlockContent.FPlainSourceBlock);
				}
			}

			// With no trees, the property keeps the empty dictionary created in the constructor.
			if (m_RtgAddressRanges.Count > 0)
			{
				AllOverlappingMemoryAddressRanges = GetAllOverlappingMemoryAddressRanges();
			}
			ExplicitCommBlockCaller = commBlocksAnalyzer.Analyze(PlainTrees);
		}

		/// <summary>
		/// Collects names from every instance DB and shared DB of the tree into one list. A block
		/// reached twice contributes its names twice.
		/// </summary>
		private IList<string> ResolveTagsInDBs(IPlainTree rtgPlainTree)
		{
			List<string> calledTagsInIdbList = new List<string>();
			foreach (IFInstanceDataBlock fInstanceDataBlock in rtgPlainTree.GetAllInstanceDbs())
			{
				AddTagsToList(fInstanceDataBlock.BlockInterface, calledTagsInIdbList);
			}

			foreach (IFSharedDataBlock fSharedDataBlock in rtgPlainTree.GetAllSharedDbs())
			{
				AddTagsToList(fSharedDataBlock.BlockInterface, calledTagsInIdbList);
			}

			return calledTagsInIdbList;
		}

		private void AddTagsToList(IBlockInterface fBlockInterface, List<string> tagsInIdbsList)
		{
			// Takes only the direct children of each listed section. Nested members of structs are
			// not added.
			foreach (IInterfaceSection section in m_TagSections.Where(t => fBlockInterface.HasSection(t)).Select(t => fBlockInterface.GetInterfaceSection(t)))
			{
				foreach (IFDataMember child in section.Children)
				{
					AddTagToList(child, tagsInIdbsList);
				}
			}
		}

		/// <summary>
		/// Example: member x of block DB1 gives the string "DB1".x, with the block name in double
		/// quotes.
		/// </summary>
		private void AddTagToList(IFDataMember dataMember, List<string> tagsInIdbsList)
		{
			string blockName = "\"" + dataMember.Block.BlockName + "\"";
			blockName += ".";
			blockName += dataMember.Name;

			tagsInIdbsList.Add(blockName);
		}

		/// <summary>
		/// Runs four analyses per code block, in this order, filling shared tables as it goes. Only
		/// the marker analysis contributes to the returned set.
		/// </summary>
		private HashSet<IMemoryAccess> ResolveAddressRangesAndTags(IPlainTree rtgPlainTree)
		{
			HashSet<IMemoryAccess> memoryAccesses = new HashSet<IMemoryAccess>();
			// Remembered so the error from an InvalidOperationException can name the block being
			// processed.
			IFBlock currentBlock = null;
			try
			{
				foreach (IPlainSourceBlockContent plainBlock in rtgPlainTree.GetAllCodeBlocks())
				{
					currentBlock = plainBlock.FPlainSourceBlock.FBlock;

					AnalyzeGlobalDbAccessesOfPlainBlock(plainBlock, rtgPlainTree);
					AnalyzePeripheryAccessesOfPlainBlock(plainBlock, rtgPlainTree);
					AnalyzeMarkerAccessesOfPlainBlock(plainBlock, memoryAccesses);
					AnalyzeCallNodesOfPlainBlock(plainBlock, rtgPlainTree);
				}
			}
			catch (InvalidOperationException ex)
			{
				// On the matched messages, the remaining blocks of this tree are skipped. The
				// markers collected so far are returned and one error is queued. Any other message
				// is rethrown.
				if (ex.Message.Contains("Unknown gatetype") || ex.Message.Contains("The collection does not contain exactly one element"))
				{
					GenerateMessageForUnknownGatetype(FeedbackMessage.InvalidGatetypeAssignment, currentBlock, -1);
					return memoryAccesses;
				}
				throw;
			}
			catch (FailsafeException ex)
			{
				// A FailsafeException carries its own block and net id, which gives the error a
				// network location.
				if (ex.Message.Contains("invalid") || ex.Message.Contains("Unknown gatetype"))
				{
					GenerateMessageForUnknownGatetype(FeedbackMessage.InvalidGatetypeAssignment, ex.FBlock, ex.NetId);
					return memoryAccesses;
				}
				throw;
			}

			return memoryAccesses;
		}

		private void GenerateMessageForUnknownGatetype(FeedbackMessage resourceId, IFBlock fBlock, int netId)
		{
			NameObjectCollection nameObjectCollection = new NameObjectCollection();

			// A net id of -1 means no known network, so the editor definition gets no NetId or
			// UId.
			if (fBlock != null && netId != -1)
			{
				nameObjectCollection.Add("NetId", netId);
				nameObjectCollection.Add("UId", 0);
			}

			var message = FeedbackEntryFactory.CreateFeedbackEntry(
				FeedbackEntryFactory.CreateCpuSection(FeedbackType.USER, m_FCpu),
				Siemens.Automation.CommonServices.MessageClass.Error,
				resourceId,
				fBlock,
				FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(fBlock, nameObjectCollection));

			AnalyserMessages.Add(message);
		}

		private void AnalyzeCallNodesOfPlainBlock(IPlainSourceBlockContent plainBlock, IPlainTree rtgPlainTree)
		{
			// Nodes of know-how protected and locked blocks get no call info and no wirings.
			if (!plainBlock.FPlainSourceBlock.IsPlainCodeBlockUserKnowHowProtectedAndLocked)
			{
				foreach (IFNet net in plainBlock.Nets)
				{
					foreach (IFNode node in net.FNodes)
					{
						AnalyzeCallNode(node, rtgPlainTree.Runtimegroup.Name);
					}
				}
			}
		}

		private void AnalyzePeripheryAccessesOfPlainBlock(IPlainSourceBlockContent plainBlock, IPlainTree rtgPlainTree)
		{
			// Every module behind any periphery access of the block counts as used by IO.
			foreach (IFModule usedFModule in plainBlock.PlainGlobalAccesses.PeripheryAccesses.SelectMany(t => t.UsedModules))
			{
				CreateSemanticModuleInfoFor(usedFModule, rtgPlainTree.Runtimegroup, true);
			}
		}

		private void CreateSemanticModuleInfoFor(IFModule fModule, IFRuntimegroup runtimegroup, bool isModuleUsedByIoAccess)
		{
			// The first sighting creates the info with this group. Later sightings add new groups
			// once. IsModuleUsed is ORed, so once true it stays true.
			if (!m_UsedModulesInRuntimegroup.TryGetValue(fModule, out SemanticModuleInfo moduleInfo))
			{
				moduleInfo = new SemanticModuleInfo(fModule, runtimegroup, isModuleUsedByIoAccess);
				m_UsedModulesInRuntimegroup.Add(fModule, moduleInfo);
			}
			else
			{
				if (!moduleInfo.RuntimegroupModuleUsages.Contains(runtimegroup))
				{
					moduleInfo.RuntimegroupModuleUsages.Add(runtimegroup);
				}

				moduleInfo.IsModuleUsed |= isModuleUsedByIoAccess;
			}
		}

		private void AnalyzeMarkerAccessesOfPlainBlock(IPlainSourceBlockContent plainBlock, HashSet<IMemoryAccess> addressRanges)
		{
			// Only accesses in the UserDataHigh operand range are kept. Each one is also recorded
			// with all of its usage types for the read/write query.
			IMemoryAccess[] markerMemoryAccesses = plainBlock.PlainGlobalAccesses.StandardMemoryAccesses.Where(t => t.AddressRange.OperandRange == Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.UserDataHigh).ToArray();
			foreach (IMemoryAccess markerMemoryAccess in markerMemoryAccesses)
			{
				addressRanges.Add(markerMemoryAccess);

				foreach (IBlockUsages blockUsage in markerMemoryAccess.Usages)
				{
					AddStandardMarkerAccess(markerMemoryAccess, blockUsage);
				}
			}
		}

		private void AnalyzeGlobalDbAccessesOfPlainBlock(IPlainSourceBlockContent plainBlock, IPlainTree rtgPlainTree)
		{
			// Only accesses to shared DBs and instance DBs are considered. Each usage of an access
			// is analyzed separately.
			foreach (IBlockAccess globalAccess in plainBlock.PlainGlobalAccesses.BlockAccesses.Where(t => t.AccessedMember.HasBlock && (
				t.AccessedMember.Block.BlockType == BlockClass.SDB ||
				t.AccessedMember.Block.BlockType == BlockClass.IDB)))
			{
				foreach (IBlockUsages blockUsage in globalAccess.Usages)
				{
					AnalyzeGlobalDbAccess(globalAccess, blockUsage, rtgPlainTree.Runtimegroup);
				}
			}
		}

		private void AnalyzeGlobalDbAccess(IBlockAccess globalAccess, IBlockUsages blockUsage, IFRuntimegroup rtg)
		{
			// Standard accesses feed the usage table. All others count as fail-safe accesses of
			// the runtime group.
			if (AccessType.Standard == globalAccess.AccessType)
			{
				AnalyzeStandardGlobalDbAccess(globalAccess, blockUsage);
			}
			else
			{
				AnalyzeFailsafeGlobalDbAccess(globalAccess.AccessedMember, rtg);
			}
		}

		private void AnalyzeFailsafeGlobalDbAccess(IFDataMember accessedDataMember, IFRuntimegroup rtg)
		{
			// F-compliant UDT struct variables are expanded recursively, so only leaves are stored
			// for the group.
			if (accessedDataMember.AreYouA(DataMemberContext.StructVariable) && accessedDataMember.Udt.IsFailsafeCompliant)
			{
				foreach (IFDataMember child in accessedDataMember.Children)
				{
					AnalyzeFailsafeGlobalDbAccess(child, rtg);
				}
			}
			else
			{
				AddUsedGlobalVariablesInRuntimegroup(rtg, accessedDataMember);
			}

			// Runs for every member visited, the struct itself included, and registers the module
			// of a driver IDB without marking it as used.
			if (TryGetFModule(accessedDataMember, out IFModule fModule))
			{
				CreateSemanticModuleInfoFor(fModule, rtg, false);
			}
		}

		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Nesting to get IFModule out of driver and drivercover.")]
		private bool TryGetFModule(IFDataMember dataMember, out IFModule fModule)
		{
			// Only IDBs of the F_DRIVER group yield a module, through their driver cover instance.
			if (dataMember.Block is IFInstanceDataBlock instanceDataBlock && instanceDataBlock.FBlockExtension.Group == BlockGroup.F_DRIVER)
			{
				fModule = instanceDataBlock.GetFBlockExtension<IDriverInstance>().GetDriverConceptInstance<IDriverCoverInstance>().Module.Module;
				return true;
			}

			fModule = null;
			return false;
		}

		private void AnalyzeStandardGlobalDbAccess(IBlockAccess globalAccess, IBlockUsages blockUsage)
		{
			// Records the member itself and, for an F-compliant UDT, its direct children with the
			// same usage type.
			AddStandardDataMemberAccess(globalAccess.AccessedMember, blockUsage);

			if (globalAccess.IsFCompliantUdt)
			{
				foreach (IFDataMember child in globalAccess.AccessedMember.Children)
				{
					AddStandardDataMemberAccess(child, blockUsage);
				}
			}
		}

		private void AddUsedGlobalVariablesInRuntimegroup(IFRuntimegroup rtg, IContainedMembers containedMembers)
		{
			// Creates the group's set on first use.
			if (!m_UsedGlobalVarsInRtg.TryGetValue(rtg, out HashSet<IContainedMembers> containedMembersInRtg))
			{
				containedMembersInRtg = new HashSet<IContainedMembers>();
				m_UsedGlobalVarsInRtg.Add(rtg, containedMembersInRtg);
			}

			if (!containedMembersInRtg.Contains(containedMembers))
			{
				containedMembersInRtg.Add(containedMembers);
			}
		}

		private void AddStandardDataMemberAccess(IContainedMembers containedMembers, IBlockUsages blockUsage)
		{
			// Creates the member's usage set on first use.
			if (!m_StandardGlobalAccesses.ContainsKey(containedMembers))
			{
				m_StandardGlobalAccesses.Add(containedMembers, new HashSet<UsageType>());
			}

			m_StandardGlobalAccesses[containedMembers].Add(blockUsage.Usage);
		}

		/// <summary>
		/// A struct variable is judged by its direct children only, and any qualifying child gives
		/// true.
		/// </summary>
		public bool IsReadWriteStandardGlobalAccess(IFDataMember accessedMember, UsageType rwAccess)
		{
			if (accessedMember.AreYouA(DataMemberContext.StructVariable))
			{
				foreach (IFDataMember child in accessedMember.Children)
				{
					if (IsReadWriteStandardDataMember(child, rwAccess))
					{
						return true;
					}
				}
			}
			else if (IsReadWriteStandardDataMember(accessedMember, rwAccess))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Never seen gives false. Seen with one usage type gives true only when ReadWrite is asked
		/// for. Seen with two different usage types gives true for any request.
		/// </summary>
		private bool IsReadWriteStandardDataMember(IContainedMembers containedMembers, UsageType rwAccess)
		{
			if (!m_StandardGlobalAccesses.TryGetValue(containedMembers, out HashSet<UsageType> usages))
			{
				return false;
			}

			if (UsageType.ReadWrite == rwAccess || usages.Count > 1)
			{
				return true;
			}

			return false;
		}

		private void AddStandardMarkerAccess(IMemoryAccess memoryAccess, IBlockUsages blockUsage)
		{
			if (!m_StandardMarkerAccesses.ContainsKey(memoryAccess.AddressRange))
			{
				m_StandardMarkerAccesses.Add(memoryAccess.AddressRange, new HashSet<UsageType>());
			}

			m_StandardMarkerAccesses[memoryAccess.AddressRange].Add(blockUsage.Usage);
		}

		public bool IsReadWriteStandardMarkerAccess(IMemoryAccess memoryAccess, IBlockUsages blockUsage)
		{
			// The indexer throws KeyNotFoundException for a range that the marker analysis never
			// recorded.
			HashSet<UsageType> usages = m_StandardMarkerAccesses[memoryAccess.AddressRange];

			// Same rule as for DB members, but the requested usage comes from the block usage.
			if (UsageType.ReadWrite == blockUsage.Usage || usages.Count > 1)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Only accesses with at least one overlap become keys. Example: an access in group A
		/// overlapping one in group B gives two keys, each holding the other. Overlaps inside one
		/// group count too.
		/// </summary>
		private IDictionary<IMemoryAccess, HashSet<IMemoryAccess>> GetAllOverlappingMemoryAddressRanges()
		{
			IDictionary<IMemoryAccess, HashSet<IMemoryAccess>> allOverlappingAddressRanges = new Dictionary<IMemoryAccess, HashSet<IMemoryAccess>>();

			foreach (KeyValuePair<IFRuntimegroup, HashSet<IMemoryAccess>> rtgMemoryAccesses in m_RtgAddressRanges)
			{
				foreach (IMemoryAccess accessToCheck in rtgMemoryAccesses.Value)
				{
					HashSet<IMemoryAccess> overlappingAddressRanges = GetOverlappingAddressRanges(accessToCheck);

					if (overlappingAddressRanges.Count > 0)
					{
						if (!allOverlappingAddressRanges.TryGetValue(accessToCheck, out HashSet<IMemoryAccess> storedOverlappings))
						{
							storedOverlappings = new HashSet<IMemoryAccess>();
							allOverlappingAddressRanges.Add(accessToCheck, storedOverlappings);
						}

						overlappingAddressRanges.ForEach(t => storedOverlappings.Add(t));
					}
				}
			}

			return allOverlappingAddressRanges;
		}

		/// <summary>
		/// Compares against every access of every group, skipping only accesses equal to the one
		/// being checked.
		/// </summary>
		private HashSet<IMemoryAccess> GetOverlappingAddressRanges(IMemoryAccess accessToCheck)
		{
			HashSet<IMemoryAccess> overlappingAddressRanges = new HashSet<IMemoryAccess>();

			foreach (KeyValuePair<IFRuntimegroup, HashSet<IMemoryAccess>> rtgMemoryAccesses in m_RtgAddressRanges)
			{
				foreach (IMemoryAccess memoryAccess in rtgMemoryAccesses.Value)
				{
					if (!memoryAccess.Equals(accessToCheck))
					{
						if (memoryAccess.AddressRange.Overlapping(accessToCheck.AddressRange))
						{
							overlappingAddressRanges.Add(memoryAccess);
						}
					}
				}
			}

			return overlappingAddressRanges;
		}

		[UsedImplicitly]
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Too many instance checks.")]
		private SemanticCallInfo AnalyzeFbCall(IFNode node, string rtgOfNode)
		{
			IFBlock calledBlock = null;

			if (((ICodeBlockCallWrapper)node.Ident).CodeBlock is IFFunctionBlock calledFb)
			{
				calledBlock = GetCodeBlockByName(calledFb.Name);
			}

			//This means that the called block doesn't belong to the failsafe program. It is not coded and therefore the call must not be checked.
			if (calledBlock == null)
			{
				return new SemanticCallInfo(rtgOfNode);
			}

			// The call info is built before the wirings are recorded.
			SemanticCallInfo callInfoOfCall = AdaptCalledInfo(node, calledBlock, rtgOfNode);
			AnalyzeWiringsOfCall(node, calledBlock);

			return callInfoOfCall;
		}

		/// <summary>
		/// Without called-instance info, both the IDB and the multi-instance stay null.
		/// </summary>
		private SemanticCallInfo AdaptCalledInfo(IFNode node, IFBlock calledBlock, string rtgOfNode)
		{
			IFInstanceDataBlock instanceDataBlock = null;
			string multiInstanceName = null;
			IFDataMember multiInstance = null;

			if (node.Connections.HasCalledInstanceInfo)
			{
				ICalledInstanceInfo calledInstanceInfo = node.Connections.CalledInstanceInfo;
				if (calledInstanceInfo.IsMultiInstance)
				{
					multiInstanceName = calledInstanceInfo.VariableName;

					// Example: #"Timer1" loses the hash and the surrounding quotes and becomes
					// Timer1. Names without a leading hash are kept unchanged.
					if (multiInstanceName.StartsWith("#"))
					{
						multiInstanceName = multiInstanceName.Substring(1).Trim('"');
					}

					multiInstance = m_BlockInterfaceFactory.CreateFDataMember(calledInstanceInfo.MultiInstanceAccess.GetMember(), m_SyntaxCheck);
				}
				else
				{
					instanceDataBlock = calledInstanceInfo.InstanceDataBlock;
				}
			}

			return new SemanticCallInfo(rtgOfNode, calledBlock, instanceDataBlock, multiInstanceName, multiInstance);
		}

		[UsedImplicitly]
		private SemanticCallInfo AnalyzeFcCall(IFNode node, string rtgOfNode)
		{
			IFBlock calledBlock = null;

			if (((ICodeBlockCallWrapper)node.Ident).CodeBlock is IFFunction calledFc)
			{
				calledBlock = GetCodeBlockByName(calledFc.Name);
			}

			//This means that the called block doesn't belong to the failsafe program. It is not coded and therefore the call must not be checked.
			if (calledBlock == null)
			{
				return new SemanticCallInfo(rtgOfNode);
			}

			AnalyzeWiringsOfCall(node, calledBlock);

			return new SemanticCallInfo(rtgOfNode, calledBlock, null); // FC's don't have an IDB.
		}

		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "We are just wiring the parameters.")]
		private void AnalyzeWiringsOfCall(IFNode callNode, IFBlock calledBlock)
		{
			// When calledBlock is null, the interface comes from the call node's connections.
			IBlockInterface calledInterface = calledBlock != null ? calledBlock.BlockInterface : callNode.Connections.BlockInterface;

			if (calledInterface.HasInputs)
			{
				DetermineInputWiringsOfCalledBlock(callNode, calledInterface);
			}

			if (calledInterface.HasReturns || calledInterface.HasOutputs)
			{
				DetermineOutputWiringsOfCalledBlock(callNode, calledInterface);
			}

			if (calledInterface.HasInOuts)
			{
				DetermineInOutWiringsOfCalledBlock(callNode, calledInterface);
			}
		}

		/// <summary>
		/// Maps input nodes to input parameters by position. If EN is present, the first node is
		/// skipped. Example: nodes EN, a, b with parameters IN1, IN2 give IN1 to a and IN2 to b.
		/// </summary>
		private void DetermineInputWiringsOfCalledBlock(IFNode callNode, IBlockInterface ifc)
		{
			List<IFNode> nodeWithInputWiresOfCallNode = new List<IFNode>();

			foreach (IFNode inputsOfNode in callNode.Connections.Inputs)
			{
				nodeWithInputWiresOfCallNode.Add(inputsOfNode);
			}

			int assignedInputNodeCounter = 0;
			foreach (IFDataMember member in ifc.Inputs.Children)
			{
				if (assignedInputNodeCounter == 0)
				{
					if (callNode.Connections.HasEnableInput)
					{
						// The EN Connection must be given as inner wiring, but must not be mapped to an input parameter and be ignored:
						assignedInputNodeCounter++;
					}
				}

				// With fewer nodes than parameters, the List indexer throws
				// ArgumentOutOfRangeException.
				AddWiringInfoToMap(nodeWithInputWiresOfCallNode[assignedInputNodeCounter], member, callNode);
				assignedInputNodeCounter++;
			}
		}

		private void DetermineOutputWiringsOfCalledBlock(IFNode callNode, IBlockInterface ifc)
		{
			List<IFNode> nodeWithOutputWiresOfCallNode = new List<IFNode>();

			if (ifc.HasReturns || ifc.HasOutputs)
			{
				foreach (IFNode outputsOfNode in callNode.Connections.Outputs)
				{
					nodeWithOutputWiresOfCallNode.Add(outputsOfNode);
				}
			}

			int assignedOutputNodeCounter = 0;

			// Non-void return values take the first output nodes, one each, while nodes remain.
			if (ifc.HasReturns)
			{
				foreach (IFDataMember member in ifc.Returns.Children)
				{
					if (member.TypeData.OperandType != TypeClass.VOID && assignedOutputNodeCounter < nodeWithOutputWiresOfCallNode.Count)
					{
						AddWiringInfoToMap(nodeWithOutputWiresOfCallNode[assignedOutputNodeCounter], member, callNode);
						assignedOutputNodeCounter++;
					}
				}
			}

			if (ifc.HasOutputs)
			{
				bool firstOutputInOutputs = true;
				foreach (IFDataMember member in ifc.Outputs.Children)
				{
					if (assignedOutputNodeCounter < nodeWithOutputWiresOfCallNode.Count)
					{
						// Only the first output parameter is special. A routable output takes it
						// without using up a node. Otherwise it is skipped when the total node
						// count is less than the output parameters not yet assigned. Example:
						// outputs A, B, C and two nodes give B and C; with three nodes they give
						// A, B and C.
						if (firstOutputInOutputs)
						{
							firstOutputInOutputs = false;
							if (callNode.Connections.HasRoutableOutput)
							{
								AddWiringInfoToMap(callNode.Connections.RoutableOutput, member, callNode);
								continue;
							}
							else if (nodeWithOutputWiresOfCallNode.Count < (ifc.Outputs.Children.Count() - assignedOutputNodeCounter))
							{
								// In case there is no RoutableOutput AND no outputs connected, the code mustn't be assigned
								continue;
							}
						}

						AddWiringInfoToMap(nodeWithOutputWiresOfCallNode[assignedOutputNodeCounter], member, callNode);
						assignedOutputNodeCounter++;
					}
				}
			}
		}

		/// <summary>
		/// Maps in/out parameters to in/out nodes by position. Parameters beyond the available
		/// nodes stay unwired.
		/// </summary>
		private void DetermineInOutWiringsOfCalledBlock(IFNode callNode, IBlockInterface ifc)
		{
			List<IFNode> nodeWithInOutWiresOfCallNode = new List<IFNode>();

			foreach (IFNode inoutsOfNode in callNode.Connections.InOuts)
			{
				nodeWithInOutWiresOfCallNode.Add(inoutsOfNode);
			}

			int assignedInoutNodeCounter = 0;
			foreach (IFDataMember member in ifc.InOuts.Children)
			{
				if (assignedInoutNodeCounter < nodeWithInOutWiresOfCallNode.Count)
				{
					AddWiringInfoToMap(nodeWithInOutWiresOfCallNode[assignedInoutNodeCounter], member, callNode);
					assignedInoutNodeCounter++;
				}
			}
		}

		private void AddWiringInfoToMap(IFNode node, IFDataMember member, IFNode callNode)
		{
			AddWiringToDictionary(node, new WiringInfo(member, node, callNode));
		}

		private void AddWiringToDictionary(IFNode node, WiringInfo wiringInfo)
		{
			// A node that is already wired gets the new wiring appended, so it can hold wirings of
			// several parameters or calls.
			if (m_Wirings.ContainsKey(node))
			{
				m_Wirings[node].Add(wiringInfo);
			}
			else
			{
				IList<WiringInfo> wirings = new List<WiringInfo> { wiringInfo };
				m_Wirings.Add(node, wirings);
			}
		}

		[UsedImplicitly]
		private SemanticCallInfo AnalyzeLibraryCall(IFLibraryCallNode node, string rtgOfNode)
		{
			// Library calls keep the block from the ident, with no lookup in the trees.
			IFCodeBlock calledBlock = ((ILibBlockCallWrapper)node.Ident).CodeBlock;
			SemanticCallInfo callInfoOfCall = AdaptCalledInfo(node, calledBlock, rtgOfNode);

			// These names are the standard parameters that IsNoneCoded matches against wiring
			// names.
			foreach (IMemberInfo libKnowHowMemberInfo in node.StandardParametersReadWriteAllowed)
			{
				callInfoOfCall.StandardParameters.Add(libKnowHowMemberInfo.Name);
			}

			AnalyzeWiringsOfCall(node, calledBlock);

			return callInfoOfCall;
		}

		private IFBlock GetCodeBlockByName(string blockName)
		{
			// Returns the first block with that name, in tree order, or null when none of the
			// trees contains it.
			foreach (IPlainTree plainTree in PlainTrees)
			{
				foreach (IPlainSourceBlockContent code in plainTree.GetAllCodeBlocks())
				{
					if (blockName == code.FPlainSourceBlock.FBlock.Name)
					{
						return code.FPlainSourceBlock.FBlock;
					}
				}
			}

			return null;
		}
	}
}
