/*
 * Compiles single blocks and user data types for the make process and answers the make pipeline's
 * compile-event callbacks. CompileBlock sends data blocks and code blocks down separate paths.
 * Each path registers the block's ident manager standalone, calls PrepareCompile, runs the
 * language compiler through CompileBlockWithBlockCompiler, applies size or binding checks, and
 * ends in PostCompile, which writes change state, compile time and fingerprints. The
 * INotifyOnCompile handlers share state across one make: OnPreparationDone takes a library element
 * cache lock that OnCompileFinished or RunGeneralPostCompileChecks releases, and OnStartingCompile
 * loads the global search notifier that OnStartingBlockCompile uses. The remaining interface
 * members forward to helpers or lazily loaded DLCs for numbering, debug info, OB consistency and
 * library-type checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Goto;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.BuildTimestamps;
using Siemens.Welrator.Lang.Compiler.Core;
using Siemens.Welrator.Lang.Compiler.Core.Codegen.Expandables;
using Siemens.Welrator.Lang.Compiler.Core.Codegen.Expandables.Types;
using Siemens.Welrator.Lang.Compiler.Core.MakePhases;
using Siemens.Welrator.Lang.Compiler.Plus.CalleeList;
using Siemens.Welrator.Lang.CpuSpecialties;
using Siemens.Welrator.Lang.CrossReference.DOLExternal.Core;
using Siemens.Welrator.Lang.CrossReference.DOLInternal;
using CrossRefAccessKind = Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.GeneratedCode.IL;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.MC7plus.BlockBinary;
using Siemens.Welrator.Lang.MC7plus.External;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PlcLibrary.DOLInternal;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Services;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Types;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.StructElements.Utilities;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.TypeSystem.Utilities;
using Siemens.Welrator.Lang.TypeSystem.Utilities.Compare;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockConsistency;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Instructions;
using Siemens.Welrator.PlcLanguages.BlockLogic.StorageLifeTime;
using Siemens.Welrator.PlcLanguages.BlockLogic.StructureRevalidate;
using Siemens.Welrator.PlcLanguages.BlockLogic.UpdateAllCalls;
using Siemens.Welrator.PlcLanguages.CallStructureCollector.Compile;
using Siemens.Welrator.PlcLanguages.Compile;
using Siemens.Welrator.PlcLanguages.CrossReference.Internal;
using Siemens.Welrator.PlcLanguages.Crossreference;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.GlobalSearch;
using Siemens.Welrator.PlcLanguages.InstanceDataAccessibility;
using Siemens.Welrator.PlcLanguages.PLCPowerUpWorkflow;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLMemoryLayoutProvider;
using Siemens.Welrator.PlcLanguages.PLRuntimeDiagnostics;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.ElementaryParameters;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberInformation;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Release;
using Siemens.Welrator.PlcLanguages.SimulationInterface.BusinessLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using TimestampType = Siemens.Welrator.PlcLanguages.BlockLogic.TimestampType;
using StandardLocationNavigator = Siemens.Welrator.PlcLanguages.BlockLogic.StandardLocationNavigator;
using static Siemens.Welrator.PlcLanguages.Utilities.Collections;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
// The languages' DLC base; 001's hardware-configuration namespace keeps one of the same name.
using DlcBase = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DlcBase;

namespace Siemens.Welrator.Lang.Compiler.Service
{
	/// <summary>
	/// One object implements many compile-support interfaces. Most members are explicit interface
	/// implementations, so callers reach them only through the matching interface, not through the
	/// class type.
	/// </summary>
	public sealed class BlockCompileSupport : DlcBase, IBlockCompileSupport, IBlockCompileSupportCompile, IBlockCompileSupportGeneralMake, IBlockCompileSupportProtectedCompiler, IBlockCompileSupportLibraryType, IBlockCompileSupportPostCompile, IBlockGeneralSupport, ICallPatcherFactory, INotifyOnCompile
	{
		/// <summary>
		/// PostCompile recomputes these artifacts through UpdateCompileRelevantFingerprints after
		/// every successful block compile. The array is static and shared, so it must not be
		/// changed at run time.
		/// </summary>
		private static readonly FingerprintId[] s_AllCodeRelevantFingerprintArtifacts = new FingerprintId[]
		{
			FingerprintId.Code,
			FingerprintId.ProgramCodeWithOutComments,
			FingerprintId.Comments
		};

		/// <summary>
		/// Filled on first use by the SupervisionManager property. A null result from TryLoadDlc is
		/// not kept, so the load is tried again on the next access.
		/// </summary>
		private ISupervisionManager m_SupervisionManager;

		/// <summary>
		/// Filled on first use by the Forwarder property. Several library-type, checksum and
		/// binding members forward to it.
		/// </summary>
		private IBlockCompileSupportForward m_Forwarder;

		/// <summary>
		/// Set on every non-editor OnStartingCompile and read by OnStartingBlockCompile. It stays
		/// null when the DLC cannot be loaded.
		/// </summary>
		private IGlobalSearchCompileNotifier m_GlobalSearchCompileNotifier;

		/// <summary>
		/// Taken in OnPreparationDone and released by OnCompileFinished or
		/// RunGeneralPostCompileChecks, whichever runs first. Setting it to null after Dispose
		/// makes the second release do nothing.
		/// </summary>
		private IDisposable m_LibraryCacheLock;

		/// <summary>
		/// Skips library elements that are already up to date, validates the build info, then
		/// adapts and compiles the block interface while the type is registered standalone. It then
		/// records change state, binary results, library conformance and load memory size, logs
		/// success and runs the consistency checks.
		/// </summary>
		MakeState IBlockCompileSupportCompile.CompileUDT(IUserDataType udt, IMakeContext makeContext)
		{
			if (udt == null)
			{
				throw new ArgumentNullException("udt");
			}
			if (makeContext == null)
			{
				throw new ArgumentNullException("makeContext");
			}
			// Unless a rebuild is selected, an up-to-date library element returns OK here before
			// any attribute or state is touched.
			if (!makeContext.Selection.Rebuild && udt.Kind == BlockKind.PlcLibElement && udt.CurrentChangeState == ChangeState.UpToDate)
			{
				return MakeState.OK;
			}
			// A validation failure returns Error at once, leaving the change state and binary as
			// they were.
			bool isValid = udt.BuildInfo.ValidateOnCompile(new IecplFeedbackContext(makeContext.Log));
			if (!isValid)
			{
				return MakeState.Error;
			}
			// Stays true when the compile yields no messages. Only messages that include errors
			// make it false, so warnings alone still count as success.
			bool isSuccessful = true;
			CompileResult compileResult;
			// The registration scope closes before the change state is written, so the steps after
			// it run without the standalone registration.
			using (udt.IdentManager.Register(IdentManagerRegisterMode.Standalone))
			{
				IGenericAttributeSet iECPLExpandoData = udt.CoreObject.GetIECPLExpandoData();
				// PrepareCompile stores long.MaxValue as the language level for Plus PLCs, but a
				// type always has the attribute cleared here.
				iECPLExpandoData.SetAttribute("BlockLanguageLevel", null);
				iECPLExpandoData.SetAttribute("TargetFamily", udt.ControllerTargetFamily);
				IBLBlockInterfaceInternal iBLBlockInterfaceInternal = (IBLBlockInterfaceInternal)(object)udt.BlockInterface;
				iBLBlockInterfaceInternal.MakeMode = makeContext.Selection.MakeMode;
				// The flag passed is true for every make scope except editor compile.
				compileResult = iBLBlockInterfaceInternal.AdaptAndCompile(makeContext.Selection.Scope != MakeScope.EditorCompile);
				if (compileResult.Messages.Count > 0)
				{
					makeContext.Log.LogBlockInterfaceMessages(compileResult);
					isSuccessful = !compileResult.HasErrors;
				}
			}
			// A failed compile leaves the type in Binary state instead of UpToDate.
			udt.CurrentChangeState = (isSuccessful ? (ChangeState.UpToDate) : (ChangeState.Binary));
			// Interface results are stored on the binary even when the compile failed, as long as
			// a binary could be obtained.
			IPlusTypeLoadableBinary plusTypeLoadableBinary = ((IInternalUserDataType)udt).GetOrCreateLoadablePlusBinary();
			if (plusTypeLoadableBinary != null)
			{
				((IBaseLoadableBinary)plusTypeLoadableBinary).SetBlockInterfaceResults(compileResult);
			}
			// Conformance and the load memory cache are refreshed on both outcomes. The cache call
			// receives the success flag.
			udt.RefreshLibraryTypeConformance();
			OMSUtilities.CacheLoadMemorySize(udt, isSuccessful);
			if (!isSuccessful)
			{
				return MakeState.Error;
			}
			// Reached only on success, so the update message and consistency check never follow a
			// failed compile.
			makeContext.Log.LogSingleMessage("BL_COMPILE_TYPE_UPDATED");
			CheckConsistencyOnCompile(udt, makeContext.Log);
			return MakeState.OK;
		}

		/// <summary>
		/// Support is checked first, which logs and flags unsupported blocks. Any block
		/// implementing IDataBlockInternal goes to CompileDataBlock. Every other block is cast to
		/// ICodeBlockInternal, so a block that is neither throws InvalidCastException.
		/// </summary>
		public bool CompileBlock(IBlock block, bool updateDependencies)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			if (!CheckIfSupported(block))
			{
				return false;
			}
			IDataBlockInternal dataBlockInternal = block as IDataBlockInternal;
			if (dataBlockInternal != null)
			{
				return CompileDataBlock(dataBlockInternal, updateDependencies);
			}
			return CompileCodeBlock((ICodeBlockInternal)block, updateDependencies);
		}

		[ExcludeFromCodeCoverage]
		bool IBlockCompileSupportCompile.CompileMakeBlock(IBlock block, bool updateDependencies)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			if (!CompileBlock(block, updateDependencies))
			{
				return false;
			}
			// Every kind except the enum's zero value and Safety is reported as having a changed
			// interface.
			bool isInterfaceChanged = block.Kind != 0 && block.Kind != BlockKind.Safety;
			// The service is used without a null check, so each block compiled through this path
			// must provide IUpdateCompileInformation.
			IUpdateCompileInformation languageService = block.GetLanguageService<IUpdateCompileInformation>();
			languageService.UpdateAttributesAfterCompile(markDependentBlocks: true, isInterfaceChanged);
			return true;
		}

		/// <summary>
		/// Logs the message the block returns, if any, through its feedback context when one
		/// exists. It always sets MakeLevel.LogicNotSupported, so an unsupported block with no
		/// message is still flagged.
		/// </summary>
		private static bool CheckIfSupported(IBlock block)
		{
			if (block.IsSupported(out var messageCell))
			{
				return true;
			}
			if (messageCell != null)
			{
				block.FeedbackContext?.LogDirect(messageCell.FeedbackMessageClass, messageCell.ServiceNumber, messageCell.MessageNumber, messageCell.Text, messageCell.DetailText, isPGMsg: false, messageCell.LocationNavigator, messageCell.HelpId, messageCell.HelpFile, isInspectorMessage: false, null, null, 0, 0, null);
			}
			block.CoreObject.SetMakeLevel(MakeLevel.LogicNotSupported, set: true);
			return false;
		}

		/// <summary>
		/// Three nested scopes wrap the work: the compiling indicator, the standalone ident
		/// registration and the compile context. All three are disposed on every exit. An early
		/// false from PreparePlusCodeBlock skips PostCompile, so change state and timestamps stay
		/// untouched in that case.
		/// </summary>
		private bool CompileCodeBlock(ICodeBlockInternal codeBlock, bool updateDependencies)
		{
			if (codeBlock == null)
			{
				throw new ArgumentNullException("codeBlock");
			}
			IIdentManager identManager = (IIdentManager)(object)codeBlock.IdentManager;
			using (codeBlock.IndicateCompiling())
			{
				using (identManager.Register(IdentManagerRegisterMode.Standalone))
				{
					using (ICompileContext cc = CreateCompileContext(codeBlock))
					{
						// The target family and language level must be written before the compiler
						// reads them.
						PrepareCompile(codeBlock);
						// Non-Plus blocks pass null here and get true.
						if (!PreparePlusCodeBlock(codeBlock as IPlusCodeBlockInternal, identManager))
						{
							return false;
						}
						// compileTime stays Empty unless the compiler path stamps a classic code
						// block.
						bool isSuccessful = CompileBlockWithBlockCompiler(codeBlock, updateDependencies, out var compileTime);
						if (isSuccessful)
						{
							// Results are stored only after a successful compile. A failed context
							// is disposed without storing.
							cc.StoreResults();
							// A classic binary only needs its length validated. Plus blocks
							// instead check renumbering-blocking idents, then binary lengths, then
							// raise the binary change event and adapt the OB instance, each step
							// running only while the previous one succeeded.
							if (codeBlock.LoadableBinary is IClassicLoadableBinaryInternal classicLoadableBinaryInternal)
							{
								isSuccessful = classicLoadableBinaryInternal.ValidateBinaryLength(codeBlock.FeedbackContext);
							}
							else
							{
								isSuccessful = CheckRenumberingBlockingIdents(codeBlock, identManager);
								if (isSuccessful)
								{
									// A block that is not a Plus code block gets null from the
									// cast and counts as success.
									isSuccessful = (codeBlock as IPlusCodeBlockInternal)?.CalculateAndStoreBinaryLengths() ?? true;
								}
								if (isSuccessful)
								{
									// The same event is raised again by PostCompile when the whole
									// compile succeeds.
									codeBlock.FirePropertyChangedEvent("PlcLanguages.BlockLogic.Block", "LoadableBinary");
									IOBEventManager languageService = codeBlock.GetLanguageService<IOBEventManager>();
									if (languageService != null)
									{
										// Blocks without an OB event manager service skip the OB
										// instance adaption.
										languageService.CheckAndAdaptOBInstance(codeBlock as IPlusCodeBlock, true);
									}
								}
							}
							// The controller-target-changed mark is cleared whenever the compiler
							// itself succeeded, even if a later size or ident check failed.
							InternalUtilities.SetControllerTargetChanged(codeBlock, modified: false);
						}
						// PostCompile can still turn success into failure through its low-latency
						// check.
						return PostCompile(codeBlock, isSuccessful, compileTime);
					}
				}
			}
		}

		/// <summary>
		/// Null means not a Plus code block, which needs no preparation. For Plus blocks the symbol
		/// recount runs before copy protection is verified, so it happens even when verification
		/// fails.
		/// </summary>
		private static bool PreparePlusCodeBlock(IPlusCodeBlockInternal plusCodeBlock, IIdentManager identManager)
		{
			if (plusCodeBlock == null)
			{
				return true;
			}
			RecountSymbolInformation(plusCodeBlock, identManager);
			if (!VerifyCopyPrototectionMode(plusCodeBlock))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Makes three checks in order. First, a binding mode other than the enum's zero value on a
		/// PLC without binding support logs an error and fails. Second, password-based dynamic
		/// binding is removed unless the mode is not NoBinding, the feature is supported and the
		/// assignment is Auto. Third, SD-card binding on a PLC without that support fails.
		/// </summary>
		private static bool VerifyCopyPrototectionMode(IPlusCodeBlockInternal plusCodeBlock)
		{
			IInternalFeatureSet featureSet = ((ITargetInfoProvider)plusCodeBlock).PLC.GetFeatureSet<IInternalFeatureSet>();
			IGeneralBindingData generalBindingData = ((ICodeBlockInternal)plusCodeBlock).GeneralBindingData;
			BindingMode copyProtectionMode = generalBindingData.CopyProtectionMode;
			if (copyProtectionMode != 0 && !featureSet.IsBindingSupported())
			{
				NameObjectCollection parameters = new NameObjectCollection
				{
					{ "PropertyName", "CopyProtectionAssignment" }
				};
				ICommandProcessor commandProcessor = ((ITargetInfoProvider)plusCodeBlock).PLC.Services.Get<ICommandProcessor>();
				// The error message carries a navigator that runs this command on the block's core
				// object, with the property name from the collection above as parameter.
				ICommand command = commandProcessor.CreateCommand("IECPL.BlockLogic.OpenEditorAndShowPropertiesDialog", new ICoreObject[1] { plusCodeBlock.CoreObject }, parameters);
				CommandLocationNavigator dataObject = new CommandLocationNavigator(command);
				MessageCellParameters parameters2 = new MessageCellParameters(dataObject, plusCodeBlock.Name);
				IMessageCell message = plusCodeBlock.FeedbackContext?.Log("FeedbackBlocklogic", "BL_ERROR_BINDING_NOT_SUPPORTED", DisplayStrategy.All, parameters2);
				((IBlockBase)plusCodeBlock).FeedbackContext?.FlushDelayed(message, DisplayStrategy.All);
				return false;
			}
			// This removal runs before the SD-card check, so a block that then fails that check
			// has still lost its password binding.
			if (copyProtectionMode == BindingMode.NoBinding || !featureSet.IsDynamicBindingWithPasswordSupported() || generalBindingData.CopyProtectionAssignment != AssignSerialNumber.Auto)
			{
				plusCodeBlock.RemoveDynamicBindingWithPassword();
			}
			if (copyProtectionMode == BindingMode.BindToSDCard && !featureSet.IsBindingToSDCardSupported())
			{
				((IBlockBase)plusCodeBlock).FeedbackContext?.Log("FeedbackBlocklogic", "BL_ERROR_BINDING_TO_MC_NOT_SUPPORTED", DisplayStrategy.Basic);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Acts as a one-shot flag. The attribute is cleared before the recount, so each setting
		/// triggers exactly one recount, and the flag is already gone even if the recount throws.
		/// </summary>
		private static void RecountSymbolInformation(IPlusCodeBlockInternal codeBlock, IIdentManager identManager)
		{
			IGenericAttributeSet iECPLExpandoData = codeBlock.CoreObject.GetIECPLExpandoData();
			if (iECPLExpandoData.GetAttribute("RecountSymbolInformation", defaultValue: false))
			{
				iECPLExpandoData.SetAttribute("RecountSymbolInformation", null);
				identManager.RecountSymbolInformation();
			}
		}

		/// <summary>
		/// Plus code blocks get a PlusCompileContext. All other code blocks get a
		/// CodeBlockCompileContext.
		/// </summary>
		private static ICompileContext CreateCompileContext(ICodeBlockInternal codeBlock)
		{
			if (codeBlock is not IPlusCodeBlock block)
			{
				return new CodeBlockCompileContext(codeBlock);
			}
			return new PlusCompileContext(block);
		}

		/// <summary>
		/// If the instance DB's source cannot be accessed, returns false with no logging and no
		/// state change. Otherwise it follows the code block pattern, without a compiling indicator
		/// or compile context: standalone registration, preparation, OPC UA flag adaption, compile,
		/// size checks, then PostCompile.
		/// </summary>
		private bool CompileDataBlock(IDataBlockInternal db, bool updateDependencies)
		{
			if (db == null)
			{
				throw new ArgumentNullException("db");
			}
			if (!((IBlockInterfaceCompile)db.BlockInterface).CanSourceOfIDBAccessed())
			{
				return false;
			}
			IIdentManagerExternal identManager = db.IdentManager;
			using (identManager.Register(IdentManagerRegisterMode.Standalone))
			{
				PrepareCompile(db);
				// Runs before the compile so the compiler sees the adapted flag.
				UpdateDBAccessibleFromOPCUA(db);
				bool isSuccessful = CompileBlockWithBlockCompiler(db, updateDependencies, out var compileTime);
				if (isSuccessful)
				{
					isSuccessful = CheckDbBinarySizes(db);
				}
				return PostCompile(db, isSuccessful, compileTime);
			}
		}

		/// <summary>
		/// For Plus DBs the OPC UA flag is forced to false when the PLC cannot disable OPC UA
		/// access, and otherwise kept. For all other DBs the raw expando entry is cleared to null.
		/// </summary>
		private static void UpdateDBAccessibleFromOPCUA(IDataBlockInternal db)
		{
			if (db is IPlusDataBlock plusDataBlock)
			{
				if (plusDataBlock.DBAccessibleFromOPCUA && !db.PLC.FeatureSetProvider.GetFeatureSet<IInternalFeatureSet>().IsLanguageFeatureSupported(LanguageFeature.SupportsDisablingDBAccessForOPCUA))
				{
					plusDataBlock.DBAccessibleFromOPCUA = false;
				}
			}
			else
			{
				((IExpandoAttributeAccess)db).SetExpandoDataRaw("DBAccessibleFromOPCUA", null);
			}
		}

		/// <summary>
		/// On Plus PLCs it checks area sizes, then work memory against MaxDBCompleteLen unless the
		/// block has the WorkMemory attribute, then stores the work and load memory needs on the
		/// binary. On other PLCs, blocks without the WorkMemory attribute must have a classic
		/// loadable binary whose length validates.
		/// </summary>
		private static bool CheckDbBinarySizes(IDataBlockInternal db)
		{
			if (db.PLC.IsPlusPLC)
			{
				if (!CheckPlusBinarySizes(db, out var usedBinarySize))
				{
					return false;
				}
				int workMemoryLength = (int)db.CalculateWorkMemoryLength();
				if (!((IBlockBase)db).GetBlockAttribute(BlockAttribute.WorkMemory))
				{
					int maxDBCompleteLen = db.PLC.MDD.EditAttributes.MaxDBCompleteLen;
					// usedBinarySize is in bits, so the rounded value divided by 8 gives bytes,
					// and the larger of that and the work memory length is checked. Example: 800
					// bits gives 100 bytes; with 120 bytes of work memory, 120 is compared to the
					// limit.
					int checkedSize = Math.Max(TypeDataUtilities.RoundUpByte(usedBinarySize) / 8, workMemoryLength);
					if (checkedSize > maxDBCompleteLen)
					{
						MessageCellParameters parameters = new MessageCellParameters(StandardLocationNavigator.Create(db), checkedSize, maxDBCompleteLen);
						((IBlockBase)db).FeedbackContext?.Log("FeedbackBlocklogic", "BL_WORKMEMORY_OF_BLOCK", DisplayStrategy.Basic, parameters);
						return false;
					}
				}
				// The memory requirements reach the binary only when every check above passed. The
				// binary is cast to IPlusLoadableBinary without a check.
				long loadMemoryLength = db.CalculateLoadMemoryLength();
				IPlusLoadableBinary loadableBinary = (IPlusLoadableBinary)db.LoadableBinary;
				((IPlusLoadableBinaryBase)loadableBinary).WorkMemoryRequired = workMemoryLength;
				((IPlusLoadableBinaryBase)loadableBinary).LoadMemoryRequired = loadMemoryLength;
			}
			else if (!((IBlockBase)db).GetBlockAttribute(BlockAttribute.WorkMemory))
			{
				IClassicLoadableBinaryInternal classicLoadableBinaryInternal = db.LoadableBinary as IClassicLoadableBinaryInternal;
				return classicLoadableBinaryInternal != null && classicLoadableBinaryInternal.ValidateBinaryLength(((IBlockBase)db).FeedbackContext);
			}
			return true;
		}

		/// <summary>
		/// Sizes are in bits and limits are MDD byte values times 8. The classic area is checked
		/// against MaxDBLen. A DB within that limit that allows more than symbolic access passes at
		/// once. A symbolic-only DB also has classic, volatile and retain areas summed and checked
		/// against MaxDBCompleteLen.
		/// </summary>
		private static bool CheckPlusBinarySizes(IDataBlockInternal db, out int usedBinarySize)
		{
			IBlockLayout block = ((IBLBlockInterface)db.BlockInterface).BlockMemoryLayout.Block;
			if (block == null)
			{
				// No memory layout means nothing is checked and the used size reported is zero.
				usedBinarySize = 0;
				return true;
			}
			bool classicLimitExceeded = false;
			IMDDService mDD = db.PLC.MDD;
			usedBinarySize = block.ClassicAreaSize;
			int limitInBits = mDD.EditAttributes.MaxDBLen * 8;
			if (usedBinarySize > limitInBits)
			{
				classicLimitExceeded = true;
			}
			else
			{
				if (!db.OnlySymbolicAccess)
				{
					return true;
				}
				limitInBits = mDD.EditAttributes.MaxDBCompleteLen * 8;
				// Example: classic 400, volatile 200 and retain 100 give 700 bits. Against
				// MaxDBCompleteLen 80, which is 640 bits, the check fails.
				usedBinarySize = block.ClassicAreaSize + block.VolatileAreaSize + block.RetainAreaSize;
				if (usedBinarySize <= limitInBits)
				{
					return true;
				}
			}
			// The classic-realm message is chosen only for a symbolic-only DB over the classic
			// limit. A DB over the classic limit without symbolic-only access gets the
			// complete-realm message.
			string messageId = ((classicLimitExceeded && db.OnlySymbolicAccess) ? "BL_CLASSIC_REALM_SIZE_EXCEEDED" : "BL_COMPLETE_REALM_SIZE_EXCEEDED");
			ILocationNavigator dataObject = StandardLocationNavigator.Create(db);
			// Integer division truncates: for the 700-bit example the parameters are 87, 700, 80
			// and 640.
			MessageCellParameters parameters = new MessageCellParameters(dataObject, usedBinarySize / 8, usedBinarySize, limitInBits / 8, limitInBits);
			((IBlockBase)db).FeedbackContext?.Log("FeedbackBlocklogic", messageId, DisplayStrategy.Basic, parameters);
			return false;
		}

		/// <summary>
		/// Also used outside this class. Plus PLCs store long.MaxValue as the language level and
		/// all others clear it, so the attribute always matches the PLC kind at compile time.
		/// </summary>
		internal static void PrepareCompile(IIECPLObject block)
		{
			IGenericAttributeSet iECPLExpandoData = block.CoreObject.GetIECPLExpandoData();
			iECPLExpandoData.SetAttribute("TargetFamily", block.ControllerTargetFamily);
			iECPLExpandoData.SetAttribute("BlockLanguageLevel", block.PLC.IsPlusPLC ? (object)long.MaxValue : null);
		}

		/// <summary>
		/// The low-latency check can fail an otherwise successful compile. Change state, compile
		/// time, conformance and the load memory cache are written on both outcomes. The compile
		/// time is Empty except for classic code blocks. The binary event and fingerprint update
		/// happen only on success.
		/// </summary>
		internal static bool PostCompile(IBlockInternal block, bool isSuccessful, DateTime compileTime)
		{
			isSuccessful &= CheckLowLatency(block);
			block.CurrentChangeState = (isSuccessful ? (ChangeState.UpToDate) : (ChangeState.Binary));
			block.TimeStamps.Set(TimestampType.CompileTime, compileTime);
			block.FirePropertyChangedEvent(typeof(IGeneralBlockResultData).FullName, "CompileTime");
			block.RefreshLibraryTypeConformance();
			OMSUtilities.CacheLoadMemorySize(block, isSuccessful);
			block.GetRetentiveMemoryLength();
			if (isSuccessful)
			{
				block.FirePropertyChangedEvent("PlcLanguages.BlockLogic.Block", "LoadableBinary");
				UpdateCompileRelevantFingerprints(block);
			}
			return isSuccessful;
		}

		/// <summary>
		/// Fails and logs only when the block uses the LowLatency resource and the block reports it
		/// as unsupported. All other blocks pass.
		/// </summary>
		private static bool CheckLowLatency(IBlockInternal block)
		{
			if (block.Has(ResourceType.LowLatency) && !block.IsLowLatencySupported())
			{
				MessageCellParameters parameters = new MessageCellParameters(StandardLocationNavigator.Create(block), block.Name);
				((IBlockBase)block).FeedbackContext?.Log("FeedbackBlocklogic", "BL_ERROR_LOW_LATENCY_NOT_SUPPORTED", DisplayStrategy.All, parameters);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Recomputes code, code-without-comments and comment fingerprints through the block's
		/// fingerprint container.
		/// </summary>
		private static void UpdateCompileRelevantFingerprints(IBlockInternal block)
		{
			IFingerprintContainer service = block.CoreObject.GetService<IFingerprintContainer>();
			service.ComputeFingerprints(s_AllCodeRelevantFingerprintArtifacts);
		}

		/// <summary>
		/// Without a language compiler service, the language-not-supported message is logged and
		/// false returned. If Attach fails, false is returned without Detach. Once attached, Detach
		/// always runs in the finally block. The order is: get or create the binary, update
		/// dependencies, compile, stamp the compile time for classic code blocks, then the
		/// compiler's PostCompile.
		/// </summary>
		[ExcludeFromCodeCoverage]
		private bool CompileBlockWithBlockCompiler(IBlock block, bool updateDependencies, out DateTime compileTime)
		{
			// Stays Empty for data blocks and Plus PLC blocks, and that is what PostCompile stores
			// for them.
			compileTime = DateTimeExtensions.Empty;
			IIECPLBlockCompiler languageService = block.GetLanguageService<IIECPLBlockCompiler>();
			if (languageService == null)
			{
				((IBlockBase)block).FeedbackContext?.Log("FeedbackBlocklogic", "BL_LANGUAGE_NOT_SUPPORTED_IN_PLC", DisplayStrategy.Basic, new MessageCellParameters(null, ((IBlockBase)block).Language));
				return false;
			}
			if (!languageService.Attach(block))
			{
				return false;
			}
			try
			{
				// The binary exists before Compile runs so the classic compile time can be written
				// on it afterwards.
				IBaseLoadableBinary orCreateLoadableBinary = ((IBlockBase)block).GetOrCreateLoadableBinary();
				languageService.UpdateDependencies(updateDependencies);
				bool succeeded = languageService.Compile();
				if (succeeded)
				{
					if (block is ICodeBlock && ((ITargetInfoProvider)block).PLC.IsClassicPLC)
					{
						compileTime = DateTimeExtensions.EnhancedUtcNow;
						orCreateLoadableBinary.CompileTime = compileTime;
					}
					succeeded = languageService.PostCompile();
				}
				return succeeded;
			}
			finally
			{
				languageService.Detach();
			}
		}

		/// <summary>
		/// Throws when the given ident manager is not the block's own. Fails at the first listed
		/// ident that resolves to an IDepDBBlock with the ReadIncompatible flag. Idents of other
		/// types are ignored, and an empty list passes.
		/// </summary>
		public static bool CheckRenumberingBlockingIdents(IBlock plusCodeBlock, IBaseIdentManager identManager)
		{
			if (((IIECPLObject)plusCodeBlock).IdentManager != identManager)
			{
				throw new BlockLogicException("Invalid arguments - ident manager at code block doesn't match handed over instance");
			}
			IList<int> renumberBlockingIdentsList = plusCodeBlock.GetLanguageService<ICompileInformation>().RenumberBlockingIdentsList;
			foreach (int item in renumberBlockingIdentsList)
			{
				if (identManager.Get(item) is IDepDBBlock depDBBlock && depDBBlock.IdentState.HasFlag(IdentStates.ReadIncompatible))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns true only when every entry has reason value 9. An empty list returns true.
		/// </summary>
		public static bool IsOnlyLocalSymbolChange(IList<OperandUpdateInfo> updateInfos)
		{
			if (updateInfos == null)
			{
				throw new ArgumentNullException("updateInfos");
			}
			foreach (OperandUpdateInfo updateInfo in updateInfos)
			{
				if ((int)updateInfo.Reason != 9)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Loaded with TryLoadDlc, so it may be null, and callers use ?. on it.
		/// </summary>
		private ISupervisionManager SupervisionManager => m_SupervisionManager ?? (m_SupervisionManager = WorkingContext.TryLoadDlc<ISupervisionManager>("Siemens.Simatic.Lang.ProDiagSv.DOL.Services.SupervisionManager"));

		/// <summary>
		/// Loaded with LoadDlc and kept once non-null. Every forwarding member depends on this load
		/// working.
		/// </summary>
		private IBlockCompileSupportForward Forwarder => m_Forwarder ?? (m_Forwarder = LoadDlc<IBlockCompileSupportForward>("Siemens.Simatic.PlcLanguages.BlockLogic.BlockUtilities"));

		/// <summary>
		/// A null or unsupported PLC returns OK. A supported one must be offline or the helper
		/// throws. Missing installed products give PackageMissing, and all other cases give
		/// Continue.
		/// </summary>
		MakeState IBlockCompileSupportGeneralMake.CanCompile(VELVOTROInfo plc, IMakeLogging log)
		{
			if (log == null)
			{
				throw new ArgumentNullException("log");
			}
			if (plc == null || !plc.IsSupported)
			{
				return MakeState.OK;
			}
			OpnsStaticHelper.CheckTargetOfflineAndThrowException(plc.ControllerTarget);
			if (!ReleaseManagementUtils.CheckInstalledProducts(plc.ControllerTarget, log.FeedbackContext, log.RootMessage))
			{
				return MakeState.PackageMissing;
			}
			return MakeState.Continue;
		}

		bool IBlockCompileSupportGeneralMake.DoMakeCompileBeforeDownload { get; set; }

		/// <summary>
		/// A null PLC passes a null target on to the broker.
		/// </summary>
		void IBlockCompileSupportGeneralMake.SuspendNotificationsForTarget(VELVOTROInfo plc)
		{
			IecplEventBroker.SuspendNotificationsForTarget(plc?.ControllerTarget, false);
		}

		/// <summary>
		/// Notifications resume while the library element cache is locked with copy to PLC
		/// disallowed. The lock is released as soon as the resume call returns.
		/// </summary>
		void IBlockCompileSupportGeneralMake.ResumeNotificationsFor(VELVOTROInfo plc, bool sendNotifications)
		{
			if (plc == null)
			{
				throw new ArgumentNullException("plc");
			}
			VelvoTroLibTargetAccessInternal velvoTroLibTargetAccessInternal = (VelvoTroLibTargetAccessInternal)plc.PlcLibrary;
			using (velvoTroLibTargetAccessInternal.LockLibElementCache(disallowCopyToPlc: true))
			{
				IecplEventBroker.ResumeNotificationsFor(plc.ControllerTarget, sendNotifications);
			}
		}

		[ExcludeFromCodeCoverage]
		bool IBlockCompileSupportGeneralMake.NeedCompileDueToBinding(IPlusCodeBlock plusCodeBlock)
		{
			return Forwarder.NeedCompileDueToBinding(plusCodeBlock);
		}

		/// <summary>
		/// Looked up again on each access, never cached.
		/// </summary>
		private IIecplObjectNotificationService IecplEventBroker => WorkingContext.GetCommonService<IIecplObjectNotificationService>();

		IIecplFeedbackContext IBlockCompileSupportGeneralMake.CreateIIecplFeedbackContext(IMakeLogging logger)
		{
			return new IecplFeedbackContext(logger);
		}

		/// <summary>
		/// Non-Plus PLCs and blocks of block class value 10 get the dummy patcher. All other blocks
		/// get a real CalleeListPatcher for the block.
		/// </summary>
		ICalleeListPatcher IBlockCompileSupportProtectedCompiler.CreateCalleeListPatcher(IBlock block)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			if (!((ITargetInfoProvider)block).PLC.IsPlusPLC || ((IIECPLObject)block).Blocktype == (BlockClass)10)
			{
				return new CalleeListPatcherDummy();
			}
			return new CalleeListPatcher(block);
		}

		[ExcludeFromCodeCoverage]
		void IBlockCompileSupportProtectedCompiler.PatchBlockNameToImmediateLongTable(IPlusCodeBlock plusCodeBlock)
		{
			GetBlockName.PatchBlockNameToImmediateLongTable(plusCodeBlock);
		}

		[ExcludeFromCodeCoverage]
		void IBlockCompileSupportProtectedCompiler.AdaptDebugInfo(ICodeBlock codeBlock, IDictionary<IIECPLObject, int> changedNumbers)
		{
			if (codeBlock == null)
			{
				throw new ArgumentNullException("codeBlock");
			}
			// The renumbering service is loaded afresh on each call and applies the changed block
			// numbers to the code block's debug info.
			IBlockRenumberingService blockRenumberingService = WorkingContext.LoadDlc<IBlockRenumberingService>("Siemens.Simatic.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IBlockRenumberingService");
			blockRenumberingService.AdaptBlockNumbers(codeBlock, changedNumbers);
		}

		[ExcludeFromCodeCoverage]
		ErrorInfo IBlockCompileSupportProtectedCompiler.GetErrorInfoFromUnitIdentState(int uid, IIdent ident, IdentStates state)
		{
			return new UnitSyntaxCheck(null).GetErrorInfoFromUnitIdentState(0, ident, state);
		}

		/// <summary>
		/// Returns null for a null block or when the binary is not a Plus loadable code block
		/// binary.
		/// </summary>
		[ExcludeFromCodeCoverage]
		byte[] IBlockCompileSupportProtectedCompiler.GetFamilyKey(IPlusCodeBlock compileBlock)
		{
			return (compileBlock?.LoadableBinary as IPlusLoadableCodeBlockBinary)?.GetFamilyKey(PlusBinaryType.Plc);
		}

		[ExcludeFromCodeCoverage]
		bool IBlockCompileSupportProtectedCompiler.PatchClassicKHPBlockIfNeeded(IBlock codeBlock)
		{
			return BlockInterfaceTimeStampPatcher.PatchClassicKHPBlockIfNeeded(codeBlock);
		}

		[ExcludeFromCodeCoverage]
		bool IBlockCompileSupportProtectedCompiler.Recode(IPlusCodeBlock block)
		{
			return RecodeSupport.Recode(block);
		}

		[ExcludeFromCodeCoverage]
		bool IBlockCompileSupportProtectedCompiler.CheckCalleeList(IPlusCodeBlock block)
		{
			return CalleeListChecker.CheckCalleeList(block);
		}

		/// <summary>
		/// A block that is not a library element takes the factory's next free number as it is. For
		/// a library element whose number is reserved, it walks upward, skipping reserved numbers
		/// and numbers already used. Past the range maximum it wraps so the next try is the
		/// minimum. The loop ends only on an unreserved, unused number in range.
		/// </summary>
		int IBlockCompileSupport.DetermineFreeNumber(IIECPLObject block, int startingWithNumber)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			VELVOTROInfo plc = block.PLC;
			int nextFreeBlockNumber = plc.Factory.GetNextFreeBlockNumber(block.Blocktype, startingWithNumber, block.Subtype);
			if (block.Kind != BlockKind.PlcLibElement)
			{
				return nextFreeBlockNumber;
			}
			ICollection<int> reservedLibBlockNumbers = plc.PlcLibrary.Meta.GetReservedLibBlockNumbers(block.Blocktype);
			// A factory number that is not reserved is returned without a lookup.
			if (reservedLibBlockNumbers.Contains(nextFreeBlockNumber))
			{
				IBlockLookup lookup = plc.Lookup;
				MDDMinMax blockNumberRange = plc.MDD.EditAttributes.GetBlockNumberRange(block.Blocktype);
				while (true)
				{
					nextFreeBlockNumber++;
					if (reservedLibBlockNumbers.Contains(nextFreeBlockNumber))
					{
						continue;
					}
					if (blockNumberRange.MaxValue < nextFreeBlockNumber)
					{
						// Example: range 1 to 10, factory gives 9, and 9 and 10 are reserved. 11
						// is past the maximum, so it becomes 0, and the next step tries 1, which
						// is returned if no block uses it.
						nextFreeBlockNumber = blockNumberRange.MinValue - 1;
					}
					else if (lookup.FindBlocksByAddress(block.Blocktype, nextFreeBlockNumber).Count == 0)
					{
						break;
					}
				}
			}
			return nextFreeBlockNumber;
		}

		(int, List<BlockLogicError>) IBlockCompileSupportGeneralMake.RecreateReferencedButDeletedUserDB(ICodeBlock codeBlock)
		{
			// Returns how many referenced-but-deleted DBs were recreated, together with the errors
			// the helper collected.
			RecreateReferencedButDeletedUserDB recreateReferencedButDeletedUserDB = new RecreateReferencedButDeletedUserDB(codeBlock);
			var (recreatedDataBlocks, item) = recreateReferencedButDeletedUserDB.RecreateReferencedDB();
			return (recreatedDataBlocks.Count, item);
		}

		bool IBlockCompileSupportGeneralMake.IsDbRecreatable(IDataBlock dataBlock, ICodeBlock codeBlock)
		{
			// Builds a new helper for the code block and reports true if any recreatable DB
			// resolves to the given data block's core object.
			IEnumerable<IAufDBBlock> listOfRecreatableAufDbs = new RecreateReferencedButDeletedUserDB(codeBlock).GetListOfRecreatableAufDbs();
			return listOfRecreatableAufDbs.Any((IAufDBBlock x) => ((ITypeOperand)x).GetBlock() == dataBlock.CoreObject);
		}

		/// <summary>
		/// For each IAufDBBlock ident whose block resolves and whose interface needs compiling,
		/// also counting library IDB sources, the instance DB is updated. This happens only when
		/// cross-reference data shows a user data block reference access.
		/// </summary>
		void IBlockCompileSupportGeneralMake.UpdateReferencedIDBs(IIdentManager im)
		{
			if (im == null)
			{
				throw new ArgumentNullException("im");
			}
			foreach (IAufDBBlock item in im.EnumerateIdents<IAufDBBlock>())
			{
				IIECPLObject blockBL = ((ITypeOperand)item).GetBlockBL();
				if (blockBL == null)
				{
					continue;
				}
				IBLBlockInterfaceInternal iBLBlockInterfaceInternal = (IBLBlockInterfaceInternal)(object)blockBL.BlockInterface;
				if (iBLBlockInterfaceInternal.NeedCompile(checkOnly: false, checkLibIDBSource: true))
				{
					bool hasUserDbReference = IdentInfo.HasXRefLocationWithAccessKind(item, CrossRefAccessKind.UserDatablockReference);
					if (hasUserDbReference)
					{
						InstanceDBUtil.UpdateDatablock((ITypeOperand)item);
					}
				}
			}
		}

		void IBlockCompileSupportGeneralMake.UpdateGlobalSWChecksum(IMakeMode makeMode)
		{
			Forwarder.UpdateGlobalSWChecksum(makeMode);
		}

		bool IBlockCompileSupportLibraryType.CheckLibraryTypeForUserBlockCalls(IIECPLObject block, IMakeContext makeContext)
		{
			return Forwarder.CheckLibraryTypeForUserBlockCalls(block, makeContext);
		}

		MakeState IBlockCompileSupportLibraryType.RecreateDependenciesForLibraryTypeInstances(ICoreObject block, IMakeContext makeContext)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			if (makeContext == null)
			{
				throw new ArgumentNullException("makeContext");
			}
			return Forwarder.RecreateDependenciesForLibraryTypeInstances(block, makeContext);
		}

		/// <summary>
		/// Classic PLCs get classic debug info. All others get Plus debug info built with the DLC
		/// manager of the block's working context.
		/// </summary>
		IDebugBlockInformation IBlockGeneralSupport.CreateDebugInfo(ICodeBlock block)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			if (block.PLC.IsClassicPLC)
			{
				return new ClassicDebugBlockInformation(block);
			}
			ICodeBlock codeBlock = block;
			DlcLocater dlcLocater = block.DlcLocater();
			return new PlusDebugBlockInformation(codeBlock, dlcLocater.WorkingContext.DlcManager);
		}

		/// <summary>
		/// Does nothing when ProDiag is not available on the target. Otherwise the instance
		/// supervision container, if any, adapts its idents before the supervision manager, if
		/// loaded, creates all instance supervisions for the data block.
		/// </summary>
		void IBlockGeneralSupport.CreateInstanceSupervisionsIfNecessary(IDataBlock dataBlock)
		{
			if (dataBlock == null)
			{
				throw new ArgumentNullException("dataBlock");
			}
			if (!((ITargetInfoProvider)dataBlock).PLC.GetFeatureSet<IProDiagFeatureSet>().IsProDiagAvailableOnTarget())
			{
				return;
			}
			IInstSupervisionContainer instSupervisionContainer = dataBlock.GetInstSupervisionContainer();
			instSupervisionContainer?.CheckAndAdaptIdents();
			SupervisionManager?.CreateAllInstSupervisionsOfDataBlock(dataBlock, null, null);
		}

		bool IBlockGeneralSupport.CheckBindingCapability(IBlock block)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			// Classic PLC blocks always pass. All others are checked by the Plus compiler base.
			if (!((ITargetInfoProvider)block).PLC.IsClassicPLC)
			{
				return SimaticPlusBlockCompilerBase.CheckBindingCapability(block);
			}
			return true;
		}

		bool IBlockGeneralSupport.CheckCopyProtection(IBlock block)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			// As with binding capability, classic PLC blocks always pass and all others are
			// delegated.
			if (!((ITargetInfoProvider)block).PLC.IsClassicPLC)
			{
				return SimaticPlusBlockCompilerBase.CheckCopyProtection(block);
			}
			return true;
		}

		void IBlockGeneralSupport.ExportBinary(IBlock block)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			BinaryExporter.ExportBinary(block);
		}

		/// <summary>
		/// A null block returns true. Returns true when no refinement is needed or it is already
		/// applied. Otherwise DoRefinement runs as a side effect, and true requires both its
		/// success and the refinement showing as applied afterwards.
		/// </summary>
		[ExcludeFromCodeCoverage]
		bool IBlockGeneralSupport.CanActivateKhpOnClassicCodeBlock(ICodeBlock block)
		{
			if (block == null)
			{
				return true;
			}
			if (!CodeRefinement.HasToDoRefinement(block) || CodeRefinement.IsCodeRefinementApplied(block) || (CodeRefinement.DoRefinement(block) && CodeRefinement.IsCodeRefinementApplied(block)))
			{
				return true;
			}
			return false;
		}

		ICallPatcher ICallPatcherFactory.CreateCallPatcher(ICodeBlock codeBlock)
		{
			if (codeBlock == null)
			{
				throw new ArgumentNullException("codeBlock");
			}
			// Each call returns a new CallPatcher bound to the given code block.
			return new CallPatcher(codeBlock);
		}

		/// <summary>
		/// Runs only when program information reports objects unsupported after upload. It counts
		/// the code blocks whose expando flag is set and stores that count, so the stored total
		/// matches the blocks that carry the flag.
		/// </summary>
		private static void RepairUnsupportedBlockCount(VELVOTROInfo plc)
		{
			if (!ProgramInformation.ContainsNotSupportedAfterUploadObjects(plc))
			{
				return;
			}
			int notSupportedCount = 0;
			foreach (ICodeBlock item in plc.EnumerateBlocks<ICodeBlock>(false))
			{
				bool expandoDataRaw = ((IExpandoAttributeAccess)item).GetExpandoDataRaw("NotSupportedAfterUpload", defaultValue: false);
				if (expandoDataRaw)
				{
					notSupportedCount++;
				}
			}
			ProgramInformation.AdaptNotSupportedAfterUpload(plc, notSupportedCount);
		}

		/// <summary>
		/// The Step7Compiler value sets where this handler runs in the compile client order.
		/// </summary>
		ClientCompileOrder INotifyOnCompile.Ordering => ClientCompileOrder.Step7Compiler;

		/// <summary>
		/// Editor compiles return at once, leaving m_GlobalSearchCompileNotifier as it was. Other
		/// compiles register the storage lifetime cache and XRef synchronisation services with the
		/// make context, update calls when needed, repair the unsupported-block count in the first
		/// phase, start the unit accessibility cache and load the global search notifier.
		/// </summary>
		void INotifyOnCompile.OnStartingCompile(StartingCompileArguments startArguments)
		{
			if (startArguments == null)
			{
				throw new ArgumentNullException("startArguments");
			}
			IMakeContext makeContext = startArguments.MakeContext;
			if (makeContext.Selection.Scope == MakeScope.EditorCompile)
			{
				return;
			}
			VELVOTROInfo pLC = makeContext.PLC;
			DlcLocater dlcLocater = new DlcLocater(makeContext.WorkingContext);
			IBlockInterfaceCompileSupport commonService = dlcLocater.GetCommonService<IBlockInterfaceCompileSupport>();
			makeContext.AddService(commonService.EnableStorageLifeTimeCache(true));
			// Call updates run before the repair and before XRef synchronisation is enabled.
			UpdateNeededCalls(makeContext);
			// The repair runs only in the first phase and only for scopes of Units or wider.
			if (startArguments.IsFirstPhase && makeContext.Selection.Scope >= MakeScope.Units)
			{
				RepairUnsupportedBlockCount(pLC);
			}
			IXRefDataBaseSynchronization iXRefDataBaseSynchronization = dlcLocater.LoadDlc<IXRefDataBaseSynchronization>(DlcIds.Iecpl.CrossRef.XRefDataBaseSynchronization);
			makeContext.AddService(iXRefDataBaseSynchronization.EnableXRefSynchronisationOnIdentAdaption());
			ISplSwUnitServiceFactory commonService2 = dlcLocater.GetCommonService<ISplSwUnitServiceFactory>();
			ISplSwUnitAccessibilityCheck splSwUnitService = commonService2.GetSplUnitService<ISplSwUnitAccessibilityCheck>(pLC.ControllerTarget);
			ISplSwUnitAccessibilityCheckCache splSwUnitAccessibilityCheckCache = splSwUnitService?.GetService<ISplSwUnitAccessibilityCheckCache>();
			if (splSwUnitAccessibilityCheckCache != null)
			{
				splSwUnitAccessibilityCheckCache.Start();
				// Stop is wrapped as a disposable service in the make context, pairing it with the
				// Start above.
				makeContext.AddService(OnDispose.Invoke(splSwUnitAccessibilityCheckCache.Stop));
			}
			m_GlobalSearchCompileNotifier = dlcLocater.TryLoadDlc<IGlobalSearchCompileNotifier>("Siemens.Simatic.PlcLanguages.GlobalSearch.SPLSearchDataProvider");
		}

		/// <summary>
		/// The library cache lock is always released first. Processing stops for results worse than
		/// Warning or scopes of Blocks or narrower. It then chooses the units whose fingerprints
		/// are updated and runs the make consistency checks.
		/// </summary>
		void INotifyOnCompile.OnCompileFinished(FinishedCompileArguments finishedArguments)
		{
			if (finishedArguments == null)
			{
				throw new ArgumentNullException("finishedArguments");
			}
			m_LibraryCacheLock?.Dispose();
			m_LibraryCacheLock = null;
			if (finishedArguments.OverallCompileResult > MakeState.Warning)
			{
				return;
			}
			IMakeContext makeContext = finishedArguments.MakeContext;
			if (makeContext.Selection.Scope <= MakeScope.Blocks)
			{
				return;
			}
			VELVOTROInfo pLC = makeContext.PLC;
			// The second argument is true only when the make mode has value 7.
			CompileScope compileScopeForSelectedObjects = MakeUtilities.GetCompileScopeForSelectedObjects(makeContext.Selection.SelectedObjects, makeContext.Selection.MakeMode == (MakeMode)7);
			IEnumerable<ISplSwUnit> enumerable = null;
			if (compileScopeForSelectedObjects.Identifier == ScopeIdentifier.Unit)
			{
				// A set, so a unit reached both by selection and by reference is passed only once.
				HashSet<ISplSwUnit> hashSet = new HashSet<ISplSwUnit>();
				foreach (ISplSwUnit item in compileScopeForSelectedObjects.Units.Select((ICoreObject x) => x.GetUnitService<ISplSwUnit>()))
				{
					hashSet.Add(item);
					// Default units are added but their references are not followed.
					if (item.IsDefaultUnit)
					{
						continue;
					}
					IEnumerable<ISplSwUnitReferenceTarget> references = item.ReferenceManager.GetReferences(SwUnitReferenceTargetType.DataBlock, SplUnitReferenceFilterFlags.Unilateral);
					if (references.Any())
					{
						hashSet.AddRange(references.Select((ISplSwUnitReferenceTarget x) => x.TargetObject.GetUnitService<ISplSwUnit>()));
					}
					IEnumerable<ISplSwUnitReferenceTarget> references2 = item.ReferenceManager.GetReferences(SwUnitReferenceTargetType.DataTypeOrParameterType, SplUnitReferenceFilterFlags.Unilateral);
					if (references2.Any())
					{
						// When any data type or parameter type reference exists, the unit from the
						// unit's manager is added once, not the referenced units themselves.
						ISplSwUnit service = item.Manager.GetService<ISplSwUnit>();
						hashSet.Add(service);
					}
				}
				enumerable = hashSet;
			}
			if (compileScopeForSelectedObjects.Identifier == ScopeIdentifier.PLC || compileScopeForSelectedObjects.Identifier == ScopeIdentifier.DynamicSection)
			{
				// PLC and dynamic-section scopes pass an empty collection. Every other scope
				// except Unit leaves null.
				enumerable = Array.Empty<ISplSwUnit>();
			}
			((ISplSwUnitManager)pLC.UnitManager)?.UpdateUnitsFingerprint(enumerable);
			IMakeLogging log = makeContext.Log;
			BlockConsistencyChecks.CheckOnMake(pLC.ControllerTarget, log.RootMessage, log.FeedbackContext);
		}

		/// <summary>
		/// Any lock still held is disposed before a new one is taken, so repeated calls hold at
		/// most one lock. Unlike ResumeNotificationsFor, copy to PLC stays allowed.
		/// </summary>
		void INotifyOnCompile.OnPreparationDone(CompileEventArguments eventArguments)
		{
			if (eventArguments == null)
			{
				throw new ArgumentNullException("eventArguments");
			}
			VelvoTroLibTargetAccessInternal velvoTroLibTargetAccessInternal = (VelvoTroLibTargetAccessInternal)eventArguments.PLC.PlcLibrary;
			m_LibraryCacheLock?.Dispose();
			m_LibraryCacheLock = velvoTroLibTargetAccessInternal.LockLibElementCache(disallowCopyToPlc: false);
		}

		[ExcludeFromCodeCoverage]
		void INotifyOnCompile.OnInterfacesCompiled(InterfaceCompiledEventArguments eventArguments)
		{
		}

		[ExcludeFromCodeCoverage]
		void INotifyOnCompile.OnCallsUpdated(CallsUpdatedEventArguments eventArguments)
		{
		}

		[ExcludeFromCodeCoverage]
		void INotifyOnCompile.OnStartingBlockCompile(CompileEventArguments eventArguments, IBlock block)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			// Has no effect when the notifier failed to load. After an editor compile the field
			// still holds whatever an earlier non-editor compile left.
			m_GlobalSearchCompileNotifier?.PrepareObjectChangedHandlerForCompile(block.CoreObject);
		}

		[ExcludeFromCodeCoverage]
		void INotifyOnCompile.OnFinishedBlockCompile(CompileEventArguments eventArguments, IBlock block, MakeState blockCompileResult)
		{
		}

		/// <summary>
		/// Only releases the library cache lock. The result is always OK.
		/// </summary>
		MakeState INotifyOnCompile.RunGeneralPostCompileChecks(PostCompileChecksArguments postCompileArguments)
		{
			m_LibraryCacheLock?.Dispose();
			m_LibraryCacheLock = null;
			return MakeState.OK;
		}

		/// <summary>
		/// Only Plus PLCs with a result no worse than Warning and a scope of Units or wider get the
		/// callee list and low-latency memory checks. Their states are combined into the result
		/// with bitwise OR. Otherwise the overall result passes through unchanged.
		/// </summary>
		public MakeState RunConsistencyPostCompileChecks(PostCompileChecksArguments postCompileArguments)
		{
			if (postCompileArguments == null)
			{
				throw new ArgumentNullException("postCompileArguments");
			}
			IMakeContext makeContext = postCompileArguments.MakeContext;
			MakeState makeState = postCompileArguments.OverallCompileResult;
			VELVOTROInfo pLC = makeContext.PLC;
			if (pLC.IsPlusPLC && makeState <= MakeState.Warning && makeContext.Selection.Scope >= MakeScope.Units)
			{
				makeState |= CalleeListChecker.CheckCalleeListOfPlusCodeBlocks(makeContext.Selection, makeContext.Log);
				makeState |= CheckLowLatencyMemory(makeContext);
			}
			return makeState;
		}

		/// <summary>
		/// Driven by a flag on the controller target. The flag is cleared before any block is
		/// updated, so an exception part way leaves it cleared.
		/// </summary>
		[ExcludeFromCodeCoverage]
		private static void UpdateNeededCalls(IMakeContext context)
		{
			VELVOTROInfo pLC = context.Selection.PLC;
			if (!ProgramInformation.GetNeedsInstanceUpdate(context.Selection.PLC.ControllerTarget))
			{
				return;
			}
			ProgramInformation.SetNeedsInstanceUpdate(context.Selection.PLC.ControllerTarget, newValue: false);
			IEnumerable<ICodeBlock> enumerable = pLC.QueryBlocks<ICodeBlock>(false);
			foreach (ICodeBlock item in enumerable)
			{
				UpdateCalls(context, item);
			}
		}

		/// <summary>
		/// Skips safety and generated-safety blocks when the selection ignores them, symbolic-only
		/// blocks on classic PLCs and user read-only blocks. All other blocks have their calls
		/// updated under the compiling indicator, and the messages are recorded in the make log.
		/// </summary>
		private static void UpdateCalls(IMakeContext context, ICodeBlock codeBlock)
		{
			if (context.Selection.IgnoreSafetyBlocks)
			{
				BlockKind kind = ((IIECPLObject)codeBlock).Kind;
				if (kind == BlockKind.Safety || kind == BlockKind.SafetyGenerated)
				{
					return;
				}
			}
			if (((IIECPLObject)codeBlock).OnlySymbolicAccess && ((ITargetInfoProvider)codeBlock).PLC.IsClassicPLC)
			{
				return;
			}
			if (((IIECPLObject)codeBlock).ObjectState.IsUserReadOnly)
			{
				return;
			}
			using (((ICodeBlockInternal)(object)codeBlock).IndicateCompiling())
			{
				UpdateAllCallsFacade.UpdateForMake(codeBlock, out var messages);
				context.Log.RecordAdditionalMessages(codeBlock.CoreObject, messages);
			}
		}

		/// <summary>
		/// Returns OK when the PLC lacks low-latency support or its MDD edit attributes are not the
		/// Plus kind. Otherwise it sums the work memory of every LowLatency block, weighted by the
		/// code or data factor and divided by 1000, and warns when the sum exceeds the configured
		/// working memory.
		/// </summary>
		private static MakeState CheckLowLatencyMemory(IMakeContext makeContext)
		{
			VELVOTROInfo pLC = makeContext.PLC;
			IInternalFeatureSet featureSet = pLC.FeatureSetProvider.GetFeatureSet<IInternalFeatureSet>();
			if (!featureSet.IsLowLatencySupported())
			{
				return MakeState.OK;
			}
			IMDDService mDD = pLC.MDD;
			if (!(mDD.EditAttributes is IMDDPlusServiceEdit mDDPlusServiceEdit))
			{
				return MakeState.OK;
			}
			// The WHERE clause is appended to the PLC's block selection query text and filters on
			// the LowLatency bit of the resource handling flags.
			string query = pLC.SelectBlocks<IBlock>(false) + " WHERE (block.IGeneralBlockSourceData.ResourceHandling & Enum(ResourceType.LowLatency)) = Enum(ResourceType.LowLatency)";
			double lowLatencyMemory = 0.0;
			foreach (IIECPLObject item in pLC.RunQuery(query))
			{
				double scalingFactor = ((item is ICodeBlock) ? mDDPlusServiceEdit.IecplLowLatencyCodeScalingFactor : mDDPlusServiceEdit.IecplLowLatencyDataScalingFactor);
				double value = item.GetWorkMemoryLength();
				// Example: a code block of 2000 with factor 1.5 gives 3.0, and a data block of
				// 1000 with factor 0.5 gives 0.5. The total of 3.5 exceeds a budget of 3 and gives
				// the warning.
				double weightedMemory = value * scalingFactor / 1000.0;
				lowLatencyMemory += weightedMemory;
			}
			if (mDDPlusServiceEdit.IecplLowLatencyWorkingMemory < lowLatencyMemory)
			{
				return makeContext.Log.LogWarning("BL_COMPILE_LOWLATENCY_EXCEEDED");
			}
			return MakeState.OK;
		}

		[ExcludeFromCodeCoverage]
		[SuppressMessage("Siemens.Simatic.PlcLanguages", "CA1502:AvoidExcessiveComplexity", Justification = "This method checks all OBs, so it must be long.")]
		MakeState IBlockCompileSupportPostCompile.CheckObConsistency(IMakeContext makeContext, IEnumerable<ICodeBlock> obInstances)
		{
			if (makeContext == null)
			{
				throw new ArgumentNullException("makeContext");
			}
			if (obInstances == null)
			{
				throw new ArgumentNullException("obInstances");
			}
			ICoreObject controllerTarget = makeContext.PLC.ControllerTarget;
			IMakeLogging log = makeContext.Log;
			MakeState makeState = MakeState.OK;
			// Maps each PIP to the first OB that claimed it.
			PEDictionary<uint, ICodeBlock> pEDictionary = new PEDictionary<uint, ICodeBlock>();
			// Maps each IO system number to the first synchronous-cycle OB seen, which the later
			// OBs are compared against.
			PEDictionary<uint, ICodeBlock> pEDictionary2 = new PEDictionary<uint, ICodeBlock>();
			// Maps each classic priority to the sum of local data lengths of its OBs.
			PEDictionary<uint, int> pEDictionary3 = new PEDictionary<uint, int>();
			foreach (ICodeBlock obInstance in obInstances)
			{
				if (obInstance.CoreObject == null)
				{
					continue;
				}
				if (makeContext.PLC.IsClassicPLC && OBEventUtilities.GetClassicPriority(obInstance, out var priority))
				{
					// A new priority starts at 0 and is still recorded when nothing is added, so
					// it takes part in the check after the loop.
					pEDictionary3.TryGetValue(priority, out var value);
					// Only OBs not in Binary state that have a loadable binary add their local
					// data length.
					if (((IIECPLObject)obInstance).CurrentChangeState != ChangeState.Binary && ((IIECPLObject)obInstance).HasLoadableBinary)
					{
						IClassicLoadableBinary classicLoadableBinary = (IClassicLoadableBinary)(object)((IIECPLObject)obInstance).LoadableBinary;
						value += classicLoadableBinary.LocalDataLength;
					}
					pEDictionary3[priority] = value;
				}
				string name = ((IIECPLObject)obInstance).Name;
				if (((IIECPLObject)obInstance).TryGetPropertyAdapter("PlcLanguages.BlockLogic.Block.AllowedPIP") is IPropertyAdapter propertyAdapter)
				{
					uint allowedPip = (uint)propertyAdapter.PropertyValue;
					// PIP values 0 and 65535 are never checked for duplicates.
					if (allowedPip != 0 && 65535 != allowedPip)
					{
						if (pEDictionary.TryGetValue(allowedPip, out var value2))
						{
							string pipNameFromSystemConstants = OBEventUtilities.GetPipNameFromSystemConstants(makeContext.PLC, allowedPip);
							// The error names the OB found later and the OB that claimed the PIP
							// first. It falls back to the number when no system constant name
							// exists.
							makeState |= log.LogError("BL_OB_PIP_DUPLICATE", log.GotoPNV(obInstance), pipNameFromSystemConstants ?? allowedPip.ToString(), name, ((IIECPLObject)value2).Name);
						}
						else
						{
							pEDictionary.Add(allowedPip, obInstance);
						}
					}
				}
				// Blocks that are not Plus code blocks become null, and the null-tolerant helper
				// returns no event data for them, so they are skipped.
				if (GetEventDataFromOB<ISynchronousCycleEventData>(obInstance as IPlusCodeBlock, SynchronousCycleEventData.FullName) is ISynchronousCycleEventData synchronousCycleEventData)
				{
					if (pEDictionary2.TryGetValue(synchronousCycleEventData.IOsystemNumber, out var value3))
					{
						ISynchronousCycleEventData eventDataFromOB = GetEventDataFromOB<ISynchronousCycleEventData>(value3 as IPlusCodeBlock, SynchronousCycleEventData.FullName);
						if (synchronousCycleEventData.AutomaticMinimum != eventDataFromOB.AutomaticMinimum)
						{
							MultiLanguageString value4 = new MultiLanguageString("AutomaticMinimum", "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic._Resource.PropertiesNames");
							makeState |= log.LogError("BL_OB_ISOCHRON_PARAMETER_MISMATCH", log.GotoPNV(obInstance), value4, name, ((IIECPLObject)value3).Name);
						}
						// The delay time is compared only when neither OB uses the automatic
						// minimum.
						if (!synchronousCycleEventData.AutomaticMinimum && !eventDataFromOB.AutomaticMinimum && synchronousCycleEventData.TCA_Start != eventDataFromOB.TCA_Start)
						{
							MultiLanguageString value5 = new MultiLanguageString("DelayTimeName", "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic._Resource.PropertiesNames");
							makeState |= log.LogError("BL_OB_ISOCHRON_PARAMETER_MISMATCH", log.GotoPNV(obInstance), value5, name, ((IIECPLObject)value3).Name);
						}
						// A missing application cycle reads as 0, and the two values must be
						// exactly equal.
						float expandoDataRaw = ((IExpandoAttributeAccess)obInstance).GetExpandoDataRaw("SyncCycleObApplCycle", 0f);
						float expandoDataRaw2 = ((IExpandoAttributeAccess)value3).GetExpandoDataRaw("SyncCycleObApplCycle", 0f);
						if (expandoDataRaw != expandoDataRaw2)
						{
							MultiLanguageString value6 = new MultiLanguageString("ApplicationCycleName", "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic._Resource.PropertiesNames");
							makeState |= log.LogError("BL_OB_ISOCHRON_PARAMETER_MISMATCH", log.GotoPNV(obInstance), value6, name, ((IIECPLObject)value3).Name);
						}
					}
					else
					{
						pEDictionary2.Add(synchronousCycleEventData.IOsystemNumber, obInstance);
					}
					// Reached only when event data was found, which needs a Plus code block, so
					// the cast matches the block.
					bool isIoSystemAssigned = Forwarder.IsIoSystemCarrierDataAssigned((IPlusCodeBlock)obInstance);
					if (!isIoSystemAssigned)
					{
						makeState |= log.LogError("BL_OB_WITHOUT_IO_SYSTEM", log.GotoPNV(obInstance), name);
					}
				}
				string subtype = ((IIECPLObject)obInstance).Subtype;
				if ("OB.HWProcessInterrupt" == subtype || "OB.HWProcessInterruptExtended" == subtype)
				{
					// Hardware-interrupt OBs of either subtype with no handled-event link get a
					// warning, not an error.
					int linkCount = obInstance.CoreObject.GetLinkCount(ControllerEventHandlerData.HandledEvent);
					if (linkCount == 0)
					{
						makeState |= log.LogWarning("BL_HW_OB_WITH_NO_EVENTS", log.GotoPNV(obInstance), name);
					}
				}
			}
			if (pEDictionary3.Count != 0)
			{
				IHwcnBasicsFacade service = controllerTarget.GetCommonService<IHwcnBasicsFacade>();
				foreach (uint key in pEDictionary3.Keys)
				{
					int configuredLocalDataForPriority = GetConfiguredLocalDataForPriority(controllerTarget, service, key);
					// A configured value of -1 skips the comparison for that priority.
					if (configuredLocalDataForPriority != -1 && pEDictionary3[key] > configuredLocalDataForPriority)
					{
						MessageCellParameters parameters = new MessageCellParameters(null, key, pEDictionary3[key], configuredLocalDataForPriority);
						makeState |= log.LogError("BL_OB_EXCEEDED_LOCALDATA_FOR_PRIORITY", parameters);
					}
				}
			}
			return makeState;
		}

		public bool CheckConsistencyOnCompile(IIECPLObject block, IMakeLogging log)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			if (log == null)
			{
				throw new ArgumentNullException("log");
			}
			// Checks the block with the log's block message and feedback context and returns the
			// check's result.
			return BlockConsistencyChecks.CheckOnCompile(block, log.GetBlockMessage(), log.FeedbackContext);
		}

		/// <summary>
		/// Calls the facade method by name with the controller and priority. The output is read
		/// from the same collection, and a false return value throws BlockLogicException with the
		/// priority in the text.
		/// </summary>
		private static int GetConfiguredLocalDataForPriority(ICoreObject target, IHwcnBasicsFacade facade, uint prio)
		{
			NameObjectCollection nameObjectCollection = new NameObjectCollection(3);
			nameObjectCollection.Add("Controller", target);
			nameObjectCollection.Add("OBPriority", prio);
			NameObjectCollection nameObjectCollection2 = nameObjectCollection;
			facade.CallMethod("GetConfiguredLocalDataforPriority", "IECPL", nameObjectCollection2, out var returnValue);
			if ((bool)returnValue)
			{
				return (int)nameObjectCollection2["ConfiguredLocalDataforPriority"];
			}
			throw new BlockLogicException("Error getting configured local data for priority '" + prio + "'");
		}

		/// <summary>
		/// Returns null when the block is null, has no OB event manager or has no event data of
		/// that name.
		/// </summary>
		private static TEventData GetEventDataFromOB<TEventData>(IPlusCodeBlock codeBlock, string fullEventName) where TEventData : class, IAttributeSet
		{
			return codeBlock?.GetLanguageService<IOBEventManager>()?.GetEventData<TEventData>(codeBlock, fullEventName);
		}
	}
}
