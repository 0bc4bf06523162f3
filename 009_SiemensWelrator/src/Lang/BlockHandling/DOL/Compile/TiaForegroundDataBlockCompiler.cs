/*
 * Compiles one data block in the foreground and then records the outcome on the block. The compile
 * step first checks that the interface source can be accessed, then registers the block's ident
 * manager for the whole run. Inside that registration it stores the target family, reconciles the
 * OPC UA accessibility flag with the PLC's features, runs the block's language-service compiler
 * and checks the binary sizes against the PLC's memory limits. PostCompile then applies the
 * low-latency check and updates change state, timestamps, library conformance and the cached
 * load-memory size. Only a successful run raises the LoadableBinary change event and recomputes
 * the code and comment fingerprints.
 */
using System;
using System.Runtime.CompilerServices;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile
{
	public class TiaForegroundDataBlockCompiler : IEntityForegroundCompiler
	{
		/// <summary>
		/// These three artifacts are recomputed together after every successful compile, so the
		/// code fingerprint, the comment-free code fingerprint and the comment fingerprint stay
		/// consistent with each other.
		/// </summary>
		private static readonly FingerprintId[] s_AllCodeRelevantFingerprintArtifacts = new FingerprintId[3]
		{
			FingerprintId.Code,
			FingerprintId.ProgramCodeWithOutComments,
			FingerprintId.Comments
		};

		/// <summary>
		/// rebuildAll is not used here, and dependencies are always updated. The explicit cast
		/// throws InvalidCastException when a non-null block is not an IDataBlockInternal.
		/// </summary>
		public bool Compile(IIECPLObject block, bool rebuildAll)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			bool isCompiled = CompileDataBlock((IDataBlockInternal)(object)block, updateDependencies: true);
			// PostCompile runs whether or not the compile succeeded, so change state and
			// timestamps also record a failed compile.
			return PostCompile((IBlockInternal)(object)block, isCompiled);
		}

		private bool CompileDataBlock(IDataBlockInternal dataBlock, bool updateDependencies)
		{
			// An inaccessible source returns false before the ident manager is registered or
			// anything is compiled.
			if (!((IBlockInterfaceCompile)dataBlock.BlockInterface).CanSourceOfIDBAccessed())
			{
				return false;
			}
			// The registration is disposed when the using block ends. It covers preparation,
			// compilation and the size checks.
			using (((IBaseIdentManager)dataBlock.IdentManager).Register())
			{
				PrepareCompile((IIECPLObject)(object)dataBlock);
				UpdateDBAccessibleFromOPCUA(dataBlock);
				DateTime compileTime;
				bool success = CompileBlockWithLegacyCompiler((IBlock)(object)dataBlock, updateDependencies, out compileTime);
				if (success)
				{
					// Binary sizes are only checked after a successful compile, because they
					// depend on the layout the compile produced.
					success = CheckDbBinarySizes(dataBlock);
				}
				return success;
			}
		}

		/// <summary>
		/// For a plus data block, the OPC UA flag is only ever switched off, and only when the PLC
		/// feature set lacks OPCUA_ACCESSIBLE_DB. For any other data block, the expando value is
		/// overwritten with null.
		/// </summary>
		private static void UpdateDBAccessibleFromOPCUA(IDataBlockInternal db)
		{
			IPlusDataBlock plusDataBlock = db as IPlusDataBlock;
			if (plusDataBlock != null)
			{
				if (plusDataBlock.DBAccessibleFromOPCUA && !db.PLC.FeatureSetProvider.GetFeatureSet<IInternalFeatureSet>().IsLanguageFeatureSupported(LanguageFeature.OPCUA_ACCESSIBLE_DB))
				{
					plusDataBlock.DBAccessibleFromOPCUA = false;
				}
			}
			else
			{
				((IExpandoAttributeAccess)db).SetExpandoDataRaw("DBAccessibleFromOPCUA", (object)null);
			}
		}

		/// <summary>
		/// Plus PLCs check the layout sizes first. For linked blocks they then compare the larger
		/// of the used size and the work memory with MaxDBCompleteLen. Classic PLCs only validate
		/// linked blocks, and they validate them through the classic binary itself.
		/// </summary>
		private static bool CheckDbBinarySizes(IDataBlockInternal db)
		{
			if (db.PLC.IsPlusPLC)
			{
				int usedBinarySize;
				if (!CheckPlusBinarySizes(db, out usedBinarySize))
				{
					return false;
				}
				int workMemoryLength = (int)db.CalculateWorkMemoryLength();
				if (!((IBlockBase)db).GetBlockAttribute(BlockAttribute.Unlinked))
				{
					int maxDBCompleteLen = db.PLC.MDD.EditAttributes.MaxDBCompleteLen;
					// usedBinarySize is in bits, because CheckPlusBinarySizes compares it with
					// limits multiplied by 8. It is rounded and divided by 8 so it can be compared
					// with the byte-based limit.
					int requiredLength = Math.Max(TypeDataUtilities.RoundUpByte(usedBinarySize) / 8, workMemoryLength);
					if (requiredLength > maxDBCompleteLen)
					{
						MessageCellParameters parameter = new MessageCellParameters(StandardLocationNavigator.Create((IIECPLObject)(object)db), new object[2] { requiredLength, maxDBCompleteLen });
						((IBlockBase)db).FeedbackContext?.Log("FeedbackBlocklogic", "BL_WORKMEMORY_OF_BLOCK", (DisplayStrategy)0, parameter);
						return false;
					}
				}
				long loadMemoryLength = db.CalculateLoadMemoryLength();
				IPlusLoadableBinaryBase loadableBinary = (IPlusLoadableBinaryBase)(object)db.LoadableBinary;
				// The memory requirements are stored only after every check has passed, and they
				// are stored for unlinked plus blocks too.
				loadableBinary.WorkMemoryRequired = workMemoryLength;
				loadableBinary.LoadMemoryRequired = loadMemoryLength;
			}
			else if (!((IBlockBase)db).GetBlockAttribute(BlockAttribute.Unlinked))
			{
				IClassicLoadableBinaryInternal classicBinary = db.LoadableBinary as IClassicLoadableBinaryInternal;
				// A linked block on a classic PLC fails when its loadable binary is not a classic
				// binary. Unlinked classic blocks pass without any check.
				return classicBinary != null && classicBinary.ValidateBinaryLength(((IBlockBase)db).FeedbackContext);
			}
			return true;
		}

		/// <summary>
		/// All sizes here are in bits. When there is no layout, the block passes with 0. The
		/// classic area is checked first against MaxDBLen times 8. Blocks without only-symbolic
		/// access stop there. Only-symbolic blocks must also keep classic plus volatile plus retain
		/// within MaxDBCompleteLen times 8. For example, with MaxDBLen 64 the limit is 512 bits,
		/// and a 600-bit classic area fails at once.
		/// </summary>
		private static bool CheckPlusBinarySizes(IDataBlockInternal db, out int usedBinarySize)
		{
			IBlockLayout block = ((IBLBlockInterface)db.BlockInterface).BlockMemoryLayout.Block;
			if (block == null)
			{
				usedBinarySize = 0;
				return true;
			}
			bool classicAreaExceeded = false;
			IMDDService mDD = db.PLC.MDD;
			usedBinarySize = block.ClassicAreaSize;
			int maxSize = mDD.EditAttributes.MaxDBLen * 8;
			if (usedBinarySize > maxSize)
			{
				classicAreaExceeded = true;
			}
			else
			{
				if (!db.OnlySymbolicAccess)
				{
					return true;
				}
				maxSize = mDD.EditAttributes.MaxDBCompleteLen * 8;
				usedBinarySize = block.ClassicAreaSize + block.VolatileAreaSize + block.RetainAreaSize;
				if (usedBinarySize <= maxSize)
				{
					return true;
				}
			}
			// The classic-realm message is chosen only when the classic area overflowed on an
			// only-symbolic block. A non-symbolic classic overflow and an overflow of the summed
			// areas both report the complete realm. The parameters give the used size and the
			// limit in bytes and in bits.
			string messageId = ((classicAreaExceeded && db.OnlySymbolicAccess) ? "BL_CLASSIC_REALM_SIZE_EXCEEDED" : "BL_COMPLETE_REALM_SIZE_EXCEEDED");
			MessageCellParameters parameter = new MessageCellParameters(StandardLocationNavigator.Create(db), new object[4]
			{
				usedBinarySize / 8,
				usedBinarySize,
				maxSize / 8,
				maxSize
			});
			((IBlockBase)db).FeedbackContext?.Log("FeedbackBlocklogic", messageId, (DisplayStrategy)0, parameter);
			return false;
		}

		/// <summary>
		/// Stores the controller target family as the expando attribute "TargetFamily" before the
		/// compiler runs.
		/// </summary>
		internal static void PrepareCompile(IIECPLObject block)
		{
			((IBusinessLogicObject)block).CoreObject.GetIECPLExpandoData().SetAttribute("TargetFamily", (object)block.ControllerTargetFamily);
		}

		private bool CompileBlockWithLegacyCompiler(IBlock block, bool updateDependencies, out DateTime compileTime)
		{
			compileTime = DateTimeExtensions.Empty;
			IIECPLBlockCompiler languageService = ((IIECPLObject)block).GetLanguageService<IIECPLBlockCompiler>();
			// Without a compiler service, the block's language is reported with no location, and
			// the block fails.
			if (languageService == null)
			{
				((IBlockBase)block).FeedbackContext?.Log("FeedbackBlocklogic", "BL_LANGUAGE_NOT_SUPPORTED_IN_PLC", (DisplayStrategy)0, new MessageCellParameters(null, new object[1] { ((IBlockBase)block).Language }));
				return false;
			}
			// A failed Attach returns before the try block, so Detach is only called for a service
			// that is attached.
			if (!languageService.Attach(block))
			{
				return false;
			}
			try
			{
				using (((IIdentManager)((IIECPLObject)block).IdentManager).Register())
				{
					// The loadable binary is fetched or created before compiling, so the compile
					// time can be written to it afterwards.
					IBaseLoadableBinary orCreateLoadableBinary = ((IBlockBase)block).GetOrCreateLoadableBinary();
					languageService.UpdateDependencies(updateDependencies);
					bool success = languageService.Compile();
					if (success)
					{
						// The compile time is only stamped on code blocks on classic PLCs. In
						// every other case the out value stays DateTimeExtensions.Empty.
						if (block is ICodeBlock && ((ITargetInfoProvider)block).PLC.IsClassicPLC)
						{
							compileTime = DateTimeExtensions.EnhancedUtcNow;
							orCreateLoadableBinary.CompileTime = compileTime;
						}
						// The language service's own post-compile step runs only after a
						// successful compile, and its result replaces the overall result.
						success = languageService.PostCompile();
					}
					return success;
				}
			}
			finally
			{
				languageService.Detach();
			}
		}

		internal static bool PostCompile(IBlockInternal block, bool isSuccessful)
		{
			// A low-latency failure turns a successful compile into a failure before any state is
			// recorded.
			isSuccessful &= CheckLowLatency(block);
			CompilerUtilities.UpdateCurrentChangeState(block, isSuccessful);
			CompilerUtilities.UpdateLastCompileTimestamp(block, isSuccessful);
			((IIECPLObject)block).RefreshLibraryTypeConformance();
			OMSUtilities.CacheLoadMemorySize((IIECPLObject)(object)block, isSuccessful);
			((IIECPLObject)block).GetRetentiveMemoryLength();
			if (isSuccessful)
			{
				block.FirePropertyChangedEvent("PlcLanguages.BlockLogic.Block", "LoadableBinary");
				UpdateCompileRelevantFingerprints(block);
			}
			return isSuccessful;
		}

		private static bool CheckLowLatency(IBlockInternal block)
		{
			// The check fails only when the block holds a low-latency resource that it reports it
			// cannot support. It logs the block name at the block's location.
			if (block.Has(ResourceType.LowLatency) && !block.IsLowLatencySupported())
			{
				MessageCellParameters parameter = new MessageCellParameters(StandardLocationNavigator.Create(block), new object[1] { block.Name });
				((IBlockBase)block).FeedbackContext?.Log("FeedbackBlocklogic", "BL_ERROR_LOW_LATENCY_NOT_SUPPORTED", (DisplayStrategy)5, parameter);
				return false;
			}
			return true;
		}

		private static void UpdateCompileRelevantFingerprints(IBlockInternal block)
		{
			((IFingerprintContainer)((IBusinessLogicObject)block).CoreObject.GetService<IFingerprintContainer>()).ComputeFingerprints(s_AllCodeRelevantFingerprintArtifacts);
		}
	}
}
