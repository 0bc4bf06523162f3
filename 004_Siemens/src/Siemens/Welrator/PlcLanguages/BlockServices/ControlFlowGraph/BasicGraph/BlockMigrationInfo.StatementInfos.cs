/*
 * Holds the statement records gathered for a block's migration analysis: labels, jumps, DB and DI
 * opens and partial DB accesses, each built on StatementInfo with network id and index, statement
 * UID, a handled flag and a line number used for sorting. Static helpers classify the type of an
 * FLD call parameter, pick out four programming languages and turn a UID into a one-based
 * position. ClearLists empties the collected lists and then resets the caches of both statement
 * providers. A partial DB access finds its DB number through a callee's open DB, a linked
 * OpenDBInfo or an OpenDbAnalyseBlock, tried in that order.
 */
namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.BasicGraph
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.PlcLanguages.PLInterface;
	using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
	using Siemens.Welrator.PlcLanguages.BlockServices.Common.Util;
	using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis;
	using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.StatementProvider;
	using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;
	using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.SemanticGraph;

	internal partial class BlockMigrationInfo
	{
		#region Methods

		/// <summary>
		/// Finds the part with the given UID among the tree's parts and reads the type class of the
		/// addressed parameter. It returns false when that type is elementary, lies in the
		/// ANY..VOID range, or is an array, string, struct, block or wide string. Any other type
		/// gives true, as does a missing part or a rejected index. Only the first part whose UID
		/// matches is examined, because every branch inside the match leaves the loop.
		/// </summary>
		private static bool IsRealGlobalAccessFLD(TreeInfo treeInfo, int uId, int paramIndex)
		{
			if (treeInfo == null)
			{
				throw new ArgumentNullException("treeInfo");
			}
			// Starts as true, so a missing part, a non-call part or a rejected parameter index all
			// reach the return with true.
			bool result = true;

			bool found = false;
			ILibraryParameterInfo[] libParameterInfo = null;
			Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IBlockParameterInfo blockParameterInfo = null;
			// Placeholder type class: it is read only when found is set, and every path that sets
			// found overwrites it first.
			Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass typeClass = (Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass)255;
			foreach (IFLDPart gate in treeInfo.GetParts())
			{
				if (gate.UId == uId)
				{
					if (gate.GateFacade.GateType == Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.InstrCall)
					{
						// Instruction parameters are read at paramIndex + 1, so -1 maps to the
						// first library parameter entry and anything below -1 leaves found false.
						// Example: paramIndex 2 reads LibraryParameterInfo[3].
						if (paramIndex < -1) break;
						IFLDInstructionPart gateFacade = (IFLDInstructionPart)gate;
						libParameterInfo = gateFacade.GenericInterface.LibraryParameterInfo;
						typeClass = libParameterInfo[paramIndex + 1].Type.TypeClass;
						found = true;
						break;
					}
					else if (gate.GateFacade.GateType == Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal.BlockCall)
					{
						// Block call parameters are indexed without the shift used for
						// instructions. Any negative index leaves found false, so the method
						// returns true.
						if (paramIndex < 0) break; // RET_VAL
						IFLDCallPart gateFacade = (IFLDCallPart)gate;
						blockParameterInfo = gateFacade.BlockIF.BlockParameterInfos[paramIndex];
						typeClass = blockParameterInfo.Type.TypeClass;
						found = true;
						break;
					}
					else
					{
						// A matching UID on a part that is neither an instruction call nor a block
						// call ends the search without a type, which gives true.
						break;
					}
				}
			}
			if (found)
			{
				// From here only the type class decides the answer; which kind of gate supplied it
				// no longer matters.
				switch (typeClass)
				{
					case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Bool: /* bool */
					case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Byte: /* byte */
					case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Word: /* word */
					case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWord: /* dword */
					case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Int: /* int */
					case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DInt: /* dint */
					case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Real: /* real */
					case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Time: /* time */
					case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.S5Time: /* s5time */
					case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Date: /* date */
					case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.TimeOfDay: /* tod */
					case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DateAndTime: /* dt */
					case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Char: /* char */
					case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.WChar: /* wchar */
					case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DTL: /* dtl */
					case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LInt: /* lint */
					case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Version: /* version */
					case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.USInt: /* usint */
					case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UInt: /* uint */
					case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.UDInt: /* udint */
					case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.ULInt: /* ulint */
					case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LReal: /* lreal */
					case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.SInt: /* sint */
					case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LWord: /* lword */
					case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LTime: /* LTime */
					case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LTimeOfDay: /* LTOD */
					case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LDateAndTime: /* LDT */
					case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.LDate: /* LDate */
						result = false;
						break;

					default:
						// The ANY..VOID test relies on the enum's declared numeric order: every
						// value between those two members also yields false.
						if (((typeClass >= Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.ANY && typeClass <= Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.VOID) || /* any.void */
							(typeClass == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Array) ||
							(typeClass == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.String) ||
							(typeClass == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Struct) ||
							(typeClass == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Block) ||
							(typeClass == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.WString))) result = false;
						break;
				}
			}

			return result;
		}

		/// <summary>
		/// Reports whether any recorded partial DB access has IsUsedinFLD false. An empty list
		/// gives false, and the scan stops at the first such entry.
		/// </summary>
		internal bool ExistsPartialDBCallInSTL()
		{
			bool result = false;
			foreach (PartialDBAccessInfo partialDBAccessInfo in this.m_PartialDBAccess)
			{
				if (!partialDBAccessInfo.IsUsedinFLD)
				{
					result = true;
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// True only for FBD, PLC_LAD, CSF and PLC_BLOCK_MIX; every other language value gives
		/// false.
		/// </summary>
		private static bool IsClassicFLD(ProgrammingLanguage language)
		{
			bool result = false;
			switch (language)	
			{
				case ProgrammingLanguage.FBD:
				case ProgrammingLanguage.PLC_LAD:
				case ProgrammingLanguage.CSF:
				case ProgrammingLanguage.PLC_BLOCK_MIX:
					result = true;
					break;
			}
			return result;
		}

		/// <summary>
		/// Returns the one-based position of uId in uIdList. IndexOf is used, so with duplicates
		/// the first occurrence wins. Example: list [7, 9, 12] and uId 9 give IndexOf 1 and a
		/// result of 2. A missing UID throws ControlFlowGraphException rather than returning a
		/// sentinel.
		/// </summary>
		private static int GetPositionOfUid(int uId, IList<int> uIdList)
		{
			int position = uIdList.IndexOf(uId);
			if (position == -1)
			{
				throw new ControlFlowGraphException(String.Format("The expected UID '{0}' could not be found.", uId));
			}
			return ++position;
		}
		#endregion Methods

		/// <summary>
		/// Empties the collected statement lists so they can be filled again. The fully qualified
		/// DI access UIDs are kept unless clearFullyQualifiedDiAccessInfo is true, so they can
		/// survive a re-collection pass.
		/// </summary>
		public void ClearLists(bool clearFullyQualifiedDiAccessInfo)
		{
			this.m_BlockExits.Clear();
			this.m_Jumps.Clear();
			this.m_Labels.Clear();
			this.m_OpenDbs.Clear();
			this.m_PartialDBAccess.Clear();
			this.m_UserCalls.Clear();
			this.m_OpenDbAnalyseBlocks.Clear();
			this.m_OpenDis.Clear();
			this.m_OpenDiAnalyseBlocks.Clear();
			if (clearFullyQualifiedDiAccessInfo)
			{
				this.m_UIdsOfFullyQualifiedDIAccesses.Clear();
			}
			// Runs after the clears, so both statement providers' caches are reset together with
			// the lists.
			this.InvalidateStatementCache();
		}

		/// <summary>
		/// Either provider may be null; a null provider is skipped rather than dereferenced.
		/// </summary>
		private void InvalidateStatementCache()
		{
			if (this.m_AwlStatementProvider != null)
			{
				this.m_AwlStatementProvider.InvalidateCache();
			}
			if (this.m_FldStatementProvider != null)
			{
				this.m_FldStatementProvider.InvalidateCache();
			}
		}

		/// <summary>
		/// Pairs a compile unit number with a programming language. Instances sort in ascending
		/// order of compile unit number.
		/// </summary>
		internal class LanguageChange : IComparable<LanguageChange>
		{
			#region Fields

			private int											m_ComileUnitNumber;
			private ProgrammingLanguage		m_NewProgrammingLanguage;
			#endregion Fields

			#region Properties

			public int ComileUnitIndex
			{
				get { return this.m_ComileUnitNumber; }
			}

			public ProgrammingLanguage ProgrammingLanguage
			{
				get { return this.m_NewProgrammingLanguage; }
			}
			#endregion Properties

			#region Constructors

			public LanguageChange(int compileUnitNumber, ProgrammingLanguage language)
			{
				this.m_ComileUnitNumber = compileUnitNumber;
				this.m_NewProgrammingLanguage = language;
			}
			#endregion Constructors

			#region Methods

			/// <summary>
			/// Orders by compile unit number alone, so two entries for the same unit compare as
			/// equal whatever their languages. A null argument throws instead of sorting first.
			/// </summary>
			public int CompareTo(LanguageChange other)
			{
				if (other == null)
				{
					throw new ArgumentNullException("other");
				}
				else
				{
					return this.m_ComileUnitNumber - other.m_ComileUnitNumber;
				}
			}


			#endregion Methods
		}

		/// <summary>
		/// Common base for the recorded statements. Both line numbers start at -1 until they are
		/// assigned, and the base comparer sorts by Linenumber only.
		/// </summary>
		public abstract class StatementInfo:IComparable<StatementInfo>
		{
			#region Fields
			private int m_NetId;
			private int m_NetIndex;
			private int m_UidOfStatement;
			/// <summary>
			/// When this is true, PartialDBAccessInfo.GetAdditionalInterfacemember skips its work
			/// for that entry.
			/// </summary>
			private bool m_IsHandled;
			private int m_Linenumber = -1;
			private int m_CompileUnitBaseLinenumber = -1;
			#endregion Fields

			#region Properties

			public int Linenumber
			{
				get { return this.m_Linenumber; }
				set { this.m_Linenumber = value; }
			}

			public int CompileUnitBaseLinenumber
			{
				get { return this.m_CompileUnitBaseLinenumber; }
				set { this.m_CompileUnitBaseLinenumber = value; }
			}

			public int NetId
			{
				get { return this.m_NetId; }
				set { this.m_NetId = value; }
			}

			public int NetIndex
			{
				get { return this.m_NetIndex; }
				set { this.m_NetIndex = value; }
			}

			public int UidOfStatement
			{
				get { return this.m_UidOfStatement; }
				set { this.m_UidOfStatement = value; }
			}

			public bool IsHandled
			{
				get { return this.m_IsHandled; }
				set { this.m_IsHandled = value; }
			}
			#endregion Properties

			#region Constructors

			protected StatementInfo() { }

			#endregion Constructors

			#region Methods
			/// <summary>
			/// Ascending by Linenumber. An entry whose line number was never set keeps -1 and sorts
			/// before any entry with a larger line number.
			/// </summary>
			public int CompareTo(StatementInfo other)
			{
				if (other == null)
				{
					throw new ArgumentNullException("other");
				}
				else
				{
					return this.m_Linenumber - other.m_Linenumber;
				}
			}
			#endregion Methods
		}

		/// <summary>
		/// Records a jump label by name and reference id, together with the network and statement
		/// where it occurs. UIdIsReal starts true and only changes through its setter.
		/// </summary>
		internal class LabelInfo : StatementInfo, IComparable<LabelInfo>
		{
			#region Fields
			private string m_Name;
			private int m_RefId;
			private bool m_UidIsReal = true;
			#endregion Fields

			#region Properties
			public string Name
			{
				get { return this.m_Name; }
			}

			public int RefId
			{
				get { return this.m_RefId; }
			}

			public bool UIdIsReal
			{
				get { return this.m_UidIsReal; }
				set { this.m_UidIsReal = value; }
			}
			#endregion Properties

			#region Constructors
			public LabelInfo(string name, int refId, int netId, int netIndex, int uidOfStatement)
			{
				this.m_Name = name;
				this.m_RefId = refId;
				this.NetId = netId;
				this.NetIndex = netIndex;
				this.UidOfStatement = uidOfStatement;
			}
			#endregion Constructors

			#region Methods
			/// <summary>
			/// Uses the same line-number order as the base comparer, exposed as
			/// IComparable&lt;LabelInfo&gt; for typed sorting.
			/// </summary>
			public int CompareTo(LabelInfo other)
			{
				if (other == null)
				{
					throw new ArgumentNullException("other");
				}
				else
				{
					return this.Linenumber - other.Linenumber;
				}
			}

			#endregion Methods
		}

		/// <summary>
		/// Records a jump statement and the reference id of its target label. The jump kind
		/// defaults to Conditional until TypeOfJump is set.
		/// </summary>
		internal class JumpInfo : StatementInfo, IComparable<JumpInfo>
		{
			#region Enums
			public enum JumpType
			{
				Unconditional = 0,
				Conditional = 1,
				List = 2
			};
			#endregion Enums

			#region Fields

			private int m_LabelRefId;
			private bool m_UidIsReal = true;
			private JumpType m_JumpType = JumpType.Conditional;

			#endregion Fields

			#region Properties

			public JumpType TypeOfJump
			{
				get { return this.m_JumpType; }
				set { this.m_JumpType = value; }
			}

			public int LabelRefId
			{
				get { return this.m_LabelRefId; }
			}

			public bool UIdIsReal
			{
				get { return this.m_UidIsReal; }
				set { this.m_UidIsReal = value; }
			}

			#endregion Properties

			#region Constructors

			public JumpInfo(int uid, int netId, int netIndex, int labelRefId)
			{
				this.UidOfStatement = uid;
				this.NetId = netId;
				this.NetIndex = netIndex;
				this.m_LabelRefId = labelRefId;
			}
			#endregion Constructors

			#region Methods

			/// <summary>
			/// True only for JumpType.Unconditional; Conditional and List both give false.
			/// </summary>
			public bool isUnconditional()
			{
				if (this.m_JumpType == JumpType.Unconditional)return true;
				return false;
			}

			public int CompareTo(JumpInfo other)
			{
				if (other == null)
				{
					throw new ArgumentNullException("other");
				}
				else
				{
					return this.Linenumber - other.Linenumber;
				}
			}
			#endregion Methods
		}

		/// <summary>
		/// Records where a data block is opened, which statement kind did it (OpenDBSource) and
		/// with which DB number. It also holds a DBPropagateInfo built for the owning block.
		/// </summary>
		internal class OpenDBInfo : StatementInfo, IComparable<OpenDBInfo>
		{
			#region Enums

			public enum OpenDBSource
			{
				OpnSTL = 0,
				OpnCoilFLD = 1,
				GlobalAccessSTL = 2,
				GlobalAccessFLD = 3,
				DBatCallSTL = 4,
				DBatCallFLD = 5,
				DBforDISTL = 6,
				DBforDIFLD = 7,
				CDBSTL = 8,
				StructuredAccessSTL = 9,
				StructuredAccessFLD = 10
			};
			#endregion Enums

			#region Fields

			public const int PseudoOpenDBatCallLinenumber = 9999;
			public const int PseudoOpenDBforDILinenumber = 9998;
			private OpenDBSource m_OpnSource;
			private int m_DBNumber;
			private IBlock m_Block;
			/// <summary>
			/// Secondary sort key within one line. It stays -1 unless the constructor that takes
			/// subLinenumber supplies it.
			/// </summary>
			private int m_SubLinenumber = -1;
			private int m_RefIdOfIndirectOperand = -1;
			private DBPropagateInfo m_DBPropagateInfo;
			private bool m_TempDBANYIsNotSet = true;

			#endregion Fields

			#region Properties



			public int DbNumber
			{
				get { return this.m_DBNumber; }
			}

			public int SubLinenumber
			{
				get { return this.m_SubLinenumber; }
			}

			public OpenDBSource SourceOfOpenDB
			{
				get { return this.m_OpnSource; }
				set { this.m_OpnSource = value; }
			}

			public IBlock Block
			{
				get { return this.m_Block; }
			}

			public DBPropagateInfo DBPropagateInfo
			{
				get { return this.m_DBPropagateInfo; }
			}

			public int RefIdOfIndirectOperand
			{
				get { return this.m_RefIdOfIndirectOperand; }
				set { this.m_RefIdOfIndirectOperand = value; }
			}

			public bool TempDBANYIsNotSet
			{
				get { return this.m_TempDBANYIsNotSet; }
				set { this.m_TempDBANYIsNotSet = value; }
			}

			#endregion Properties

			#region Constructors
			/// <summary>
			/// Both constructors reject a null block, because DBPropagateInfo is built from it.
			/// This one leaves SubLinenumber at -1.
			/// </summary>
			public OpenDBInfo(IBlock block, int uid, int dbNumber, int netId, int netIndex, int refIdOfIndirectOperand, OpenDBSource sourceOfOpenDB)
			{
				if (block == null)
				{
					throw new ArgumentNullException("block");
				}
				this.m_Block = block;
				this.UidOfStatement = uid;
				this.NetId = netId;
				this.NetIndex = netIndex;
				this.m_DBNumber = dbNumber;
				this.m_RefIdOfIndirectOperand = refIdOfIndirectOperand;
				this.m_OpnSource = sourceOfOpenDB;
				this.m_DBPropagateInfo = new DBPropagateInfo(this.m_Block);
			}

			/// <summary>
			/// Same as the other constructor, but also sets SubLinenumber, the key CompareTo uses
			/// to order entries that share a line number.
			/// </summary>
			public OpenDBInfo(IBlock block, int uid, int dbNumber, int netId, int netIndex, int refIdOfIndirectOperand, int subLinenumber, OpenDBSource sourceOfOpenDB)
			{
				if (block == null)
				{
					throw new ArgumentNullException("block");
				}
				this.m_Block = block;
				this.UidOfStatement = uid;
				this.NetId = netId;
				this.NetIndex = netIndex;
				this.m_DBNumber = dbNumber;
				this.m_RefIdOfIndirectOperand = refIdOfIndirectOperand;
				this.m_SubLinenumber = subLinenumber;
				this.m_OpnSource = sourceOfOpenDB;
				this.m_DBPropagateInfo = new DBPropagateInfo(this.m_Block);
			}

			#endregion Constructors

			#region Methods

			/// <summary>
			/// A DB number counts as specified only when it is positive; zero and negative values
			/// both give false.
			/// </summary>
			public bool IsSpecified()
			{
				if (this.m_DBNumber > 0)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			
			/// <summary>
			/// Passes the caller block and the called block of the user call to DBPropagateInfo. A
			/// null call info throws before anything is recorded.
			/// </summary>
			public void AddPropagateOverBlock(UsercallInfo callInfo)
			{
				if (callInfo == null)
				{
					throw new ArgumentNullException("callInfo");
				}
				this.m_DBPropagateInfo.AddPropagate(callInfo.CallerBlock, callInfo.CalledBlock);
			}

			public int CompareTo(OpenDBInfo other)
			{
				if (other == null)
				{
					throw new ArgumentNullException("other");
				}
				else
				{
					int result = this.Linenumber - other.Linenumber;
					if (result == 0)
					{
						result = this.m_SubLinenumber - other.m_SubLinenumber;
					}
					return result;
				}
			}

			#endregion Methods
		}

		/// <summary>
		/// Records where an instance DB is opened: its number, its owning block, whether it comes
		/// from FLD, and the blocks it propagates over.
		/// </summary>
		internal class OpenDIInfo : StatementInfo, IComparable<OpenDIInfo>
		{
			#region Fields

			private bool m_IsFLD;
			private int m_DINumber;
			private IBlock m_Block;
			private int m_RefIdOfIndirectOperand = -1;
			private List<IBlock> m_PropagateOverBlocks = new List<IBlock>();

			#endregion Fields

			#region Properties
			public int DiNumber
			{
				get { return this.m_DINumber; }
			}

			public IBlock Block
			{
				get { return this.m_Block; }
			}

			/// <summary>
			/// Returns the list object itself, so additions made through it skip the duplicate
			/// check in AddPropagateOverBlock.
			/// </summary>
			public List<IBlock> PropagateOverBlocks
			{
				get { return this.m_PropagateOverBlocks; }
			}

			public int RefIdOfIndirectOperand
			{
				get { return this.m_RefIdOfIndirectOperand; }
				set { this.m_RefIdOfIndirectOperand = value; }
			}

			public bool IsFLD
			{
				get { return this.m_IsFLD; }
			}
			#endregion Properties

			#region Constructors

			public OpenDIInfo(IBlock block, int uid, int diNumber, int netId, int netIndex, int refIdOfIndirectOperand, bool isFLD)
			{
				if (block == null)
				{
					throw new ArgumentNullException("block");
				}
				this.m_Block = block;
				this.UidOfStatement = uid;
				this.NetId = netId;
				this.NetIndex = netIndex;
				this.m_DINumber = diNumber;
				this.m_RefIdOfIndirectOperand = refIdOfIndirectOperand;
				this.m_IsFLD = isFLD;
			}

			#endregion Constructors

			#region Methods

			/// <summary>
			/// Only a positive DI number counts as specified; zero and below give false.
			/// </summary>
			public bool IsSpecified()
			{
				if (this.m_DINumber > 0)
				{
					return true;
				}
				else
				{
					return false;
				}
			}

			/// <summary>
			/// Adds a block at most once, checked with List.Contains; a null block throws.
			/// </summary>
			public void AddPropagateOverBlock(IBlock block)
			{
				if (block == null)
				{
					throw new ArgumentNullException("block");
				}
				if (!this.m_PropagateOverBlocks.Contains(block))
				{
					this.m_PropagateOverBlocks.Add(block);
				}
			}

			/// <summary>
			/// Unlike OpenDBInfo there is no sub-line key, so two DI opens on the same line compare
			/// as equal.
			/// </summary>
			public int CompareTo(OpenDIInfo other)
			{
				if (other == null)
				{
					throw new ArgumentNullException("other");
				}
				else
				{
					int result = this.Linenumber - other.Linenumber;
					return result;
				}
			}
			#endregion Methods
		}

		internal partial class PartialDBAccessInfo : StatementInfo, IComparable<PartialDBAccessInfo>
		{
			#region Fields
			private int m_UidOfOref = -1;
			private int m_RefIdOfIdent;
			/// <summary>
			/// Stays -1 unless the six-argument constructor supplies a sub-line.
			/// </summary>
			private int m_SubLinenumber = -1;
			private bool m_IsUsedinFLD;
			private bool m_IsUsedInsideCall;
			private bool m_DoNotFullyQualify;
			/// <summary>
			/// An access can be linked to an OpenDBInfo, an OpenDbAnalyseBlock, or both. When both
			/// are set, TryGetDBnumber (outside the inside-call step) and
			/// GetAdditionalInterfacemember use the OpenDBInfo and ignore the analyse block.
			/// </summary>
			private OpenDBInfo m_OpenDBInfo;
			private OpenDbAnalyseBlock m_OpenDbAnalyseblock;
			#endregion Fields

			#region Properties
			public int SubLinenumber
			{
				get { return this.m_SubLinenumber; }
			}

			public int UidOfOref
			{
				get { return this.m_UidOfOref; }
			}

			public int RefIdOfIdent
			{
				get { return this.m_RefIdOfIdent; }
			}

			public bool IsUsedinFLD
			{
				get { return this.m_IsUsedinFLD; }
				set { this.m_IsUsedinFLD = value; }
			}

			public bool IsUsedInsideCall
			{
				get { return this.m_IsUsedInsideCall; }
				set { this.m_IsUsedInsideCall = value; }
			}

			public OpenDbAnalyseBlock OpenDbAnalyseblock
			{
				get { return this.m_OpenDbAnalyseblock; }
				set { this.m_OpenDbAnalyseblock = value; }
			}

			public OpenDBInfo OpenDBInfo
			{
				get { return this.m_OpenDBInfo; }
				set { this.m_OpenDBInfo = value; }
			}

			public bool DoNotFullyQualify
			{
				get { return this.m_DoNotFullyQualify; }
				set { this.m_DoNotFullyQualify = value; }
			}
			#endregion Properties

			#region Constructors

			public PartialDBAccessInfo(int uid, int uIdOfOref, int refIdOfIdent, int netId, int netIndex)
			{
				this.UidOfStatement = uid;
				this.m_UidOfOref = uIdOfOref;
				this.m_RefIdOfIdent = refIdOfIdent;
				this.NetId = netId;
				this.NetIndex = netIndex;
			}

			public PartialDBAccessInfo(int uid, int uIdOfOref, int refIdOfIdent, int netId, int netIndex, int subLinenumber)
			{
				this.UidOfStatement = uid;
				this.m_UidOfOref = uIdOfOref;
				this.m_RefIdOfIdent = refIdOfIdent;
				this.NetId = netId;
				this.NetIndex = netIndex;
				this.m_SubLinenumber = subLinenumber;
			}

			#endregion Constructors

			#region Methods
			
			/// <summary>
			/// Finds the DB number in three steps. First, for an access inside a call, it takes the
			/// callee's open DB number if that is positive. Next it takes the linked OpenDBInfo's
			/// number if positive. Only when no OpenDBInfo is linked does it fall back to the
			/// analyse block's own lookup. A linked OpenDBInfo with a non-positive number ends the
			/// search with false, even if an analyse block is present. On false, dbNumber may still
			/// hold a value from an earlier step, such as 0 from the callee, so read it only on
			/// true.
			/// </summary>
			public bool TryGetDBnumber(out int dbNumber)
			{
				bool foundDBNumber = false;
				dbNumber = -1;

				if (this.IsUsedInsideCall)
				{
					if (this.m_OpenDbAnalyseblock != null && this.m_OpenDbAnalyseblock.OpenDBInfoToCallee != null)
					{
						dbNumber = this.m_OpenDbAnalyseblock.OpenDBInfoToCallee.DbNumber;
						if (dbNumber > 0)
						{
							foundDBNumber = true;
						}
					}
				}
				
				if (!foundDBNumber)
				{
					if (this.m_OpenDBInfo != null)
					{
						if (this.m_OpenDBInfo.DbNumber > 0)
						{
							foundDBNumber = true;
							dbNumber = this.m_OpenDBInfo.DbNumber;
						}
					}
					else if (this.m_OpenDbAnalyseblock != null)
					{
						foundDBNumber = this.m_OpenDbAnalyseblock.TryGetDBnumber(out dbNumber);
					}
				}
				return foundDBNumber;
			}

			/// <summary>
			/// Does nothing for a handled access. With a linked OpenDBInfo, its block is added to
			/// tempList once, but only when the DB number is negative and the access is used in
			/// FLD; a DB number of zero adds nothing. Without an OpenDBInfo, the work passes to the
			/// analyse block along with this access's FLD flag, and only there is inputList
			/// touched. Both lists must be non-null.
			/// </summary>
			public void GetAdditionalInterfacemember(ref List<IBlock> inputList, ref List<IBlock> tempList, IBlock correspondingBlock, bool blockContainsFLDCompileunits)
			{
				if (inputList == null)
				{
					throw new ArgumentNullException("inputList");
				}
				if (tempList == null)
				{
					throw new ArgumentNullException("tempList");
				}
				if (!this.IsHandled)
				{
					if (this.m_OpenDBInfo != null)
					{
						if (this.m_OpenDBInfo.DbNumber < 0)
						{
							if (this.IsUsedinFLD)
							{
								if (!tempList.Contains(this.m_OpenDBInfo.Block))
								{
									tempList.Add(this.m_OpenDBInfo.Block);
								}
							}
						}
					}
					else if (this.m_OpenDbAnalyseblock != null)
					{
						this.m_OpenDbAnalyseblock.GetAdditionalInterfacemember(ref inputList, ref tempList, correspondingBlock, blockContainsFLDCompileunits, this.IsUsedinFLD);
					}
				}
			}
			#endregion Methods
		}
	}
}
