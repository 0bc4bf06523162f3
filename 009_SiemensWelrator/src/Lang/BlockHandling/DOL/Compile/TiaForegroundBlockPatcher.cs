/*
 * Adapts an already compiled block that has active know-how protection to changes in its
 * environment, such as renumbered, renamed or restructured blocks, by patching its binary instead
 * of recompiling it. The static TryAdaptInterface creates one patcher per block and parks it in a
 * static dictionary. It then checks every changed ident the ident manager reports and collects the
 * old block numbers, structure timestamps and instruction implementation details that need
 * rewriting. The static TryAdaptBody must follow for the same block: it takes the patcher out of
 * the dictionary and applies the patches to the callee list, the OMSp data and the timestamps.
 * Every refusal is logged through the compile logger attached to the block's feedback context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.Basics.OmsKeyManager;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Online;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.Compiler.Service;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Online.Internal;
using Siemens.Welrator.Lang.Openness.Internal.Utilities;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SymbolLinking;
using Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockConsistency;
using Siemens.Welrator.PlcLanguages.Extensions;
using Siemens.Welrator.PlcLanguages.LibraryTypes;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.CommonServices.Library;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile
{
	internal sealed partial class TiaForegroundBlockPatcher
	{
		/// <summary>
		/// A pending rewrite of one instruction usage: the usage, the details it had, and the block
		/// number and part name that will replace them. RegisterImplementationDetailsChange queues
		/// these, and AdaptChangedImplementationDetails writes them back once block-number patching
		/// has succeeded.
		/// </summary>
		private struct ImplementationDetailsChange
		{
			internal IInstructionImplementation InstructionImplementation { get; }
			internal IInstructionImplementationDetails InstructionImplementationDetails { get; }
			internal int Number { get; }
			internal string PartName { get; }
			internal ImplementationDetailsChange(IInstructionImplementation instructionImplementation, IInstructionImplementationDetails instructionImplementationDetails, int number, string partName)
			{
				InstructionImplementation = instructionImplementation;
				InstructionImplementationDetails = instructionImplementationDetails;
				Number = number;
				PartName = partName;
			}
		}

		/// <summary>
		/// Taken from the feedback context attached to the block. The constructor throws when it is
		/// missing, so every logging helper below can use it directly.
		/// </summary>
		private readonly ICompileLogger m_CompileLogger;

		/// <summary>
		/// Carries patchers from the interface phase to the body phase, keyed by block.
		/// BlockPatcherDictionary creates it on first use, and RemoveFromBlockPatcherDictionary
		/// sets it back to null once it is empty.
		/// </summary>
		private static PEDictionary<IBlock, TiaForegroundBlockPatcher> m_blockPatcherDictionary;

		private readonly IBLBlockInterfaceInternal m_BlockInterface;

		private IIdentManager m_IdentManager;

		/// <summary>
		/// Result of the interface phase. TryAdaptBody refuses to touch the block unless this is
		/// true.
		/// </summary>
		private bool m_IsInterfaceAdapted;

		/// <summary>
		/// True when the ident manager's AdaptIdents returned at least one entry. It causes an
		/// interface timestamp reset and the success message in TryAdaptBody.
		/// </summary>
		private bool m_IdentsChanged;

		/// <summary>
		/// Set only when the block's own name was patched into its binary. Like m_IdentsChanged, it
		/// forces an interface timestamp reset.
		/// </summary>
		private bool m_OtherBlockChange;

		/// <summary>
		/// Requests that UpdateOmSpTypeInfo regenerate the OMSp data. It is set after callee-list
		/// block numbers are patched, and after the block's own number is patched.
		/// </summary>
		private bool m_UpdateOmSpTypeInfo;

		/// <summary>
		/// Cached answer of IsSupportedKHPVersion. It is computed on first use and then reused for
		/// the patcher's lifetime.
		/// </summary>
		private bool? m_IsSupportedVersion;

		/// <summary>
		/// Maps each referenced block object to the number the binary still uses for it, which is
		/// its old number. A later registration for the same block overwrites the earlier one. Null
		/// means nothing has to be renumbered.
		/// </summary>
		private PEDictionary<IIECPLObject, int> m_PatchBlockNumbers;

		/// <summary>
		/// Maps a block object to the ident number whose structure timestamp must be patched in the
		/// callee list. RegisterBlockStructureChange fills it only for IPlusCodeBlock blocks.
		/// </summary>
		private PEDictionary<IIECPLObject, int> m_PatchBlockStructure;

		/// <summary>
		/// RefIds of idents that were accepted despite a non-checked state. AdaptInterfaceAccesses
		/// skips them when it re-queries the ident manager after adaptation.
		/// </summary>
		private readonly PEHashSet<int> m_IgnoreIdentsWithKnownState;

		private IBlockCompileSupport m_BlockCompileSupport;

		private Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.ISemanticTree m_SemanticTree;

		/// <summary>
		/// Null until the first implementation-details change is queued.
		/// </summary>
		private List<ImplementationDetailsChange> m_ChangedImplementationDetails;

		/// <summary>
		/// Created by the first call to SetCalleeListUpdateRequired. If it is non-null when the
		/// body phase runs, the callee list is updated and the binary counts as adapted.
		/// </summary>
		private ICalleeListPatcher m_CalleeListPatcher;

		private static PEDictionary<IBlock, TiaForegroundBlockPatcher> BlockPatcherDictionary => m_blockPatcherDictionary ?? (m_blockPatcherDictionary = new PEDictionary<IBlock, TiaForegroundBlockPatcher>());

		private IBlock Block { get; }

		private IBLBlockInterfaceInternal BlockInterface => m_BlockInterface;

		private VELVOTROInfo Plc => Block.PLC;

		/// <summary>
		/// The constructor already sets the field. The lazy read from the block only takes effect
		/// if the field is null.
		/// </summary>
		private IIdentManager IdentManager => m_IdentManager ?? (m_IdentManager = (IIdentManager)(Block.IdentManager));

		/// <summary>
		/// Captured once in the constructor, before any adaptation. Later steps use it to tell
		/// whether the interface was stale at the start, even after UpdateBlockInterface has
		/// changed it.
		/// </summary>
		private bool IsInterfaceUptodate { get; }

		private bool RebuildAll { get; }

		/// <summary>
		/// True for a rebuild-all or when the block's core object carries the PlcBlockGroup make
		/// level. It makes CheckIdentsForMake check more deeply and forces OMSp regeneration.
		/// </summary>
		private bool DeepCheck => RebuildAll || MakeUtilities.HasMakeLevel(((IBusinessLogicObject)Block).CoreObject, MakeLevel.PlcBlockGroup);

		private IUpdateCompileInformation CompileInformation => Block.GetLanguageService<IUpdateCompileInformation>();

		private VELVOTROLibraryServiceInternal LibraryService => Block.PLC.Services.Get<VELVOTROLibraryServiceInternal>();

		private IBlockCompileSupport BlockCompileSupport => m_BlockCompileSupport ?? (m_BlockCompileSupport = Block.PLC.Services.Get<IBlockCompileSupport>());

		/// <summary>
		/// Built only on first use; CheckIfNvtDefaultValueIsUsed is its sole user.
		/// </summary>
		private ISemanticTree SemanticTree => m_SemanticTree ?? (m_SemanticTree = GetOrCreateSemanticTree());

		/// <summary>
		/// First phase entry point. Only compiled blocks get a patcher, and the constructor throws
		/// NotSupportedException for a block without active protection. On failure, non-ST blocks
		/// get a generic "compile not possible" message here. ST blocks get no message here,
		/// because the instance method logs its own ST message on the ident-check path.
		/// </summary>
		internal static bool TryAdaptInterface(IBlock block, bool rebuildAll)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			if (block.FeedbackContext == null)
			{
				throw new ArgumentNullException("FeedbackContext");
			}
			if (IsBlockCompiled(block))
			{
				TiaForegroundBlockPatcher value = new TiaForegroundBlockPatcher(block, rebuildAll);
				// The patcher is stored before the attempt, and it stays there even when the
				// attempt fails. TryAdaptBody then finds it and returns false through
				// m_IsInterfaceAdapted. Any earlier patcher for the same block is replaced.
				BlockPatcherDictionary[block] = value;
				if (value.TryAdaptInterface())
				{
					return true;
				}
			}
			if (block.Language != ProgrammingLanguage.ST)
			{
				block.FeedbackContext.Log("FeedbackBlocklogic", "BL_COMPILE_NOT_POSSIBLE_KHP2", DisplayStrategy.Show, null);
			}
			return false;
		}

		/// <summary>
		/// Second phase entry point. It throws if TryAdaptInterface did not store a patcher for
		/// this compiled block. Note that an uncompiled block returns false before the lookup.
		/// </summary>
		internal static bool TryAdaptBody(IBlock block, bool rebuildAll)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			if (!IsBlockCompiled(block))
			{
				return false;
			}
			TiaForegroundBlockPatcher tiaForegroundBlockPatcher = BlockPatcherDictionary.TryGetValue(block);
			if (tiaForegroundBlockPatcher == null)
			{
				throw new ArgumentNullException("TiaForegroundBlockPatcher");
			}
			// The entry is removed before the body is adapted, so it does not outlive this call
			// even when TryAdaptBody throws.
			RemoveFromBlockPatcherDictionary(block);
			return tiaForegroundBlockPatcher.TryAdaptBody();
		}

		/// <summary>
		/// Dropping the dictionary when it becomes empty leaves the static field holding nothing
		/// between builds.
		/// </summary>
		private static void RemoveFromBlockPatcherDictionary(IBlock block)
		{
			if (m_blockPatcherDictionary != null)
			{
				m_blockPatcherDictionary.Remove(block);
				if (m_blockPatcherDictionary.Count == 0)
				{
					m_blockPatcherDictionary = null;
				}
			}
		}

		/// <summary>
		/// A block counts as compiled only when all three hold: valid offsets, the Compilable
		/// change state, and a loadable binary.
		/// </summary>
		private static bool IsBlockCompiled(IBlock block)
		{
			if (block.TimeStamps.OffsetsValid && block.CurrentChangeState == ChangeState.Compilable)
			{
				return block.LoadableBinary != null;
			}
			return false;
		}

		/// <summary>
		/// Throws ArgumentNullException for a null block or a missing compile logger. The interface
		/// is verified before the protection check, so IsInterfaceUptodate reflects the state
		/// before any patch.
		/// </summary>
		internal TiaForegroundBlockPatcher(IBlock block, bool rebuildAll)
		{
			Block = block ?? throw new ArgumentNullException("block");
			m_CompileLogger = ((IIecplFeedbackContext)Block.FeedbackContext)?.AttachedFeedbackContext as ICompileLogger ?? throw new ArgumentNullException("m_CompileLogger");
			m_IdentManager = (IIdentManager)(block.IdentManager);
			m_BlockInterface = (IBLBlockInterfaceInternal)(Block.BlockInterface);
			IsInterfaceUptodate = this.BlockInterface.VerifyInterface(false, true, false);
			if (!Block.IsKnowHowProtectionActive(false))
			{
				throw new NotSupportedException("blocks without khp are not supported!");
			}
			m_IgnoreIdentsWithKnownState = new PEHashSet<int>();
			RebuildAll = rebuildAll;
		}

		/// <summary>
		/// Runs the gates in this order: compilability, then interface adaptability, then an
		/// optional interface update, then the ident checks. A fast path returns true when nothing
		/// changed. Otherwise the environment is checked and the idents are adapted. The result is
		/// stored in m_IsInterfaceAdapted for the body phase.
		/// </summary>
		private bool TryAdaptInterface()
		{
			if (!IsBlockCompilable())
			{
				m_IsInterfaceAdapted = false;
				return false;
			}
			// ST blocks go on even when the interface cannot be adapted.
			if (CheckBlockInterfaceAdaptability() || Block.Language == ProgrammingLanguage.ST)
			{
				// CheckBlockInterfaceAdaptability may have filled m_PatchBlockNumbers. The
				// interface is updated only when no renumbering is pending, or when the block may
				// be patched.
				if (m_PatchBlockNumbers == null || CanAdaptKhpBlock())
				{
					UpdateBlockInterface();
				}
				// The ident manager stays registered in PlcConsistencyCheck mode for both the
				// check and the adaptation. The scope ends before any failure message is logged.
				using (((IBaseIdentManager)IdentManager).Register(IdentManagerRegisterMode.PlcConsistencyCheck))
				{
					IList<IdentCheckResult> identsToCheck = IdentManager.CheckIdentsForMake(DeepCheck);
					// Fast path: no changed idents, the interface was current, and the block's
					// make level has no flag in common with 96, the value TryAdaptBody clears.
					// Only a rebuild-all regenerates OMSp data here.
					if (identsToCheck.Count == 0 && IsInterfaceUptodate && !MakeUtilities.HasAny(MakeUtilities.GetMakeLevel(((IBusinessLogicObject)Block).CoreObject), (MakeLevel)96))
					{
						RegenerateOmSpTypeInfoDuringRebuildAll();
						m_IsInterfaceAdapted = true;
						return true;
					}
					if (CanAdaptToEnvironment(identsToCheck) && AdaptIdents(identsToCheck))
					{
						// Data blocks are marked Compilable right away. Code blocks reach that
						// state through UpdateBlockInterface,
						// RegenerateOmSpTypeInfoDuringRebuildAll or ChangeTimestamps.
						if (Block is IDataBlock)
						{
							Block.CurrentChangeState = ChangeState.Compilable;
						}
						m_IsInterfaceAdapted = true;
						return true;
					}
				}
				// These two messages are added on top of whatever the individual checks have
				// logged. A non-ST block of a supported version gets no extra message.
				if (Block.Language == ProgrammingLanguage.ST)
				{
					LogMessage("ST_COMPILE_NOT_POSSIBLE_KHP");
				}
				else if (!IsSupportedKHPVersion())
				{
					LogMessage("BL_KHP_FROM_OLDER_VERSION_COMPILE");
				}
			}
			m_IsInterfaceAdapted = false;
			return false;
		}

		/// <summary>
		/// Three gates, each of which logs its own reason and stops at the first failure: binary
		/// security, a plus code block that needs a compile because of its binding, and a family
		/// key mismatch with the target.
		/// </summary>
		private bool IsBlockCompilable()
		{
			if (!IsBlockSecurityValid())
			{
				m_CompileLogger.LogMessage("FeedbackBlocklogic", "BL_LOADABLE_BINARY_INCOMPATIPLE");
				return false;
			}
			if (Block is IPlusCodeBlock iPlusCodeBlock && BlockCompileSupport.NeedCompileDueToBinding(iPlusCodeBlock))
			{
				m_CompileLogger.LogMessage("FeedbackBlocklogic", "BL_COMPILE_NOT_POSSIBLE_KHP2");
				return false;
			}
			if (!IsFamilyKeyCompatibleWithTarget(BlockCompileSupport))
			{
				m_CompileLogger.LogMessage("FeedbackBlocklogic", "BL_COMPILE_NOT_POSSIBLE_KHP_DIFFERENT_FAMILY");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Non-code blocks always pass, and a missing binary counts as not secure. On a virtual PLC
		/// the binary must be secure. Otherwise the binary's secure flag must match the target's
		/// security support. Example: the target supports security but the binary is not secure, so
		/// the result is false.
		/// </summary>
		private bool IsBlockSecurityValid()
		{
			if (!(Block is ICodeBlock))
			{
				return true;
			}
			bool securitySupported = Block.PLC.GetFeatureSet<IInternalFeatureSet>().IsSecuritySupported();
			bool isBlockSecure = Block.LoadableBinary?.IsBlockSecure ?? false;
			if (Block.PLC.IsVPlc)
			{
				return isBlockSecure;
			}
			if (isBlockSecure != securitySupported)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// If the block yields no family key, or the key provider yields no key for the target, the
		/// check passes. Otherwise both keys must be equal byte for byte. Non-plus blocks reach
		/// GetFamilyKey as null.
		/// </summary>
		private bool IsFamilyKeyCompatibleWithTarget(IBlockCompileSupport blockCompileSupport)
		{
			byte[] familyKey = blockCompileSupport.GetFamilyKey(Block as IPlusCodeBlock);
			if (familyKey == null)
			{
				return true;
			}
			byte[] value = default(byte[]);
			Block.DlcLocater().LoadDlc<IOmsKeyProvider>("Siemens.Simatic.HwConfiguration.Basics.OmsKeyManager.OmsKeyProvider").GetCpuKey(Block.ControllerTarget, OmsKeyType.FamilyKey, TargetDeviceType.PLC, out value);
			return value == null || familyKey.SequenceEqual(value);
		}

		/// <summary>
		/// The per-ident checks run only when idents changed. The structure-timestamp and
		/// block-number patches always run, because CheckBlockInterfaceAdaptability can register
		/// renumbering on its own. Structure timestamps are patched before numbers, and the rename
		/// check runs last.
		/// </summary>
		private bool CanAdaptToEnvironment(IList<IdentCheckResult> identsToCheck)
		{
			if (identsToCheck.Count != 0)
			{
				if (!CheckIdents(identsToCheck))
				{
					return false;
				}
				if (!CheckAndLogRenumberBlockingList(identsToCheck))
				{
					return false;
				}
			}
			if (!PatchBlockStructureTimestamp())
			{
				return false;
			}
			if (!PatchBlockNumbers())
			{
				return false;
			}
			if (!CheckRenamedBlocksForImmediateLongTable(identsToCheck))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Checks each changed ident of the block's environment by its kind, as the make's block patcher does
		/// (this patcher takes know-how-protected blocks only): every ident that fails is evaluated and logged, and
		/// on a classic PLC the first one that EvaluateIdentState rejects ends the check.
		/// </summary>
		private bool CheckIdents(IList<IdentCheckResult> identsToCheck)
		{
			bool success = true;
			foreach (IdentCheckResult chkRes in identsToCheck)
			{
				// Results whose ref id no longer resolves to an ident are skipped.
				IIdent ident = IdentManager.Get(chkRes.RefId);
				if (ident == null)
				{
					continue;
				}
				// The two validation flags are masked off, so an ident flagged only with them
				// still counts as Checked.
				IdentStates realstate = chkRes.IdentState & ~IdentStates.ValidateElementHelpProviderSignature & ~IdentStates.ValidateXRefInformation;
				// These results need nothing. That holds for a Checked ident with no internal
				// change, and on a plus PLC also for one whose internal state is not marked
				// modified.
				if (realstate == IdentStates.Checked && (chkRes.InternalState == IdentModified.None || (!chkRes.InternalStateModified && Plc.IsPlusPLC)))
				{
					continue;
				}
				// Dispatch is by ident kind, and the first matching interface wins. An ident that
				// implements several of these interfaces therefore takes the earliest branch.
				bool passed;
				if (ident is IInterfaceAccess interfaceAccess)
				{
					passed = CheckInterfaceAccessIdent(interfaceAccess, realstate);
				}
				else if (ident is IGlobalAccess globalAccess)
				{
					passed = CheckGlobalAccessIdent(globalAccess, realstate);
				}
				else if (ident is ISimpleAccess simpleAccess)
				{
					passed = CheckSimpleAccessIdent(simpleAccess, realstate, identsToCheck, chkRes);
				}
				else if (ident is IFCBlock)
				{
					// The internal state is passed only when it is flagged modified. Otherwise
					// zero disables the symbol-information checks.
					passed = CheckFCBlockIdent((ITypeOperand)ident, realstate, chkRes.InternalStateModified ? chkRes.InternalState : 0);
				}
				else if (ident is IFBBlock)
				{
					passed = CheckCallFbBlockIdent((ITypeOperand)ident, realstate, chkRes.InternalStateModified ? chkRes.InternalState : 0);
				}
				else if (ident is IAufDBBlock aufDbBlock)
				{
					passed = CheckAufDbIdent(aufDbBlock, realstate);
				}
				else if (ident is IBlockInterfaceInfo interfaceInfo)
				{
					// Interface info idents only register block numbers and never fail.
					CheckInterfaceInfoIdent(interfaceInfo, realstate);
					passed = true;
				}
				else if (ident is IDepDBBlock || ident is IDataTypeBlock)
				{
					// A DB or data type that passes is skipped without further evaluation.
					if (CheckDbBlockIdent((ITypeOperand)ident, realstate))
					{
						continue;
					}
					// Data types have to be resolvable without a patch.
					if (ident is IDataTypeBlock)
					{
						success = false;
						continue;
					}
					// A failing DB falls through to EvaluateIdentState, which logs the reason.
					passed = false;
				}
				else if (ident is IInstruction instruction)
				{
					// Instruction checks evaluate and log by themselves, so instructions never
					// reach the general evaluation below.
					if (!CheckInstructionIdent(instruction, chkRes))
					{
						success = false;
					}
					continue;
				}
				else if (ident is INamedValueTypeIdent namedValueType)
				{
					passed = CheckNameValueType(namedValueType, chkRes);
				}
				else if (ident is INamedValueIdent namedValue)
				{
					passed = CheckNameValue(namedValue, chkRes);
				}
				else
				{
					// Any other kind passes only if it is a constant that CheckConstant accepts.
					passed = ident is IConstant constant && CheckConstant(constant, realstate);
				}

				// EvaluateIdentState returns true when the state turns out not to affect the code,
				// which lets the ident pass anyway.
				if (!passed && !EvaluateIdentState(ident, chkRes))
				{
					if (!Plc.IsPlusPLC)
					{
						return false;
					}
					success = false;
				}
			}
			return success;
		}

		/// <summary>
		/// A struct-path or name change first registers any renumbering of the accessed block, and
		/// that flag alone passes. An undefined access without access objects is ignored, and so is
		/// one used only through hidden cross references. Every other state passes only through
		/// CheckForInvalidIndex.
		/// </summary>
		private bool CheckInterfaceAccessIdent(IInterfaceAccess ident, IdentStates state)
		{
			if (state.HasAny(IdentStates.StructPathorNameChanged))
			{
				CheckIfBlockNumberOfBlockIsDifferent(ident);
			}
			if (!state.HasAny(~IdentStates.StructPathorNameChanged))
			{
				return true;
			}
			if (state == IdentStates.Undefined || state == IdentStates.UndefinedLibrary)
			{
				if (!HasAccessObjects(ident))
				{
					m_IgnoreIdentsWithKnownState.Add(ident.RefId);
					return true;
				}
			}
			if (state == IdentStates.TieredLongOnlyUsedByPointerorHiddenXRef && ident.Locations.All((CrossRefLocation loc) => loc.Hidden))
			{
				m_IgnoreIdentsWithKnownState.Add(ident.RefId);
				return true;
			}
			return CheckForInvalidIndex(ident, state);
		}

		/// <summary>
		/// Compares the block number encoded in the operand type's rid with the current number of
		/// the block behind the member's type. Example: the rid holds 5 and the block is now 7, so
		/// 5 is registered as the old number. Nothing happens when the same number is already
		/// registered.
		/// </summary>
		private void CheckIfBlockNumberOfBlockIsDifferent(IIdent ident)
		{
			if (!(ident is IInterfaceAccess) && !(ident is IGlobalAccess))
			{
				return;
			}
			if (!(((ident as ISimaticStorage)?.GetMember() as IMemberBase)?.TypeData.GetExternalBlockLogic() is IIECPLObject iECPLObject))
			{
				return;
			}
			int blockNumber = new RId2(((IOperand)(ISimaticStorage)ident).Type.Rid).BlockNumber;
			if (m_PatchBlockNumbers != null && m_PatchBlockNumbers.ContainsKey(iECPLObject) && m_PatchBlockNumbers[iECPLObject] == blockNumber)
			{
				return;
			}
			if (blockNumber != iECPLObject.Number)
			{
				RegisterBlockNumberChange(iECPLObject, blockNumber);
			}
		}

		/// <summary>
		/// Used by the fast path. Only a rebuild-all regenerates the OMSp data and marks the block
		/// Compilable.
		/// </summary>
		private void RegenerateOmSpTypeInfoDuringRebuildAll()
		{
			if (RebuildAll)
			{
				UpdateOmSpTypeInfo();
				Block.CurrentChangeState = ChangeState.Compilable;
			}
		}

		/// <summary>
		/// The ident manager adapts first and returns updates grouped by an int key. The entries
		/// under key 0 go to the block interface. The result then depends on the implementation
		/// checks and on AdaptInterfaceAccesses.
		/// </summary>
		private bool AdaptIdents(IList<IdentCheckResult> identsToCheck)
		{
			Dictionary<int, List<OperandUpdateInfo>> dictionary = IdentManager.AdaptIdents(identsToCheck);
			m_IdentsChanged = dictionary.Count > 0;
			if (!CheckChangedImplementation(identsToCheck))
			{
				return false;
			}
			if (dictionary.TryGetValue(0, out var value))
			{
				BlockInterface.AdaptIdents(value);
			}
			return AdaptInterfaceAccesses();
		}

		/// <summary>
		/// Rechecks every instruction ident whose state has one of the three flags. It uses the
		/// location-based overload, which can queue details and number changes. The &amp;= keeps
		/// every ident checked after a failure. Block numbers are then patched again, so the new
		/// registrations are included, and the queued details are applied only if everything
		/// passed.
		/// </summary>
		private bool CheckChangedImplementation(IList<IdentCheckResult> identsToCheck)
		{
			bool succeeded = true;
			foreach (IdentCheckResult item in identsToCheck)
			{
				if (!item.IdentState.HasAny(IdentStates.IllegalAccessTypeForElement | IdentStates.MemberNotCompliant | IdentStates.Compliant))
				{
					continue;
				}
				if (IdentManager.Get(item.RefId) is IInstruction instructionIdent)
				{
					succeeded &= CheckInstructionIdent(instructionIdent);
				}
			}
			if (succeeded)
			{
				succeeded = PatchBlockNumbers();
			}
			if (succeeded)
			{
				AdaptChangedImplementationDetails();
			}
			return succeeded;
		}

		/// <summary>
		/// When the block may not be patched, a changed own number is registered, each registered
		/// change is logged, and the method fails. When patching is allowed, each callee entry is
		/// rewritten with its old number narrowed to ushort, consistency is checked, and debug info
		/// is adapted for non-ST code blocks. Example: a block renumbered from 10 to 12 is stored
		/// as 10 and logged with 10 and 12.
		/// </summary>
		private bool PatchBlockNumbers()
		{
			ICodeBlock codeBlock = Block as ICodeBlock;
			bool cannotAdaptKhpBlock = !CanAdaptKhpBlock();
			if (cannotAdaptKhpBlock && CompileInformation.BlockNumberModified && CompileInformation.BlockNumberAtLastCompileTime != Block.Number)
			{
				RegisterBlockNumberChange(Block, CompileInformation.BlockNumberAtLastCompileTime);
			}
			else if (m_PatchBlockNumbers == null)
			{
				// Reached when patching is allowed or the own number did not change, and nothing
				// is registered.
				return true;
			}
			if (cannotAdaptKhpBlock)
			{
				foreach (KeyValuePair<IIECPLObject, int> batchedBlockNumberChange in m_PatchBlockNumbers)
				{
					LogChangedBlockNumber(batchedBlockNumberChange.Key.Name, batchedBlockNumberChange.Value, batchedBlockNumberChange.Key.Number);
				}
				return false;
			}
			ICalleeListPatcher calleeListPatcher = SetCalleeListUpdateRequired();
			foreach (KeyValuePair<IIECPLObject, int> batchedBlockNumberChange2 in m_PatchBlockNumbers)
			{
				if (!calleeListPatcher.PatchEntry(batchedBlockNumberChange2.Key, (ushort)batchedBlockNumberChange2.Value))
				{
					return false;
				}
			}
			if (!calleeListPatcher.CheckConsistency())
			{
				return false;
			}
			if (codeBlock != null && codeBlock.Language != ProgrammingLanguage.ST)
			{
				BlockCompileSupport.AdaptDebugInfo(codeBlock, m_PatchBlockNumbers);
			}
			m_UpdateOmSpTypeInfo = true;
			return true;
		}

		/// <summary>
		/// Nothing registered means success. Otherwise each block's structure timestamp is patched
		/// under its recorded ident number, and the first failure stops the loop.
		/// </summary>
		private bool PatchBlockStructureTimestamp()
		{
			if (m_PatchBlockStructure == null)
			{
				return true;
			}
			ICalleeListPatcher calleeListPatcher = SetCalleeListUpdateRequired();
			foreach (KeyValuePair<IIECPLObject, int> item in m_PatchBlockStructure)
			{
				if (!calleeListPatcher.PatchStructureTimestamp((ushort)item.Value, item.Key))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// The compile information lists idents whose renumbering blocks patching. When patching is
		/// not allowed, this returns true and leaves the reporting to PatchBlockNumbers. A listed
		/// ident with any flag beyond the three masked ones is logged and fails.
		/// </summary>
		private bool CheckAndLogRenumberBlockingList(IEnumerable<IdentCheckResult> identsToCheck)
		{
			IList<int> renumberBlockingIdentsList = CompileInformation.RenumberBlockingIdentsList;
			if (renumberBlockingIdentsList == null || renumberBlockingIdentsList.Count == 0)
			{
				return true;
			}
			if (!CanAdaptKhpBlock())
			{
				return true;
			}
			bool result = true;
			foreach (IdentCheckResult item in identsToCheck)
			{
				if (item.IdentState.HasAny(~(IdentStates.LinkedLibraryProxy | IdentStates.Undefined | IdentStates.Compliant)) && renumberBlockingIdentsList.Contains(item.RefId))
				{
					if (item.IdentState == (IdentStates.StructPathorNameChanged | IdentStates.NodeInGAInvalidAttribute))
					{
						// Exception: an FB or FC with exactly these two flags whose block still
						// has the operand's number has not really been renumbered.
						if (IdentManager.Get(item.RefId) is ICodeBlockOperand codeBlockOperand && (codeBlockOperand is IFBBlock || codeBlockOperand is IFCBlock) && ((ITypeOperand)codeBlockOperand).GetBlockBL() is IIECPLObject iECPLObject && iECPLObject.Number == ((ITypeOperand)codeBlockOperand).Number)
						{
							continue;
						}
					}
					LogChangedBlockNumber(item.RefId);
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// The compile information lists idents whose renaming cannot be patched, and only their
		/// ref ids are used here. An ident fails and is logged when it is in that list and either
		/// carries NodeInGAInvalidAttribute or is a simple access with only an internal change.
		/// </summary>
		private bool CheckRenamedBlocksForImmediateLongTable(IEnumerable<IdentCheckResult> identsToCheck)
		{
			PEDictionary<int, uint> pEDictionary = new PEDictionary<int, uint>();
			Siemens.Welrator.PlcLanguages.Utilities.Collections.AddRange((ICollection<KeyValuePair<int, uint>>)pEDictionary, CompileInformation.RenameBlockingIdentsList);
			if (pEDictionary.Count == 0)
			{
				return true;
			}
			bool result = true;
			foreach (IdentCheckResult item in identsToCheck)
			{
				if (!item.IdentState.Has(IdentStates.NodeInGAInvalidAttribute))
				{
					IIdent ident = ((IBaseIdentManager)IdentManager).Get(item.RefId);
					if (ident == null || !IsSimpleAccessNameChange(ident, item))
					{
						continue;
					}
				}
				if (pEDictionary.ContainsKey(item.RefId))
				{
					LogChangedName(item.RefId);
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Runs only when the interface was stale at construction. After adaptation the idents are
		/// queried again without a deep check. Interface accesses may only keep a struct-path
		/// change, and FBs or FCs may only refer to this block itself. Block interface info passes,
		/// and any other resolvable kind fails. Ignored and unresolvable ref ids pass. All results,
		/// including ignored ones, are then adapted.
		/// </summary>
		private bool AdaptInterfaceAccesses()
		{
			if (IsInterfaceUptodate)
			{
				return true;
			}
			IList<IdentCheckResult> identCheckResults = IdentManager.CheckIdentsForMake(false);
			if (identCheckResults.Count == 0)
			{
				return true;
			}
			foreach (IdentCheckResult item in identCheckResults)
			{
				if (m_IgnoreIdentsWithKnownState.Contains(item.RefId))
				{
					continue;
				}
				if (IdentManager.Get(item.RefId) is IIdent ident)
				{
					IdentStates identStates = item.IdentState & ~IdentStates.LinkedLibraryProxy & ~IdentStates.Compliant;
					if (ident is IInterfaceAccess)
					{
						if (identStates.HasAny(~IdentStates.StructPathorNameChanged))
						{
							return false;
						}
						continue;
					}
					if (ident is IFBBlock || ident is IFCBlock)
					{
						if (ReferenceEquals(((ITypeOperand)ident).GetBlockBL(), Block))
						{
							continue;
						}
						return false;
					}
					if (!(ident is IBlockInterfaceInfo))
					{
						return false;
					}
				}
			}
			IdentManager.AdaptIdents(identCheckResults);
			return true;
		}

		/// <summary>
		/// Only a stale interface is adapted. A successful adaptation promotes a NotAdapted block
		/// to Compilable and leaves other states unchanged.
		/// </summary>
		private void UpdateBlockInterface()
		{
			if (!IsInterfaceUptodate && BlockInterface.AdaptToEnvironment() && Block.CurrentChangeState == ChangeState.NotAdapted)
			{
				Block.CurrentChangeState = ChangeState.Compilable;
			}
		}

		/// <summary>
		/// A current interface passes untouched. Otherwise the make mode follows RebuildAll, and
		/// the interface reports problems through the logging callback. A null result means it
		/// cannot adapt. Each returned pair registers its number as the old number of the matching
		/// block object.
		/// </summary>
		private bool CheckBlockInterfaceAdaptability()
		{
			if (IsInterfaceUptodate)
			{
				return true;
			}
			BlockInterface.MakeMode = (RebuildAll ? MakeMode.Compile : MakeMode.None);
			IEnumerable<Tuple<ICoreObject, int>> enumerable = BlockInterface.CanAdaptToEnvironment(IsSupportedKHPVersion(), (ILocationNavigator locNav, string message, object[] msgArgs) => LogMessage(locNav, message, msgArgs));
			if (enumerable == null)
			{
				return false;
			}
			foreach (Tuple<ICoreObject, int> item in enumerable)
			{
				RegisterBlockNumberChange(IecplUtilities.GetIECPLObject(item.Item1), item.Item2);
			}
			return true;
		}

		/// <summary>
		/// Without a derived implementation behind the instruction's library proxy, only
		/// PCode-protected blocks can pass, and only when every usage is an SFC or SFB or uses a
		/// block number of at least 65000. Otherwise each usage is checked: undefined
		/// implementations throw unless the version is old or an upgrade is pending, foreign-PLC
		/// and non-code parts are skipped, and a block type mismatch is logged.
		/// </summary>
		private bool CheckInstructionIdent(IInstruction instructionIdent)
		{
			ICoreObject linkedLibraryProxy = ((IInstructionInternal)instructionIdent).GetLinkedLibraryProxy();
			// A missing proxy, or one that is a TRef, counts the same as a proxy with no derived
			// object.
			if (((linkedLibraryProxy == null || linkedLibraryProxy.IsTRef) ? ((ICoreObject)null) : linkedLibraryProxy.GetLinkedObject(IECPLInstructionProxyData.IsDerivedFrom)) == null)
			{
				if (((IBusinessLogicObject)Block).CoreObject.GetCoreAttributes().Protection == ProtectionMode.PCode && IsSfcSfbFromInternalLib(instructionIdent, instructionIdent.Locations))
				{
					m_IgnoreIdentsWithKnownState.Add(instructionIdent.RefId);
					return true;
				}
				LogMessage(BlockLogicError.MissingInstructionImplementation, string.Empty, ((IIdent)instructionIdent).Display());
				return false;
			}
			bool result = true;
			IEnumerable<CrossRefLocation> locations = instructionIdent.Locations;
			foreach (CrossRefLocation item in locations)
			{
				IInstructionUsage instructionUsage = instructionIdent.GetInstructionUsageForLocation(item.NetId, item.UId);
				IInstructionImplementationDetails implementationDetails = instructionUsage.InstructionImplementation.GetImplementationDetails();
				TypeOfInstructionImplementation implementation = implementationDetails.Implementation;
				if (implementation == TypeOfInstructionImplementation.Undefined)
				{
					if (IsSupportedKHPVersion())
					{
						IBlockUpgradeService languageService = Block.GetLanguageService<IBlockUpgradeService>();
						if (languageService == null || !languageService.HasKhpUpgradePending())
						{
							throw new InvalidOperationException("Implementation type of instruction is undefined");
						}
					}
					continue;
				}
				if (implementation == TypeOfInstructionImplementation.ForeignPLC)
				{
					continue;
				}
				ICoreObject target = linkedLibraryProxy.GetTarget();
				BlockClass type = implementation.ToBlockType();
				IIECPLObject iECPLObject = IecplUtilities.GetIECPLObject(LibraryService.GetPartFromPnvInstructionProxy(linkedLibraryProxy, implementationDetails.OriginalPartName, target));
				if (iECPLObject == null)
				{
					throw new InvalidOperationException("Missing instruction implementation!");
				}
				if (!(iECPLObject is ICodeBlock))
				{
					continue;
				}
				VelvoTroLibraryInfo plcLibraryInfo = iECPLObject.PlcLibraryInfo;
				int originalPartNumber = plcLibraryInfo.OriginalPartNumber;
				string partName = plcLibraryInfo.PartName;
				// Example: the part is now number 20, its library original is 20, and the usage
				// stores 15. The third branch queues 20 and registers 15 as the old number. If the
				// library original were 18, the second branch would do the same.
				if (iECPLObject.Blocktype != type)
				{
					LogMessage(BlockLogicError.IncompatibleInstructionImplementation, string.Empty, partName);
					result = false;
				}
				else if (iECPLObject.Number != originalPartNumber)
				{
					RegisterImplementationDetailsChange(instructionUsage.InstructionImplementation, implementationDetails, iECPLObject.Number, partName);
					RegisterBlockNumberChange(iECPLObject, implementationDetails.BlockNumber);
				}
				else if (iECPLObject.Number != implementationDetails.BlockNumber)
				{
					RegisterImplementationDetailsChange(instructionUsage.InstructionImplementation, implementationDetails, iECPLObject.Number, partName);
					RegisterBlockNumberChange(iECPLObject, implementationDetails.BlockNumber);
				}
			}
			return result;
		}

		/// <summary>
		/// Queues a change only when the stored number differs from the new one.
		/// </summary>
		private void RegisterImplementationDetailsChange(IInstructionImplementation instructionImpl, IInstructionImplementationDetails implementationDetails, int number, string partName)
		{
			if (implementationDetails.BlockNumber != number)
			{
				if (m_ChangedImplementationDetails == null)
				{
					m_ChangedImplementationDetails = new List<ImplementationDetailsChange>();
				}
				m_ChangedImplementationDetails.Add(new ImplementationDetailsChange(instructionImpl, implementationDetails, number, partName));
			}
		}

		/// <summary>
		/// Returns false for any block that is not a plus code block, which makes the calling check
		/// fail. Otherwise it records the ident's number under its block object, replacing any
		/// earlier entry.
		/// </summary>
		private bool RegisterBlockStructureChange(ITypeOperand ident)
		{
			if (!(Block is IPlusCodeBlock))
			{
				return false;
			}
			if (m_PatchBlockStructure == null)
			{
				m_PatchBlockStructure = new PEDictionary<IIECPLObject, int>();
			}
			m_PatchBlockStructure[ident.GetBlockBL()] = ident.Number;
			return true;
		}

		/// <summary>
		/// Always returns true, so callers can fold it into their &amp;= results.
		/// </summary>
		private bool RegisterBlockNumberChange(ITypeOperand ident)
		{
			RegisterBlockNumberChange(ident.GetBlockBL(), ident.Number);
			return true;
		}

		/// <summary>
		/// The dictionary is created on first use, and the last number registered for a block wins.
		/// </summary>
		private void RegisterBlockNumberChange(IIECPLObject block, int oldNumber)
		{
			if (m_PatchBlockNumbers == null)
			{
				m_PatchBlockNumbers = new PEDictionary<IIECPLObject, int>();
			}
			m_PatchBlockNumbers[block] = oldNumber;
		}

		/// <summary>
		/// Any internal modification fails. Otherwise the named value passes only if its own state
		/// is Compliant.
		/// </summary>
		private bool CheckNameValue(INamedValueIdent ident, IdentCheckResult chkResult)
		{
			if (chkResult.InternalStateModified)
			{
				return false;
			}
			return ident.IdentState == IdentStates.Compliant;
		}

		/// <summary>
		/// Both the ident and the check result may carry only Compliant. An internal change may
		/// include only the three listed flags. The ident passes if every usage lies in a network
		/// (NetId not 0), which includes having no usages. Otherwise it passes only if
		/// CheckIfNvtDefaultValueIsUsed accepts it.
		/// </summary>
		private bool CheckNameValueType(INamedValueTypeIdent ident, IdentCheckResult chkResult)
		{
			IdentStates identStates = IdentStates.Compliant;
			if (ident.IdentState != IdentStates.Compliant || (chkResult.IdentState & ~identStates) != 0)
			{
				return false;
			}
			if (!chkResult.InternalStateModified)
			{
				return true;
			}
			IdentModified internalIdentModified = IdentModified.UserViewOnly | IdentModified.BuildUp | IdentModified.SymbolInformationPathOrSymbolInformationRequested;
			if ((chkResult.InternalState & ~internalIdentModified) != 0)
			{
				return false;
			}
			if (ident.Locations.All((CrossRefLocation loc) => loc.NetId != 0))
			{
				return true;
			}
			return CheckIfNvtDefaultValueIsUsed(ident);
		}

		/// <summary>
		/// The ident name is split into namespace parts and linked to a variable declaration in the
		/// semantic tree. It passes only when the link resolves to exactly that fully qualified
		/// name and the first symbol referencing it from this block does not write to it.
		/// </summary>
		private bool CheckIfNvtDefaultValueIsUsed(INamedValueTypeIdent ident)
		{
			ISymbolFactory iSymbolFactory = Plc.DlcLocater().LoadDlc<ISymbolFactory>("Lang.Symbols.SemanticModel.SymbolFactory");
			ISymbolLinker symbolLinker = iSymbolFactory.CreateLinkerInstance(SemanticTree);
			string[] name = Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NamespaceUtilities.SplitNamespaceToParts(ident.Name);
			List<DeclarationKind> declarationKinds = new List<DeclarationKind>
			{
				DeclarationKind.Variable
			};
			ISymbolLinkerMatchCondition matchCondition = iSymbolFactory.CreateDeclarationKindMatchCondition(declarationKinds, true);
			IDeclaration declaration = symbolLinker.LinkSymbol(name, matchCondition).Declaration;
			if (declaration == null)
			{
				return false;
			}
			if (declaration.FullyQualifiedName != ident.Name)
			{
				return false;
			}
			ISymbol symbol = declaration.ReferencedBy.FirstOrDefault((ISymbol d) => d.ParentDeclaration.FullyQualifiedName.Equals(((IIECPLObject)Block).Name));
			if (symbol == null)
			{
				return false;
			}
			if ((symbol.UsageKind & SymbolUsageKind.WriteAccess) == SymbolUsageKind.WriteAccess)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Works like CheckInterfaceAccessIdent, but three flags are masked off first, and only
		/// plain Undefined without access objects is ignored.
		/// </summary>
		private bool CheckGlobalAccessIdent(IGlobalAccess ident, IdentStates state)
		{
			if (state.HasAny(IdentStates.StructPathorNameChanged))
			{
				CheckIfBlockNumberOfBlockIsDifferent(ident);
			}
			state &= ~(IdentStates.StructPathorNameChanged | IdentStates.TiedSfCorOB | IdentStates.NodeInGAInvalidAttribute);
			if (state == 0)
			{
				return true;
			}
			if (state == IdentStates.Undefined && !HasAccessObjects(ident))
			{
				m_IgnoreIdentsWithKnownState.Add(ident.RefId);
				return true;
			}
			if (state == IdentStates.TieredLongOnlyUsedByPointerorHiddenXRef && ident.Locations.All((CrossRefLocation loc) => loc.Hidden))
			{
				m_IgnoreIdentsWithKnownState.Add(ident.RefId);
				return true;
			}
			return CheckForInvalidIndex(ident, state);
		}

		/// <summary>
		/// Only states with TieredUnknownOperand can pass. They pass when every ident this one
		/// depends on is a constant, a global access or an interface access.
		/// </summary>
		private static bool CheckForInvalidIndex(IIdent ident, IdentStates state)
		{
			if (state.Has(IdentStates.TieredUnknownOperand))
			{
				foreach (IIdent item in ((IIdentInternal)ident).GetIdents_ThisIdent_DependsOn(true))
				{
					if (!(item is IConstant) && !(item is IGlobalAccess) && !(item is IInterfaceAccess))
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Only the listed flags are tolerated, and blocks of old versions fail. A
		/// symbol-information change that switches between zero and non-zero fails. A TiedSfCorOB
		/// state registers the ident's number as the block's old number.
		/// </summary>
		private bool CheckFCBlockIdent(ITypeOperand ident, IdentStates state, IdentModified internalIdentModified)
		{
			if (state.HasAny(~(IdentStates.ReadoutByTracingOff | IdentStates.StructPathorNameChanged | IdentStates.TiedSfCorOB | IdentStates.NodeInGAInvalidAttribute | IdentStates.IRefInvalid)))
			{
				return false;
			}
			if (!IsSupportedKHPVersion())
			{
				return false;
			}
			if (internalIdentModified.HasFlag(IdentModified.UserViewOnly) && IsSymbolInformationPathRequestedChangeKhpBreaking((ICodeBlockOperand)ident))
			{
				return false;
			}
			if (internalIdentModified.HasFlag(IdentModified.BuildUp) && IsSymbolInformationRequestedChangeKhpBreaking((ICodeBlockOperand)ident))
			{
				return false;
			}
			bool result = true;
			if (state.Has(IdentStates.TiedSfCorOB))
			{
				result &= RegisterBlockNumberChange(ident);
			}
			return result;
		}

		/// <summary>
		/// Breaking only when exactly one of the two values is zero. Example: block 0 and operand 3
		/// breaks, block 2 and operand 3 does not. A null operand or missing block logic also
		/// counts as breaking.
		/// </summary>
		private static bool IsSymbolInformationPathRequestedChangeKhpBreaking(ICodeBlockOperand operandData)
		{
			if (operandData == null)
			{
				return true;
			}
			uint symbolInformationPathRequested = operandData.SymbolInformationPathRequested;
			if (!(((ITypeOperand)operandData).GetBlockBL() is IIECPLObject iECPLObject))
			{
				return true;
			}
			return (((IExpandoAttributeAccess)iECPLObject).GetExpandoDataRaw<int>("SymbolInformationPathRequested", 0) == 0) != (symbolInformationPathRequested == 0);
		}

		/// <summary>
		/// Same rule as the path variant, applied to SymbolInformationRequested.
		/// </summary>
		private static bool IsSymbolInformationRequestedChangeKhpBreaking(ICodeBlockOperand operandData)
		{
			if (operandData == null)
			{
				return true;
			}
			ushort symbolInformationRequested = operandData.SymbolInformationRequested;
			if (!(((ITypeOperand)operandData).GetBlockBL() is IIECPLObject iECPLObject))
			{
				return true;
			}
			return (((IExpandoAttributeAccess)iECPLObject).GetExpandoDataRaw<int>("SymbolInformationRequested", 0) == 0) != (symbolInformationRequested == 0);
		}

		/// <summary>
		/// An unnamed, undefined after-compile instance DB is ignored. Otherwise the same gates as
		/// for FCs apply, with MemberNotFound also tolerated. That flag fails an FB outright, and
		/// for an instance DB it registers a structure timestamp patch.
		/// </summary>
		private bool CheckCallFbBlockIdent(ITypeOperand ident, IdentStates state, IdentModified internalIdentModified)
		{
			if (ident is IAufDBBlock && state == IdentStates.Undefined && ident.BlockType == BlockClass.Aufdat_AfterCompileAufds && string.IsNullOrEmpty(ident.Name))
			{
				m_IgnoreIdentsWithKnownState.Add(ident.RefId);
				return true;
			}
			if (state.HasAny(~(IdentStates.ReadoutByTracingOff | IdentStates.StructPathorNameChanged | IdentStates.TiedSfCorOB | IdentStates.NodeInGAInvalidAttribute | IdentStates.MemberNotFound | IdentStates.IRefInvalid)))
			{
				return false;
			}
			if (!IsSupportedKHPVersion())
			{
				return false;
			}
			if (internalIdentModified.HasFlag(IdentModified.UserViewOnly) && IsSymbolInformationPathRequestedChangeKhpBreaking((ICodeBlockOperand)ident))
			{
				return false;
			}
			if (internalIdentModified.HasFlag(IdentModified.BuildUp) && IsSymbolInformationRequestedChangeKhpBreaking((ICodeBlockOperand)ident))
			{
				return false;
			}
			bool result = true;
			if (state.Has(IdentStates.TiedSfCorOB))
			{
				result &= RegisterBlockNumberChange(ident);
			}
			if (state.Has(IdentStates.MemberNotFound))
			{
				if (ident is IFBBlock)
				{
					return false;
				}
				if (ident is IAufDBBlock)
				{
					result &= RegisterBlockStructureChange(ident);
				}
			}
			return result;
		}

		/// <summary>
		/// Acts only on struct-path or name changes. When a parameter type's rid has a fixed value
		/// in its top byte, the low 16 bits are taken as the stored block number. Example: low bits
		/// 0x002A give 42, which is registered for the block behind the parameter's type.
		/// </summary>
		private void CheckInterfaceInfoIdent(IBlockInterfaceInfo ident, IdentStates state)
		{
			if (!state.Has(IdentStates.StructPathorNameChanged))
			{
				return;
			}
			var blockParameterInfos = ident.BlockParameterInfos;
			foreach (IBlockParameterInfo blockParameterInfo in blockParameterInfos)
			{
				uint rid = blockParameterInfo.Type.Rid;
				if ((rid & 0xFF000000u) == 2466250752u)
				{
					uint blockNumber = rid & 0xFFFF;
					if (((IMemberBase)blockParameterInfo.GetMember())?.TypeData.GetExternalBlockLogic() is IIECPLObject iecplObject)
					{
						RegisterBlockNumberChange(iecplObject, (int)blockNumber);
					}
				}
			}
		}

		/// <summary>
		/// A MemberNotCompliant DB that is used only by address idents passes. An unnamed,
		/// undefined after-compile DB is ignored. For MemberNotFound, any visible usage with one of
		/// the four alternative-OB access kinds fails; otherwise a structure timestamp patch is
		/// registered.
		/// </summary>
		private bool CheckAufDbIdent(IAufDBBlock ident, IdentStates state)
		{
			if (state == IdentStates.MemberNotCompliant && ident.IsOnlyUsedByAddressIdents())
			{
				return true;
			}
			if (state == IdentStates.Undefined && ident.BlockType == BlockClass.Aufdat_AfterCompileAufds && string.IsNullOrEmpty(ident.Name))
			{
				m_IgnoreIdentsWithKnownState.Add(ident.RefId);
				return true;
			}
			if (state.HasAny(~(IdentStates.ReadoutByTracingOff | IdentStates.StructPathorNameChanged | IdentStates.TiedSfCorOB | IdentStates.NodeInGAInvalidAttribute | IdentStates.MemberNotFound | IdentStates.IRefInvalid)))
			{
				return false;
			}
			bool succeeded = true;
			if (state.Has(IdentStates.TiedSfCorOB))
			{
				succeeded &= RegisterBlockNumberChange(ident);
			}
			if (state.Has(IdentStates.MemberNotFound))
			{
				if (ident.Locations.Any((CrossRefLocation loc) => (loc.AccessKind == CrossRefAccessKind.CrfTagAltAsInputOfCallAltOB || loc.AccessKind == CrossRefAccessKind.CrfTagAltasOutputofAltOB || loc.AccessKind == CrossRefAccessKind.CrfTagAltasRetValueAltOB || loc.AccessKind == CrossRefAccessKind.CrfTagAltasInOutofAltOB) && !loc.Hidden))
				{
					return false;
				}
				succeeded &= RegisterBlockStructureChange(ident);
			}
			return succeeded;
		}

		/// <summary>
		/// With registerChanges false the method only validates; CheckStructuredTagUdtChange uses
		/// it that way. A data type with exactly StructPathorNameChanged and TiedSfCorOB passes
		/// even on old versions and never registers a number change.
		/// </summary>
		private bool CheckDbBlockIdent(ITypeOperand ident, IdentStates state, bool registerChanges = true)
		{
			if (state == IdentStates.Undefined && !HasAccessObjects(ident))
			{
				m_IgnoreIdentsWithKnownState.Add(ident.RefId);
				return true;
			}
			if (state.HasAny(~(IdentStates.ReadoutByTracingOff | IdentStates.StructPathorNameChanged | IdentStates.TiedSfCorOB | IdentStates.NodeInGAInvalidAttribute | IdentStates.IRefInvalid)))
			{
				return false;
			}
			if (!((state == (IdentStates.StructPathorNameChanged | IdentStates.TiedSfCorOB)) && ident is IDataTypeBlock) && !IsSupportedKHPVersion())
			{
				return false;
			}
			bool result = true;
			if (state.Has(IdentStates.TiedSfCorOB) && registerChanges && !(state == (IdentStates.StructPathorNameChanged | IdentStates.TiedSfCorOB) && ident is IDataTypeBlock))
			{
				result &= RegisterBlockNumberChange(ident);
			}
			if (state.Has(IdentStates.MemberNotFound) & registerChanges)
			{
				result &= RegisterBlockStructureChange(ident);
			}
			return result;
		}

		/// <summary>
		/// A TabNotTiedAsPar state is ignored. On supported versions a pure internal change, or a
		/// matching data type change, passes.
		/// </summary>
		private bool CheckSimpleAccessIdent(ISimpleAccess ident, IdentStates state, IList<IdentCheckResult> identsToCheck, IdentCheckResult chkRes)
		{
			if (state == IdentStates.TabNotTiedAsPar)
			{
				m_IgnoreIdentsWithKnownState.Add(ident.RefId);
				return true;
			}
			if (IsSupportedKHPVersion())
			{
				if (IsSimpleAccessNameChange(ident, chkRes))
				{
					return true;
				}
				if (CheckStructuredTagUdtChange(ident, state, identsToCheck))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Needs exactly StructPathorNameChanged on a tag of unknown type. If the tag's data type
		/// resolves, its padded PLC bit size must equal the tag's. On a name match, the number from
		/// the rid is registered when it differs. Otherwise a data type ident with the same name in
		/// the same check list decides, without registering anything.
		/// </summary>
		private bool CheckStructuredTagUdtChange(ISimpleAccess ident, IdentStates state, IList<IdentCheckResult> identsToCheck)
		{
			ISplSwType type = ident.Type;
			if (state != IdentStates.StructPathorNameChanged || type.TypeClass != TypeClass.UnknownType)
			{
				return false;
			}
			string name = type.Name;
			if (ident.TagBL?.DataType?.CoreObject is ICoreObject coreObject)
			{
				IIECPLObject iECPLObject = IecplUtilities.GetIECPLObject(coreObject);
				if (iECPLObject.BlockInterface.BlockMemoryLayout.Datatype.GetSize(MemoryLayoutKind.PLC).PaddedBitSize != ident.BitSize)
				{
					return false;
				}
				if (name == coreObject.GetName())
				{
					ushort blockNumber = new RId2(type.Rid).BlockNumber;
					if (blockNumber != iECPLObject.Number)
					{
						RegisterBlockNumberChange(iECPLObject, blockNumber);
					}
					return true;
				}
			}
			foreach (IdentCheckResult identsToCheck2 in identsToCheck)
			{
				if (identsToCheck2.RefId == ident.RefId)
				{
					continue;
				}
				if (IdentManager.Get(identsToCheck2.RefId) is IDataTypeBlock ident2 && ((IIdent)ident2).Name == name)
				{
					IdentStates state2 = identsToCheck2.IdentState & ~IdentStates.LinkedLibraryProxy & ~IdentStates.Compliant;
					return CheckDbBlockIdent(ident2, state2, registerChanges: false);
				}
			}
			return false;
		}

		/// <summary>
		/// True only for a simple access with an empty ident state whose internal state is flagged
		/// modified.
		/// </summary>
		private static bool IsSimpleAccessNameChange(IIdent ident, IdentCheckResult chkRes)
		{
			if (ident is ISimpleAccess)
			{
				if (chkRes.IdentState == 0)
				{
					return chkRes.InternalStateModified;
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// MemberNotCompliant passes without being ignored. User-view or build-up changes are
		/// logged as version conflicts. Illegal access types, and foreign-PLC usages that are all
		/// hidden, are ignored. A TiedSfCorOB instruction is also ignored, but still goes through
		/// EvaluateIdentState.
		/// </summary>
		private bool CheckInstructionIdent(IInstruction instructionIdent, IdentCheckResult chkResult)
		{
			if (chkResult.IdentState == IdentStates.MemberNotCompliant)
			{
				return true;
			}
			if (Enumeration.HasAnyFlag((IdentModified)(chkResult.InternalStateModified ? ((long)chkResult.InternalState) : 0L), IdentModified.UserViewOnly | IdentModified.BuildUp))
			{
				LogLibraryVersionConflictErrorMessage(instructionIdent);
				return false;
			}
			if (chkResult.IdentState.Has(IdentStates.IllegalAccessTypeForElement) || (chkResult.IdentState == IdentStates.CompiledForForeignPLC && HasOnlyHiddenXRefs(instructionIdent)))
			{
				m_IgnoreIdentsWithKnownState.Add(instructionIdent.RefId);
				return true;
			}
			if (chkResult.IdentState.Has(IdentStates.TiedSfCorOB))
			{
				m_IgnoreIdentsWithKnownState.Add(instructionIdent.RefId);
			}
			return EvaluateIdentState(instructionIdent, chkResult);
		}

		/// <summary>
		/// True for an ident with no cross-reference locations at all.
		/// </summary>
		private static bool HasOnlyHiddenXRefs(IIdent ident)
		{
			bool result = true;
			IEnumerable<CrossRefLocation> locations = ident.Locations;
			foreach (CrossRefLocation item in locations)
			{
				if (!item.Hidden)
				{
					return false;
				}
			}
			return result;
		}

		/// <summary>
		/// On supported versions, a constant with no flag other than NodeInGAInvalidAttribute
		/// passes. Undefined struct or string constants, and transferred constants, are ignored. A
		/// string address constant that is tied, optionally undefined, passes when its instance
		/// DB's block is a TRef.
		/// </summary>
		private bool CheckConstant(IConstant ident, IdentStates state)
		{
			if (!state.HasAny(~IdentStates.NodeInGAInvalidAttribute) && IsSupportedKHPVersion())
			{
				return true;
			}
			if (state == IdentStates.Undefined)
			{
				TypeClass typeClass = ident.Type.TypeClass;
				if (typeClass == TypeClass.Struct || typeClass == TypeClass.String)
				{
					m_IgnoreIdentsWithKnownState.Add(ident.RefId);
					return true;
				}
			}
			if (state == IdentStates.Transferred)
			{
				m_IgnoreIdentsWithKnownState.Add(ident.RefId);
				return true;
			}
			if ((state == (IdentStates.TiedSfCorOB | IdentStates.Undefined) || state == IdentStates.TiedSfCorOB) && ident is IAddress && ident.Type.TypeClass == TypeClass.String && AnyConstantIsLinkedToTrefDbIdent((IAddress)ident))
			{
				return true;
			}
			return false;
		}

		private bool AnyConstantIsLinkedToTrefDbIdent(IAddress ident)
		{
			// A storage ref id that does not resolve to an instance DB, or a DB without a block,
			// yields false.
			ICoreObject block = ((ITypeOperand)(((IBaseIdentManager)IdentManager).Get(ident.SimaticStorageRefID) as IAufDBBlock))?.GetBlock();
			return block != null && block.IsTRef;
		}

		/// <summary>
		/// Order: patch the own name, then the own number (only for blocks without library info),
		/// then the callee list, OMSp data, timestamps and the cached load memory size. Finally the
		/// make-level bits 96 are cleared. Returns true whenever the interface phase succeeded, and
		/// logs success only if something changed.
		/// </summary>
		private bool TryAdaptBody()
		{
			if (!m_IsInterfaceAdapted)
			{
				return false;
			}
			IUpdateCompileInformation compileInformation = CompileInformation;
			bool binaryAdapted = false;
			if (compileInformation.BlockNameModified)
			{
				PatchOwnBlockName();
			}
			if (compileInformation.BlockNumberModified && Block.PlcLibraryInfo == null && PatchOwnBlockNumber(compileInformation))
			{
				binaryAdapted = true;
			}
			if (m_CalleeListPatcher != null)
			{
				m_CalleeListPatcher.Update();
				binaryAdapted = true;
			}
			UpdateOmSpTypeInfo();
			ChangeTimestamps(binaryAdapted);
			Block.CacheLoadMemorySize(true);
			MakeUtilities.SetMakeLevel(((IBusinessLogicObject)Block).CoreObject, (MakeLevel)96, false);
			if (!IsInterfaceUptodate || m_IdentsChanged || binaryAdapted)
			{
				m_CompileLogger.LogResult("BL_ADAPTED_KHP_BLOCK_TO_TARGET", null);
			}
			return true;
		}

		/// <summary>
		/// A changed binary resets every timestamp and marks the block Compilable. Otherwise only
		/// the interface timestamp is reset, and only if the interface was stale, idents changed,
		/// or the name was patched.
		/// </summary>
		private void ChangeTimestamps(bool binaryAdapted)
		{
			IIECPLTimeStamps timeStamps = Block.TimeStamps;
			if (binaryAdapted)
			{
				timeStamps.Set(Timestamps.All, default(DateTime));
				Block.CurrentChangeState = ChangeState.Compilable;
			}
			else if (!IsInterfaceUptodate || m_IdentsChanged || m_OtherBlockChange)
			{
				timeStamps.Set(Timestamps.Interface, default(DateTime));
			}
		}

		/// <summary>
		/// Only plus code blocks get their name written into the immediate long table.
		/// </summary>
		private void PatchOwnBlockName()
		{
			if (Block is IPlusCodeBlock codeBlock)
			{
				BlockCompileSupport.PatchBlockNameToImmediateLongTable(codeBlock);
				m_OtherBlockChange = true;
			}
		}

		/// <summary>
		/// Does nothing when the number is unchanged since the last compile. Otherwise it patches
		/// the block's own callee-list entry (creating the patcher), requests OMSp regeneration,
		/// and for data blocks also writes the new number, narrowed to ushort, into the binary.
		/// </summary>
		private bool PatchOwnBlockNumber(ICompileInformation compileInfo)
		{
			if (compileInfo.BlockNumberAtLastCompileTime == Block.Number)
			{
				return false;
			}
			SetCalleeListUpdateRequired().PatchOwnEntry();
			m_UpdateOmSpTypeInfo = true;
			if (Block is IDataBlock iDataBlock)
			{
				((IPlusLoadableDataBlockBinary)iDataBlock.LoadableBinary)?.PatchBlockNumber((ushort)Block.Number);
			}
			return true;
		}

		/// <summary>
		/// Skipped unless a patch requested it or DeepCheck is set. Generating or storing the OMSp
		/// binaries throws InvalidOperationException on failure.
		/// </summary>
		private void UpdateOmSpTypeInfo()
		{
			if (!m_UpdateOmSpTypeInfo && !DeepCheck)
			{
				return;
			}
			List<byte[]> omspBinaries = ((IBlockInterfaceOnline)BlockInterface).GenerateAndValidateOMSpBinaries();
			if (omspBinaries == null)
			{
				throw new InvalidOperationException($"{this}: cannot retrieve OMSp-data");
			}
			if (!((IPlusLoadableBinary)Block.LoadableBinary).SetOmspStructData(omspBinaries))
			{
				throw new InvalidOperationException($"{this}: cannot update OMSp-data");
			}
		}

		/// <summary>
		/// Creates the patcher once. From then on its presence makes TryAdaptBody call Update and
		/// treat the binary as adapted.
		/// </summary>
		private ICalleeListPatcher SetCalleeListUpdateRequired()
		{
			return m_CalleeListPatcher ?? (m_CalleeListPatcher = BlockCompileSupport.CreateCalleeListPatcher(Block));
		}

		private ISemanticTree GetOrCreateSemanticTree()
		{
			ISwTarget swTarget = DomainEntityAccess.Instance.GetSplSwTarget(Plc.ControllerTarget) as ISwTarget;
			// The tree covers the PLC's software target and includes references.
			return Plc.DlcLocater().WorkingContext.DlcResolver.Get<ISemanticTreeFactory>().CreateSemanticTree(swTarget, includeReferences: true);
		}

		/// <summary>
		/// Patching needs both a supported version and the block's own permission.
		/// </summary>
		private bool CanAdaptKhpBlock()
		{
			if (IsSupportedKHPVersion())
			{
				return Block.AllowKhpBlockPatching();
			}
			return false;
		}

		private bool IsSupportedKHPVersion()
		{
			if (!m_IsSupportedVersion.HasValue)
			{
				m_IsSupportedVersion = !Block.IsSmallerV13SP1KHPBlock();
			}
			return m_IsSupportedVersion.Value;
		}

		/// <summary>
		/// Returns true only when no error text results; otherwise the text is logged and the
		/// method returns false. On old versions, renumbered or renamed DB and code-block operands
		/// get their own messages. Tied or library flags yield a version-conflict or
		/// missing-reference message. Other states go to CheckForCodeRelevance, and unit states can
		/// override the result.
		/// </summary>
		private bool EvaluateIdentState(IIdent ident, IdentCheckResult identResult, HashSet<string> lockedErrors = null)
		{
			object[] parameters = null;
			string errorText;
			IdentStates identState = identResult.IdentState;
			if (!IsSupportedKHPVersion() && !identState.Has(IdentStates.MemberNotFound))
			{
				if (ident is IDBBlockInternal || ident is ICodeBlockOperand)
				{
					if (identState.Has(IdentStates.TiedSfCorOB))
					{
						LogChangedBlockNumber(ident.RefId);
						return false;
					}
					if (identState.Has(IdentStates.NodeInGAInvalidAttribute))
					{
						LogChangedName(ident.RefId);
						return false;
					}
				}
			}
			if (identState.HasAny(IdentStates.TiedSfCfbDbAborInvldRef | IdentStates.LinkedLibrary))
			{
				string name;
				string reqVersion;
				bool hasVersionConflict = (identState.Has(IdentStates.LinkedLibrary) ? VersionConflictInfo(ident, out name, out reqVersion) : ParentVersionConflictInfo(ident, out name, out reqVersion));
				BlockLogicError blockLogicError = BlockLogicError.MissingBlockReference;
				if (hasVersionConflict)
				{
					parameters = new object[2] { name, reqVersion };
					blockLogicError = BlockLogicError.LibraryVersionConflict;
				}
				errorText = blockLogicError.GetString();
			}
			else
			{
				errorText = CheckForCodeRelevance(identResult, ident, out parameters);
				// This sentinel fails the ident without logging anything.
				if (errorText == "UnspecifiedError")
				{
					return false;
				}
			}
			if (identState.UnitStates() != 0)
			{
				ErrorInfo errorInfoFromUnitIdentState = BlockCompileSupport.GetErrorInfoFromUnitIdentState(0, ident, identState);
				if (errorInfoFromUnitIdentState.BlockLogicError != BlockLogicError.Undefined)
				{
					errorText = errorInfoFromUnitIdentState.HelpId;
					parameters = errorInfoFromUnitIdentState.Params;
				}
			}
			return LogErrorMessage(lockedErrors, errorText, parameters, ident);
		}

		/// <summary>
		/// An empty error id means the state is harmless. The default parameters are an empty
		/// string and the ident's display text. With a lockedErrors set, a structural-change
		/// message is logged once per name, and repeats fail silently. The navigator points at the
		/// ident's first usage.
		/// </summary>
		private bool LogErrorMessage(HashSet<string> lockedErrors, string errorId, object[] parameters, IIdent ident)
		{
			if (errorId.IsNullOrEmpty())
			{
				return true;
			}
			object[] messageParameters = parameters ?? new object[2]
			{
				string.Empty,
				ident.Display()
			};
			if (lockedErrors != null && errorId.Equals("BL_KHP_STRUCTURAL_CHANGE_COMPILE") && !lockedErrors.Add((string)messageParameters.FirstOrDefault()))
			{
				return false;
			}
			ILocationNavigator locNav = GetLocationNavigator(ident);
			LogMessage(locNav, errorId, messageParameters);
			return false;
		}

		/// <summary>
		/// Returns null for states that do not touch the code: a pure library proxy, an undefined
		/// library, unused undefined accesses, unnamed after-compile DBs, a changed return-section
		/// attribute, tied instructions, and FC or FB operands numbered -1. Otherwise the first
		/// matching flag group picks the message id, and parameters are filled where needed.
		/// </summary>
		private string CheckForCodeRelevance(IdentCheckResult identResult, IIdent ident, out object[] parameters)
		{
			if (ident == null)
			{
				throw new ArgumentNullException("ident");
			}
			parameters = null;
			IdentStates identState = identResult.IdentState;
			if (identState == IdentStates.LinkedLibraryProxy && !identResult.InternalStateModified)
			{
				return null;
			}
			if (identState == IdentStates.UndefinedLibrary)
			{
				return null;
			}
			if (identState == IdentStates.Undefined && (ident is IGlobalAccess && !HasAccessObjects(ident) || ident is IInterfaceAccess && !HasAccessObjects(ident) || (ident is ITypeOperand ident2 && ident2.BlockType == BlockClass.Aufdat_AfterCompileAufds && string.IsNullOrEmpty(ident.Name))))
			{
				return null;
			}
			if (identState == IdentStates.NodeInGAInvalidAttribute && ident is IInterfaceAccess interfaceAccess && ((ISimaticStorage)interfaceAccess).Section == Section.Return)
			{
				return null;
			}
			if (identState.Has(IdentStates.TiedSfCorOB) && ident is IInstruction)
			{
				return null;
			}
			if ((ident is IFCBlock || ident is IFBBlock) && identResult.IdentState == (IdentStates.Transferred | IdentStates.Undefined))
			{
				ITypeOperand typeOperand = (ITypeOperand)ident;
				if (typeOperand.Number == -1)
				{
					return null;
				}
			}
			if (identState.HasAny(IdentStates.Undefined | IdentStates.TiedBlockType | IdentStates.MemberNotCompliant | IdentStates.CompiledForForeignPLC))
			{
				if (ident is IInstruction)
				{
					return "BL_MISSING_CALLEE";
				}
				if (ident is ISimpleAccess)
				{
					return BlockLogicError.MissingInstructionImplementation.GetString();
				}
				if (ident is ITypeOperand)
				{
					if (!(ident is IAufDBBlock))
					{
						return BlockLogicError.MemberOfBlockDoesNotExist.GetString();
					}
					return BlockLogicError.MemberOfBlockDoesNotExistmaybeObsolete.GetString();
				}
				return BlockLogicError.IncompatibleSignOrType.GetString();
			}
			if (identState.HasAny(IdentStates.TiedSfCfbDbAborInvldRef | IdentStates.LinkedLibrary))
			{
				if (ident is IInstruction)
				{
					return BlockLogicError.MissingBlockReference.GetString();
				}
				string name = "BL_KHP_STRUCTURAL_CHANGE_COMPILE";
				parameters = new object[1] { ident.Display().RemoveQuotes(true) };
				return name;
			}
			// A structural change is not reported when a library instance's fingerprint still
			// matches its type version.
			if (identState.HasAny(IdentStates.IllegalAccessTypeForElement | IdentStates.StructPathorNameChanged | IdentStates.TiedSfCorOB | IdentStates.NodeInGAInvalidAttribute | IdentStates.MemberNotFound | IdentStates.BlockVersionConflict) && !CheckFingerPrintMatchesForIdentOfKhpInstance(ident, identState))
			{
				if (ident is IGlobalAccess ident3)
				{
					IDataBlock blockBL = ident3.GetBlockBL();
					object[] nameParameters = new object[1]
					{
						(blockBL != null) ? blockBL.Name : null
					};
					if (nameParameters[0] == null)
					{
						nameParameters[0] = ((IIdent)ident3).Display().RemoveQuotes(true);
					}
					parameters = nameParameters;
				}
				else
				{
					parameters = new object[1] { ident.Display().RemoveQuotes(true) };
				}
				return "BL_KHP_STRUCTURAL_CHANGE_COMPILE";
			}
			if (identState.HasAny(IdentStates.ConstTagChanged))
			{
				if (ident is IConstant @const)
				{
					string valueString = @const.ConstantValue.ValueString;
					parameters = new object[2]
					{
						((IIdent)@const).Display(),
						valueString
					};
					return "BL_KHP_CONST_VALUE_CHANGED";
				}
			}
			else
			{
				// This branch runs only without ConstTagChanged. Runtime-information changes have
				// priority over representation changes.
				if (identResult.InternalStateModified && Enumeration.HasAnyFlag(identResult.InternalState, IdentModified.UserViewOnly | IdentModified.BuildUp))
				{
					return "BL_COMPILE_KHP_BLOCK_CHANGED_RUNTIME_INFORMATION";
				}
				if (identResult.InternalStateModified && Enumeration.HasAnyFlag(identResult.InternalState, IdentModified.Representation))
				{
					if (ident is INamedValueIdent namedValueIdent)
					{
						string valueString2 = ((IConstant)namedValueIdent).ConstantValue.ValueString;
						parameters = new object[2]
						{
							((IIdent)namedValueIdent).Display(),
							valueString2
						};
						return "BL_KHP_CONST_VALUE_CHANGED";
					}
					return "UnspecifiedError";
				}
			}
			return null;
		}

		/// <summary>
		/// Applies only to FBs or FCs flagged MemberNotFound or BlockVersionConflict whose block is
		/// a by-copy library instance with a version. An in-work version with a predecessor is
		/// compared against that predecessor. True when the fingerprints match.
		/// </summary>
		private static bool CheckFingerPrintMatchesForIdentOfKhpInstance(IIdent ident, IdentStates state)
		{
			bool result = false;
			if ((!(ident is IFBBlock) && !(ident is IFCBlock)) || (!state.Has(IdentStates.MemberNotFound) && !state.Has(IdentStates.BlockVersionConflict)))
			{
				return result;
			}
			if (!(((ITypeOperand)ident).GetBlockBL() is IIECPLObject iECPLObject))
			{
				return result;
			}
			ICoreObject coreObject = ((IBusinessLogicObject)iECPLObject).CoreObject;
			IByCopyInstanceObject byCopyInstanceObjectFromInstanceCoreObject = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(coreObject);
			if (byCopyInstanceObjectFromInstanceCoreObject == null)
			{
				return result;
			}
			if (!byCopyInstanceObjectFromInstanceCoreObject.TryGetVersion(out var version))
			{
				return result;
			}
			if (version.IsInWork() && version.HasPrevious())
			{
				version = version.GetPrevious();
			}
			ICoreObject mainVisiblePartOfVersionObject = IecplLibraryTypeHelper.GetMainVisiblePartOfVersionObject(version);
			return mainVisiblePartOfVersionObject != null && IecplLibraryTypeHelperInternal.CompareFingerprint(coreObject, mainVisiblePartOfVersionObject);
		}

		private static bool HasAccessObjects(IIdent ident)
		{
			ISimaticStorageExtended simaticStorageExtended = ident as ISimaticStorageExtended;
			return simaticStorageExtended != null && HasAccessObjects(simaticStorageExtended);
		}

		/// <summary>
		/// Null and empty arrays both count as having no access objects.
		/// </summary>
		private static bool HasAccessObjects(ISimaticStorageExtended ident)
		{
			IAccessObject[] accessObjects = ident.AccessObjects;
			return accessObjects != null && accessObjects.Length != 0;
		}

		/// <summary>
		/// Only instruction idents can report a conflict; any other ident gets empty strings and
		/// false.
		/// </summary>
		private static bool VersionConflictInfo(IIdent ident, out string name, out string reqVersion)
		{
			IInstructionInternal instructionInternal = ident as IInstructionInternal;
			if (instructionInternal != null)
			{
				return instructionInternal.VersionConflictInfo(out name, out reqVersion);
			}
			name = string.Empty;
			reqVersion = string.Empty;
			return false;
		}

		internal bool ParentVersionConflictInfo(IIdent ident, out string name, out string reqVersion)
		{
			IInstructionInternal instructionInternal = ident as IInstructionInternal;
			if (instructionInternal != null)
			{
				return instructionInternal.LibraryElementServices.ParentVersionConflictInfo(out name, out reqVersion);
			}
			name = string.Empty;
			reqVersion = string.Empty;
			return false;
		}

		/// <summary>
		/// Non-code blocks, or idents without usages, navigate to the block itself. A first usage
		/// with NetId 0 points into the interface by UId; any other NetId opens its network.
		/// </summary>
		private ILocationNavigator GetLocationNavigator(IIdent ident)
		{
			if (!(Block is ICodeBlock codeBlock) || !ident.Locations.Any())
			{
				return EditObject(Block);
			}
			CrossRefLocation crossRefLocation = ident.Locations.First();
			if (crossRefLocation.NetId == 0)
			{
				return BlockInterface.CreateLocationNavigator(crossRefLocation.UId);
			}
			return EditNetwork(codeBlock, crossRefLocation.NetId, crossRefLocation.UId);
		}

		/// <summary>
		/// False as soon as one usage is neither an SFC nor an SFB and has a block number below
		/// 65000. An empty location list gives true.
		/// </summary>
		private static bool IsSfcSfbFromInternalLib(IInstruction instructionIdent, IEnumerable<CrossRefLocation> xRefLocations)
		{
			foreach (CrossRefLocation xRefLocation in xRefLocations)
			{
				IInstructionImplementationDetails implementationDetails = instructionIdent.GetInstructionUsageForLocation(xRefLocation.NetId, xRefLocation.UId).InstructionImplementation.GetImplementationDetails();
				if (implementationDetails.Implementation != TypeOfInstructionImplementation.TiaSfc && implementationDetails.Implementation != TypeOfInstructionImplementation.TiaSfb && implementationDetails.BlockNumber < 65000)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Keeps each usage's implementation type and writes the queued number and part name. It
		/// runs only after PatchBlockNumbers succeeded.
		/// </summary>
		private void AdaptChangedImplementationDetails()
		{
			if (m_ChangedImplementationDetails == null)
			{
				return;
			}
			foreach (ImplementationDetailsChange changedImplementationDetail in m_ChangedImplementationDetails)
			{
				changedImplementationDetail.InstructionImplementation.SetImplementationDetails(changedImplementationDetail.InstructionImplementationDetails.Implementation, changedImplementationDetail.Number, changedImplementationDetail.PartName);
			}
		}

		/// <summary>
		/// Builds the message from the ident's display name and the name of the object holding it.
		/// A global access is reported through its DB ident and that DB's block.
		/// </summary>
		private void LogChangedName(int identRefId)
		{
			IIdent ident = ((IBaseIdentManager)IdentManager).Get(identRefId);
			string identName = ident.Display().RemoveQuotes(true);
			string valueToDisplay = null;
			if (ident is ITypeOperand typeOperand)
			{
				valueToDisplay = typeOperand.GetBlockBL().Name;
			}
			else if (ident is IGlobalAccess globalAccess)
			{
				int dBRefID = globalAccess.DBRefID;
				ITypeOperand typeOperand2 = (ITypeOperand)((IBaseIdentManager)IdentManager).Get(dBRefID);
				identName = ((IIdent)typeOperand2).Display().RemoveQuotes(true);
				valueToDisplay = typeOperand2.GetBlockBL().Name;
			}
			else if (ident is ISimpleAccess simpleAccess)
			{
				valueToDisplay = simpleAccess.TagBL?.Name;
			}
			else if (ident is IConstant constant)
			{
				valueToDisplay = constant.TagRef.GetName();
			}
			LogMessage("BL_KHP_NAMECHANGED_COMPILE", identName, valueToDisplay);
		}

		/// <summary>
		/// A global access is reported as its DB. The old number comes from the operand and the new
		/// one from the block object. Example: the operand holds 10 and the block is 12, so the
		/// message shows 10 and 12. Values that are unknown stay 0.
		/// </summary>
		private void LogChangedBlockNumber(int identRefId)
		{
			IIdent ident = ((IBaseIdentManager)IdentManager).Get(identRefId);
			if (ident is IGlobalAccess globalAccess)
			{
				int dBRefID = globalAccess.DBRefID;
				ident = ((IBaseIdentManager)IdentManager).Get(dBRefID);
			}
			int oldBlockNumber = 0;
			int newBlockNumber = 0;
			string blockName;
			if (ident is ITypeOperand typeOperand)
			{
				IIECPLObject blockBL = typeOperand.GetBlockBL();
				if (blockBL == null)
				{
					blockName = ident.Display().RemoveQuotes(true);
				}
				else
				{
					blockName = blockBL.Name;
					newBlockNumber = blockBL.Number;
				}
				oldBlockNumber = typeOperand.Number;
			}
			else
			{
				blockName = ident.Display().RemoveQuotes(true);
			}
			LogChangedBlockNumber(blockName, oldBlockNumber, newBlockNumber);
		}

		private void LogChangedBlockNumber(string blockName, int oldBlockNumber, int newBlockNumber)
		{
			LogMessage("BL_KHP_NUMCHANGED_COMPILE", blockName, oldBlockNumber, newBlockNumber);
		}

		/// <summary>
		/// Uses the instruction's conflict name and required version when available; otherwise it
		/// falls back to a missing-reference message with the ident's display text.
		/// </summary>
		private void LogLibraryVersionConflictErrorMessage(IIdent ident)
		{
			object[] parameters = null;
			bool hasConflictInfo = VersionConflictInfo(ident, out var name, out var reqVersion);
			BlockLogicError blockLogicError = BlockLogicError.MissingBlockReference;
			if (hasConflictInfo)
			{
				parameters = new object[2] { name, reqVersion };
				blockLogicError = BlockLogicError.LibraryVersionConflict;
			}
			string @string = blockLogicError.GetString();
			ILocationNavigator locNav = GetLocationNavigator(ident);
			LogMessage(locNav, @string, parameters ?? new object[2]
			{
				string.Empty,
				ident.Display()
			});
		}

		private IMessageCell LogMessage(ILocationNavigator locNav, string messageId, params object[] msgParams)
		{
			return LogMessage(messageId, locNav, msgParams);
		}

		private void LogMessage(string messageId, params object[] msgParams)
		{
			LogMessage(messageId, null, msgParams);
		}

		private void LogMessage(BlockLogicError blockLogicError, params object[] msgParams)
		{
			LogMessage(blockLogicError.GetString(), msgParams);
		}

		/// <summary>
		/// Every overload ends here. The message is logged under FeedbackBlocklogic with
		/// DisplayStrategy.Show, and the navigator may be null.
		/// </summary>
		private IMessageCell LogMessage(string messageId, ILocationNavigator locNav, params object[] msgParams)
		{
			MessageCellParameters parameters = new MessageCellParameters(locNav, msgParams);
			return ((IFeedbackContext)m_CompileLogger).Log("FeedbackBlocklogic", messageId, DisplayStrategy.Show, parameters);
		}

		/// <summary>
		/// A null block gives a null navigator, so the message has no location.
		/// </summary>
		private ILocationNavigator EditObject(IIECPLObject block)
		{
			if (block != null)
			{
				return new BlockLocationNavigator(block, null);
			}
			return null;
		}

		/// <summary>
		/// A negative net id, or the BRIVOBEX language, navigates to the block as a whole.
		/// Otherwise the network number is the compile unit's 1-based position, or 0 when no unit
		/// matches. Example: the third unit gives network 3.
		/// </summary>
		private ILocationNavigator EditNetwork(ICodeBlock codeBlock, int netId, int uid)
		{
			if (codeBlock == null)
			{
				throw new ArgumentNullException("codeBlock");
			}
			if (netId < 0 || codeBlock.Language == ProgrammingLanguage.BRIVOBEX)
			{
				return new BlockLocationNavigator(codeBlock, string.Empty);
			}
			ICompileUnitCollection compileUnits = codeBlock.CompileUnits;
			ICompileUnit compileUnit = compileUnits.TryGetCompileUnit(netId);
			int networkNumber = ((compileUnit != null) ? (compileUnits.IndexOf(compileUnit) + 1) : 0);
			MultiLanguageString multiLanguageString = GetResString("HeadingNetworkLocationText", networkNumber);
			NameObjectCollection commandArgs = new NameObjectCollection
			{
				{ "NetId", netId },
				{ "UId", uid }
			};
			return RunCommand("Application.EditObject", multiLanguageString, ((IBusinessLogicObject)codeBlock).CoreObject, commandArgs);
		}

		private static MultiLanguageString GetResString(string menuResourceId, params object[] parameters)
		{
			return new MultiLanguageString(menuResourceId, "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.MenuService", parameters);
		}

		/// <summary>
		/// Packs the command id, target, location text and arguments into a
		/// GenericLocationNavigator attached to the message.
		/// </summary>
		private ILocationNavigator RunCommand(string commandId, MultiLanguageString locationText = null, object commandTarget = null, NameObjectCollection commandArgs = null)
		{
			return new GenericLocationNavigator(commandId, commandTarget, locationText, commandArgs);
		}
	}
}
