/*
 * Compiles locked plus code blocks, and chooses its path by protection mode. Unlocked blocks and
 * unrecognised modes throw NotSupportedException. Know-how-protected blocks may first be marked
 * for extra binaries on a full rebuild, must have a VirtualPlc binary on a vPLC, and have their
 * body adapted by TiaForegroundBlockPatcher. The KHP_OutOfDate attribute then follows the result.
 * System-protected blocks pass the same binary check and are then either short-circuited as OB.SMC
 * blocks or adapted by the patcher.
 */
using System;
using System.Runtime.CompilerServices;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockConsistency;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile
{
	[EntityCompiler(typeof(IPlusCodeBlock), Language.Original)]
	internal class TiaForegroundKhpCodeBlockCompiler : IEntityForegroundCompiler
	{
		public bool Compile(IIECPLObject block, bool rebuildAll)
		{
			IPlusCodeBlock plusCodeBlock;
			// A null block and a block that is not an IPlusCodeBlock both throw
			// ArgumentNullException.
			if ((plusCodeBlock = (IPlusCodeBlock)(object)((block is IPlusCodeBlock) ? block : null)) == null)
			{
				throw new ArgumentNullException("plusCodeBlock");
			}
			IIecplObjectProtection languageService = ((IIECPLObject)plusCodeBlock).GetLanguageService<IIecplObjectProtection>();
			if (languageService.IsUnlocked)
			{
				throw new NotSupportedException($"{plusCodeBlock.Name} is an unlocked block! No compile was done.");
			}
			switch (languageService.Protection)
			{
			case ProtectionMode.KnowHowProtect:
				// Marking runs only on rebuildAll. Its failures are logged but do not stop the
				// compile.
				if (rebuildAll)
				{
					ValidateAndMarkForAdditionalBinaries(plusCodeBlock);
				}
				// The missing-binary check runs after marking, and it returns false without
				// adapting the body.
				if (IsVPlcBinaryMissing(plusCodeBlock))
				{
					return false;
				}
				return CompileUserKhpBlock(plusCodeBlock, rebuildAll);
			case ProtectionMode.SystemProtection:
				if (IsVPlcBinaryMissing(plusCodeBlock))
				{
					return false;
				}
				// The subtype prefix test ignores case. An OB.SMC block that already has a
				// loadable binary skips patching. If the block has an event manager it adapts the
				// OB instance, and it is then marked successful with its load memory size cached.
				if ((object)plusCodeBlock.LoadableBinary != null && plusCodeBlock.Subtype.StartsWith("OB.SMC", StringComparison.OrdinalIgnoreCase))
				{
					((IIECPLObject)plusCodeBlock).GetLanguageService<IOBEventManager>()?.CheckAndAdaptOBInstance(plusCodeBlock, true);
					plusCodeBlock.BuildInfo.CompileState = CompileArtefacts.Success;
					OMSUtilities.CacheLoadMemorySize((IIECPLObject)plusCodeBlock, true);
					return true;
				}
				return CompileSystemKhpBlock(plusCodeBlock, rebuildAll);
			default:
				throw new NotSupportedException($"{plusCodeBlock.Name} is not a KHP block but was compiled with the KHP compiler!");
			}
		}

		/// <summary>
		/// Unlike the know-how path, this path does not touch KHP_OutOfDate or the make flag.
		/// </summary>
		private bool CompileSystemKhpBlock(IPlusCodeBlock compileBlock, bool rebuildAll)
		{
			using (((IIdentManager)compileBlock.IdentManager).Register())
			{
				return TiaForegroundBlockPatcher.TryAdaptBody((IBlock)(object)compileBlock, rebuildAll);
			}
		}

		private bool IsVPlcBinaryMissing(IPlusCodeBlock plusCodeBlock)
		{
			// The check applies only when the PLC is a vPLC, and it reports BL_MISSING_VPLC_BINARY
			// when no VirtualPlc binary exists.
			if (plusCodeBlock.PLC.IsVPlc && !AdditionalBinaryHelper.HasAdditionalBinary(((IBusinessLogicObject)plusCodeBlock).CoreObject, PlusBinaryType.VirtualPlc))
			{
				Log((IBlock)(object)plusCodeBlock, "BL_MISSING_VPLC_BINARY");
				return true;
			}
			return false;
		}

		private void ValidateAndMarkForAdditionalBinaries(IPlusCodeBlock plusCodeBlock)
		{
			// The VirtualPlc binary is marked only on CapPlc scope, while the Simulation binary is
			// marked on every PLC. Either failure is only logged.
			if (plusCodeBlock.PLC.PlcScope == PlcScope.CapPlc && !AdditionalBinaryHelper.MarkCodeBlockForAdditionalBinary(plusCodeBlock, null, PlusBinaryType.VirtualPlc))
			{
				Log((IBlock)(object)plusCodeBlock, "BL_VPLC_SUPPORT_BINARY_NOT_APPLIED");
			}
			if (!AdditionalBinaryHelper.MarkCodeBlockForAdditionalBinary(plusCodeBlock, null, PlusBinaryType.Simulation))
			{
				Log((IBlock)(object)plusCodeBlock, "BL_SIMULATION_SUPPORT_BINARY_NOT_APPLIED");
			}
		}

		private bool CompileUserKhpBlock(IPlusCodeBlock codeBlock, bool rebuildAll)
		{
			using (((IIdentManager)codeBlock.IdentManager).Register())
			{
				bool success = TiaForegroundBlockPatcher.TryAdaptBody((IBlock)(object)codeBlock, rebuildAll);
				UpdateAttributes(codeBlock, success);
				return success;
			}
		}

		private void UpdateAttributes(IPlusCodeBlock codeBlock, bool success)
		{
			// On success, the out-of-date mark is removed and the compile information is updated
			// without marking dependent blocks. On failure, the block is flagged out of date and
			// its make flag is cleared.
			if (success)
			{
				((IExpandoAttributeAccess)codeBlock).RemoveExpandoBlockAttribute("KHP_OutOfDate");
				codeBlock.GetLanguageService<IUpdateCompileInformation>()?.UpdateAttributesAfterCompile(markDependentBlocks: false, resetAllMakeLevel: true);
			}
			else
			{
				((IExpandoAttributeAccess)codeBlock).SetExpandoBlockAttribute("KHP_OutOfDate", (object)true);
				codeBlock.BuildInfo.SetMakeBlock(make: false);
			}
		}

		/// <summary>
		/// Throws ArgumentNullException when the block has no feedback context. Without explicit
		/// parameters, the message points at the block's location and has no arguments.
		/// </summary>
		private void Log(IBlock block, string messageId, MessageCellParameters parameter = null)
		{
			IFeedbackContext feedbackContext = ((IBlockBase)block).FeedbackContext;
			if (feedbackContext == null)
			{
				throw new ArgumentNullException("feedbackContext");
			}
			MessageCellParameters defaultParameter = new MessageCellParameters(StandardLocationNavigator.Create((IIECPLObject)block), Array.Empty<object>());
			feedbackContext.Log("FeedbackBlocklogic", messageId, (DisplayStrategy)0, parameter ?? defaultParameter);
		}
	}
}
